/*
 * Runs one level of a match-three board: it reads touches, tests swaps for runs of three or more,
 * destroys the matched jewels, spawns power jewels and schedules the drop-and-refill through
 * GribManager. gameState moves through PREPARE, PLAYING, ITEMUSING, PAUSE, WIN, LOSE and DELAY,
 * while Doing gates input: destroying jewels sets it to JEWELPROCESS, and EnableClick sets it back
 * to CLICK. Item previews fill cacheCell, which BoomPower and MagicPower then use as their target
 * cells in place of their default shapes. Item counts are stored in PlayerPrefs and mirrored in
 * ItemColliders and the UIItem counters.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Static handle assigned in Awake so other scripts can reach the running controller; if a
	/// second instance wakes, it replaces the first.
	/// </summary>
	[HideInInspector]
	public static GameController action;


	public Valuables.GameState gameState;
	/// <summary>
	/// Input gate: TouchProcess runs only while this is CLICK. Destroy paths set it to
	/// JEWELPROCESS, and EnableClick restores CLICK once the board settles, so swaps cannot start
	/// mid-cascade.
	/// </summary>
	public Valuables.Do Doing = Valuables.Do.CLICK;
	public static int Level;

	/// <summary>
	/// Compared against Valuables.GAMETARGET in CheckWin; this class never writes it.
	/// </summary>
	[HideInInspector]
	public int Target;
	[HideInInspector]
	public int Score;

	[HideInInspector]
	public int turn = 0;
	/// <summary>
	/// Jewel pressed first in a drag; it stays set until a swap attempt or an item use clears it.
	/// </summary>
	private GameObject Pointer;
	/// <summary>
	/// Jewel under the finger while dragging; compared with Pointer by instance ID so hovering over
	/// the same jewel does nothing.
	/// </summary>
	private GameObject NextPointer;
	/// <summary>
	/// Object the item preview was last drawn for, so CellEffectUpdate rebuilds highlights only
	/// when the hovered object changes.
	/// </summary>
	private GameObject PrePointer;


	private bool isNext = false;
	private Jewel mJewel;
	private Jewel mJewel1;
	private Jewel j ;
	private Vector2 pointerPos;
	private Collider2D col2d;
	private List<Jewel> listTmp;

	private List<Jewel> tmpList1;
	private List<Jewel> tmpList2;
	private List<Jewel> list1;

	public Jewel Virus;
	public int StepCount;
	/// <summary>
	/// True while a Dropall coroutine is counting down; WaitToDrop then extends the countdown
	/// instead of starting a second drop.
	/// </summary>
	private bool iswait;
	private int Energy = 0;
	public int jewelcount;
	public GameItem[] ItemColliders;
	public ItemUpdate[] Items;
	public GameObject[] UIItem;
	public ItemUpdate CurrentItem;
	public Jewel lastJewel;
	public List<Tornado> Tornados;
	public GraphicRaycaster Raycaster;
	public GameObject BlackPanel;
	/// <summary>
	/// Intro sequence step: 0 before the panel arrives, 1 while waiting for a tap, 2 while the
	/// panel leaves, 3 while the grid slides and the jewels are created.
	/// </summary>
	private int PrepareStep = 0;
	public bool checkNomore = false;

	#region item

	/// <summary>
	/// Seconds left before Dropall runs the drop and refill; decremented by Time.deltaTime each
	/// frame.
	/// </summary>
	private float dropwait = Valuables.DROPWAITTIME;

	#endregion

	#region life

	/// <summary>
	/// Lives that drive the game rules: LifeDecrease(Jewel) lowers it, and WinTime spends what
	/// remains as bonus hearts.
	/// </summary>
	private int Life = 3;

	#endregion

	#region Cache
	public bool clickenable = true;
	private GameObject PointerItem;
	private Jewel jewelItemPointer;
	private Vector2 CurPos;
	/// <summary>
	/// World-space offset added to the touch point while a hammer is active, so the probed cell is
	/// shifted from the finger position.
	/// </summary>
	private Vector2 hammerCheckpoint = new Vector2(-0.56f,0.279f);
	#endregion

	public GameObject[] LifeFakeObj;
	private List<Jewel> tornadocontent;

	public GameObject BotUI;
	public GameObject BotCollider;
	public GameObject ScreenObj;


	/// <summary>
	/// Cells highlighted by the current item preview. BoomPower and MagicPower read it as their
	/// target set when it is not empty, and CellCancelEffect stops and clears it.
	/// </summary>
	private List<Cell> cacheCell = new List<Cell>();
	/// <summary>
	/// Heart display counter, lowered separately from Life in LifeDecrease(); it indexes
	/// LifeFakeObj, so it must stay below that array's length.
	/// </summary>
	private int lifefake = 3;
	/// <summary>
	/// Sets the singleton and resets turn and score; Time.timeScale goes back to 1 so the
	/// WaitForSeconds delays used by the coroutines here advance.
	/// </summary>
	void Awake ()
	{
		action = this;
		turn = 0;
		Score = 0;
		Time.timeScale = 1;
	}

	// Use this for initialization
	void Start ()
	{
		// Order matters: the item counts are loaded and the map is read before StartGame slides in
		// the intro panel that leads to JewelGribCreate.
		Res.res.BG.sprite = Res.res.BGSprite[PLayerInfo.MapPlayer.Background];
		MusicController.Music.BG_play ();
		gameState = Valuables.GameState.PREPARE;
		GetPlayerItem ();
		GribManager.manager.MapReader (PLayerInfo.MapPlayer.Level);
		CheckStartGame ();

		if(GoogleMobileAd.IsInterstitialReady==false)
			GoogleMobileAd.LoadInterstitialAd();
	}

	void CheckStartGame ()
	{
		StartGame ();
	}

	public void StartGame ()
	{
		// Slides intro panel Parent[4] to the origin and hands it PrepareStepOne(0). The argument
		// is the current PrepareStep, and the iterator body runs only once it is started, so
		// callers must set PrepareStep before building the iterator.
		Common.common.moveTolocal (GribManager.manager.Parent [4].gameObject, Vector3.zero, Valuables.PREPAREMOVETIME, PrepareStepOne(PrepareStep));
		HandleInput ();
	}

	/// <summary>
	/// Does the same dispatch as Update, called once from StartGame: normal play, the intro tap, or
	/// item targeting, then the Escape key check.
	/// </summary>
	void HandleInput ()
	{

		if (Doing == Valuables.Do.CLICK && gameState == Valuables.GameState.PLAYING) {
			TouchProcess ();
		} else if (Input.GetMouseButtonDown (0) && gameState == Valuables.GameState.PREPARE && PrepareStep == 1) {

			GameObject tmp = TouchChecker (Input.mousePosition);
			if (tmp == null || tmp.CompareTag ("block") == false) {
				PrepareStep = 2;
				Common.common.moveTolocal (GribManager.manager.Parent [4].gameObject, new Vector3 (543, 0), Valuables.PREPAREMOVETIME, PrepareStepOne (PrepareStep));
				GribManager.manager.Parent [4].GetChild (3).gameObject.SetActive (false);
			}
		} else if (gameState == Valuables.GameState.ITEMUSING) {

			UsingItemTouch ();
		}
		BackPress ();
	}

	/// <summary>
	/// Intro state machine. Step 0 shows the panel's fourth child and waits for a tap. Step 2 hides
	/// BlackPanel and slides the grid parent, chaining step 3. Step 3 waits 0.2 s, destroys the
	/// intro panel and creates the jewels.
	/// </summary>
	IEnumerator PrepareStepOne(int step)
	{
		switch (step) {
		case 0:
			GribManager.manager.Parent [4].GetChild (3).gameObject.SetActive (true);
			PrepareStep = 1;
			break;
		case 2:
			BlackPanel.SetActive (false);
			// Centers the grid horizontally: with mapSizeX 8 the target x is -(7 × cellSize)/2,
			// which is -3.5 cells, and the y position is kept.
			Common.common.moveTolocal (GribManager.manager.Parent [0].gameObject, new Vector3 (-(GribManager.manager.mapSizeX - 1) * Valuables.cellSize / 2f, GribManager.manager.Parent [0].localPosition.y), Valuables.PREPAREMOVETIME, PrepareStepOne (3));
			PrepareStep = 3;
			break;
		case 3:
			yield return new WaitForSeconds (0.2f);
			Destroy (GribManager.manager.Parent [4].gameObject);
			GribManager.manager.JewelGribCreate ();
			break;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Per-frame input dispatch. In PREPARE, only a press at step 1 that does not land on a
		// "block"-tagged collider starts the panel's exit.
		if (Doing == Valuables.Do.CLICK && gameState == Valuables.GameState.PLAYING) {
			TouchProcess ();
		} else if (Input.GetMouseButtonDown (0) && gameState == Valuables.GameState.PREPARE && PrepareStep == 1) {

			GameObject tmp = TouchChecker (Input.mousePosition);
			if (tmp == null || tmp.CompareTag ("block") == false) {
				PrepareStep = 2;
				Common.common.moveTolocal (GribManager.manager.Parent [4].gameObject, new Vector3 (543, 0), Valuables.PREPAREMOVETIME, PrepareStepOne(PrepareStep));
				GribManager.manager.Parent [4].GetChild (3).gameObject.SetActive (false);
			}
		} else if (gameState == Valuables.GameState.ITEMUSING) {

			UsingItemTouch ();
		}
		BackPress ();
	}

	/// <summary>
	/// Button path for skipping the intro, with the same guard as a tap: it only acts at step 1 of
	/// PREPARE, so repeated calls do nothing once the exit has begun.
	/// </summary>
	public void RemovePrepare()
	{
		if (PrepareStep == 1 && gameState == Valuables.GameState.PREPARE) {
			PrepareStep = 2;
			Common.common.moveTolocal (GribManager.manager.Parent [4].gameObject, new Vector3 (543, 41, 0), Valuables.PREPAREMOVETIME, PrepareStepOne (PrepareStep));
			GribManager.manager.Parent [4].GetChild (3).gameObject.SetActive (false);
		}	
	}

	/// <summary>
	/// Escape pauses during PLAYING, resumes from PAUSE and goes home from LOSE. In ITEMUSING and
	/// every other state it has no effect.
	/// </summary>
	void BackPress ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			switch (gameState) {
			case Valuables.GameState.PLAYING:
				GPButtonController.buttoncontroller.Pause ();
				break;
			case Valuables.GameState.PAUSE:
				GPButtonController.buttoncontroller.Resume ();
				break;
			case Valuables.GameState.LOSE:
				GPButtonController.buttoncontroller.Home ();
				break;
			case Valuables.GameState.ITEMUSING:
				break;
			}
		}
	}

	/// <summary>
	/// Press picks Pointer and shows the selection marker UIItem[4] over it. Holding the button
	/// keeps sampling NextPointer until it differs from Pointer; an adjacent jewel triggers a swap
	/// check, and any other jewel becomes the new Pointer.
	/// </summary>
	void TouchProcess ()
	{
		if (Input.GetMouseButtonDown (0)) {
            if (Pointer == null)
			{
				Supporter.sp.reset(false);
                // Validate click position and get GameObject.
				Pointer = JewelTouchChecker (Input.mousePosition);
				if (Pointer != null) {
					SoundController.Sound.ClickOnJewel ();
					UIItem [4].transform.position = Pointer.transform.position;
					UIItem [4].SetActive (true);
				}
			}
            // Validate NextPointer is available after Pointer is found.
		} else if (Input.GetMouseButton (0) && Pointer != null) {
            NextPointer = JewelTouchChecker (Input.mousePosition);

            if (NextPointer != null && Pointer.GetInstanceID () != NextPointer.GetInstanceID ()) {
                UIItem[4].SetActive(false);

				mJewel = Pointer.GetComponent<Jewel> ();
				mJewel1 = NextPointer.GetComponent<Jewel> ();

                    // JewelPosition holds grid coordinates, so a distance of at most 1 accepts
                    // only the four orthogonal neighbours. A diagonal pair such as (2,3) and (3,4)
                    // is about 1.41 apart and just moves Pointer.
                    if (Vector2.Distance(mJewel.JewelPosition, mJewel1.JewelPosition) <= 1)
                    {
                        RuleChecker(mJewel, mJewel1);
                        Pointer = null;
                        NextPointer = null;
                    }
                    else
                    {
                    Pointer = NextPointer;
                    NextPointer = null;
                    
                }
            }
		}
	}

	/// <summary>
	/// Each frame it probes under the finger with an item-specific offset and refreshes the
	/// preview. On release it resolves the target jewel, applies the item if that jewel is alive,
	/// and always returns to PLAYING and clears the preview and pointers.
	/// </summary>
	void UsingItemTouch ()
	{
		if (CurrentItem.Type == Valuables.Item.HAMMER) {

			PointerItem = JewelTouchChecker (Input.mousePosition, hammerCheckpoint);
		} else {
			PointerItem = JewelTouchChecker (Input.mousePosition, new Vector2 (0, 0.32f));
		}

		CellEffectUpdate (PointerItem);

        if (Input.GetMouseButtonUp(0))
        {
            bool isused = false;
            if (PointerItem != null)
            {
                // A hovered cell (reachable through an ice collider's parent) is turned into the
                // jewel stored at that cell's grid position.
                if (PointerItem.tag.CompareTo(Valuables.CELLTAG) == 0)
                {
                    Vector2 tmp = PointerItem.GetComponent<Cell>().CellPosition;
                    jewelItemPointer = GribManager.manager.Jewels[(int)tmp.x, (int)tmp.y];
                }
                else
                {
                    jewelItemPointer = PointerItem.GetComponent<Jewel>();

                }

                if (jewelItemPointer != null && !jewelItemPointer.isDestroy)
                {
                    Supporter.sp.reset(false);
                    UsingItem(CurrentItem.Type, (int)jewelItemPointer.JewelPosition.x, (int)jewelItemPointer.JewelPosition.y);
                    isused = true;
                }
            }
            // UsingItem runs before CellCancelEffect, so BoomPower and MagicPower still see the
            // previewed cells in cacheCell when they pick their targets.
            gameState = Valuables.GameState.PLAYING;

			DeactiveItem (CurrentItem,isused);
			CellCancelEffect ();
			Pointer = NextPointer = null;
		}
	}

	/// <summary>
	/// Redraws only when the hovered object changes. It drops old highlights, reads the grid
	/// position from the Jewel or Cell component, and lets the current item's preview fill
	/// cacheCell. Moving off everything clears the preview.
	/// </summary>
	void CellEffectUpdate (GameObject obj)
	{
		if (PrePointer != obj && obj != null) {
			CellCancelEffect ();

			if (obj.tag.CompareTo (Valuables.JEWELTAG) == 0) {
				CurPos = obj.GetComponent<Jewel> ().JewelPosition;

			} else if (obj.tag.CompareTo (Valuables.CELLTAG) == 0) {
				CurPos = obj.GetComponent<Cell> ().CellPosition;
			}

			switch (CurrentItem.Type) {
			case Valuables.Item.SUPERBIRD:
				CellEffectSuperBird (CurPos);
				break;
			case Valuables.Item.HAMMER:
				CellEffectHammer (CurPos);
				break;
			case Valuables.Item.BOOM:
				CellEffectBoom (CurPos);
				break;
			case Valuables.Item.SPIRAL:
				CellEffectSpiral (CurPos);
				break;
			case Valuables.Item.ROCKET:
				CellEffectRocket (CurPos);
				break;
			}
			PrePointer = obj;
		} else if (PrePointer != obj && obj == null) {
			CellCancelEffect ();
			PrePointer = null;
		}
	}

	void CellEffectHammer (Vector2 pos)
	{
		// Cells is a flat array with a row stride of 8: position (3,2) maps to index 3 + 2×8 = 19.
		// The same layout is used by every Cells lookup here.
		GribManager.manager.Cells [(int)pos.x + (int)pos.y * 8].RunAnimation ();
		cacheCell.Add (GribManager.manager.Cells [(int)pos.x + (int)pos.y * 8]);
	}

	/// <summary>
	/// Highlights every live jewel on the board that shares the hovered jewel's type; an empty
	/// hovered cell shows nothing.
	/// </summary>
	void CellEffectSpiral (Vector2 pos)
	{
		if (GribManager.manager.Jewels [(int)pos.x, (int)pos.y] == null)
			return;
		int type = GribManager.manager.Jewels [(int)pos.x, (int)pos.y].JewelType;
		for (int i = 0; i < GribManager.manager.mapSizeX; i++) {
			for (int j = 0; j < GribManager.manager.mapSizeY; j++) {
				if (GribManager.manager.Jewels [i, j] != null && !GribManager.manager.Jewels [i, j].isDestroy && GribManager.manager.Jewels [i, j].JewelType == type) {
					GribManager.manager.Cells [i + (j * 8)].RunAnimation ();
					cacheCell.Add (GribManager.manager.Cells [i + (j * 8)]);
				}
			}
		}
	}

	/// <summary>
	/// 3×3 block centered on the hovered cell, clipped to the grid and to active cells; a corner
	/// cell yields at most 4 highlights.
	/// </summary>
	void CellEffectBoom (Vector2 pos)
	{
		for (int i = (int)pos.x - 1; i <= (int)pos.x + 1; i++) {
			for (int j = (int)pos.y - 1; j <= (int)pos.y + 1; j++) {
				if (i >= 0 && j >= 0 && j < GribManager.manager.mapSizeY && i < GribManager.manager.mapSizeX && GribManager.manager.Cells [i + j * 8].isActiveAndEnabled) {
					GribManager.manager.Cells [i + (j * 8)].RunAnimation ();
					cacheCell.Add (GribManager.manager.Cells [i + (j * 8)]);
				}
			}
		}
	}

	/// <summary>
	/// Collects the rocket's cells, then restarts the timed highlight coroutine by name so only one
	/// sequence plays at a time.
	/// </summary>
	void CellEffectRocket (Vector2 pos)
	{
		GetCellEffectRocket (pos);
		StopCoroutine ("IECellEffectRocket");
		StartCoroutine ("IECellEffectRocket", pos);
	}

	/// <summary>
	/// Fills cacheCell in the order IECellEffectRocket expects: first the live non-type-9 jewels of
	/// column x, then pairs from row mapSizeY-1 stepping outward left and right. At i = 0 both
	/// checks hit the same cell, so that cell is added twice.
	/// </summary>
	void GetCellEffectRocket (Vector2 pos)
	{
		for (int i = 0; i < GribManager.manager.mapSizeY; i++) {
			if (GribManager.manager.Jewels [(int)pos.x, i] != null && !GribManager.manager.Jewels [(int)pos.x, i].isDestroy && GribManager.manager.Jewels [(int)pos.x, i].JewelType != 9) {
				cacheCell.Add (GribManager.manager.Cells [(int)pos.x + (i * 8)]);
			}
		}

		for (int i = 0; i < GribManager.manager.mapSizeX; i++) {
			if (((int)pos.x - i) >= 0 && GribManager.manager.Jewels [(int)pos.x - i, GribManager.manager.mapSizeY - 1] != null && !GribManager.manager.Jewels [(int)pos.x - i, GribManager.manager.mapSizeY - 1].isDestroy) {
				cacheCell.Add (GribManager.manager.Cells [(int)pos.x - i + (GribManager.manager.mapSizeY - 1) * 8]);

			}
			if (((int)pos.x + i) < GribManager.manager.mapSizeX && GribManager.manager.Jewels [(int)pos.x + i, GribManager.manager.mapSizeY - 1] != null && !GribManager.manager.Jewels [(int)pos.x + i, GribManager.manager.mapSizeY - 1].isDestroy) {
				cacheCell.Add (GribManager.manager.Cells [(int)pos.x + i + (GribManager.manager.mapSizeY - 1) * 8]);
			}
		}
	}

	/// <summary>
	/// Lights up to mapSizeY cached entries one at a time, 0.08 s apart, then the rest two per 0.16
	/// s step. With mapSizeY 9, the pairs are indices (8,9), (10,11), and so on.
	/// </summary>
	IEnumerator IECellEffectRocket (Vector2 pos)
	{
		for (int i = 0; i < GribManager.manager.mapSizeY; i++) {
			if (i < cacheCell.Count) {
				cacheCell [i].RunAnimation ();
				yield return new WaitForSeconds (0.08f);
			}
		}

		for (int i = 0; i < cacheCell.Count / 2; i++) {
			if (GribManager.manager.mapSizeY - 1 + (i * 2) < cacheCell.Count) {
				cacheCell [GribManager.manager.mapSizeY - 1 + (i * 2)].RunAnimation ();
			}

			if (GribManager.manager.mapSizeY + (i * 2) < cacheCell.Count) {
				cacheCell [GribManager.manager.mapSizeY + (i * 2)].RunAnimation ();
			}

			yield return new WaitForSeconds (0.16f);
		}
	}

	/// <summary>
	/// Highlights the hovered row, limited to the cells LightingPowerCondition accepts, the same
	/// cells IE_SuperBirdExe will destroy.
	/// </summary>
	void CellEffectSuperBird (Vector2 pos)
	{
		for (int i = 0; i < GribManager.manager.mapSizeX; i++) {
			if (LightingPowerCondition (i, (int)pos.y)) {
				cacheCell.Add (GribManager.manager.Cells [i + (int)pos.y * 8]);
				GribManager.manager.Cells [i + (int)pos.y * 8].RunAnimation ();
			}
		}
	}

	/// <summary>
	/// Stops every highlight animation and empties cacheCell, which returns BoomPower and
	/// MagicPower to their uncached shapes.
	/// </summary>
	void CellCancelEffect ()
	{
		for (int i = 0; i < cacheCell.Count; i++) {
			cacheCell [i].StopAnimation ();
		}
		cacheCell.Clear ();
	}

	/// <summary>
	/// Neither jewel MAGIC: a normal swap test. One MAGIC and both types below 9: a delayed magic
	/// blast. Two MAGIC jewels, or a type of 9 or more, bounce both back.
	/// </summary>
	public void RuleChecker (Jewel jewel1, Jewel jewel2)
    {
        if (Help.help != null)
        {
            Help.help.DiableHelp(false);
        }
        if ((jewel1.JewelPower != Valuables.JewelPower.MAGIC
             && jewel2.JewelPower != Valuables.JewelPower.MAGIC))
        {

            Rule(jewel1, jewel2);

        }
        else
        {
            if (jewel1.JewelType < 9 && jewel2.JewelType < 9)
            {

                if (jewel1.JewelPower != Valuables.JewelPower.MAGIC
                    || jewel2.JewelPower != Valuables.JewelPower.MAGIC)
                {
                    StartCoroutine(WaitToExMagicPower(jewel1, jewel2));
                    return;
                }
            }

            jewel1.Back(jewel2.JewelPosition);
            jewel2.Back(jewel1.JewelPosition);

        }
    }


    /// <summary>
    /// Blocks input, animates the two jewels into each other's places, waits 0.3 s for the move,
    /// then fires the magic. The grid array itself is never swapped here.
    /// </summary>
    private IEnumerator WaitToExMagicPower(Jewel jewel1,Jewel jewel2)
    {
        Doing = Valuables.Do.JEWELPROCESS;
        Common.common.moveTolocal(jewel1.gameObject, jewel2.JewelPosition * Valuables.cellSize, Valuables.SWAPTIME);
        Common.common.moveTolocal(jewel2.gameObject, jewel1.JewelPosition * Valuables.cellSize, Valuables.SWAPTIME);
        yield return new WaitForSeconds(0.3f);
        MagicPowerExe(jewel1, jewel2);

    }

	/// <summary>
	/// Match test for a single jewel at its current spot with no excluded cell; Rule triggers the
	/// destruction itself when it finds a match.
	/// </summary>
	public bool RuleChecker(Jewel jewel1)
	{
		return Rule (jewel1);
	}



	/// <summary>
	/// Adds the jewel itself to its same-type neighbours, so two neighbours in a straight run make
	/// 3 and count as a match.
	/// </summary>
	bool Rule (Jewel jewel)
	{
		bool isMagic = false;
		List<Jewel> list = Process ((int)jewel.JewelPosition.x, (int)jewel.JewelPosition.y, new Vector2 (-1, -1), jewel.JewelType, ref isMagic);
		list.Add (jewel);
		if (list.Count >= 3) {
			ListProcess (list, false, isMagic);
			return true;
		} else {
			return false;
		}


	}

	/// <summary>
	/// Tests the swap before doing it. tmpList1 scans from jewel2's cell for jewel1's type,
	/// excluding jewel1's own cell, which would be empty after the swap; tmpList2 does the mirror.
	/// The swap is committed only if either side forms 3 or more.
	/// </summary>
	void Rule (Jewel jewel1, Jewel jewel2)
	{
		
		bool isMagic1 = false;
		bool isMagic2 = false;

		tmpList1 = Process ((int)jewel2.JewelPosition.x, (int)jewel2.JewelPosition.y, 
			new Vector2 ((int)jewel1.JewelPosition.x, (int)jewel1.JewelPosition.y), jewel1.JewelType, ref isMagic1);
		tmpList2 = Process ((int)jewel1.JewelPosition.x, (int)jewel1.JewelPosition.y, 
			new Vector2 ((int)jewel2.JewelPosition.x, (int)jewel2.JewelPosition.y), jewel2.JewelType, ref isMagic2);

		tmpList1.Add (jewel1);
		tmpList2.Add (jewel2);
        if (tmpList1.Count >= 3 || tmpList2.Count >= 3) {
            
            // The swap happens before ListProcess so the moved jewel, appended last, reports its
            // new position. Power jewels then spawn where the player dropped it.
            Swap2Jewel (jewel1, jewel2);
			if (tmpList1.Count >= 3) {
				ListProcess (tmpList1, false, isMagic1);
			}
			if (tmpList2.Count >= 3) {
				ListProcess (tmpList2, false, isMagic2);
			}

			// Slides both objects to their new grid positions. birdMoving goes with the second
			// move, and StepCount rises once per successful swap.
			Common.common.moveTolocal (jewel1.gameObject, jewel1.JewelPosition * Valuables.cellSize, Valuables.SWAPTIME);
			Common.common.moveTolocal (jewel2.gameObject, jewel2.JewelPosition * Valuables.cellSize, Valuables.SWAPTIME, birdMoving ());
			StepCount++;
			EffectManager.manager.SetTornadoText (false);
		} else {
			jewel1.Back (jewel2.JewelPosition);
			jewel2.Back (jewel1.JewelPosition);
		}
	}

	IEnumerator birdMoving ()
	{
		GribManager.manager.BirdMove ();
		GribManager.manager.AddBird (StepCount);
		yield return null;
	}

	/// <summary>
	/// Swaps both the Jewels grid entries and each jewel's JewelPosition, keeping the array and the
	/// stored coordinates in agreement; the visual move is left to the caller.
	/// </summary>
	public void Swap2Jewel (Jewel jewel1, Jewel jewel2)
	{
		GribManager.manager.Jewels [(int)jewel1.JewelPosition.x, (int)jewel1.JewelPosition.y] = jewel2;
		GribManager.manager.Jewels [(int)jewel2.JewelPosition.x, (int)jewel2.JewelPosition.y] = jewel1;


		Vector2 tv = jewel1.JewelPosition;
		jewel1.JewelPosition = jewel2.JewelPosition;
		jewel2.JewelPosition = tv;
	}

	/** Add List and Check to inline process  */
	void ListProcess (List<Jewel> list, bool b, bool isMagic)
	{
	    // regpos is the last element's grid position, the appended origin jewel. When b is true,
	    // each earlier member is rescanned, and a longer run found there replaces the list and its
	    // spawn point. Every call here passes false.
	    list1 = list;
		Vector2 regpos = Vector2.zero;
		if (list1.Count >= 3) {
			regpos = new Vector2 ((int)list1 [list1.Count - 1].JewelPosition.x, (int)list1 [list1.Count - 1].JewelPosition.y);
			if (b) {
				for (int i = 0; i < list1.Count - 2; i++) {
					listTmp = Process ((int)list1 [i].JewelPosition.x, (int)list1 [i].JewelPosition.y, new Vector2 (-1, -1), list1 [i].JewelType, ref isMagic);
					listTmp.Add (list1 [i]);
					if (listTmp.Count > list1.Count) {
						list1 = listTmp;
						regpos = new Vector2 ((int)list1 [list1.Count - 1].JewelPosition.x, (int)list1 [list1.Count - 1].JewelPosition.y);
					}
				}



			}
			DestroyList (list1, regpos, isMagic);
		}
	}





	/** Destroy list is first point for blast */
	void DestroyList (List<Jewel> list, Vector2 regpos, bool isMagic)
	{
		// Marks the board busy and plays the crash sound. Runs of 4 or more use DestroyReg, which
		// gives every jewel regpos; shorter runs use DestroyNomal. A power is then spawned and a
		// drop scheduled with 0.1 s extra.
		SoundController.Sound.JewelCrash ();
		Doing = Valuables.Do.JEWELPROCESS;
        Supporter.sp.reset(true);
        if (list.Count >= 4) {
			DestroyReg (list, regpos);
		} else {
			DestroyNomal (list);
		}
		JewelPowerSpawn (list.Count , regpos, list [list.Count - 1].JewelType, isMagic);
		WaitToDrop (0.1f);
	}

	/// <summary>
	/// Debounces the refill: if no drop is pending, a new Dropall starts. Otherwise the pending
	/// countdown restarts at DROPWAITTIME plus bonus, so a chain of blasts produces one drop after
	/// the last of them.
	/// </summary>
	void WaitToDrop (float bonus = 0)
	{
        if (!iswait) {
			StopCoroutine ("Dropall");
			StartCoroutine (Dropall (bonus));
		} else {
			dropwait = Valuables.DROPWAITTIME+bonus;
		}	
	}

	void DestroyNomal (List<Jewel> list)
	{
		for (int i = 0; i < list.Count; i++) {
			if (list [i] != null && !list [i].isDestroy) {
				
					// Each jewel gets (i + 1) × 10, so a 3-jewel match passes 10, 20 and 30 in
					// list order.
					list [i].JewelDestroy ((i + 1) * 10);
			
			}
		}
	}

	void DestroyReg (List<Jewel> list, Vector2 regpos)
	{
		
		for (int i = 0; i < list.Count; i++) {
			if (list [i] != null && !list [i].isDestroy) {
				
					list [i].JewelDestroy (regpos, (i + 1) * 10);
				
			}
		}

	}

   

    /// <summary>
    /// Waits DROPWAITTIME + bonus seconds, counting down per frame so WaitToDrop can push the
    /// deadline back, then drops and refills the grid and clears iswait.
    /// </summary>
    IEnumerator Dropall(float bonus = 0)
	{
		iswait = true;
		dropwait = Valuables.DROPWAITTIME+bonus;
        while (dropwait > 0)
        {
            yield return null;
            dropwait -= Time.deltaTime;
        }
        GribManager.manager.DropAllJewel();
        GribManager.manager.SpawnNewJewel();

        iswait = false;

	}

	/// <summary>
	/// Run size picks the power: 4 gives BOOM of the run's type, 5 without an L/T shape gives
	/// LIGHTING, and 6 or more, or any L/T shape, gives MAGIC created with type 6. The count-4 test
	/// comes first, so a 4-run never becomes MAGIC.
	/// </summary>
	void JewelPowerSpawn (int count, Vector2 jewelPosition, int type , bool isMagic)
	{
		Jewel tmp = null;
		if(count == 4)
		{
			SoundController.Sound.Fusion ();
			tmp = GribManager.manager.JewelsIns((int)jewelPosition.x, (int)jewelPosition.y,type, Valuables.JewelPower.BOOM);


		}
		else if(count == 5 && !isMagic)
		{
			SoundController.Sound.Fusion ();
			tmp =GribManager.manager.JewelsIns((int)jewelPosition.x, (int)jewelPosition.y, type,Valuables.JewelPower.LIGHTING);
		}
		else if(count >= 6 || isMagic == true)
		{
			SoundController.Sound.Fusion ();
			tmp =GribManager.manager.JewelsIns((int)jewelPosition.x, (int)jewelPosition.y,6, Valuables.JewelPower.MAGIC);
		}
		if(tmp != null)
		{
			// The new power jewel stays hidden for 0.45 s so it appears only after the destroyed
			// jewels' effects.
			tmp.Render.enabled = false;
			StartCoroutine (ShowJewelPower(tmp));
		}
	}

	IEnumerator ShowJewelPower(Jewel j)
	{
		yield return new WaitForSeconds (0.45f);
		j.Render.enabled = true;
	}

	/// <summary>
	/// Walks outward in all four directions one step per loop, extending each arm while the cell
	/// holds a still, same-type jewel. An arm stops at the edge, a gap, a moving or different
	/// jewel, or the excluded cell. without.x == -1 means nothing is excluded.
	/// </summary>
	public List<Jewel> Process (int posx, int posy, Vector2 without, int type, ref bool isMagic)
	{
		List<Jewel> listx = new List<Jewel> ();
		List<Jewel> listy = new List<Jewel> ();
		int px = posx, py = posy;
		bool left = false, right = false, up = false, down = false;
		for (int i = 1; !(left && right && up && down); i++) {
			if (!left && px - i >= 0 && GribManager.manager.Jewels [px - i, py] != null && !GribManager.manager.Jewels [px - i, py].isMove && GribManager.manager.Jewels [px - i, py].JewelType == type) {
				if (without.x == -1 || new Vector2 (px - i, py) != without) {
					listx.Add (GribManager.manager.Jewels [px - i, py]);
				} else {
					left = true;
				}
			} else {
				left = true;
			}

			if (!right && px + i < GribManager.manager.mapSizeX && GribManager.manager.Jewels [px + i, py] != null && !GribManager.manager.Jewels [px + i, py].isMove && GribManager.manager.Jewels [px + i, py].JewelType == type) {
				if (without.x == -1 || new Vector2 (px + i, py) != without) {
					listx.Add (GribManager.manager.Jewels [px + i, py]);
				} else {
					right = true;
				}
			} else {
				right = true;
			}

			if (!up && py + i < GribManager.manager.mapSizeY && GribManager.manager.Jewels [px, py + i] != null && !GribManager.manager.Jewels [px, py + i].isMove && GribManager.manager.Jewels [px, py + i].JewelType == type) {
				if (without.x == -1 || new Vector2 (px, py + i) != without) {
					listy.Add (GribManager.manager.Jewels [px, py + i]);
				} else {
					up = true;
				}
			} else {
				up = true;
			}

			if (!down && py - i >= 0 && GribManager.manager.Jewels [px, py - i] != null && !GribManager.manager.Jewels [px, py - i].isMove && GribManager.manager.Jewels [px, py - i].JewelType == type) {
				if (without.x == -1 || new Vector2 (px, py - i) != without ) {
					listy.Add (GribManager.manager.Jewels [px, py - i]);
				} else {
					down = true;
				}
			} else {
				down = true;
			}

		}


		// An axis needs two neighbours to form a three-run with the center. For example,
		// neighbours at (1,4), (2,4) and (3,5) around (3,4) keep the horizontal pair and discard
		// the single vertical one.
		if (listx.Count < 2)
			listx.Clear ();
		if (listy.Count < 2)
			listy.Clear ();
        // Two on each axis (2 + 2 = 4) is an L or T of five, flagged as magic. isMagic is only
        // ever set to true here, never reset.
        if (listx.Count > 0 && listy.Count > 0) {
            
			if(listx.Count + listy.Count == 4)
			{
                
				isMagic = true;
			}
		}
		foreach (Jewel j in listy) {
			listx.Add (j);
		}

		return listx;
	}

	/// <summary>
	/// Converts the screen point to world space and takes the first 2D collider there. Jewels are
	/// returned. An item collider only triggers CollectItem, and only in PLAYING. An ice collider
	/// returns its parent, and only in ITEMUSING.
	/// </summary>
	GameObject JewelTouchChecker (Vector3 mousePosition, Vector2 bonus = default(Vector2))
	{
		
		pointerPos = Camera.main.ScreenToWorldPoint (mousePosition);
		col2d = Physics2D.OverlapPoint (pointerPos+bonus);

		if (col2d != null) {
			if (col2d.tag.CompareTo (Valuables.JEWELTAG) == 0 ) {
				return col2d.gameObject;
			} else if (col2d.tag.CompareTo (Valuables.ITEMTAG) == 0 && gameState == Valuables.GameState.PLAYING) {
                
				CollectItem (col2d.gameObject);
			} else if (gameState == Valuables.GameState.ITEMUSING && col2d.tag.CompareTo (Valuables.ICETAG) == 0) {
				return col2d.transform.parent.gameObject;
			}
		}
		return null;
	}

	GameObject TouchChecker (Vector3 mousePosition)
	{
		Vector2 mousepos = Camera.main.ScreenToWorldPoint (mousePosition);
		Collider2D col2d = Physics2D.OverlapPoint (mousepos);
		GameObject tmpObj = null;
		if (col2d != null) {
			tmpObj = col2d.gameObject;
		}
		return tmpObj;
	}

	/// <summary>
	/// With an item preview active, the previewed cells are destroyed; otherwise the 3×3 block
	/// around (x,y).
	/// </summary>
	public void BoomPower (int x, int y)
	{
		SoundController.Sound.Boom ();
		EffectManager.manager.Boom (new Vector2 (x, y));
		if (cacheCell.Count == 0) {
			BoomWithoutCache (x, y);
		} else {
			BoomWithCache ();
		}
	}

	/// <summary>
	/// Destroys live jewels below type 9 in the clipped 3×3 block, passing 10, 20, 30 and so on in
	/// scan order (column by column, bottom to top within each column).
	/// </summary>
	void BoomWithoutCache (int x, int y)
	{
		int count = 1;
		for (int i = x - 1; i <= x + 1; i++) {
			for (int j = y - 1; j <= y + 1; j++) {
				if (i >= 0 && j >= 0 && j < GribManager.manager.mapSizeY && i < GribManager.manager.mapSizeX) {
					if (GribManager.manager.Jewels [i, j] != null && !GribManager.manager.Jewels [i, j].isDestroy && GribManager.manager.Jewels [i, j].JewelType < 9) {
						GribManager.manager.Jewels [i, j].JewelDestroy (count * 10);
						count++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Trusts the preview's cell choice and only re-checks that each cell still has a live jewel
	/// below type 9, passing true as the extra JewelDestroy flag.
	/// </summary>
	void BoomWithCache ()
	{
		int count = 1;
		for (int i = 0; i < cacheCell.Count; i++) {
			if (GribManager.manager.Jewels [(int)cacheCell [i].CellPosition.x, (int)cacheCell [i].CellPosition.y] != null
			    && !GribManager.manager.Jewels [(int)cacheCell [i].CellPosition.x, (int)cacheCell [i].CellPosition.y].isDestroy
			    && GribManager.manager.Jewels [(int)cacheCell [i].CellPosition.x, (int)cacheCell [i].CellPosition.y].JewelType < 9) {

				GribManager.manager.Jewels [(int)cacheCell [i].CellPosition.x, (int)cacheCell [i].CellPosition.y].JewelDestroy (count * 10, true);
				count++;
			}


		}
	}

	/// <summary>
	/// jewel2 returns to its own grid position. The MAGIC jewel's blast clears the other jewel's
	/// type, aimed at the MAGIC jewel's current local position, and then the MAGIC jewel is
	/// destroyed.
	/// </summary>
	void MagicPowerExe (Jewel jewel1, Jewel jewel2)
	{
		Common.common.moveTolocal (jewel2.gameObject, jewel2.JewelPosition * Valuables.cellSize, Valuables.SWAPTIME, birdMoving ());
		if (jewel1.JewelPower == Valuables.JewelPower.MAGIC) {
			MagicPower (jewel2.JewelType, jewel1.transform.localPosition);
			jewel1.JewelDestroy (10);
		} else if (jewel2.JewelPower == Valuables.JewelPower.MAGIC) {
			MagicPower (jewel1.JewelType, jewel2.transform.localPosition);
			jewel2.JewelDestroy (10);
		}
	}

	/** MagicPower Process it destroy same jewel type */
	public void MagicPower (int type, Vector2 target)
	{
		SoundController.Sound.Play (20);
		// A SPIRAL preview has already chosen the cells, so the cached path skips the type test.
		// Either path schedules a drop with 0.5 s extra.
		if (cacheCell.Count > 0) {
			MagicPowerCache (type, target);
		} else {
			MagicPowerWithoutCache (type, target);
		}
		WaitToDrop (0.5f);
	}

	/// <summary>
	/// Full-board scan for live jewels of the type, spawning a magic effect from each toward target
	/// before destroying it.
	/// </summary>
	void MagicPowerWithoutCache (int type, Vector2 target)
	{
		int count = 1;
		for (int i = 0; i < GribManager.manager.mapSizeX; i++) {
			for (int j = 0; j < GribManager.manager.mapSizeY; j++) {
				if (GribManager.manager.Jewels [i, j] != null && !GribManager.manager.Jewels [i, j].isDestroy && GribManager.manager.Jewels [i, j].JewelType == type) {
					EffectManager.manager.SpawnMagicEffect (type, GribManager.manager.Jewels [i, j], target);
					GribManager.manager.Jewels [i, j].JewelDestroy (count * 10);
					count++;
				}
			}
		}
	}

	/// <summary>
	/// Destroys whatever jewel sits in each previewed cell, passing (i + 1) × 10 by position in
	/// cacheCell.
	/// </summary>
	void MagicPowerCache (int type, Vector2 target)
	{
		for (int i = 0; i < cacheCell.Count; i++) {
			if (GribManager.manager.Jewels [(int)cacheCell [i].CellPosition.x, (int)cacheCell [i].CellPosition.y] != null) {
				EffectManager.manager.SpawnMagicEffect (type, GribManager.manager.Jewels [(int)cacheCell [i].CellPosition.x, (int)cacheCell [i].CellPosition.y], target);
				GribManager.manager.Jewels [(int)cacheCell [i].CellPosition.x, (int)cacheCell [i].CellPosition.y].JewelDestroy ((i + 1) * 10, true);
			}
		}
	}

	/** LightingPowe Cross Jewel On Way */
	public void LightingPower (int x, int y, bool drop)
	{
		EffectManager.manager.SetEffect (new Vector2 (x, y));
		SoundController.Sound.Play (16);
		int count = 1;
		// Expands the cross from (x,y) by distance i from 0 to 7 in all four directions together,
		// checking bounds on each arm.
		for (int i = 0; i < 8; i++) {
			if (x - i >= 0) {
				if (LightingPowerCondition (x - i, y)) {
					GribManager.manager.Jewels [x - i, y].JewelDestroy (count * 10);
					count++;
				}
			}

			if (x + i < GribManager.manager.mapSizeX) {
				if (LightingPowerCondition (x + i, y)) {
					GribManager.manager.Jewels [x + i, y].JewelDestroy (count * 10);
					count++;
				}
			}

			if (y - i >= 0) {
				if (LightingPowerCondition (x, y - i)) {
					GribManager.manager.Jewels [x, y - i].JewelDestroy (count * 10);
					count++;
				}
			}

			if (y + i < GribManager.manager.mapSizeY) {
				if (LightingPowerCondition (x, y + i)) {
					GribManager.manager.Jewels [x, y + i].JewelDestroy (count * 10);
					count++;
				}
			}
		}
		// Passing false leaves the refill to the caller.
		if (drop)
			WaitToDrop (0);
	}

	/// <summary>
	/// A target is valid only when the cell holds a jewel that is not already destroyed and has a
	/// type below 9.
	/// </summary>
	bool LightingPowerCondition (int x, int y)
	{
		if (GribManager.manager.Jewels [x, y] != null && !GribManager.manager.Jewels [x, y].isDestroy && GribManager.manager.Jewels [x, y].JewelType < 9) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spends a real life, and at zero switches to DELAY so normal input stops. The jewel is
	/// removed from play and its renderer hidden before the bird-flying effect starts.
	/// </summary>
	public void LifeDecrease (Jewel jewel)
	{
        Life--;

		if (Life <= 0) {
			gameState = Valuables.GameState.DELAY;
		}
		jewel.birdType = 1;
		jewel.remove ();
		jewel.Render.gameObject.SetActive (false);
		EffectManager.manager.BirdFlying (jewel,true);
	}

	/// <summary>
	/// Updates the heart display: it disables a heart, plays the animation on the next lower
	/// LifeFakeObj, and starts the game-over sequence once Life has reached zero.
	/// </summary>
	public void LifeDecrease ()
	{
		EffectManager.manager.DisableHeart (lifefake);
		lifefake--;
		if (lifefake >= 0) {
			LifeFakeObj [lifefake].SetActive (true);
			LifeFakeObj [lifefake].GetComponent<Animation> ().Play ("heart-1");
			SoundController.Sound.Play (19);
		}
		if (Life <= 0) {
			
			StartCoroutine (IEGameOver ());
		}
	}

	/// <summary>
	/// After a 0.2 s pause, shows an interstitial ad only if one is already loaded, then enters
	/// LOSE.
	/// </summary>
	IEnumerator IEGameOver()
	{
		yield return new WaitForSeconds (0.2f);
		if(GoogleMobileAd.IsInterstitialReady==true)
			GoogleMobileAd.ShowInterstitialAd();
		gameState = Valuables.GameState.LOSE;
		ShowGameOver ();
	}

	public void ShowGameOver ()
	{
		StartCoroutine (IEShowGameOver ());
	}

	/// <summary>
	/// Plays "Disable" on every jewel still on the grid, then shows the game-over UI after one
	/// second.
	/// </summary>
	IEnumerator IEShowGameOver ()
	{

		for (int i = 0; i < GribManager.manager.mapSizeX; i++) {

			for (int j = 0; j < GribManager.manager.mapSizeY; j++) {
				if (GribManager.manager.Jewels [i, j] != null) {
					GribManager.manager.Jewels [i, j].RenderAnimator.Play ("Disable");
				}
			}
		}
		yield return new WaitForSeconds (1);
		GPButtonController.buttoncontroller.GameOverUI.SetActive (true);

	}

	/// <summary>
	/// Tapping an item with stock above zero shows its matching Items preview object and makes it
	/// CurrentItem. An empty item does nothing.
	/// </summary>
	void CollectItem (GameObject Obj)
	{
		GameItem tmpObj = Obj.GetComponent<GameItem> ();

		if (tmpObj.Amount > 0) {
			switch (tmpObj.Type) {
			case Valuables.Item.SUPERBIRD:

				Items [0].gameObject.SetActive (true);
				CurrentItem = Items [0];
				break;
			case Valuables.Item.HAMMER:
				Items [1].gameObject.SetActive (true);
				CurrentItem = Items [1];
				break;
			case Valuables.Item.BOOM:

				Items [2].gameObject.SetActive (true);
				CurrentItem = Items [2];
				break;
			case Valuables.Item.SPIRAL:
				Items [3].gameObject.SetActive (true);
				CurrentItem = Items [3];
				break;
			case Valuables.Item.ROCKET:
				Items [4].gameObject.SetActive (true);
				CurrentItem = Items [4];
				break;
			}
		}
	}

	/// <summary>
	/// Marks the board busy before the item acts. SPIRAL works only on jewels with type below 6;
	/// otherwise input is reopened and no item is spent. HAMMER and ROCKET only start animations
	/// here, and the hits and the item deduction come later.
	/// </summary>
	void UsingItem (Valuables.Item itemtype, int x, int y)
	{
        Supporter.sp.reset(true);
        Doing = Valuables.Do.JEWELPROCESS;
        switch (itemtype) {
		case Valuables.Item.SUPERBIRD:
			EffectManager.manager.ItemAnimation [0].GetComponent<SuperBird> ().Targety = y;
			EffectManager.manager.ItemAnimation [0].SetActive (true);
			SuperBirdExe (y);
			break;
		case Valuables.Item.HAMMER:
			HammerActive (x, y);
			break;
		case Valuables.Item.BOOM:
            BoomExe (x, y);
            break;
		case Valuables.Item.SPIRAL:
			if (GribManager.manager.Jewels [x, y].JewelType < 6) {
				MagicPower (GribManager.manager.Jewels [x, y].JewelType, GribManager.manager.Jewels [x, y].transform.localPosition);
                DecreaseItem(Valuables.Item.SPIRAL);
            } else {
				Doing = Valuables.Do.CLICK;
			}
			break;
		case Valuables.Item.ROCKET:
			RocketExe (x);
			break;
		}
	}

	void SuperBirdExe (int y)
	{
		StartCoroutine (IE_SuperBirdExe (y));
	}

	/// <summary>
	/// Clears the hovered row from left to right, one cell every 0.15 s, then schedules a drop.
	/// count is never raised, so each jewel gets 10.
	/// </summary>
	IEnumerator IE_SuperBirdExe (int y)
	{
		int count = 1;
		SoundController.Sound.Play (13);
		for (int i = 0; i < GribManager.manager.mapSizeX; i++) {
			if (LightingPowerCondition (i, y)) {
				GribManager.manager.Jewels [i, y].JewelDestroy (count * 10, true);
			}


			yield return new WaitForSeconds (0.15f);
		}


		WaitToDrop ();
	}

	/// <summary>
	/// Plays the item's cancel effect, passing whether it was used, and hides its preview object;
	/// SUPERBIRD goes through DisableSuperBird instead. Every case restores PLAYING.
	/// </summary>
	void DeactiveItem (ItemUpdate item,bool isUsed)
	{
		switch (item.Type) {
		case Valuables.Item.SUPERBIRD:
			EffectManager.manager.ItemCancelEffect (Items [0].transform.localPosition, Valuables.Item.SUPERBIRD, isUsed, false);
			EffectManager.manager.DisableSuperBird (isUsed);
			gameState = Valuables.GameState.PLAYING;
			break;
		case Valuables.Item.HAMMER:
			EffectManager.manager.ItemCancelEffect (Items [1].transform.localPosition, Valuables.Item.HAMMER, isUsed, false);
			Items [1].gameObject.SetActive (false);
			gameState = Valuables.GameState.PLAYING;
			break;
		case Valuables.Item.BOOM:
			EffectManager.manager.ItemCancelEffect (Items [2].transform.localPosition, Valuables.Item.BOOM, isUsed, false);
			Items [2].gameObject.SetActive (false);
			gameState = Valuables.GameState.PLAYING;
			break;
		case Valuables.Item.SPIRAL:
			EffectManager.manager.ItemCancelEffect (Items [3].transform.localPosition, Valuables.Item.SPIRAL, isUsed, false);
			Items [3].gameObject.SetActive (false);
			gameState = Valuables.GameState.PLAYING;
			break;
		case Valuables.Item.ROCKET:
			EffectManager.manager.ItemCancelEffect (Items [4].transform.localPosition, Valuables.Item.ROCKET,isUsed, false);
			Items [4].gameObject.SetActive (false);

			gameState = Valuables.GameState.PLAYING;
			break;
		}
	}

	/// <summary>
	/// Destroys the target jewel, or for type 9 works through Virus. Reopens input when the target
	/// has birdType 2 or the virus call returns false. It always spends one hammer and schedules a
	/// drop, even on an empty cell.
	/// </summary>
	public void HammerExe(int x , int y)
	{
		if (GribManager.manager.Jewels [x, y] != null && !GribManager.manager.Jewels [x, y].isDestroy) {
			if (GribManager.manager.Jewels [x, y].JewelType != 9) {
				if (GribManager.manager.Jewels [x, y].birdType == 2) {
					Doing = Valuables.Do.CLICK;
				}

				GribManager.manager.Jewels [x, y].JewelDestroy (10, true);


			} else {
				if (Virus.VirusLifeDecrease () == false) {
					Doing = Valuables.Do.CLICK;

				} else {
					if (Virus.VirusLifeDecrease ())
						Virus.VirusJump ();
				}
			}
		}
		DecreaseItem (Valuables.Item.HAMMER);
		WaitToDrop ();
	}

	/// <summary>
	/// Only places and shows the hammer animation above the target jewel, storing x and y on it;
	/// the hit itself is done in HammerExe.
	/// </summary>
	void HammerActive (int x, int y)
	{
		SoundController.Sound.Hammer ();
		Hammer hammer = EffectManager.manager.ItemAnimation [1].GetComponent<Hammer> ();
		hammer.x = x;
		hammer.y = y;
		hammer.transform.position = GribManager.manager.Jewels [x, y].transform.position + new Vector3 (0.227f, 0.82f, -3.0f);
		hammer.gameObject.SetActive (true);
	}

	/// <summary>
	/// Blast, item deduction and drop happen at once; BoomPower uses the preview cells still in
	/// cacheCell.
	/// </summary>
	public void BoomExe (int x, int y)
	{
        BoomPower(x, y);
        DecreaseItem(Valuables.Item.BOOM);
        
        WaitToDrop ();
    }

	/// <summary>
	/// Places the rocket under column x, then flies an item sprite from the item slot to the
	/// rocket; StartRocket runs once that move is done.
	/// </summary>
	public void RocketExe (int x)
	{



		Rocket rocket = EffectManager.manager.ItemAnimation [2].GetComponent<Rocket> ();
		rocket.x = x;
		rocket.transform.localPosition = new Vector3 (x * Valuables.cellSize, -1f, -3f);
		SpriteRenderer s = EffectManager.manager.ItemCancelEffect (Items [4].transform.localPosition, Valuables.Item.ROCKET, false, true);
		s.sprite = Res.res.ItemSprite [3];
		s.gameObject.SetActive (true);
		s.GetComponent<Animation> ().Play ();
		Common.common.moveEffectTo (s.gameObject, rocket.transform.position , 6f, StartRocket (s.gameObject, x, rocket.gameObject));
	}

	IEnumerator StartRocket (GameObject obj, int x, GameObject rocket)
	{
		StartCoroutine (EffectManager.manager.IEDestroyItemEffect (obj));
		rocket.SetActive (true);
		StartCoroutine (IERocket (x));
		yield break;
	}

	/// <summary>
	/// Sweeps column x from index 0 upward, 0.1 s per cell. It then sweeps row mapSizeY-1 outward
	/// from x, 0.08 s per step. count keeps rising across both sweeps, and the item is spent only
	/// after both finish.
	/// </summary>
	IEnumerator IERocket(int x)
	{
		SoundController.Sound.Play (14);
		int count = 1;
		for(int i = 0; i < GribManager.manager.mapSizeY; i++)
		{
			if(GribManager.manager.Jewels[x, i] != null &&  !GribManager.manager.Jewels[x, i].isDestroy && GribManager.manager.Jewels[x, i].JewelType != 9)
			{
				GribManager.manager.Jewels[x, i].JewelDestroy(count*10, true);
				count++;
			}
			yield return new WaitForSeconds(0.1f);
		}
		EffectManager.manager.rocketfire (x, GribManager.manager.mapSizeY - 1);
		for (int i = 0; i < GribManager.manager.mapSizeX; i++) {
			if ((x - i) >= 0 && GribManager.manager.Jewels [x - i, GribManager.manager.mapSizeY - 1] != null && !GribManager.manager.Jewels [x - i, GribManager.manager.mapSizeY - 1].isDestroy) {

				GribManager.manager.Jewels [x - i, GribManager.manager.mapSizeY - 1].JewelDestroy (count * 10, true);
				count++;
			}
			if ((x + i) < GribManager.manager.mapSizeX && GribManager.manager.Jewels [x + i, GribManager.manager.mapSizeY - 1] != null && !GribManager.manager.Jewels [x + i, GribManager.manager.mapSizeY - 1].isDestroy) {

				GribManager.manager.Jewels [x + i, GribManager.manager.mapSizeY - 1].JewelDestroy (count * 10, true);
				count++;
			}
					
			yield return new WaitForSeconds(0.08f);
		
		}
		DecreaseItem (Valuables.Item.ROCKET);

		WaitToDrop ();
	} 

	/// <summary>
	/// Loads stored counts into the item colliders and refreshes their labels. Collider n pairs
	/// with KEYITEM[n-1], which is the pairing DecreaseItem relies on.
	/// </summary>
	public void GetPlayerItem ()
	{
		ItemColliders [1].Amount = PlayerPrefs.GetInt (Valuables.KEYITEM [0], 0);

		SetPlayerItem (ItemColliders [1]);
		ItemColliders [2].Amount = PlayerPrefs.GetInt (Valuables.KEYITEM [1], 0);
		SetPlayerItem (ItemColliders [2]);
		ItemColliders [4].Amount = PlayerPrefs.GetInt (Valuables.KEYITEM [3], 0);
		SetPlayerItem (ItemColliders [4]);
		ItemColliders [3].Amount = PlayerPrefs.GetInt (Valuables.KEYITEM [2], 0);
		SetPlayerItem (ItemColliders [3]);
	}

	/// <summary>
	/// The item enum value minus one selects the UIItem slot. Its first child shows the count and
	/// is hidden at zero or below.
	/// </summary>
	private void SetPlayerItem (GameItem gameitem)
	{
		int index = (int)gameitem.Type;
		if (gameitem.Amount <= 0) {
			UIItem [index - 1].transform.GetChild (0).gameObject.SetActive (false);
		} else {
			UIItem [index - 1].transform.GetChild (0).gameObject.SetActive (true);
			UIItem [index - 1].transform.GetChild (0).GetComponent<Text> ().text = gameitem.Amount.ToString ();
		}
	}

	/// <summary>
	/// Reads the stored count, not the collider's Amount, lowers it by one and writes it back to
	/// PlayerPrefs, the collider and the label. Enum value n uses key n-1 and collider n.
	/// </summary>
	void DecreaseItem (Valuables.Item itemtype)
	{
		int index = (int)itemtype;

		int decreaseAm = PlayerPrefs.GetInt (Valuables.KEYITEM [index - 1], 0);

		decreaseAm--;
		ItemColliders [index].Amount = decreaseAm;
		PlayerPrefs.SetInt (Valuables.KEYITEM [index - 1], decreaseAm);
		SetPlayerItem (ItemColliders [index]);

	}

	/// <summary>
	/// Leaving JEWELPROCESS reopens input and asks Supporter for a hint. If it reports no further
	/// moves, the grid is reloaded and the help step is skipped. Help restarts otherwise, and is
	/// disabled again if the game is paused.
	/// </summary>
	public void EnableClick(Jewel Obj)
	{
            if (Doing == Valuables.Do.JEWELPROCESS)
            {
                Doing = Valuables.Do.CLICK;
                lastJewel = null;
                
                Supporter.sp.GetSupport(false);
                if(!Supporter.sp.ismoremove)
                {
                   
                    GribManager.manager.ReLoad();
                    return;
                }
            }
            if (Help.help != null)
            {
                Help.help.HelpStart();
                if (gameState == Valuables.GameState.PAUSE)
                {
                    Help.help.DiableHelp(true);
                    Supporter.sp.DisableSP();
                }

            }
    }

	/// <summary>
	/// Size 4 turns a 2×2 block; any other size turns the 8-cell ring of a 3×3 block.
	/// </summary>
	void TornadoExe (Tornado tornado)
	{
		if (tornado.Size == 4) {
			TornadoExesize4 (tornado.x, tornado.y);
		} else {
			TornadoExesize8 (tornado.x, tornado.y);
		}
	}

	/// <summary>
	/// Covers (x,y), (x,y-1), (x+1,y-1) and (x+1,y). The core is removed from Jewels before its
	/// neighbours move so its cell is free for them; TornadoPiece does no bounds check, so the
	/// block must lie inside the grid.
	/// </summary>
	void TornadoExesize4 (int x, int y)
	{
		Jewel core = GribManager.manager.Jewels [x, y];
		GribManager.manager.Jewels [x, y] = null;
		TornadoPiece (x, y - 1, 4);

		TornadoPiece (x + 1, y - 1, 1);
		TornadoPiece (x + 1, y, 2);

		if (core != null)
			core.TorndoMoving (3);
	}

	/// <summary>
	/// Covers the ring of cells x to x+2 and y-2 to y around (x+1,y-1), moving each piece with the
	/// axis given here and the removed core last.
	/// </summary>
	void TornadoExesize8 (int x, int y)
	{
		Jewel core = GribManager.manager.Jewels [x, y];
		GribManager.manager.Jewels [x, y] = null;

		TornadoPiece (x, y - 1, 4);
		TornadoPiece (x, y - 2, 4);
		TornadoPiece (x + 1, y - 2, 1);
		TornadoPiece (x + 2, y - 2, 1);
		TornadoPiece (x + 2, y - 1, 2);
		TornadoPiece (x + 2, y, 2);
		TornadoPiece (x + 1, y, 3);

		if (core != null)
			core.TorndoMoving (3);
	}

	void TornadoPiece (int x, int y, int axis)
	{
		if (GribManager.manager.Jewels [x, y] != null && !GribManager.manager.Jewels [x, y].isDestroy) {
			GribManager.manager.Jewels [x, y].TorndoMoving (axis);
		}
	}

	/// <summary>
	/// Turns every registered tornado in list order, then updates the tornado text.
	/// </summary>
	public void ExeAllTornado ()
	{
		for (int i = 0; i < Tornados.Count; i++) {
			TornadoExe (Tornados [i]);
		}
		EffectManager.manager.SetTornadoText (true);



	}

	/// <summary>
	/// Freezes the active cells in the 3×3 block around (x,y), clipped to the grid.
	/// </summary>
	public void FzBoomPower (int x, int y)
	{

		for (int i = x - 1; i <= x + 1; i++) {
			for (int j = y - 1; j <= y + 1; j++) {
				if (i >= 0 && j >= 0 && i < GribManager.manager.mapSizeX && j < GribManager.manager.mapSizeY && GribManager.manager.Cells [i + j * 8].isActiveAndEnabled) {
					GribManager.manager.Cells [i + (j * 8)].FreezeCell ();
				}
			}
		}
	}

	/// <summary>
	/// Switching to WIN first means a later CheckWin cannot start the bonus sequence again.
	/// </summary>
	public void Win ()
	{

		gameState = Valuables.GameState.WIN;
        StartCoroutine(WinTime());
    }


    /// <summary>
    /// Bonus sequence. For example, with Life 3 and no powers left: three loops each play a heart
    /// bonus and lower Life to 2, 1 and 0. At zero the board is rechecked for powers until none
    /// remain, then the loop ends and the panel waits for input to reopen.
    /// </summary>
    IEnumerator WinTime(){

        bool isMorePower =true;
        bool isTitle = false;
        bool turn = false;



        while (isMorePower) {
			// Waits whenever the board is still resolving, so each step starts from a settled
			// grid.
			if (Doing != Valuables.Do.CLICK) {

				yield return new WaitForSeconds (0.2f);

			} else {

				if(isTitle==false)
                {
                    SoundController.Sound.BonusTimeStart();
                    isTitle = true;
					GPButtonController.buttoncontroller.WinTitle.SetActive (true);
					EffectManager.manager.Tesla [0].SetActive(false);
					yield return new WaitForSeconds (2.5f);
					GPButtonController.buttoncontroller.WinTitle.SetActive (false);
					LifeFakeObj [3].SetActive (true);
					yield return new WaitForSeconds (1.5f);

				}

				yield return new WaitForSeconds(0.5f);

				if (turn == false) {
					turn = true;
					// Fires every power jewel on the board; if any fired, input is blocked and the
					// loop waits for the results before checking again.
					isMorePower = destroyjewelpower ();
				    if (isMorePower == true)
				    {
				        Doing = Valuables.Do.JEWELPROCESS;
				        turn = false;
				        continue;
				    }
				    else
				    {
				       
				        if (Life <= 0)
				            break;
				    }
			    }

                // While turn stays true, later loops skip the power check and only spend lives;
                // Life reaching zero resets turn so the board is checked one final time.
                EffectManager.manager.HeartBonus (Life - 1);
				Life--;

				yield return new WaitForSeconds (1f);

				isMorePower = true;
				if (Life <= 0) {
					turn = false;
				}
				yield return new WaitForSeconds (0.2f);
			}

		}

        yield return null;
		while (Doing != Valuables.Do.CLICK) {
			yield return new WaitForSeconds (0.2f);

		}
       

        ShowWinPanel ();
	}

	/// <summary>
	/// Reports whether any power jewel was fired, which is what keeps WinTime looping.
	/// </summary>
	bool destroyjewelpower ()
	{
		bool returnvalue = false;
		// Bound is the last cell index plus one with the row stride of 8. A grid of 8 by 9 gives 8
		// + 8 × 8 = 72.
		for (int i = 0; i < GribManager.manager.mapSizeX + (GribManager.manager.mapSizeY - 1) * 8; i++) {
			if (GribManager.manager.Cells [i].isActiveAndEnabled == true) {
				int x = (int)GribManager.manager.Cells [i].CellPosition.x;
				int y = (int)GribManager.manager.Cells [i].CellPosition.y;
				if (GribManager.manager.Jewels [x, y] != null && !GribManager.manager.Jewels [x, y].isDestroy
				    && GribManager.manager.Jewels [x, y].JewelPower != Valuables.JewelPower.NOMAL) {
					if (DestroyPower (GribManager.manager.Jewels [x, y])) {
						returnvalue = true;
					}
				}

			}
		}

		return returnvalue;
	}

	public void ShowWinPanel ()
	{
		GPButtonController.buttoncontroller.WinUI.SetActive (true);
        if(GoogleMobileAd.IsInterstitialReady==true)
        GoogleMobileAd.ShowInterstitialAd();
    }

	/// <summary>
	/// BOOM and LIGHTING fire at the jewel's own position and schedule a drop. MAGIC clears a
	/// random type from 0 to 5, since Range's integer upper bound is exclusive. Normal jewels
	/// return false.
	/// </summary>
	bool DestroyPower (Jewel jewel)
	{
		switch (jewel.JewelPower) {
		case Valuables.JewelPower.BOOM:
			BoomPower ((int)jewel.JewelPosition.x, (int)jewel.JewelPosition.y);
			WaitToDrop ();
			return true;
		case Valuables.JewelPower.LIGHTING:
            jewel.JewelDestroy(10, false);
            WaitToDrop();
            return true;
		case Valuables.JewelPower.MAGIC:
			int type = UnityEngine.Random.Range (0, 6);
			MagicPower (type, jewel.JewelPosition * Valuables.cellSize);
			jewel.JewelDestroy (10);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Wins only from PLAYING once Target reaches the goal; in any other state nothing happens.
	/// </summary>
	public void CheckWin ()
	{
		if (gameState == Valuables.GameState.PLAYING && Target >= Valuables.GAMETARGET) {
			Win ();
		}
	}

	/// <summary>
	/// Unlocks the first locked entry within MaxLevel and saves all data at once. If every level is
	/// already unlocked, nothing is saved.
	/// </summary>
	public void UnLockNextLevel ()
	{
		for (int i = 0; i < Valuables.MaxLevel; i++) {
			if (DataLoader.MyData [i].Locked) {
				DataLoader.MyData [i].Locked = false;
				PlayerUtils pu = new PlayerUtils ();
				pu.Save (DataLoader.MyData);
				return;
			}
		}
	}
}

/*
 * Builds and runs a match-grid board: it reads a level text asset into active cells, frames them
 * with border pieces, fills them with jewels in a snaking order, refills the top row, turns
 * bottom-row jewels into birds and reshuffles the board through a box animation. MapReader must
 * run first, because it sets mapSizeX/mapSizeY, activates Cells and allocates Jewels, which every
 * later method reads. Cells and BirdList are flat arrays with a row stride of 8, while Jewels is
 * indexed [x, y] with y = 0 as the bottom row. New jewels are taken from the front of JewelsBox,
 * and the reshuffle puts jewels into it and takes them out again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GribManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake; other scripts reach the board through it.
    /// </summary>
    public static GribManager manager;

    /// <summary>
    /// Index 0 holds the border pieces; indexes 1 to 3 share its offset at stepped depths; index 4
    /// holds the target texts. All are positioned in SetRootParent.
    /// </summary>
    public Transform[] Parent;

    public int mapSizeX;
    public int mapSizeY;

    /// <summary>
    /// Jewel pool: spawns take and remove element 0, so it must hold enough jewels for every spawn.
    /// </summary>
    public List<Jewel> JewelsBox;
    /// <summary>
    /// Scratch list of bottom-row candidates, rebuilt by each AddBird call.
    /// </summary>
    private List<Jewel> PreBirdList;
    /// <summary>
    /// 64 slots (8 by 8), indexed x + y * 8 like Cells.
    /// </summary>
    public Jewel[] BirdList;
    public Cell[] Cells;
    /// <summary>
    /// Allocated by MapReader as [mapSizeX, mapSizeY]; null or isDestroy both count as an empty
    /// slot.
    /// </summary>
    public Jewel[,] Jewels;
    private Jewel jewelTmp;

    public SpriteRenderer boxSpriteRenderer;
    /// <summary>
    /// Re-entry guard for ReCreate, so only one reshuffle runs at a time.
    /// </summary>
    private bool recreateting;
    /// <summary>
    /// Set once the first fill ends, which stops the scripted early-level layouts.
    /// </summary>
    private bool firstCreate;

    /// <summary>
    /// Next position in the StaticMap sequence; it advances once per scripted jewel and is not
    /// reset here.
    /// </summary>
    private int staticMapIndex;

    private void Awake()
    {
        manager = this;
        PreBirdList = new List<Jewel>();
        BirdList = new Jewel[64];
    }

    /// <summary>
    /// Tokens come from splitting on tab and newline: width, height, width*height cell types row by
    /// row from y = 0, then the bird target, a tornado flag and the tornado data. For a 3x2 map the
    /// cell types are tokens 2 to 7, the target is token 8 and the flag is token 9. Border and
    /// SetRootParent come after the cell loop because they read active cells and GAMETARGET.
    /// </summary>
    public void MapReader(int level)
    {
        TextAsset textasset = (TextAsset)Resources.Load("Maps/" + level, typeof(TextAsset));
        string stringv = textasset.ToString();
        string[] stringresult = stringv.Split('\t', '\n');
        mapSizeX = int.Parse(stringresult[0]);
        mapSizeY = int.Parse(stringresult[1]);
        bool virusOn = false;
        for (int i = 0; i < mapSizeY; i++)
        {
            for (int j = 0; j < mapSizeX; j++)
            {
                int type = int.Parse(stringresult[i * mapSizeX + j + 2]);
                if (type > 0)
                {
                    // Cell index uses stride 8 rather than mapSizeX, so a map must be at most 8
                    // wide.
                    Cells[i * 8 + j].gameObject.SetActive(true);
                    Cells[i * 8 + j].SetCellInfo(type);
                    Cells[i * 8 + j].CellPosition = new Vector2(j, i);
                    // A type 13 cell records its position on the existing Virus jewel, which
                    // JewelsIns reuses instead of a pool jewel.
                    if (type == 13)
                    {
                        virusOn = true;
                        GameController.action.Virus.JewelPosition = new Vector2(j, i);
                    }
                }
            }
        }
        // The Virus object is destroyed when no type 13 cell exists, so later code checks Virus !=
        // null.
        if (!virusOn)
        {
            Destroy(GameController.action.Virus.gameObject);
        }
        Valuables.GAMETARGET = int.Parse(stringresult[mapSizeX * mapSizeY + 2]);
        if (bool.Parse(stringresult[mapSizeX * mapSizeY + 3]))
        {
            SetTornado(stringresult, mapSizeX * mapSizeY + 4);
        }
        EffectManager.manager.UIText[2].text = level.ToString();
        SetRootParent();
        Border();
        Jewels = new Jewel[mapSizeX, mapSizeY];
    }

    /// <summary>
    /// The token at start is the tornado count, and each tornado uses the next five tokens: size,
    /// float X, float Y, then integer x and y. For an 8x8 map start is 68, so tornado 0 reads
    /// tokens 69 to 73 and tornado 1 reads 74 to 78.
    /// </summary>
    private void SetTornado(string[] stringresult, int start)
    {
        int tornadostart = int.Parse(stringresult[start]);
        int cnt = 0;
        while (tornadostart > 0)
        {
            Tornado tornado = new Tornado
            {
                Size = int.Parse(stringresult[start + cnt * 5 + 1]),
                x = int.Parse(stringresult[start + cnt * 5 + 4]),
                y = int.Parse(stringresult[start + cnt * 5 + 5])
            };
            GameController.action.Tornados.Add(tornado);
            // The position floats are parsed with the invariant culture, so the map file's decimal
            // point parses the same under any device locale.
            Vector3 setpos = new Vector3(float.Parse(stringresult[start + cnt * 5 + 2], CultureInfo.InvariantCulture), float.Parse(stringresult[start + cnt * 5 + 3], CultureInfo.InvariantCulture), -0.05f);
            EffectManager.manager.InsTornado(setpos, tornado.Size);
            cnt++;
            tornadostart--;
        }
    }

    /// <summary>
    /// Shifts the board so it is centred: the offset is (1 - size) * cellSize / 2, which is -3.5
    /// cells for 8 columns. The y value also gets +0.2. Parent[0] keeps a fixed x of -7.
    /// </summary>
    private void SetRootParent()
    {
        float y = (-mapSizeY + 1) * (Valuables.cellSize / 2) + 0.2f;
        Parent[0].localPosition = new Vector3(-7, y);
        Parent[1].localPosition = new Vector3((-mapSizeX + 1) * (Valuables.cellSize / 2), y);
        // Same offset as Parent[1], pushed toward the camera in 0.1 steps so these layers draw in
        // front.
        Parent[2].localPosition = new Vector3((-mapSizeX + 1) * (Valuables.cellSize / 2), y, -0.1f);
        Parent[3].localPosition = new Vector3((-mapSizeX + 1) * (Valuables.cellSize / 2), y, -0.2f);
        Parent[4].GetChild(3).GetComponent<UnityEngine.UI.Text>().text = Valuables.GAMETARGET.ToString();
        Parent[4].GetChild(1).GetComponent<UnityEngine.UI.Text>().text = "Rescue " + Valuables.GAMETARGET + " birds to win";
        EffectManager.manager.Settaget();
        EffectManager.manager.SetTrapPosition(mapSizeY, Parent[0].localPosition);
    }

    /// <summary>
    /// Entry point for the first board fill once MapReader has run.
    /// </summary>
    public void JewelGribCreate()
    {
        StopCoroutine ("JewelsCreate");
        StartCoroutine(JewelsCreate());
    }

    public void ReLoad()
    {
        StopCoroutine("ReCreate");
        StartCoroutine(ReCreate());
    }

    /// <summary>
    /// Fills rows from the bottom up in snake order: row 0 left to right, row 1 right to left, and
    /// so on. For width 3, row 0 visits 0,1,2, then loopX reaches 3 and exits; x flips to -1 and
    /// row 1 starts at 2 and visits 2,1,0. The current direction goes to JewelsIns, so match
    /// avoidance only checks the neighbours already placed on that row.
    /// </summary>
    private IEnumerator JewelsCreate()
    {
        GameController.action.gameState = Valuables.GameState.PREPARE;
        int loopX = 0;
        int x = 1;
        int y = 0;
        
        while (y < mapSizeY)
        {
            while (loopX >= 0 && loopX < mapSizeX)
            {
                if (Cells[loopX + y * 8].isActiveAndEnabled)
                {
                    // The jewel is created at basePosY in its column and then moved to its slot at
                    // y * cellSize.
                    StartCoroutine(Common.moveFromLocal(JewelsIns(loopX, y,true,x),new Vector3(loopX * Valuables.cellSize, y * Valuables.cellSize), 10f));
                    Cells[loopX + y * 8].SetDropTrend();
                }
                // The delay applies to inactive cells too, so holes keep the same pace as filled
                // cells.
                yield return new WaitForSeconds(0.015f);

                loopX += x;
            }            
            x = -x;
            if (x > 0)
            {
                loopX = 0;
            }
            else
            {
                loopX = mapSizeX-1;
            }
            yield return new WaitForSeconds(0.035f);
            y++;
        }
        // Set before the trap sequence, so any spawn after the fill uses random types.
        firstCreate = true;
        yield return new WaitForSeconds(0.5f);
        EffectManager.manager.Trap.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(0.8f);
        SoundController.Sound.StartTrap();
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(EffectManager.manager.HeartStart());
    }

    /// <summary>
    /// Starts a reshuffle directly; if one is already running, the recreateting guard ends the new
    /// one at once.
    /// </summary>
    public void TestNomoremove()
    {
        StartCoroutine(ReCreate());
    }


    /// <summary>
    /// Reshuffle played as an animation: every live jewel flies into the box at the board centre,
    /// the box animates, then each jewel flies back to its own slot with a new type. When the
    /// shuffle finishes, the Supporter is asked again; if it still reports no move, another
    /// reshuffle starts. Otherwise play resumes.
    /// </summary>
    private IEnumerator ReCreate()
    {
        if (recreateting) yield break;
        if (!recreateting)
        {
            recreateting = true;
            GameController.action.gameState = Valuables.GameState.PREPARE;
            EffectManager.manager.Nomoremove();
            yield return new WaitForSeconds(2f);
            boxSpriteRenderer.gameObject.SetActive(true);
            boxSpriteRenderer.sprite = Res.res.BoxSprites[0];
            boxSpriteRenderer.transform.GetChild(0).transform.localPosition = new Vector3(0, 0.13f, -0.01f);
            boxSpriteRenderer.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 358.9999f);
            yield return new WaitForSeconds(0.3f);
            // Board centre in local units; for 8 by 8 that is 3.5 cells on each axis, at z -0.5 in
            // front of the jewels.
            Vector3 zeroPos = new Vector3((mapSizeX - 1) / 2f * Valuables.cellSize, (mapSizeY - 1) / 2f * Valuables.cellSize, -0.5f);
            boxSpriteRenderer.transform.localPosition = new Vector3(boxSpriteRenderer.transform.localPosition.x, boxSpriteRenderer.transform.localPosition.y, -0.4f);
            // Stops every coroutine running on Common.common before its moveTolocal is used to
            // gather the jewels.
            Common.common.StopAllCoroutines();
            int cnt = 0;
            int sprite = 0;
            boxSpriteRenderer.transform.GetChild(0).GetComponent<Animation>().Play("box2");
            yield return new WaitForSeconds(1);
            for (int x = 0; x < mapSizeX; x++)
            {
                for (int y = 0; y < mapSizeY; y++)
                {
                    if (Jewels[x, y] != null && !Jewels[x, y].isDestroy)
                    {
                        // The jewel is added to the pool while it sits in the box;
                        // ReJewelGribCreate removes it again, and its Jewels slot is left
                        // unchanged throughout.
                        JewelsBox.Add(Jewels[x, y]);
                        Jewels[x, y].gameObject.transform.localPosition += new Vector3(0, 0, -0.5f);
                        Common.common.moveTolocal(Jewels[x, y].gameObject, zeroPos, 0.5f, HideJewel(Jewels[x, y].gameObject));
                        cnt++;
                        yield return new WaitForSeconds(0.05f);
                        // Box sprite steps when the count passes size/(4 - sprite), using integer
                        // division. For 64 jewels the thresholds are 16, 21, 32 and 64, so the
                        // sprite changes after the 17th, 22nd and 33rd jewel. The last threshold
                        // can't be passed, so BoxSprites indices stay at 3 or below.
                        if (cnt > mapSizeX * mapSizeY / (4 - sprite))
                        {
                            sprite++;
                            boxSpriteRenderer.sprite = Res.res.BoxSprites[sprite];
                        }
                    }
                }
            }
            yield return new WaitForSeconds(0.5f);
            boxSpriteRenderer.transform.GetChild(0).GetComponent<Animation>().Play("box1");
            yield return new WaitForSeconds(1.0f);
            boxSpriteRenderer.GetComponent<Animation>().Play("lac");
            yield return new WaitForSeconds(1f);
            boxSpriteRenderer.transform.GetChild(0).GetComponent<Animation>().Play("box2");
            yield return new WaitForSeconds(1f);
            ReJewelGribCreate();
            boxSpriteRenderer.gameObject.SetActive(false);
            boxSpriteRenderer.transform.localPosition = new Vector3(boxSpriteRenderer.transform.localPosition.x, boxSpriteRenderer.transform.localPosition.y, -0.15f);
            yield return new WaitForSeconds(0.5f);
            // The guard is cleared before the move check below, so a follow-up ReCreate is not
            // blocked by it.
            recreateting = false;
        }

        Supporter.sp.GetSupport(false);
        if (!Supporter.sp.ismoremove)
        {
            StartCoroutine(ReCreate());
            yield break;
        }
        GameController.action.gameState = Valuables.GameState.PLAYING;
        GPButtonController.buttoncontroller.pausebt.enabled = true;
    }
    /// <summary>
    /// Columns run from left to right and each column from the bottom up. So when randomjewel
    /// checks the left and lower neighbours with direction 1, those already have their new types.
    /// Type 9 jewels keep their type and only move back.
    /// </summary>
    private void ReJewelGribCreate()
    {

        for (int i = 0; i < mapSizeX; i++)
        {
            for (int j = 0; j < mapSizeY; j++)
            {
                if (Jewels[i, j] != null && !Jewels[i, j].isDestroy)
                {
                    JewelsBox.Remove(Jewels[i, j]);
                    Common.common.moveTolocal(Jewels[i, j].gameObject, Jewels[i, j].JewelPosition * Valuables.cellSize, 0.5f);
                    if (Jewels[i, j].JewelType != 9)
                    {
                        Jewels[i, j].SetSprite(randomjewel(i, j, 1));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns a jewel at (x, y): it reuses the Virus if it sits at that cell, otherwise it takes
    /// pool element 0. Before firstCreate, levels 1 to 4 take types in order from the StaticMap row
    /// for the level, one per active non-virus cell in snake order. Otherwise the type is random,
    /// and with avoidMatch it avoids making a three-in-a-row.
    /// </summary>
    private Jewel JewelsIns(int x,int y,bool avoidMatch,int direction)
    {
        if(GameController.action.Virus!=null && GameController.action.Virus.JewelPosition == new Vector2(x, y))
        {
            jewelTmp = GameController.action.Virus;
        }
        else
        {
            jewelTmp = JewelsBox[0];
            JewelsBox.RemoveAt(0);
            int type;
            if (PLayerInfo.MapPlayer.Level < 5 && !firstCreate)
            {
                type = StaticMap.mStatic[PLayerInfo.MapPlayer.Level - 1][staticMapIndex];
                staticMapIndex++;
            }
            else
            {
                if (avoidMatch)
                {
                    type = randomjewel(x, y, direction);
                }
                else
                {
                    // Random.Range with integer bounds excludes the upper bound, so this gives
                    // types 0 to 5.
                    type = Random.Range(0, 6);
                }
            }
            jewelTmp.JewelType = type;
            jewelTmp.Render.sprite = Res.res.jewelSprites[type];
        }
        // The animator controller is cleared first and set again after the state reset below; the
        // controller chosen depends on whether the type is 9.
        jewelTmp.RenderAnimator.runtimeAnimatorController = null;
        jewelTmp.gameObject.SetActive(true);
        jewelTmp.JewelPosition = new Vector2(x, y);
        // Starts at basePosY in the column, not at the slot; callers move or drop it into place.
        jewelTmp.transform.localPosition = new Vector3(x * Valuables.cellSize, Valuables.basePosY);
        jewelTmp.JewelPower = Valuables.JewelPower.NOMAL;
        jewelTmp.GetComponent<Collider2D>().enabled = true;
        jewelTmp.Render.gameObject.SetActive(true);
        jewelTmp.Render.transform.localPosition = Vector3.zero;
        jewelTmp.Render.transform.localScale = new Vector3(1, 1, 1);
        jewelTmp.Render.transform.localEulerAngles = Vector3.zero;
        jewelTmp.isDestroy = false;
        jewelTmp.birdType = 0;
        jewelTmp.isMove = false;
        Jewels[x, y] = jewelTmp;
        if (jewelTmp.JewelType != 9)
        {
            jewelTmp.RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[6];
        }
        else
        {
            jewelTmp.RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[8];
        }
        return jewelTmp;
    }

    /// <summary>
    /// Places a jewel with a given type and power directly at its slot, first destroying any live
    /// jewel there. It always takes a pool jewel, even at the Virus position. The sprite comes from
    /// the power's sprite table indexed by type. MAGIC ignores the type and uses jewelSprites[6].
    /// </summary>
    public Jewel JewelsIns(int x, int y, int type,Valuables.JewelPower power)
    {
        if(Jewels[x, y] != null && !Jewels[x, y].isDestroy)
        {
            Jewels[x, y].JewelDestroy(10, false, true);
        }
        Jewel target = JewelsBox[0];
        JewelsBox.RemoveAt(0);
        target.gameObject.SetActive(true);
        target.JewelPosition = new Vector2(x, y);
        target.transform.localPosition = new Vector3(x * Valuables.cellSize, y * Valuables.cellSize);
        target.JewelType = type;
        target.Render.transform.localPosition = Vector3.zero;
        target.Render.transform.localScale = new Vector3(1, 1, 1);
        target.Render.transform.localEulerAngles = Vector3.zero;
        target.JewelPower = power;
        target.GetComponent<Collider2D>().enabled = true;
        target.Render.gameObject.SetActive(true);
        target.isDestroy = false;
        target.birdType = 0;
        target.isMove = false;
        target.RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[6];
        Jewels[x, y] = target;
        switch (power)
        {
            case Valuables.JewelPower.BOOM:
                EffectManager.manager.JewelBoom(target.Render.transform);
                target.Render.sprite = Res.res.BoomPowerSprite[type];
                break;
            case Valuables.JewelPower.LIGHTING:
                EffectManager.manager.JewelLighting(target.Render.transform);
                target.Render.sprite = Res.res.LightPowerSprite[type];
                break;
            case Valuables.JewelPower.MAGIC:
                EffectManager.manager.JewelMagic(target.Render.transform);
                target.Render.sprite = Res.res.jewelSprites[6];
                break;
            case Valuables.JewelPower.FREEZEBOOM:
                target.Render.sprite = Res.res.FzBoomSprites[type];
                target.SetFzBoomCd();
                break;
            default:
                target.Render.sprite = Res.res.jewelSprites[type];
                break;
        }
        return target;
    }
    /// <summary>
    /// Calls JewelDrop on every live jewel, row by row from the bottom.
    /// </summary>
    public void DropAllJewel()
    {
        int cnt = 0;
        for (int i = 0; i < mapSizeY; i++)
        {
            for (int j = 0; j < mapSizeX; j++)
            {
                if (Jewels[j, i] != null && !Jewels[j, i].isDestroy)
                {
                    Jewels[j, i].JewelDrop();
                    cnt++;
                }
            }
        }
    }
    /// <summary>
    /// Candidates are only bottom-row (y = 0) live jewels that are not already birds. The number of
    /// attempts is stepCount / 7 + 1, so steps 0 to 6 give 1, 7 to 13 give 2 and 20 gives 3.
    /// </summary>
    public void AddBird(int stepCount)
    {
        PreBirdList.Clear();
        for (int x = 0; x < mapSizeX; x++)
        {
            if (Jewels[x, 0] != null && !Jewels[x, 0].isDestroy && Jewels[x, 0].birdType == 0)
            {
                PreBirdList.Add(Jewels[x, 0]);
            }
        }
        int loop = stepCount / 7 + 1;
        BirdSpawn(loop);
    }
    /// <summary>
    /// Picks candidates at random without replacement. A pick that fails the checks, such as type 9
    /// or above, still uses up one attempt. The loop ends early when no candidates remain.
    /// </summary>
    private void BirdSpawn(int loop)
    {
        while (loop > 0)
        {
            if (PreBirdList.Count > 0)
            {
                Jewel getBird = PreBirdList[Random.Range(0, PreBirdList.Count)];
                if (getBird != null && !getBird.isDestroy && getBird.birdType == 0 && getBird.JewelType < 9)
                {
                    getBird.birdTransfigure();
                }
                PreBirdList.Remove(getBird);
            }
            else
            {
                break;
            }
            loop--;
        }
    }
    /// <summary>
    /// Refills the top row. In each pass, every active top cell with an empty slot gets a new
    /// jewel, which then starts dropping. Each pass stacks its jewels one cellSize higher, so pass
    /// 0 spawns at basePosY and pass 2 at basePosY + 2 * cellSize. Another pass runs only if the
    /// previous one spawned something, which needs JewelDrop to have emptied top slots again. The
    /// 100-pass cap stops the loop.
    /// </summary>
    public void SpawnNewJewel()
    {

        bool IsLoop = true;
        int cnt=0;
        int yPlus = 0;
        while (IsLoop)
        {
            cnt++;
            IsLoop = false;
            for (int i = 0; i < mapSizeX; i++)
            {
                // Only slots that are null count here; a slot holding a jewel marked isDestroy is
                // not refilled.
                if (Cells[(mapSizeY - 1) * 8 + i].isActiveAndEnabled && Jewels[i, mapSizeY - 1] == null)
                {
                    IsLoop = true;
                    Jewel tmpjewel = JewelsIns(i, mapSizeY - 1,false,1);
                    tmpjewel.transform.localPosition = new Vector2(i * Valuables.cellSize, Valuables.basePosY+Valuables.cellSize*yPlus);
                    tmpjewel.JewelDrop();
                    GameController.action.lastJewel = tmpjewel;
                }
            }
            yPlus++;
            if (cnt >= 100)
            {
                Debug.LogError("Loop is more than 100 times.");
                break;
            }
        }
    }
    /// <summary>
    /// Moves each live bird that is not already moving, scanning all 64 slots, then makes the Virus
    /// jump if it exists.
    /// </summary>
    public void BirdMove()
    {
        for (int i = 0; i < BirdList.Length; i++)
        {
            if (BirdList[i] != null && !BirdList[i].isDestroy && !BirdList[i].isMove)
            {
                BirdList[i].BirdMove();
            }
        }
        if (GameController.action.Virus != null)
        {
            GameController.action.Virus.VirusJump();
        }
    }



    /// <summary>
    /// Draws types 0 to 5 until one would not make three in a row with the two jewels below or the
    /// two on the side already filled. Direction above 0 checks x-1 and x-2; otherwise it checks
    /// x+1 and x+2. If both lower jewels are type 3, then 3 is rejected. A null neighbour or a
    /// board edge lets any value pass. After 101 rejections it logs an error and returns 0.
    /// </summary>
    private int randomjewel(int x, int y, int direction)
    {
        int r = -1;
        int cnt = 0;
        while (true)
        {
            r = Random.Range(0, 6);
            if (y < 2 ||
                Jewels[x, y - 1] == null ||
                Jewels[x, y - 2] == null ||
                Jewels[x, y - 1].JewelType != r ||
                Jewels[x, y - 2].JewelType != r)
            {          
                if(direction > 0)
                {
                    if (x < 2 ||
                    Jewels[x - 1, y] == null ||
                    Jewels[x - 2, y] == null ||
                    r != Jewels[x - 1, y].JewelType ||
                    r != Jewels[x - 2, y].JewelType)
                    {
                        return r;
                    }
                }
                else
                {
                    if (x >= mapSizeX - 2 ||
                    Jewels[x + 1, y] == null ||
                    Jewels[x + 2, y] == null ||
                    r != Jewels[x + 1, y].JewelType ||
                    r != Jewels[x + 2, y].JewelType)
                    {
                        return r;
                    }
                }                
            }
            cnt++;
            if (cnt > 100)
            {
                Debug.LogError("random false");
                return 0;
            }
        }
    }
    /// <summary>
    /// Passed to moveTolocal in the reshuffle. Without isShow it pushes z back by 0.2, after the
    /// -0.5 added before the move, for a net -0.3. With isShow it resets z to 0.
    /// </summary>
    private IEnumerator HideJewel(GameObject obj, bool isShow = false)
    {
        if (!isShow)
        {
            obj.transform.localPosition += new Vector3(0, 0, 0.2f);
        }
        else
        {
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0f);
        }
        yield break;
    }

    /// <summary>
    /// True only for an in-bounds active cell whose slot is empty or marked destroyed. Out-of-range
    /// or inactive cells give false, so callers can probe neighbours without bounds checks.
    /// </summary>
    public bool CheckJewelNull(int x, int y)
    {
        if (x >= 0 && x < mapSizeX && y >= 0 && y < mapSizeY && Cells[x + y * 8].isActiveAndEnabled)
        {
            if (Jewels[x, y] == null || Jewels[x, y].isDestroy)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For each of the four orthogonal neighbours that lies on the board, it raises a live bird
    /// there and damages the Virus if it sits there. Nothing happens when isitemusing is true.
    /// </summary>
    public void BirdBonus(int x, int y, bool isitemusing)
    {
        if (!isitemusing)
        {
            if (x - 1 >= 0)
            {
                if (BirdList[x - 1 + y * 8] != null && !BirdList[x - 1 + y * 8].isDestroy)
                {
                    BirdList[x - 1 + y * 8].BirdUp(true);
                }
                CheckVirusPos(x - 1, y);
            }
            if (x + 1 < mapSizeX)
            {
                if (BirdList[x + 1 + y * 8] != null && !BirdList[x + 1 + y * 8].isDestroy)
                {
                    BirdList[x + 1 + y * 8].BirdUp(true);
                }
                CheckVirusPos(x + 1, y);
            }
            if (y - 1 >= 0)
            {
                if (BirdList[x + (y - 1) * 8] != null && !BirdList[x + (y - 1) * 8].isDestroy)
                {
                    BirdList[x + (y - 1) * 8].BirdUp(true);
                }
                CheckVirusPos(x, y - 1);
            }
            if (y + 1 < mapSizeY)
            {
                if (BirdList[x + (y + 1) * 8] != null && !BirdList[x + (y + 1) * 8].isDestroy)
                {
                    BirdList[x + (y + 1) * 8].BirdUp(true);
                }
                CheckVirusPos(x, y + 1);
            }
        }
    }


    /// <summary>
    /// VirusLifeDecrease is only called when the Virus is at (x, y), because &amp;&amp; stops at
    /// the first false test. The Virus jumps only if that call returns true.
    /// </summary>
    private void CheckVirusPos(int x, int y)
    {
        if (GameController.action.Virus != null && 
            GameController.action.Virus.JewelPosition == new Vector2(x, y) && 
            GameController.action.Virus.VirusLifeDecrease())
        {
            GameController.action.Virus.VirusJump();
        }
    }


    /// <summary>
    /// Covers index 0 up to the last cell of the top row. For boards narrower than 8, that range
    /// includes the unused columns between rows, for example indices 6 and 7 on a 6-wide board.
    /// </summary>
    public void SetGribSprite()
    {
        for (int i = 0; i < ((mapSizeY - 1) * 8) + mapSizeX; i++)
        {
            Cells[i].SetWinSprite();
        }
    }


    /// <summary>
    /// Frames the board under Parent[0]. Active cells get outer edge and corner pieces, and
    /// inactive cells inside the bounds get inner corner pieces where two of their active
    /// neighbours meet.
    /// </summary>
    private void Border()
    {
        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                if (Cells[x + y * 8].isActiveAndEnabled)
                {
                    CornerOutChecker(Parent[0], topleft(x, y), topright(x, y), botleft(x, y), botright(x, y), x, y);
                    borderOutChecker(Parent[0], left(x, y), right(x, y), top(x, y), bot(x, y), x, y);
                }
                else
                {
                    boderInChecker(Parent[0], x, y);
                }
            }
        }
    }

    /// <summary>
    /// An outer corner piece is placed only when the diagonal cell is open and both edges next to
    /// it are open too. For example, cell (0,0) gets a bottom-left piece, because x == 0 and y == 0
    /// make left, bot and botleft all true. Pieces sit at ±f from the cell centre with z -0.001.
    /// </summary>
    private void CornerOutChecker(Transform parent, bool topleft, bool topright, bool botleft, bool botright, int x, int y)
    {
        bool isTop = top(x, y);
        bool isBot = bot(x, y);
        bool isLeft = left(x, y);
        bool isRight = right(x, y);
        GameObject borderobject;
        float f = 0.3018f;
        if (topleft && isTop && isLeft)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[0]);
            borderobject.transform.SetParent(parent, false);
            borderobject.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(-f, f, -0.001f);
        }
        if (topright && isTop && isRight)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[1]);
            borderobject.transform.SetParent(parent, false);
            borderobject.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(f, f, -0.001f);
        }
        if (botleft && isBot && isLeft)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[2]);
            borderobject.transform.SetParent(parent, false);
            borderobject.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(-f, -f, -0.001f);
        }
        if (botright && isBot && isRight)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[3]);
            borderobject.transform.SetParent(parent, false);
            borderobject.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(f, -f, -0.001f);
        }
    }

    /// <summary>
    /// For an inactive cell (x, y), a piece is placed at each corner where both neighbouring cells
    /// are active. Left and below uses prefab 6, left and above uses 4, right and below uses 7, and
    /// right and above uses 5.
    /// </summary>
    private void boderInChecker(Transform parent, int x, int y)
    {
        float f = 0.2419f;
        GameObject borderobject;
        if (x - 1 >= 0 && y - 1 >= 0 && Cells[(x - 1) + (y) * 8].isActiveAndEnabled && Cells[x + (y - 1) * 8].isActiveAndEnabled)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[6]);
            borderobject.transform.SetParent(parent);
            borderobject.transform.localPosition = new Vector3(x * Valuables.cellSize - f, y * Valuables.cellSize - f, -0.001f);
        }
        if (x - 1 >= 0 && y + 1 < mapSizeY && Cells[(x - 1) + (y) * 8].isActiveAndEnabled && Cells[x + (y + 1) * 8].isActiveAndEnabled)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[4]);
            borderobject.transform.SetParent(parent);
            borderobject.transform.localPosition = new Vector3(x * Valuables.cellSize - f, y * Valuables.cellSize + f, -0.001f);
        }

        if (x + 1 < mapSizeX && y - 1 >= 0 && Cells[(x + 1) + (y) * 8].isActiveAndEnabled && Cells[x + (y - 1) * 8].isActiveAndEnabled)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[7]);
            borderobject.transform.SetParent(parent);
            borderobject.transform.localPosition = new Vector3(x * Valuables.cellSize + f, y * Valuables.cellSize - f, -0.001f);
        }
        if (x + 1 < mapSizeX && y + 1 < mapSizeY && Cells[(x + 1) + (y) * 8].isActiveAndEnabled && Cells[x + (y + 1) * 8].isActiveAndEnabled)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[5]);
            borderobject.transform.SetParent(parent);
            borderobject.transform.localPosition = new Vector3(x * Valuables.cellSize + f, y * Valuables.cellSize + f, -0.001f);
        }

    }

    /// <summary>
    /// Places one straight edge piece per open side, offset by f from the cell centre. Left uses
    /// prefab 10, right uses 8, top uses 9 and bottom uses 11.
    /// </summary>
    private void borderOutChecker(Transform parent, bool left, bool right, bool top, bool bot, int x, int y)
    {
        GameObject borderobject;
        float f = 0.325f;
        if (left)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[10]);
            borderobject.transform.SetParent(parent, false);
            borderobject.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(-f, 0);
        }
        if (right)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[8]);
            borderobject.transform.SetParent(parent, false);
            borderobject.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(f, 0);
        }
        if (top)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[9]);
            borderobject.transform.SetParent(parent, false);
            borderobject.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(0, f);
        }
        if (bot)
        {
            borderobject = Instantiate(Res.res.BorderPrefabs[11]);
            borderobject.transform.SetParent(parent, false);
            borderobject.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(0, -f);
        }
    }

    /// <summary>
    /// True when the cell is on the board's left edge or the cell to its left is inactive; right,
    /// bot and top follow the same rule. Bot looks at y - 1 because row 0 is the bottom row.
    /// </summary>
    private bool left(int x, int y)
    {
        if (x == 0)
        {
            return true;
        }
        if (x - 1 >= 0 && !Cells[x - 1 + y * 8].isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
    private bool right(int x, int y)
    {
        if (x == mapSizeX - 1)
        {
            return true;
        }
        if (x + 1 < mapSizeX && !Cells[x + 1 + y * 8].isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
    private bool bot(int x, int y)
    {
        if (y == 0)
        {
            return true;
        }
        if (y - 1 >= 0 && !Cells[x + (y - 1) * 8].isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
    private bool top(int x, int y)
    {
        if (y == mapSizeY - 1)
        {
            return true;
        }
        if (y + 1 < mapSizeY && !Cells[x + (y + 1) * 8].isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True when the upper-left diagonal is off the board or inactive. The other three diagonal
    /// checks follow the same rule, each in its own direction.
    /// </summary>
    private bool topleft(int x, int y)
    {
        if (x - 1 < 0 || y + 1 >= mapSizeY)
        {
            return true;
        }
        if (x - 1 >= 0 && y + 1 < mapSizeY && !Cells[x - 1 + (y + 1) * 8].isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
    private bool topright(int x, int y)
    {
        if (x + 1 >= mapSizeX || y + 1 >= mapSizeY)
        {
            return true;
        }
        if (x + 1 < mapSizeX && y + 1 < mapSizeY && !Cells[x + 1 + (y + 1) * 8].isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
    private bool botleft(int x, int y)
    {
        if (x - 1 < 0 || y - 1 < 0)
        {
            return true;
        }
        if (x - 1 >= 0 && y - 1 >= 0 && !Cells[x - 1 + (y - 1) * 8].isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
    private bool botright(int x, int y)
    {
        if (x + 1 >= mapSizeX || y - 1 < 0)
        {
            return true;
        }
        if (x + 1 < mapSizeX && y - 1 >= 0 && !Cells[x + 1 + (y - 1) * 8].isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
}

/*
 * Spawns, positions and recycles the visual effects of a grid-based jewel game, and keeps the
 * score, target, heart, super-bird energy, tesla and tornado displays in step with them. Most
 * effects are taken from the front of a pool list and removed from it, and a fresh copy of an
 * entry in Res.res.EffectPrefabs is instantiated when that list is empty. Some pools are refilled
 * here by completion coroutines handed to Common.common movement helpers, or by a timed coroutine.
 * Grid effects sit under EffectParent at grid coordinates times Valuables.cellSize plus
 * Valuables.JewelCrashPos. Awake publishes the instance through the static manager field, which is
 * how other components reach these methods.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened EffectManager.
    /// </summary>
    public static EffectManager manager;

    public Transform mainParent;
    public Transform EffectParent;

    /// <summary>
    /// Pooled crash effects, taken from index 0; when empty, E_JewelCrash instantiates
    /// EffectPrefabs[15].
    /// </summary>
    public List<JewelCrash> JewelCrashBox;
    /// <summary>
    /// BoomBox and SetBox are read at index 0 with no count check, so Boom needs one entry and
    /// SetEffect needs two before they run.
    /// </summary>
    public List<JewelCrash> BoomBox;
    public List<JewelCrash> BonusEffectBox;
    public List<JewelCrash> SetBox;

    /// <summary>
    /// BirdFlying reads index 0 with no count check, so at least one entry must be present.
    /// </summary>
    public List<BirdFlying> birdFlyingBox;
    public List<JewelCrash> ScoreBox;

    public List<JewelCrash> IceCrashBox;
    public List<GameObject> ItemEffectBox;
    
    public Transform SuperBird;
    public Transform Trap;

    public GameObject[] Hearts;
    public Image SuperBirdEnergy;
    public GameObject[] superBirdEffect;

    public Text[] UIText;

    public GameObject[] Tesla;
    /// <summary>
    /// True while Tesla[0] is shown; BirdTeslaArea counts the EnableTesla calls not yet matched by
    /// DisableTesla.
    /// </summary>
    public bool isTesla;

    public GameObject[] ItemAnimation;

    public List<MagicEffect> magicEffect;
    public  Transform magicEffectParent;
    public Material magicMaterial;

    /// <summary>
    /// One countdown label for each tornado created by InsTornado; SetTornadoText rewrites them
    /// all.
    /// </summary>
    public List<TextMesh> TornadoText;
    public bool isTornado;
    public int BirdTeslaArea;

    private GameObject ice;
    /// <summary>
    /// Holds the item effect most recently taken by ItemCancelEffect.
    /// </summary>
    private GameObject Itemtmp;

    public List<GameObject> BirdEscapeObj;
    /// <summary>
    /// Starts empty and grows only as EnergyGC returns energy sprites that have finished their
    /// flight.
    /// </summary>
    private List<SpriteRenderer> EnergyBox = new List<SpriteRenderer>();
    public List<GameObject> Rocketfire = new List<GameObject>();

    private Animator LightUpAnimator;

    /// <summary>
    /// HeartBonus records each cell it picks here and does not pick a recorded cell again.
    /// </summary>
    public List<Vector2> SelectedPos = new List<Vector2>();

    public List<GameObject> EggCrashBox;

    private void Awake()
    {
        manager = this;
    }

    #region From jewel
    /// <summary>
    /// Jewel을 없애고 이펙트를 출력하자
    /// </summary>
    /// <param name="jewel">jewel</param>
    /// <param name="type"> 0 = normal 1 = bomb 2 = set 3 = tornado 4 = trap 5 = magic</param>
    /// <param name="score">획득 점수</param>
    public void E_JewelCrash(Jewel jewel, int type, int score, bool removeEnergy=false)
    {
        // Reuses the first pooled effect if there is one, otherwise builds a new one; the reused
        // entry leaves the pool while it plays.
        JewelCrash jc;
        if (JewelCrashBox.Count > 0)
        {
            jc = JewelCrashBox[0];
            JewelCrashBox.RemoveAt(0);
        }
        else
        {
            jc = Instantiate(Res.res.EffectPrefabs[15]).GetComponent<JewelCrash>();
        }
        jc.transform.SetParent(EffectParent);
        // Vector2 times float gives a Vector2, so z becomes 0 before the offset is added; for
        // example a jewel at (2,3) lands at (2*cellSize, 3*cellSize, 0) + JewelCrashPos.
        jc.transform.localPosition = jewel.JewelPosition * Valuables.cellSize;
        jc.transform.localPosition += Valuables.JewelCrashPos;
        jc.jewel = jewel;
        jc.gameObject.SetActive(true);
        // A type outside 0..5 still shows the effect but plays no new animator state.
        if (type >= 0 && type < 6)
        {
            jc.animator.Play(Valuables.CrashTrigger[type]);
        }
        jc.removeEnergy = removeEnergy;
        // Score also consumes a ScoreBox entry and adds to the running total.
        Score(score, jewel.JewelPosition);
    }

    /// <summary>
    /// Same pooled flow as the overload above, but it takes only a grid position: no jewel is
    /// attached, removeEnergy is not set and no score is awarded.
    /// </summary>
    public void E_JewelCrash(Vector2 jewelPosition, int type)
    {
        
        JewelCrash jc;
        if (JewelCrashBox.Count > 0)
        {
            jc = JewelCrashBox[0];
            JewelCrashBox.RemoveAt(0);
        }
        else
        {
            jc = Instantiate(Res.res.EffectPrefabs[15]).GetComponent<JewelCrash>();
        }

        jc.transform.SetParent(EffectParent);
        jc.transform.localPosition = jewelPosition * Valuables.cellSize;
        jc.transform.localPosition += Valuables.JewelCrashPos;
        jc.gameObject.SetActive(true);

        if(type >=0 && type< 6)
        {
            jc.animator.Play(Valuables.CrashTrigger[type]);
        }
    }
    #endregion


    #region Start
    /// <summary>
    /// 폭탄이 터졌을 때 이펙트 부분
    /// </summary>
    /// <param name="parent">붙어다닐 부분</param>
    public void JewelBoom(Transform parent)
    {
        // Not pooled: each call makes a new child of parent. The local position is copied from the
        // prefab, so the effect keeps the prefab's own offset relative to parent.
        GameObject obj = Instantiate(Res.res.EffectPrefabs[0]);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = Res.res.EffectPrefabs[0].transform.localPosition;
    }

    /// <summary>
    /// 새까만 폭탄 이펙트 부분
    /// </summary>
    /// <param name="parent">붙어다닐 부분</param>
    public void JewelLighting(Transform parent)
    {
        // Not pooled; placed at the parent's origin with a tiny negative z offset.
        GameObject obj = Instantiate(Res.res.EffectPrefabs[1]);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(0, 0, -0.0001f);
    }

    /// <summary>
    /// 마법사 등장하는 이펙트 부분
    /// </summary>
    /// <param name="parent">붙어다닐 부분</param>
    public void JewelMagic(Transform parent)
    {
        // Not pooled; sits slightly below the parent's origin with a tiny positive z offset.
        GameObject obj = Instantiate(Res.res.EffectPrefabs[3]);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(0, -0.012f, 0.0001f);
    }
    #endregion

    #region 폭탄 젤리 터졌을 때 보여지는 이펙트
    
    /// <summary>
    /// Not reparented, so the pooled effect keeps whatever parent it already has. It also spawns a
    /// bonus effect on the same cell.
    /// </summary>
    public void Boom(Vector2 jewelPosition)
    {
        
        BoomBox[0].transform.localPosition = jewelPosition * Valuables.cellSize;
        BoomBox[0].transform.localPosition += Valuables.JewelCrashPos;
        BoomBox[0].gameObject.SetActive(true);
        BoomBox.RemoveAt(0);

        BonusEffect(jewelPosition);
    }
    /// <summary>
    /// Pooled like the crash effect. An empty pool instantiates EffectPrefabs[16], the same prefab
    /// BirdEscapeEffect uses.
    /// </summary>
    public void BonusEffect(Vector2 jewelPosition)
    {
        GameObject jc;
        if (BonusEffectBox.Count > 0)
        {
            jc = BonusEffectBox[0].gameObject;
            BonusEffectBox.RemoveAt(0);
        }
        else
        {
            jc = Instantiate(Res.res.EffectPrefabs[16]);
        }
        jc.transform.SetParent(EffectParent);

        // z is fixed at -0.3 before JewelCrashPos is added, unlike the crash effect, which starts
        // from 0.
        jc.transform.localPosition = new Vector3(jewelPosition.x*Valuables.cellSize, jewelPosition.y*Valuables.cellSize, -0.3f);
        jc.transform.localPosition += Valuables.JewelCrashPos;
        jc.gameObject.SetActive(true);
    }
    /// <summary>
    /// Draws one beam across the active span of the jewel's row and one across its column. Each
    /// beam is centred on that span and scaled to its length. Example: active row cells from x=1 to
    /// x=6 give a centre of 3.5 cells and an x scale of 0.155*6 = 0.93.
    /// </summary>
    public void SetEffect(Vector2 jewelPosition)
    {
        int minx = GetMinPosX((int)jewelPosition.y);
        int maxx = GetMaxPosX((int)jewelPosition.y);

        int miny = GetMinPosY((int)jewelPosition.x);
        int maxy = GetMaxPosY((int)jewelPosition.x);
        // The marker at the jewel's own cell is a new, unpooled instance, set slightly in front of
        // JewelCrashPos.z.
        GameObject obj = Instantiate(Res.res.EffectPrefabs[19]);
        obj.transform.SetParent(EffectParent);
        obj.transform.localPosition = new Vector3(jewelPosition.x*Valuables.cellSize, jewelPosition.y*Valuables.cellSize, Valuables.JewelCrashPos.z-0.001f);
        SetBox[0].transform.localPosition = new Vector2((maxx + minx) / 2f * Valuables.cellSize, jewelPosition.y * Valuables.cellSize);
        SetBox[0].transform.localPosition += Valuables.JewelCrashPos;
        SetBox[0].transform.localScale = new Vector3(0.155f * (maxx - minx + 1), 1, 1);
        SetBox[0].transform.localEulerAngles = Vector3.zero;
        SetBox[0].gameObject.SetActive(true);
        SetBox.RemoveAt(0);

        // The second pooled beam spans the column and is rotated 90 degrees, so its x scale
        // stretches vertically.
        SetBox[0].transform.localPosition = new Vector2(jewelPosition.x * Valuables.cellSize, (miny + maxy) / 2f * Valuables.cellSize);
        SetBox[0].transform.localPosition += Valuables.JewelCrashPos;
        SetBox[0].transform.localEulerAngles = new Vector3(0, 0, 90);
        SetBox[0].transform.localScale = new Vector3(0.155f * (maxy - miny + 1), 1, 1);
        SetBox[0].gameObject.SetActive(true);
        SetBox.RemoveAt(0);
    }
    /// <summary>
    /// Returns the first active cell in row y, or 0 if none is active. Cells are indexed x + y * 8,
    /// so rows are taken to be 8 cells wide.
    /// </summary>
    int GetMinPosX(int y)
    {
        for(int x=0;x<GribManager.manager.mapSizeX;x++)
        {
            if (GribManager.manager.Cells[x + y * 8].isActiveAndEnabled)
                return x;
        }
        return 0;
    }

    /// <summary>
    /// Because of the x &gt; maxpos test, the result is 0 both when only cell 0 is active and when
    /// no cell is active.
    /// </summary>
    int GetMaxPosX(int y)
    {
        int maxpos = 0;
        for (int x = 0; x < GribManager.manager.mapSizeX; x++)
        {
            if (GribManager.manager.Cells[x + y * 8].isActiveAndEnabled && x>maxpos)
                maxpos = x;
        }
        return maxpos;
    }

    /// <summary>
    /// Column counterpart of GetMinPosX, with the same x + y * 8 indexing.
    /// </summary>
    int GetMinPosY(int x)
    {
        for (int y = 0; y < GribManager.manager.mapSizeY; y++)
        {
            if (GribManager.manager.Cells[x + y * 8].isActiveAndEnabled)
                return y;
        }
        return 0;
    }
    /// <summary>
    /// Column counterpart of GetMaxPosX; it returns 0 when no cell qualifies.
    /// </summary>
    int GetMaxPosY(int x)
    {
        int maxpos = 0;
        for (int y = 0; y < GribManager.manager.mapSizeY; y++)
        {
            if (GribManager.manager.Cells[x + y * 8].isActiveAndEnabled && y>maxpos)
                maxpos = y;
        }
        return maxpos;
    }
    #endregion 폭탄 젤리 터졌을 때 보여지는 이펙트

    #region 새가 날아가는 듯한 효과
    /// <summary>
    /// jewel이 목적지까지 날아가는 부분
    /// </summary>
    public void BirdFlying(Jewel jewel, bool death)
    {
        birdFlyingBox[0].transform.position = jewel.transform.position + new Vector3(0, 0, -2);
        birdFlyingBox[0].gameObject.SetActive(true);

        birdFlyingBox[0].FlyNow(jewel, death);

        birdFlyingBox.RemoveAt(0);
    }
    #endregion

    #region 하트 증가
    /// <summary>
    /// Heart를 증가 및 Item 개방
    /// </summary>
    public IEnumerator HeartStart()
    {

        GribManager.manager.AddBird(GameController.action.StepCount);
        Hearts[3].SetActive(true);
        yield return new WaitForSeconds(0.3f);
        AddTheLight(2);
        yield return new WaitForSeconds(0.3f);
        AddTheLight(1);
        yield return new WaitForSeconds(0.3f);
        AddTheLight(0);
        yield return new WaitForSeconds(0.3f);
        Supporter.sp.GetSupport(false);
        if (!Supporter.sp.ismoremove)
        {
            GameController.action.gameState = Valuables.GameState.PREPARE;
            GPButtonController.buttoncontroller.pausebt.enabled = false;
            GribManager.manager.ReLoad();
        }
        else {
            yield return new WaitForSeconds(1.3f);
            Help.help.HelpStart();
            GameController.action.gameState = Valuables.GameState.PLAYING;
            GPButtonController.buttoncontroller.pausebt.enabled = true;
        }
    }

    /// <summary>
    /// The trap's y becomes (maxsizey + dx) * cellSize / 2, with dx = 2 when maxsizey is 8 and 2.6
    /// otherwise. Example: maxsizey 8 gives 5 * cellSize, and 7 gives 4.8 * cellSize. The x and z
    /// coordinates are kept.
    /// </summary>
    public void SetTrapPosition(int maxsizey, Vector3 basepos)
    {
        float dx = 2;
        if (maxsizey == 8)
        {
            dx = 2f;
        }
        else
        { dx = 2.6f; }
        
        Trap.transform.position = new Vector3(Trap.transform.position.x, (maxsizey+dx) * Valuables.cellSize / 2, Trap.transform.position.z);
    }
    #endregion
    
    #region 슈퍼버드
    /// <summary>
    /// Each call adds 1/SBirdCondition to the gauge. Image.fillAmount is clamped to 0..1, so a step
    /// past full lands on exactly 1f and the test fires. Every call made while the gauge is full
    /// repeats the activation.
    /// </summary>
    public void EnergyUp()
    {
        SuperBirdEnergy.fillAmount += 1f / Valuables.SBirdCondition;
        if (SuperBirdEnergy.fillAmount == 1f)
        {
            superBirdEffect[0].SetActive(true);
            superBirdEffect[1].SetActive(false);
            SuperBirdEnergy.GetComponent<Animator>().enabled=true;
            GameController.action.ItemColliders[0].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Resets the gauge, sprite and effects only when isUsed is true. Items[0] is hidden in either
    /// case.
    /// </summary>
    public void DisableSuperBird(bool isUsed)
    {
        if (isUsed)
        {
            SuperBirdEnergy.fillAmount = 0;
            SuperBirdEnergy.GetComponent<Animator>().enabled = false;
            SuperBirdEnergy.sprite = Res.res.SuperBird;
            superBirdEffect[0].SetActive(false);
            superBirdEffect[1].SetActive(true);
            GameController.action.ItemColliders[0].gameObject.SetActive(false);
        }
        GameController.action.Items[0].gameObject.SetActive(false);
    }
    #endregion


    #region 점수 + 콤보 
    /// <summary>
    /// Moves the parent of ScoreBox[0] (read with no count check), plays its "Score" animation and
    /// removes it from the pool. It then adds the score to GameController.action.Score and shows
    /// the new total in UIText[0].
    /// </summary>
    public void Score(int score, Vector2 jewelPosition)
    {
        ScoreBox[0].transform.parent.localPosition = jewelPosition * Valuables.cellSize;
        ScoreBox[0].transform.parent.localPosition += Valuables.ScorePos;
        ScoreBox[0].transform.parent.gameObject.SetActive(true);
        ScoreBox[0].GetComponent<Animation>().Play("Score");
        
        ScoreBox[0].Score.text = score.ToString();
        ScoreBox.RemoveAt(0);
        GameController.action.Score += score;
        UIText[0].text = GameController.action.Score.ToString();
    }
    #endregion

    #region 데미지 받을 시 하트 제거
    /// <summary>
    /// Reference count: Tesla[0] appears on the first enable and stays on until the count falls to
    /// 0 or below. Example: two enables and one disable leave the count at 1 and the effect on.
    /// </summary>
    public void EnableTesla()
    {
        BirdTeslaArea++;
        if (BirdTeslaArea > 0 && !isTesla)
        {
            Tesla[0].SetActive(true);
            isTesla = true;
        }
    }
    public void DisableTesla()
    {
        BirdTeslaArea--;
        if (BirdTeslaArea <= 0 && isTesla)
        {
            ResetTesla();
        }
    }
    /// <summary>
    /// Forces the count to 0 whatever its value, so later unmatched DisableTesla calls take it
    /// below zero.
    /// </summary>
    public void ResetTesla()
    {
        BirdTeslaArea = 0;
        Tesla[0].SetActive(false);
        isTesla = false;
    }

    /// <summary>
    /// life is treated as 1-based, so life 3 animates Hearts[2]; a life of 0 or less does nothing.
    /// </summary>
    public void DisableHeart(int life)
    {
        if (life > 0)
        {
            Hearts[life - 1].GetComponent<Animator>().Play("Heart");
        }
    }
    #endregion

    #region 마법사 마법
    /// <summary>
    /// Does nothing for a null jewel. Otherwise it tints the first pooled magic effect's particles
    /// and sprite by type, and starts it at the jewel's cell with z -3. It places the shared parent
    /// at target and resets the rotation of the parent's second child.
    /// </summary>
    public void SpawnMagicEffect(int type, Jewel jewel, Vector2 target)
    {
        if (jewel != null)
        {
            magicEffect[0].transform.GetChild(0).GetComponent<ParticleSystem>().GetComponent<Renderer>().material = Res.res.jewelsMaterial[type];
            magicEffectParent.transform.localPosition = target;
            magicEffectParent.transform.GetChild(1).transform.localEulerAngles = Vector3.zero;
            magicEffect[0].transform.position = GribManager.manager.Cells[(int)(jewel.JewelPosition.x + jewel.JewelPosition.y * 8)].transform.position + new Vector3(0, 0, -3);
            magicEffect[0].Render.sprite = Res.res.jewelSprites[type];
            magicEffect[0].gameObject.SetActive(true);
            magicEffect.RemoveAt(0);
            magicEffectParent.gameObject.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// Shows progress as "current/target".
    /// </summary>
    public void Settaget()
    {
        UIText[1].text = GameController.action.Target + "/" + Valuables.GAMETARGET;
    }

    /// <summary>
    /// Activates the object stored in EffectPrefabs[4] itself; no copy is instantiated.
    /// </summary>
    public void Nomoremove()
    {
        Res.res.EffectPrefabs[4].SetActive(true);
    }


    /// <summary>
    /// Unpooled; parented without changing local values, then moved to the given world position.
    /// </summary>
    public void BirdCrash(Vector3 pos)
    {
        GameObject obj = Instantiate(Res.res.EffectPrefabs[6]);
        obj.transform.SetParent(mainParent, false);
        obj.transform.position = pos;
    }

    #region tornado
    /// <summary>
    /// Unpooled and parented to the grid's first parent. Size 8 enlarges it 1.5 times. Its second
    /// child's TextMesh joins TornadoText for the countdown.
    /// </summary>
    public void InsTornado(Vector3 pos, int size)
    {
        GameObject obj = Instantiate(Res.res.EffectPrefabs[7]);
        obj.transform.SetParent(GribManager.manager.Parent[0], false);
        obj.transform.localPosition = pos;
        if (size == 8) { obj.transform.localScale *= 1.5f; }
        TornadoText.Add(obj.transform.GetChild(1).GetComponent<TextMesh>());
    }

    /// <summary>
    /// Each label shows 3 - StepCount % 3 (StepCount 4 shows "2"), except on multiples of 3, where
    /// it shows "0". With reset, every label shows "3". isTornado is set only when not resetting,
    /// on a multiple of 3, with at least one tornado; it is never cleared here.
    /// </summary>
    public void SetTornadoText(bool reset = false)
    {
        for (int i=0;i<TornadoText.Count;i++)
        {
            if (!reset)
            {
                TornadoText[i].text = (3 - GameController.action.StepCount % 3).ToString();
                if (GameController.action.StepCount % 3 == 0) TornadoText[i].text = "0";
            }
            else
            {
                TornadoText[i].text = "3";
            }
        }
        if (GameController.action.StepCount % 3 == 0 && GameController.action.Tornados.Count > 0)
        {
            if (!reset)
                isTornado = true;
        }
    }
    #endregion

    /// <summary>
    /// Hides the heart and sends an unpooled effect from it to a random cell. The loop keeps
    /// drawing until it finds a cell that holds a jewel and is not in SelectedPos.
    /// </summary>
    public void HeartBonus(int lifeindex)
    {
        GameObject obj = Instantiate(Res.res.EffectPrefabs[9]);
        obj.transform.SetParent(mainParent, false);
        obj.transform.position = Hearts[lifeindex].transform.position;
        Hearts[lifeindex].SetActive(false);
        int x = Random.Range(0, GribManager.manager.mapSizeX);
        int y = Random.Range(0, GribManager.manager.mapSizeY);

        while (GribManager.manager.Jewels[x, y] == null || PosExist(new Vector2(x,y)))
        {
            x = Random.Range(0, GribManager.manager.mapSizeX);
            y = Random.Range(0, GribManager.manager.mapSizeY); 
        }
        SelectedPos.Add(new Vector2(x,y));

        Transform target = GribManager.manager.Cells[x + y * 8].transform;
        Vector3 targetpos = new Vector3(target.position.x, target.position.y, -5.2f);
        // Calling BonusHeartPower only builds the iterator. Its arguments, including the jewel
        // type read now, are fixed here, and its body runs when the movement helper starts it
        // after the 0.5 move.
        Common.common.moveTolocal(obj, targetpos, 0.5f, BonusHeartPower(x,y,GribManager.manager.Jewels[x,y].JewelType, obj));
        SoundController.Sound.Play(Valuables.SE.HeartPop);
    }
    bool PosExist(Vector2 pos)
    {
        foreach(Vector2 p in SelectedPos)
        {
            if(pos == p)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Runs on arrival. A live jewel whose birdType is above 1 is set to 1. A lighting jewel of the
    /// captured type is then created at the same cell, and the travelling effect is destroyed one
    /// frame later.
    /// </summary>
    IEnumerator BonusHeartPower(int x, int y, int type, GameObject eff)
    {
        SoundController.Sound.Fusion();
        if (GribManager.manager.Jewels[x, y] !=null && !GribManager.manager.Jewels[x, y].isDestroy && GribManager.manager.Jewels[x, y].birdType > 0)
        {
            GribManager.manager.Jewels[x, y].birdType = 1;
        }
        GribManager.manager.JewelsIns(x, y, type, Valuables.JewelPower.LIGHTING);
        yield return null;   
        Destroy(eff);
    }
    /// <summary>
    /// Pooled. SetParent with false keeps local values, so the given position is local to
    /// EffectParent, shifted 0.3 toward negative z.
    /// </summary>
    public void IceCrash(Vector3 localposition)
    {
        SoundController.Sound.IceCrash();
        GameObject ice;
        if (IceCrashBox.Count > 0)
        {
            ice = IceCrashBox[0].gameObject;
            IceCrashBox.RemoveAt(0);
        }
        else
        {
            ice = Instantiate(Res.res.EffectPrefabs[10]);
        }
        ice.transform.SetParent(EffectParent, false);
        ice.transform.localPosition = localposition + new Vector3(0,0,-0.3f);
        ice.SetActive(true);
        
    }

    /// <summary>
    /// Each energy sprite flies from the jewel to the super-bird gauge and adds one gauge step on
    /// arrival. A jewel type of 6 or more keeps the sprite the object already has. The sprite keeps
    /// its own z on the way.
    /// </summary>
    public void AddEnergy(Jewel jewel)
    {
        SpriteRenderer Energy;
        Vector3 end = SuperBirdEnergy.transform.position + new Vector3(0, 0, -0.2f);
        if (EnergyBox.Count > 0)
        {
            Energy = EnergyBox[0];
            EnergyBox.RemoveAt(0);
        }
        else
        {
            Energy = Instantiate(Res.res.EffectPrefabs[11]).GetComponent<SpriteRenderer>();
        }
        if (jewel.JewelType < 6)
        {
            Energy.sprite = Res.res.EnergySprites[jewel.JewelType];
        }
        Energy.transform.SetParent(mainParent, false);
        Energy.transform.position = new Vector3(jewel.transform.position.x, jewel.transform.position.y, Energy.transform.position.z);
        Energy.gameObject.SetActive(true);
        Common.common.moveEffectTo(Energy.gameObject, end, 5f, EnergyGC(Energy));
    }

    /// <summary>
    /// Completion callback: advances the gauge, hides the sprite and returns it to EnergyBox for
    /// reuse.
    /// </summary>
    IEnumerator EnergyGC(SpriteRenderer obj)
    {
        EnergyUp();
        obj.gameObject.SetActive(false);
        EnergyBox.Add(obj);
        yield break;
    }

    /// <summary>
    /// When isUsed is true, it returns null and touches nothing. Otherwise it places a pooled item
    /// effect at the pointer and returns its renderer. With isSettarget, the effect is positioned
    /// but neither activated nor moved. Otherwise it flies back to its item slot and returns to the
    /// pool on arrival.
    /// </summary>
    public SpriteRenderer ItemCancelEffect(Vector3 mousepos, Valuables.Item itemtype, bool isUsed, bool isSettarget = false)
    {
        SpriteRenderer retspr = null;
        if (!isUsed)
        {
            if (ItemEffectBox.Count > 0)
            {
                Itemtmp = ItemEffectBox[0];
                ItemEffectBox.RemoveAt(0);
            }
            else
            {
                Itemtmp = Instantiate(Res.res.EffectPrefabs[12]);
            }
            Itemtmp.transform.SetParent(mainParent, false);
            Itemtmp.transform.position = new Vector3(mousepos.x, mousepos.y, -5.03f);
            Vector3 itempos = Vector3.zero;
            retspr = Itemtmp.GetComponent<SpriteRenderer>();
            if (!isSettarget)
            {
                switch (itemtype)
                {
                    case Valuables.Item.SUPERBIRD:
                        retspr.sprite = Res.res.ItemSprite[8];
                        itempos = new Vector3(GameController.action.ItemColliders[0].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5.03f);
                        break;
                    case Valuables.Item.HAMMER:
                        retspr.sprite = Res.res.ItemSprite[0];
                        // x comes from the item's own collider, while y is always taken from
                        // collider 0.
                        itempos = new Vector3(GameController.action.ItemColliders[1].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5.03f);
                        break;
                    case Valuables.Item.BOOM:
                        retspr.sprite = Res.res.ItemSprite[1];
                        itempos = new Vector3(GameController.action.ItemColliders[2].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5.03f);
                        break;
                    case Valuables.Item.SPIRAL:
                        retspr.sprite = Res.res.ItemSprite[2];
                        itempos = new Vector3(GameController.action.ItemColliders[3].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5.03f);
                        break;
                    case Valuables.Item.ROCKET:
                        retspr.sprite = Res.res.ItemSprite[3];
                        // An item type outside these cases keeps itempos at zero, so the effect
                        // flies to the world origin.
                        itempos = new Vector3(GameController.action.ItemColliders[4].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5f);
                        break;
                }
                Itemtmp.SetActive(true);
                Common.common.moveEffectTo(Itemtmp, itempos, 6f, IEDestroyItemEffect(Itemtmp));
                Itemtmp.GetComponent<Animation>().Play();
            }
        }
        return retspr;
    }

    /// <summary>
    /// Completion callback that returns the item effect to ItemEffectBox and hides it.
    /// </summary>
    public IEnumerator IEDestroyItemEffect(GameObject obj)
    {
        ItemEffectBox.Add(obj);
        obj.SetActive(false);
        yield break;
    }
    /// <summary>
    /// Pooled, but the effect is not returned to Rocketfire here. new Vector3(x, y) has z 0 before
    /// JewelCrashPos is added.
    /// </summary>
    public void rocketfire(int x, int y)
    {
        GameObject fire;
        if (Rocketfire.Count > 0)
        {
            fire = Rocketfire[0];
            Rocketfire.RemoveAt(0);
        }
        else
        {
            fire = Instantiate(Res.res.EffectPrefabs[14]);
        }
        fire.transform.SetParent(EffectParent);
        fire.transform.localPosition = new Vector3(x, y) * Valuables.cellSize;
        fire.transform.localPosition += Valuables.JewelCrashPos;
        fire.SetActive(true);
    }
    /// <summary>
    /// scale flips the effect on y and sets the travel direction. The target x is x + 5 * scale, so
    /// scale 1 moves 5 world units right and scale -1 moves 5 left. The effect is destroyed on
    /// arrival.
    /// </summary>
    public void Fire1(int x, int y, int scale)
    {
        GameObject fire = Instantiate(Res.res.EffectPrefabs[13]);
        fire.transform.SetParent(EffectParent);
        fire.transform.localScale = new Vector3(1, scale, 1);
        fire.transform.localPosition = new Vector3(x * Valuables.cellSize, y * Valuables.cellSize);
        Common.common.moveEffectTo(fire, new Vector3(fire.transform.position.x - 5 * -scale, fire.transform.position.y, fire.transform.position.z), 7f, IEDestroyrocketfire(fire));
    }
    IEnumerator IEDestroyrocketfire(GameObject obj)
    {
        Destroy(obj);
        yield break;
    }

    /// <summary>
    /// Pooled feather burst tinted by JewelType. disablePatical hides it after 2 seconds and puts
    /// it back in BirdEscapeObj.
    /// </summary>
    public void BirdEscapeEffect(Jewel jewel)
    {
        GameObject eff;
        if (BirdEscapeObj.Count > 0)
        {
            eff = BirdEscapeObj[0];
            BirdEscapeObj.RemoveAt(0);
        }
        else
        {
            eff = Instantiate(Res.res.EffectPrefabs[16]);
        }
        eff.transform.SetParent(EffectParent);
        eff.transform.localPosition = new Vector3(jewel.JewelPosition.x * Valuables.cellSize, jewel.JewelPosition.y * Valuables.cellSize, -1.9f);
        eff.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = Res.res.featherMaterial[jewel.JewelType];
        eff.SetActive(true);
        StartCoroutine(disablePatical(eff));
    }

    IEnumerator disablePatical(GameObject obj)
    {
        yield return new WaitForSeconds(2);
        obj.SetActive(false);
        BirdEscapeObj.Add(obj);
    }

    /// <summary>
    /// Caches the Animator of ItemAnimation[4] on the first call and reuses it afterwards.
    /// </summary>
    public void LightUp()
    {
        if(LightUpAnimator == null)
        {
            LightUpAnimator = ItemAnimation[4].GetComponent<Animator>();
        }
        LightUpAnimator.Play("as");
    }

    /// <summary>
    /// Parented to the jewel so it follows it. JewelType selects both the particle material and the
    /// animation state, so it must be a valid index for eggMaterial and CrashTrigger.
    /// </summary>
    public void EggCrash(Jewel jewel)
    {
        GameObject eff;
        if (EggCrashBox.Count > 0)
        {
            eff = EggCrashBox[0];
            EggCrashBox.RemoveAt(0);
        }
        else
        {
            eff = Instantiate(Res.res.EffectPrefabs[17]);
        }
        eff.transform.SetParent(jewel.transform,false);
        eff.transform.localPosition = Valuables.EffectInsideObjPos;
        eff.transform.GetChild(0).GetComponent<ParticleSystem>().GetComponent<Renderer>().material = Res.res.eggMaterial[jewel.JewelType];
        eff.SetActive(true);
        eff.GetComponent<Animator>().Play(Valuables.CrashTrigger[jewel.JewelType]);
    }

    /// <summary>
    /// An unpooled light starts at the world origin and moves over 0.5 to the heart at the same z.
    /// EnableHeart then plays the sound, shows the heart with "heart1" and destroys the light.
    /// </summary>
    public void AddTheLight(int index)
    {
        GameObject obj = Instantiate(Res.res.EffectPrefabs[18]);

        obj.transform.SetParent(mainParent, false);
        obj.transform.position = new Vector3(0, 0, -5.2f);
        Vector3 objpos_end = new Vector3(Hearts[index].transform.position.x, Hearts[index].transform.position.y, -5.2f);
        Common.common.moveTolocal(obj, objpos_end, .5f, EnableHeart(index, obj));
    }

    IEnumerator EnableHeart(int index, GameObject obj)
    {
        SoundController.Sound.LifeAdd();
        Hearts[index].SetActive(true);
        Hearts[index].GetComponent<Animator>().Play("heart1");
        Destroy(obj);
        yield break;
    }
}

/*
 * Runs one board piece on the grid held by GribManager.manager: removing it with score and power
 * effects, dropping it into empty cells, bird and egg behaviour, tornado shifts, virus jumps and
 * sprite choice. The shared state is the Jewels[x,y] grid and the Cells array, indexed x + y*8.
 * Every move keeps the Jewels slot and JewelPosition in step. Removal runs remove() first, then an
 * IEDestroy coroutine that fires the power, awards bird bonuses, waits, plays the crash effect and
 * finally hides the renderer in afterDestroy. Per-step behaviour, such as the bird counter and the
 * freeze-boom countdown, is compared against GameController.action.StepCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Valuables;



[System.Serializable]
public class Jewel : MonoBehaviour
{
    /// <summary>
    /// Indexes the sprite and animator arrays. Only values below 6 get the crash effect, and
    /// Transfiguring replaces a 6 with a random 0..5.
    /// </summary>
    public int JewelType;
    /// <summary>
    /// Grid coordinates, not a local position; multiplying by cellSize gives the local position the
    /// piece moves to.
    /// </summary>
    public Vector2 JewelPosition;
    public JewelPower JewelPower = JewelPower.NOMAL;
    public SpriteRenderer Render;
    /// <summary>
    /// 0 is a plain piece, 1 is shown with BirdSprites and 2 with EggSprites. On its first removal
    /// a 2 becomes a 1 instead of being removed.
    /// </summary>
    public int birdType = 0;
    /// <summary>
    /// Kept between 0 and 5 by BirdUp and cleared on each new step. Each point adds 1000 in
    /// GetBirdScore.
    /// </summary>
    public int birdAmount = 0;
    /// <summary>
    /// When false, the next BirdMove skips moving and sets this back to true, so the bird stays put
    /// for exactly one move.
    /// </summary>
    public bool isBirdMove = true;
    /// <summary>
    /// Set by SetRemove. The drop, bird and virus searches treat a destroyed piece like an empty
    /// slot.
    /// </summary>
    public bool isDestroy;
    public Animator RenderAnimator;
    public TextMesh amountRender;
    /// <summary>
    /// Starts at 3. VirusLifeDecrease lowers it and scales child 1 of Render to virusLife/3 of its
    /// width.
    /// </summary>
    private int virusLife = 3;
    /// <summary>
    /// Number of steps after SetFzBoomCd at which a FREEZEBOOM piece detonates in JewelDrop.
    /// </summary>
    private int FzTime = 7;
    private Vector2 NewPos;
    private List<Vector2> MoveListPos;
    /// <summary>
    /// Reused buffer filled by FindNewListPosition. MoveListPos points at this same list.
    /// </summary>
    public List<Vector2> listtmp;
    public bool isMove;
    /// <summary>
    /// Tracks whether this piece switched the Tesla effect on, so enable and disable run only once
    /// per transition.
    /// </summary>
    private bool isCry;
    /// <summary>
    /// Set by BirdUp(true) so that the next BirdUp(false) keeps the count once instead of clearing
    /// it.
    /// </summary>
    public bool isUp;
    /// <summary>
    /// Last StepCount seen by BirdUp. A different value means a new step and resets birdAmount.
    /// </summary>
    private int stepCheck;
    private int startStep;
    #region 핵심엔진 코드
    /// <summary>
    /// remove() can refuse, for example when an egg hatches instead. In that case no destroy
    /// coroutine starts and no score is given.
    /// </summary>
    public void JewelDestroy(int score,bool isusingitem = false,bool removeEnergy = false)
    {
        if (remove())
        {
            StopCoroutine("IEDestroy");
            StartCoroutine(IEDestroy(score, isusingitem,removeEnergy));
        }
    }

    /// <summary>
    /// Slides the piece to jewelPosition, given in grid units, before crashing. Energy is never
    /// suppressed here.
    /// </summary>
    public void JewelDestroy(Vector2 jewelPosition, int score, bool isusingitem = false)
    {
        if (remove())
        {
            StopCoroutine("IEDestroy");
            StartCoroutine(IEDestroy(jewelPosition, score,isusingitem,false));
        }
    }
    /// <summary>
    /// The power fires before the 0.16s wait and the crash effect after it. A bird replaces the
    /// passed score with GetBirdScore.
    /// </summary>
    IEnumerator IEDestroy(int score,bool isusingitem = false,bool removeEnergy = false)
    {
        JewelPowerExec();
        GribManager.manager.BirdBonus((int)JewelPosition.x, (int)JewelPosition.y,isusingitem);
        yield return new WaitForSeconds(0.16f);
        if (birdType == 1) score = GetBirdScore();
        if (JewelType < 6) EffectManager.manager.E_JewelCrash(this, JewelType, score, removeEnergy);
        afterDestroy();
    }
    /// <summary>
    /// Bonus first, then a 0.2s wait, then a slide of MOVETIME toward localposition*cellSize. The
    /// power fires as the slide starts, and the crash effect plays only after the slide finishes.
    /// </summary>
    IEnumerator IEDestroy(Vector2 localposition, int score, bool isusingitem = false, bool removeEnergy = false)
    {
        GribManager.manager.BirdBonus((int)JewelPosition.x, (int)JewelPosition.y, isusingitem);
        yield return new WaitForSeconds(0.2f);
        Common.common.moveTolocal(gameObject, localposition*cellSize, MOVETIME);
        if (birdType == 1) score = GetBirdScore();
        JewelPowerExec();
        yield return new WaitForSeconds(MOVETIME);
        if (JewelType < 6) EffectManager.manager.E_JewelCrash(this, JewelType, score, false);
        afterDestroy();
    }
    /// <summary>
    /// The grid slot is cleared only if its occupant is still a destroyed piece, so a live piece
    /// that has since moved in is kept. The cell index for (3,2) is 3 + 2*8 = 19.
    /// </summary>
    void afterDestroy()
    {
        Render.gameObject.SetActive(false);

        if (GribManager.manager.Jewels[(int)JewelPosition.x, (int)JewelPosition.y] != null)
            if (GribManager.manager.Jewels[(int)JewelPosition.x, (int)JewelPosition.y].isDestroy)
                GribManager.manager.Jewels[(int)JewelPosition.x, (int)JewelPosition.y] = null;
        GribManager.manager.Cells[(int)(JewelPosition.x + JewelPosition.y * 8)].RemoveCellEffect();
    }

    /// <summary>
    /// Counts the removal in jewelcount even when a bird or egg refuses it. On success it discards
    /// child 1 of Render. If the top row of this column holds a live bird, that bird skips its next
    /// move.
    /// </summary>
    public bool remove()
    {
        bool isRemove = true;
        GameController.action.jewelcount++;
        if (birdType > 0) isRemove = BirdDestroy();
        if (isRemove)
        {
            SetRemove();
            if(Render.transform.childCount>1)
                Destroy(Render.transform.GetChild(1).gameObject);
            if (GribManager.manager.Jewels[(int)JewelPosition.x, GribManager.manager.mapSizeY - 1] != null)
                if (GribManager.manager.Jewels[(int)JewelPosition.x, GribManager.manager.mapSizeY - 1].isDestroy == false)
                    if (GribManager.manager.Jewels[(int)JewelPosition.x, GribManager.manager.mapSizeY - 1].birdType > 0)
                        GribManager.manager.Jewels[(int)JewelPosition.x, GribManager.manager.mapSizeY - 1].isBirdMove = false;
        }
        return isRemove;
    }
    /// <summary>
    /// Empties the grid slot, marks the piece destroyed, returns it to the JewelsBox pool and
    /// disables its collider.
    /// </summary>
    private void SetRemove()
    {
        isBirdMove = true;
        GribManager.manager.Jewels[(int)JewelPosition.x, (int)JewelPosition.y] = null;
        isDestroy = true;
        GribManager.manager.JewelsBox.Add(this);
        GetComponent<Collider2D>().enabled = false;
    }
    /// <summary>
    /// Removal without score, power or bird handling. Used when a freeze bomb detonates and when a
    /// virus lands on a piece.
    /// </summary>
    private void SetRemoveAndEffect()
    {
        Render.gameObject.SetActive(false);
        SetRemove();
        EffectManager.manager.E_JewelCrash(JewelPosition, JewelType);
    }

    /// <summary>
    /// A bird (type 1) clears its BirdList entry (index y*8 + x) and is removed. An egg instead
    /// becomes a bird in place, skips its next move, starts hatching and returns false.
    /// </summary>
    private bool BirdDestroy()
    {
        if (birdType == 1)
        {
            GribManager.manager.BirdList[(int)(JewelPosition.y * 8 + JewelPosition.x)] = null;

            amountRender.gameObject.SetActive(false);

            return true;
        }
        birdType = 1;
        isBirdMove = false;

        Render.transform.localEulerAngles = Vector3.zero;

        StartCoroutine(EggTransfigure());
        return false;

    }

    /// <summary>
    /// After 0.16s the piece swaps to the bird sprite. It takes the crying controller when it sits
    /// in the top two rows; with a mapSizeY of 9 that is y of 7 or 8. The renderer stays hidden for
    /// 0.3s, RuleChecker runs, and then the renderer is shown.
    /// </summary>
    IEnumerator EggTransfigure()
    {
        yield return new WaitForSeconds(0.16f);
        Render.sprite = Res.res.BirdSprites[JewelType];
        RenderAnimator.runtimeAnimatorController = null;
        Render.transform.localEulerAngles = Vector3.zero;

        EffectManager.manager.EggCrash(this);

        if (JewelPosition.y >= GribManager.manager.mapSizeY - 2)
        {
            RenderAnimator.runtimeAnimatorController = Res.res.CryruntimeAnimatorController[JewelType];
        }
        else
        {
            RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[JewelType];
        }
        Render.enabled = false;
        yield return new WaitForSeconds(0.3f);
        GameController.action.RuleChecker(this);
        Render.enabled = true;
    }

    /// <summary>
    /// Chooses the animation by the direction toward targetPos, checking x before y. If both
    /// positions are equal, nothing plays.
    /// </summary>
    public void Back(Vector2 targetPos)
    {
        if (targetPos.x > JewelPosition.x) RenderAnimator.Play("MoveBack_Right");
        else if (targetPos.x < JewelPosition.x) RenderAnimator.Play("MoveBack_Left");
        else if (targetPos.y > JewelPosition.y) RenderAnimator.Play("MoveBack_Up");
        else if (targetPos.y < JewelPosition.y) RenderAnimator.Play("MoveBack_Down");
    }
    #endregion
    #region 보석낙하 자리 찾기 코드
    /// <summary>
    /// Either detonates a due freeze bomb, or moves the piece down the path found by
    /// FindNewListPosition, or settles it back onto its own cell.
    /// </summary>
    public void JewelDrop()// 보석낙하 자리찾기
    {
        if(JewelPower == JewelPower.FREEZEBOOM)
        {
            // Uses ==, so detonation happens only on the exact step. With startStep 10 and FzTime
            // 7 that is StepCount 17.
            if(FzTime == GameController.action.StepCount - startStep)
            {
                SetRemoveAndEffect();
                GameController.action.FzBoomPower((int)JewelPosition.x, (int)JewelPosition.y);
                return;
            }
        }
        // The first entry of the path is the current cell and the last entry is where the piece
        // stops.
        MoveListPos = FindNewListPosition();
        Vector2 localpos = transform.localPosition;
        // The new slot is claimed before the animation so that later searches in the same pass see
        // this cell as taken.
        if (MoveListPos[MoveListPos.Count - 1] != JewelPosition*cellSize)
        {
            SpawnJewelPos(MoveListPos[MoveListPos.Count - 1]);
            Common.common.moveFromList(this, MoveListPos, DROPSPEED);          
        }
        else if(localpos != JewelPosition*cellSize)
        {
            Common.common.moveFromLocal(this, JewelPosition * cellSize, DROPSPEED);
            
        }
    }
    /// <summary>
    /// Rounds the local coordinates back to grid units, then moves this piece from its old grid
    /// slot to the new one.
    /// </summary>
    void SpawnJewelPos(Vector2 newp)
    {
        int x = Mathf.RoundToInt(newp.x / cellSize);
        int y = Mathf.RoundToInt(newp.y / cellSize);

        GribManager.manager.Jewels[(int)JewelPosition.x, (int)JewelPosition.y] = null;
        GribManager.manager.Jewels[x, y] = this;
        JewelPosition = new Vector2(x, y);
      
    }

    /// <summary>
    /// Walks down one row at a time. It prefers straight down (dropTrend 1), then down-right (0),
    /// then down-left (2), and stops at the first row with none. From (3,5), with (3,4) open and
    /// trend 1 and (4,3) open and trend 0, the path is (3,5),(3,4),(4,3), each multiplied by
    /// cellSize.
    /// </summary>
    List<Vector2> FindNewListPosition()
    {
        listtmp.Clear();

        int x = (int)JewelPosition.x;
        int y = (int)JewelPosition.y - 1;
        listtmp.Add(JewelPosition * cellSize);
        while (y >= 0)
        {
            if (isNextDrop(x, y, 1)) listtmp.Add(new Vector2(x, y) * cellSize);
            else if (isNextDrop(x + 1, y, 0)) listtmp.Add(new Vector2(++x, y) * cellSize);
            else if (isNextDrop(x - 1, y, 2)) listtmp.Add(new Vector2(--x, y) * cellSize);
            else  break;

            y--;
        }
        return listtmp;
    }

    /// <summary>
    /// True only for an in-bounds, active cell of CellType 1 whose slot is empty or holds a
    /// destroyed piece and whose dropTrend equals trend. No upper y check is made, because the walk
    /// only moves down.
    /// </summary>
    bool isNextDrop(int x, int y, int trend)
    {
        if (x >= 0 && y >= 0 && x < GribManager.manager.mapSizeX)
        {
            if (GribManager.manager.Cells[x + y * 8].isActiveAndEnabled && GribManager.manager.Cells[x + y * 8].CellType == 1)
            {
                if (GribManager.manager.Jewels[x, y] == null || GribManager.manager.Jewels[x, y].isDestroy)
                {
                    if (GribManager.manager.Cells[x + y * 8].dropTrend == trend) return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// True when the cell diagonally above-left (or above-right) exists and is inactive. The index
    /// arithmetic assumes rows of 8.
    /// </summary>
    bool isDiagonal(bool isleft, int x, int y)
    {
        if (isleft)
        {
            if (x - 1 >= 0)
                if (y + 1 < GribManager.manager.mapSizeY)
                    if (GribManager.manager.Cells[x + (y + 1) * 8 - 1].isActiveAndEnabled == false) return true;
        }
        else
        {
            if (x + 1 < GribManager.manager.mapSizeX)
                if (y + 1 < GribManager.manager.mapSizeY)
                    if (GribManager.manager.Cells[x + (y + 1) * 8 + 1].isActiveAndEnabled == false) return true;
        }
        return false;
    }
    #endregion
    #region 보석파워
    /// <summary>
    /// BOOM and LIGHTING call GameController at this cell. MAGIC and any other power do nothing
    /// here.
    /// </summary>
    void JewelPowerExec()
    {
        switch (JewelPower)
        {
            case JewelPower.BOOM:
                GameController.action.BoomPower((int)JewelPosition.x,(int)JewelPosition.y);
                break;
            case JewelPower.LIGHTING:
                GameController.action.LightingPower((int)JewelPosition.x, (int)JewelPosition.y,false);
                break;
            case JewelPower.MAGIC:
                break;
        }
    }

    #endregion
    #region 새보석
    public void birdTransfigure()
    {
        StartCoroutine(Transfiguring());
    }

    /// <summary>
    /// Type 6 becomes a random 0..5, and RuleChecker runs after the change. From level 17 an egg
    /// appears when Random.Range(0,101) &lt; Level; at level 30 that is 30 of 101 outcomes. Below
    /// level 17 the result is always a bird. The power is cleared and the new sprite appears after
    /// 0.4s.
    /// </summary>
    IEnumerator Transfiguring()
    {
        isUp = false;
        birdAmount = 0;
        int r = JewelType;
        bool isRuleCheck = false;
        if (JewelType == 6)
        {
            r = Random.Range(0, 6);
            JewelType = r;
            isRuleCheck = true;
        }
        if (PLayerInfo.MapPlayer.Level >= 17 && Random.Range(0, 101) < PLayerInfo.MapPlayer.Level) birdType = 2;
        else birdType = 1;
        Render.sprite = null;
        JewelPower = JewelPower.NOMAL;
        if (Render.transform.childCount > 1)
            Destroy(Render.transform.GetChild(1).gameObject);
        EffectManager.manager.E_JewelCrash(JewelPosition, JewelType);
        yield return new WaitForSeconds(0.4f);
        if (birdType ==2)
        {
            Render.sprite = Res.res.EggSprites[r];
            RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[7];
        }
        else
        {
            Render.sprite = Res.res.BirdSprites[r];
            RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[r];
        }
        RenderAnimator.Play("BirdEnable");
        GribManager.manager.BirdList[(int)(JewelPosition.y * 8 + JewelPosition.x)] = this;
        if (isRuleCheck)
            GameController.action.RuleChecker(this);
    }


    /// <summary>
    /// BirdUp(false) first ages the step counter. The bird then swaps upward with the piece chosen
    /// by FindBirdPosition, updating BirdList before the swap, and both pieces are animated to
    /// their swapped positions.
    /// </summary>
    public void BirdMove()
    {
        BirdUp(false);
        if (isBirdMove)
        {
            Vector2 newPos = FindBirdPosition(JewelPosition);
            if (newPos.x != -1)
            {
                GribManager.manager.BirdList[(int)(JewelPosition.y*8 + JewelPosition.x)] = null;
                GribManager.manager.BirdList[(int)(newPos.y * 8 + newPos.x)] = this;
                Jewel newJewel = GribManager.manager.Jewels[(int)newPos.x, (int)newPos.y];
                GameController.action.Swap2Jewel(this, newJewel);
                Common.common.moveTolocal(this, JewelPosition * cellSize, SWAPTIME, null, true);
                Common.common.moveTolocal(newJewel, newJewel.JewelPosition * cellSize, SWAPTIME, null, false);
            }

        }
        else isBirdMove = true;

    }

    /// <summary>
    /// Switches the Tesla effect on when a bird or egg enters the top two rows and off when it
    /// leaves. Only a bird also changes its sprite and controller.
    /// </summary>
    public void ChangeToCry()
    {
        if (birdType == 1)
        {
            if (JewelPosition.y >= GribManager.manager.mapSizeY - 2)
            {
                if (isCry == false)
                {
                    EffectManager.manager.EnableTesla();
                    Render.sprite = Res.res.BirdCrySprites[JewelType];
                    RenderAnimator.runtimeAnimatorController = Res.res.CryruntimeAnimatorController[JewelType];
                    isCry = true;
                }

            }
            else if (isCry)
            {
                EffectManager.manager.DisableTesla();
                Render.sprite = Res.res.BirdSprites[JewelType];
                RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[JewelType];
                isCry = false;
            }
        }
        else if (birdType == 2)
        {
            if (JewelPosition.y >= GribManager.manager.mapSizeY - 2)
            {
                if (isCry == false)
                {
                    EffectManager.manager.EnableTesla();

                    isCry = true;
                }
            }
            else if (isCry)
            {
                EffectManager.manager.DisableTesla();
                isCry = false;
            }
        }
    }
    /// <summary>
    /// On the top row it calls LifeDecrease and returns (-1,-1), which means no move. Otherwise it
    /// takes the live non-bird piece directly above. If the slot above is empty and its cell is
    /// inactive, it tries up-left, then up-right.
    /// </summary>
    Vector2 FindBirdPosition(Vector2 jewelPosition)
    {

        int x = (int)jewelPosition.x; int y = (int)jewelPosition.y;
        if (y == GribManager.manager.mapSizeY - 1)
        {
            GameController.action.LifeDecrease(this);

            return new Vector2(-1, -1);
        }
        if (y + 1 < GribManager.manager.mapSizeY)
        {
            if (GribManager.manager.Jewels[x, y + 1] != null)
            {
                if (GribManager.manager.Jewels[x, y + 1].isDestroy == false && GribManager.manager.Jewels[x, y + 1].birdType == 0)
                    return new Vector2(x, (y + 1));
            }
            else if (GribManager.manager.Cells[(y + 1) * 8 + x].isActiveAndEnabled == false)
            {
                // 왼쪽아래
                if (x - 1 >= 0)
                {
                    if (GribManager.manager.Jewels[x - 1, y + 1] != null)
                    {
                        if (GribManager.manager.Jewels[x - 1, y + 1].isDestroy == false && GribManager.manager.Jewels[x - 1, y + 1].birdType == 0)
                            return new Vector2(x - 1, (y + 1));
                    }
                }

                // 오른쪽 아래
                if (x + 1 < GribManager.manager.mapSizeX)
                {
                    if (GribManager.manager.Jewels[x + 1, y + 1] != null)
                    {
                        if (GribManager.manager.Jewels[x + 1, y + 1].isDestroy == false && GribManager.manager.Jewels[x + 1, y + 1].birdType == 0)
                            return new Vector2(x + 1, (y + 1));
                    }
                }
            }
        }

        return new Vector2(-1, -1);
    }
    /// <summary>
    /// Uses Target before raising it. With Target 4 and birdAmount 2 the score is 1000 + 100 + 2000
    /// = 3100, and Target becomes 7. It also checks for a win and turns off this bird's Tesla
    /// effect.
    /// </summary>
    private int GetBirdScore()
    {
        SoundController.Sound.BirdSing();

        EffectManager.manager.BirdFlying(this, false);

        int score = 1000;
        score += 25 * GameController.action.Target;
        score += 1000 * birdAmount;

        GameController.action.Target += birdAmount + 1;

        EffectManager.manager.LightUp();
        EffectManager.manager.Settaget();
        EffectManager.manager.BonusEffect(JewelPosition);

        EffectManager.manager.BirdEscapeEffect(this);


        GameController.action.CheckWin();
        if (isCry)
        {
            isCry = false;
            EffectManager.manager.DisableTesla();
        }
        return score;
    }

    /// <summary>
    /// The first call in a new step resets the counter. up raises the counter (capped at 5) and
    /// shows it. A raise survives one BirdUp(false) call, because that call only clears isUp; the
    /// next BirdUp(false) hides it.
    /// </summary>
    public void BirdUp(bool up)
    {
        if (stepCheck != GameController.action.StepCount)
        {
            birdAmount = 0;
            stepCheck = GameController.action.StepCount;
            amountRender.gameObject.SetActive(false);
        }

        if(up)
        {
            if (birdAmount < 5) birdAmount++;
            amountRender.text = birdAmount.ToString();
            amountRender.gameObject.SetActive(true);
            isUp = true;
        }
        else if (isUp == false)
        {
            birdAmount = 0;
            amountRender.gameObject.SetActive(false);
        }
        else isUp = false;
    }
    #endregion

    #region 회오리

    /// <summary>
    /// Axis 1 moves left, 2 down, 3 right and 4 up. Any other value leaves the piece in place.
    /// </summary>
    public void TorndoMoving(int axis)
    {
        switch (axis)
        {
            case 3:
                MovingStep(JewelPosition + Vector2.right);
                break;
            case 2:
                MovingStep(JewelPosition - Vector2.up);
                break;
            case 1:
                MovingStep(JewelPosition - Vector2.right);
                break;
            case 4:
                MovingStep(JewelPosition + Vector2.up);
                break;
        }

    }

    /// <summary>
    /// Writes only the destination slot and position, then animates over SWAPTIME.
    /// </summary>
    void MovingStep(Vector2 newpos)
    {
        GribManager.manager.Jewels[(int)newpos.x, (int)newpos.y] = this;
        JewelPosition = newpos;
        Common.common.moveTolocal(this, JewelPosition * cellSize, SWAPTIME, null, true);
    }
    #endregion
    #region 바이러스

    /// <summary>
    /// With no life left, the GameObject is destroyed. Otherwise the virus vacates its slot, spawns
    /// a random piece there (one in four chance of a freeze bomb, otherwise a plain piece on a
    /// frozen cell), removes the target and takes its slot. The target is removed before this piece
    /// is written into the slot, because SetRemove nulls it.
    /// </summary>
    public void VirusJump()
    {
        if (virusLife ==0)
        {
            Destroy(gameObject);
            return;
        }

        JewelPower jp;
        Vector2 newp = GetVirusNextPos();
        if (GribManager.manager.Jewels[(int)newp.x, (int)newp.y] != null)
        {
            if (GribManager.manager.Jewels[(int)newp.x, (int)newp.y].isDestroy == false) {
                GribManager.manager.Jewels[(int)JewelPosition.x, (int)JewelPosition.y] = null;
                if (Random.Range(0, 4) == 0) jp = JewelPower.FREEZEBOOM;
                else {jp = JewelPower.NOMAL; GribManager.manager.Cells[(int)(JewelPosition.x + JewelPosition.y * 8)].FreezeCell(); }
                GameController.action.RuleChecker(GribManager.manager.JewelsIns((int)JewelPosition.x, (int)JewelPosition.y, Random.Range(0, 6), jp));
                GribManager.manager.Jewels[(int)newp.x, (int)newp.y].SetRemoveAndEffect();
                JewelPosition = newp;
                GribManager.manager.Jewels[(int)newp.x, (int)newp.y] = this;
                RenderAnimator.Play("Jump");
                Common.common.moveTolocal(this, JewelPosition * cellSize, 0.5f, null, true);
            }
        }
    }
    /// <summary>
    /// Samples random cells until it finds one other than its own that is active and holds a live
    /// piece.
    /// </summary>
    Vector2 GetVirusNextPos()
    {
        Vector2 newp = new Vector2(-1,-1);

        while (newp.x == -1)
        {
            int x = Random.Range(0, GribManager.manager.mapSizeX);
            int y = Random.Range(0, GribManager.manager.mapSizeY);
            if (JewelPosition != new Vector2(x, y))
            {
                if (GribManager.manager.Cells[x + y * 8].isActiveAndEnabled == true)
                {
                    if (GribManager.manager.Jewels[x, y] != null)
                    {
                        if (GribManager.manager.Jewels[x, y].isDestroy == false)
                        {
                            newp.x = x;
                            newp.y = y;
                            return newp;
                        }
                    }
                }
            }
        }
        return newp;
    }

    /// <summary>
    /// Returns true only once life is already 0. Each hit shrinks child 1; at life 2 its x scale is
    /// 2/3.
    /// </summary>
    public bool VirusLifeDecrease()
    {
        if (virusLife > 0)
        {
            virusLife--;
            Render.transform.GetChild(1).localScale = new Vector3((float) virusLife /3, 1, 1);
            return false;
        }
        else return true;
    }
    #endregion
    #region 얼음폭탄
    /// <summary>
    /// Starts the FzTime countdown checked in JewelDrop.
    /// </summary>
    public void SetFzBoomCd()
    {
        startStep = GameController.action.StepCount;
    }
    #endregion

    /// <summary>
    /// Turns on the first Tesla object when this piece is in the top two rows and the effect is not
    /// already on.
    /// </summary>
    IEnumerator CheckEnableTesla()
    {
        if (JewelPosition.y >= GribManager.manager.mapSizeY - 2)
        {
            if (EffectManager.manager.isTesla == false)
            {
                EffectManager.manager.Tesla[0].SetActive(true);
                EffectManager.manager.isTesla = true;
                yield return null;
            }
        }
    }
    /// <summary>
    /// Sets the z to -6.2 when h is false and to -6.35 when h is true; DisableHelp sets it back to
    /// 0.
    /// </summary>
    public void EnableHelp(bool h)
    {
        if (h == false)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -6.2f);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -6.35f);
        }
    }
    public void DisableHelp()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);

    }
    #region 보석 슬롯변환
    /// <summary>
    /// A power sprite takes priority over a bird sprite, and a bird sprite over the plain sprite.
    /// The controller is cleared first so each branch sets its own.
    /// </summary>
    public void SetSprite(int type)
    {
        JewelType = type;
        RenderAnimator.runtimeAnimatorController = null;
        if (JewelPower != JewelPower.NOMAL) setSpritePower(JewelPower);
        else if (birdType > 0) SetBirdSprite();
        else
        {
            Render.sprite = Res.res.jewelSprites[JewelType];
            RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[6]; //빈애니
            
        }
    }

    /// <summary>
    /// An egg in the top two rows keeps its current sprite and only gets the crying controller.
    /// </summary>
    private void SetBirdSprite()
    {
        if (birdType == 1)
        {
            Render.sprite = Res.res.BirdSprites[JewelType];
            RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[JewelType];
        }
        else
        {
            if (JewelPosition.y >= GribManager.manager.mapSizeY - 2)
                RenderAnimator.runtimeAnimatorController = Res.res.CryruntimeAnimatorController[JewelType];
            else
            {
                Render.sprite = Res.res.EggSprites[JewelType];
                RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[6]; //빈애니
            }
        }
    }
    /// <summary>
    /// Chooses the sprite for the power. The controller is always set to index 6, even for powers
    /// with no sprite case.
    /// </summary>
    private void setSpritePower(JewelPower power)
    {
        switch (power)
        {
            case JewelPower.BOOM:
                Render.sprite = Res.res.BoomPowerSprite[JewelType];
                break;
            case JewelPower.LIGHTING:
                Render.sprite = Res.res.LightPowerSprite[JewelType];
                break;
            case JewelPower.FREEZEBOOM:
                Render.sprite = Res.res.FzBoomSprites[JewelType];
                break;
            default:
                break;
        }
        RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[6]; //빈애니
    }
    #endregion
}

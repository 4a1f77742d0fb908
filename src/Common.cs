/*
 * Runs the board's movement coroutines from one scene-wide instance reached through the static
 * common field. Jewel moves mark the jewel as moving, record it in lastObj, and on arrival call
 * GameController.action.RuleChecker. When nothing matches and the jewel is still lastObj, clicks
 * come back after 0.2 seconds, so of several overlapping moves only the last one started returns
 * control. Other moves only slide an object and then start an optional nextstep coroutine. Moves
 * either lerp over a fixed time or step with MoveTowards at a speed, and drops only advance while
 * the object is above its target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Common : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last; callers go through it to start
    /// the moves.
    /// </summary>
    public static Common common;
    /// <summary>
    /// Jewel whose move started most recently; cleared when a finishing move finds a match, so no
    /// move still running hands clicks back afterwards.
    /// </summary>
    public Jewel lastObj = null;
    /// <summary>
    /// Static guard for the landing sound burst in the static moveFromLocal; Awake clears it so
    /// each new instance plays the burst once.
    /// </summary>
    static bool isplay = false;
    void Awake(){
		common = this;
        isplay = false;
	}

    //di chuyển torng khoảng thời gian nhất định
    public void moveTolocal(GameObject Obj, Vector3 _endLocalposition, float _time, System.Collections.IEnumerator nextstep = null)
    {
        StopCoroutine("IEmoveTolocal");
        StartCoroutine(IEmoveTolocal(Obj, _endLocalposition, _time, nextstep));
    }
    public void moveTolocal(BirdFlying Obj, Vector3 _endLocalposition, float _time, System.Collections.IEnumerator nextstep = null)
    {
        StopCoroutine("IEmoveTolocal");
        StartCoroutine(IEmoveTolocal(Obj, _endLocalposition, _time, nextstep));
    }
    /// <summary>
    /// When singlemove is false the finished move never re-enables clicks, even if it was the last
    /// one started; nextstep still runs after it.
    /// </summary>
    public void moveTolocal(Jewel Obj, Vector3 _endLocalposition, float _time, System.Collections.IEnumerator nextstep = null, bool singlemove = true) {

		StopCoroutine ("IEmoveTolocal");
		StartCoroutine (IEmoveTolocal (Obj, _endLocalposition, _time, nextstep, singlemove));
	}
    /// <summary>
    /// Moves the jewel through each point of listPosition in turn and checks for matches only after
    /// the last point.
    /// </summary>
    public void moveFromList(Jewel Obj, List<Vector2> listPosition, float speed){
		StopCoroutine("IEmoveFromList");
		StartCoroutine (IEmoveFromList (Obj, listPosition, speed));
	}
	//di chuyển od localposition của 1 obj đến toạ độ mới với tốc độ đã cho
	public void moveFromLocal(Jewel Obj, Vector2 targetLocalPosition, float speed) {
		StopCoroutine ("IEmoveFromLocal");
		StartCoroutine(IEmoveFromLocal(Obj, targetLocalPosition, speed));
	}
	//di chuyển hiệu ứng trên các viên đá
	public void moveEffectTo(GameObject Obj, Vector3 _endLocalposition, float speed, System.Collections.IEnumerator nextstep = null) {
		StopCoroutine ("IEmoveEffectTo");
		StartCoroutine(IEmoveEffectTo(Obj, _endLocalposition, speed, nextstep));
	}
	//local position
	IEnumerator IEmoveTolocal(GameObject Obj, Vector3 _endLocalposition, float _time, System.Collections.IEnumerator nextstep = null) {
		Vector3 _startLocalposition = Obj.transform.localPosition;
        float timePassed = 0.0f;
        // Start and end never change inside this loop, so the distance test only skips it when
        // they already lie within 0.05 on x and y; otherwise it runs until _time has passed, about
        // 14 frames for 0.23 seconds at 60 frames per second, and a _time of zero skips it.
        while (Vector2.Distance(_startLocalposition, _endLocalposition) > 0.05f && timePassed < _time) {
			timePassed += Time.deltaTime;
			// On the last frame this ratio can pass 1; Vector3.Lerp clamps it, and the line after
			// the loop snaps to the exact end.
			float percentageComplete = timePassed / _time;
			Obj.transform.localPosition = Vector3.Lerp(_startLocalposition, _endLocalposition, percentageComplete);
			yield return null;
        }
        Obj.transform.localPosition = _endLocalposition;
        //có bước tiếp theo thì thực hiện bước tiếp theo
        if (nextstep != null)
        {
            StartCoroutine(nextstep);
        }
    }
    //Local position, có end move check matching và drop
    IEnumerator IEmoveTolocal(Jewel Obj, Vector3 _endLocalposition, float _time, System.Collections.IEnumerator nextstep = null, bool singlemove = true)
    {
        Vector3 _startLocalposition = Obj.transform.localPosition;
        float timePassed = 0.0f;
        // Recorded before moving, so a move started later on another jewel takes over the role of
        // last mover.
        lastObj = Obj;
        Obj.isMove = true;
        while (Vector2.Distance(_startLocalposition, _endLocalposition) > 0.05f && timePassed < _time){
            timePassed += Time.deltaTime;
            float percentageComplete = timePassed / _time;
            // Unity's null test is also true for a destroyed jewel, which ends the coroutine with
            // no snap, no check and no nextstep.
            if (Obj != null){
                Obj.transform.localPosition = Vector3.Lerp(_startLocalposition, _endLocalposition, percentageComplete);
            }
            else
            {
                yield break;
            }
            yield return null;
        }
        // The rest position comes from the grid cell, not the target: JewelPosition (3, 2) gives
        // local (1.77, 1.18) with the target's z, so a jewel whose cell was not changed ends back
        // at its own cell.
        if (!Obj.isDestroy)
        {
            //nếu không ăn thì quay về vị trí có sẵn
            Obj.transform.localPosition = new Vector3(Obj.JewelPosition.x * Valuables.cellSize, Obj.JewelPosition.y * Valuables.cellSize, _endLocalposition.z);
        }
        Obj.isMove = false;
        Obj.ChangeToCry();

        if (!Obj.isDestroy)
        {//ko thuc hien truong hop bi pha huy
            //check sau khi di xong
            if (GameController.action.RuleChecker(Obj))
            {
                lastObj = null;
            }
            else if (lastObj == Obj && singlemove)
            {
                GameController.action.lastJewel = Obj;
                yield return new WaitForSeconds(0.2f);
                GameController.action.EnableClick(Obj);
            }
        }
        Obj.ChangeToCry();
        // Runs even for a destroyed jewel, and only after any 0.2 second wait above.
        if (nextstep != null)
        {
            StartCoroutine(nextstep);
        }
    }
    IEnumerator IEmoveTolocal(BirdFlying Obj, Vector3 _endLocalposition, float _time, System.Collections.IEnumerator nextstep = null)
    {
        // Waits one second before reading the start position, so the flight begins from wherever
        // the bird is after that pause.
        yield return new WaitForSeconds(1);
        Vector3 _startLocalposition = Obj.transform.localPosition;
        float timePassed = 0.0f;
        while (Vector2.Distance(_startLocalposition, _endLocalposition) > 0.05f && timePassed < _time)
        {
            timePassed += Time.deltaTime;
            float percentageComplete = timePassed / _time;
            Obj.transform.localPosition = Vector3.Lerp(_startLocalposition, _endLocalposition, percentageComplete);
            yield return null;
        }
        Obj.transform.localPosition = _endLocalposition;
        // Once the flight ends the bird fires trigger id 0, is added to birdFlyingBox and is
        // deactivated before nextstep starts.
        Obj.animator.SetTrigger(0);
        EffectManager.manager.birdFlyingBox.Add(Obj);
        Obj.gameObject.SetActive(false);
        
        if (nextstep != null)
        {
            StartCoroutine(nextstep);
        }
    }
    //di chuyển đến các vị trí trong list cho đến hết list theo vận tốc đã cho
    IEnumerator IEmoveFromList(Jewel Obj, List<Vector2> listPosition, float speed)
    {
        lastObj = Obj;
        int index = 0;
        // Speed multiplier per segment: 1.1 when the segment changes x, else 1.0. With speed 5 and
        // a 0.016 second frame, a step is 0.088 instead of 0.08.
        float speedFactor = 1.0f;
        Obj.isMove = true;
        // An empty listPosition skips this loop; the jewel stays put but is still bounced and
        // checked.
        while (index<listPosition.Count)
        {
            Vector3 endLocalPosition = listPosition[index];
            if (Obj.transform.localPosition.x != endLocalPosition.x)
            {
                speedFactor = 1.1f;
            }
            else
            {
                speedFactor = 1.0f;
            }
            // Only the y gap drives the loop, so the jewel advances while it is more than 0.1
            // above the point; a segment that does not go down skips the loop and snaps at once.
            while (Obj.transform.localPosition.y - endLocalPosition.y > 0.1f)
            {
                Obj.transform.localPosition = Vector3.MoveTowards(Obj.transform.localPosition, endLocalPosition, Time.deltaTime * speed*speedFactor);
                yield return null;
            }
            Obj.transform.localPosition = endLocalPosition;

            Obj.isMove = index + 1 < listPosition.Count;
            // After each point the jewel is written into the Jewels grid at its JewelPosition
            // cell, which this loop does not change.
            GribManager.manager.Jewels[(int)Obj.JewelPosition.x, (int)Obj.JewelPosition.y] = Obj;
            index++;
        }
        Obj.ChangeToCry();
        Obj.RenderAnimator.Play("bounce");
        // Check sau khi drop cuoi cung moi bat dau check;
        if (GameController.action.RuleChecker(Obj))
        {//NeuMatching
            lastObj = null;
        }
        else
        {
            if (lastObj == Obj)
            {
                yield return new WaitForSeconds(0.2f);
                // When a tornado is pending, the last jewel to land runs every tornado and clears
                // the flag instead of re-enabling clicks.
                if (EffectManager.manager.isTornado)
                {
                    GameController.action.ExeAllTornado();
                    EffectManager.manager.isTornado = false;
                }
                //Nếu viên cuối cùng rơi xuống
                else
                {
                    GameController.action.EnableClick(Obj);
                }
            }
        }
    }
    /// <summary>
    /// Static, so the caller must start it as a coroutine; unlike the other drops it leaves isMove,
    /// lastObj and match checks alone.
    /// </summary>
    public static IEnumerator moveFromLocal(Jewel Obj, Vector3 targetLocalPosition, float speed)
    {
        while (Obj.transform.localPosition.y - targetLocalPosition.y > 0.1f)
        {
            Obj.transform.localPosition = Vector3.MoveTowards(Obj.transform.localPosition, targetLocalPosition, Time.deltaTime * speed);
            yield return null;
        }
        Obj.transform.localPosition = targetLocalPosition;
        // Only the first landing after Awake plays the burst: sound 12 ten times, 0.05 seconds
        // apart, about half a second in all; later calls skip it.
        if (!isplay)
        {
            isplay = true;
            for (int i = 0; i < 10; i++)
            {
                SoundController.Sound.Play(12);
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
    IEnumerator IEmoveFromLocal(Jewel Obj, Vector2 targetLocalPosition, float speed)
    {
        // As a Vector3 the target has z 0, and the snap after the loop also lands at z 0.
        Vector3 endLocalPosition = targetLocalPosition;
        lastObj = Obj;
        Obj.isMove = true;
        while (Obj.transform.localPosition.y - endLocalPosition.y > 0.1f)
        {
            Obj.transform.localPosition = Vector3.MoveTowards(Obj.transform.localPosition, endLocalPosition, Time.deltaTime * speed);
            yield return null;
        }
        Obj.transform.localPosition = targetLocalPosition;
        // From here on the jewel counts as landed; a destroyed one still bounces but gets no match
        // check and never hands clicks back.
        Obj.isMove = false;
        Obj.ChangeToCry();
        Obj.RenderAnimator.Play("bounce");
        //chi check matching khi drop khong bi pha huy
        if (!Obj.isDestroy)
        {
            // Check sau khi drop cuoi cung moi bat dau check;
            if (GameController.action.RuleChecker(Obj))
            {//Neu match
                lastObj = null;
            }
            else
            {
                if (lastObj == Obj)
                {
                    yield return new WaitForSeconds(0.2f);
                    if (EffectManager.manager.isTornado)
                    {
                        GameController.action.ExeAllTornado();
                        EffectManager.manager.isTornado = false;
                    }
                    //Nếu viên cuối cùng rơi xuống
                    else
                    {
                        GameController.action.EnableClick(Obj);
                    }
                }
            }
        }

    }

    //Nếu đến đích thì tắt hiệu ứng
    IEnumerator IEmoveEffectTo(GameObject Obj, Vector3 _endposition, float _speed, System.Collections.IEnumerator nextstep = null){
		// Unlike the other moves this works in world position; Vector2.Distance ignores z, so the
		// loop ends once x and y are within 0.1, and the snap then sets z as well.
		while (Vector2.Distance(Obj.transform.position, _endposition) > 0.1f)
		{
			Obj.transform.position = Vector3.MoveTowards(Obj.transform.position, _endposition, Time.deltaTime * _speed);
			yield return null;
		}
        Obj.transform.position = _endposition;
        //có bước tiếp theo thì thực hiện bước tiếp theo
        if (nextstep != null)
        {
            StartCoroutine(nextstep);
        }
    }
}

/*
 * Sends a bird off the board from a cleared jewel, or into a lightning strike that costs a life.
 * FlyNow picks the path. On escape it plays a sound and glides the bird off the far side in two
 * seconds. On death it activates the Tesla effect, flies the bird into it in half a second, and
 * passes the BirdCrash coroutine to moveTolocal.
 */
using UnityEngine;
using System.Collections;

public class BirdFlying : MonoBehaviour {

    public Animator animator;

    public void FlyNow (Jewel jewel, bool death) {
        if (death == false)
        {
            SoundController.Sound.BirdFlying();
            BirdEsc(jewel);
        }
        else
        {
            BirdDeath(jewel);
        }
        // Runs on both paths and picks the crash state by jewel type.
        animator.Play(Valuables.CrashTrigger[jewel.JewelType]);
    }
    void BirdEsc(Jewel jewel)
    {
        // Columns right of centre exit left: with mapSizeX 8 the threshold is 3, so columns 4 to 7
        // head to x -3 unflipped and the rest head to x 7 mirrored.
        if (jewel.JewelPosition.x > GribManager.manager.mapSizeX / 2f - 1f)
        {
            //오른쪽 새
            Vector3 end = new Vector3(-3, UnityEngine.Random.Range(0, GribManager.manager.mapSizeY), -2);
            this.transform.localScale = new Vector3(1f, 1f, 1f);
            Common.common.moveTolocal(this, end, 2f);
        }
        else
        {
            //왼쪽 새
            Vector3 end = new Vector3(7f, UnityEngine.Random.Range(0, GribManager.manager.mapSizeY), -2f);
            this.transform.localScale = new Vector3(-1f, 1f, 1f);
            Common.common.moveTolocal(this, end, 2f);
        }

    }
    void BirdDeath(Jewel jewel)
    {
        EffectManager.manager.Tesla[0].SetActive(true);
        EffectManager.manager.Tesla[1].transform.position = EffectManager.manager.Tesla[0].transform.position;
        float cellsize = 3.52f / GribManager.manager.mapSizeX;

        float endx;
        if (jewel.JewelPosition.x < (GribManager.manager.mapSizeX / 2f) - 1f)
        {
            endx = UnityEngine.Random.Range(jewel.JewelPosition.x * cellsize, (jewel.JewelPosition.x + 1) * cellsize);
        }
        else
        {
            endx = UnityEngine.Random.Range(jewel.JewelPosition.x * cellsize, (jewel.JewelPosition.x - 1) * cellsize);
        }

        Vector3 end = new Vector3(endx, EffectManager.manager.Tesla[1].transform.localPosition.y, EffectManager.manager.Tesla[1].transform.localPosition.z);
        if (jewel.transform.localPosition.x > end.x)
        {
            this.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            this.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        // BirdCrash() only builds the iterator here, so none of its body, the life loss included,
        // runs until that enumerator is advanced.
        Common.common.moveTolocal(this, end, 0.5f, BirdCrash());
    }
    IEnumerator BirdCrash()
    {
        EffectManager.manager.BirdCrash(this.transform.position);
        GameController.action.LifeDecrease();
        yield return new WaitForSeconds(0.7f);
        EffectManager.manager.DisableTesla();
    }
}

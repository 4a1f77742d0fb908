/*
 * Passes its stored cell x, y to GameController.action.HammerExe, and hides its own object when
 * HammerEnding runs.
 */
using UnityEngine;

public class Hammer : MonoBehaviour {
    public int x;
    public int y;

    public void HammerActive(){
        GameController.action.HammerExe(x,y);
    }

    public void HammerEnding(){
        gameObject.SetActive(false);
    }
}

/*
 * Sends the bird across row Targety, from local x -1 to 5.12, in 1.2 seconds. The disable iterator
 * is handed to Common.moveTolocal, and when iterated it parks the bird at (-1, -1) and deactivates
 * it.
 */
using UnityEngine;
using System.Collections;

public class SuperBird : MonoBehaviour {
    public float Targety;
    void OnEnable(){
        gameObject.transform.localPosition = new Vector3(-1, Targety * Valuables.cellSize, -3);
        Common.common.moveTolocal(gameObject, new Vector3(5.12f,
            Targety * Valuables.cellSize, transform.localPosition.z), Valuables.SBFLYTIME, disable());
    }

    IEnumerator disable(){
        gameObject.transform.localPosition = new Vector3(-1, -1, -3);
        gameObject.SetActive(false);
        yield break;
    }
}

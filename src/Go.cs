/*
 * On start, calls SelectMap(1) on this object's own ButtonActionController component.
 */
using UnityEngine;

public class Go : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<ButtonActionController>().SelectMap(1);
	}
	
	// Update is called once per frame
	void Update () {
	}
}

/*
 * Component that only holds a Dialog reference; its Start and Update are empty.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour {

    public Dialog dialog;


	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}

/*
 * Component whose Start and Update bodies are both empty, so it adds no behaviour.
 */
using UnityEngine;

public class FreeItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	}


}

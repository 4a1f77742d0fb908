/*
 * Opens the first Dialog found on this object or any of its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogCall : MonoBehaviour{

	public void Open(){
		gameObject.GetComponentInChildren<Dialog>().Open();
	}
}

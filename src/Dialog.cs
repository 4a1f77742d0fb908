/*
 * A dialog whose panel is its child 0, hidden until Open shows it.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
	public void Open()
	{
		transform.GetChild(0).gameObject.SetActive(true);
	}
}

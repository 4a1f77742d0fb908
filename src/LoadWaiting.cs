/*
 * Fills the bar by 1/120 each frame for 120 frames, so it goes from empty to full, then opens
 * HomeScene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadWaiting : MonoBehaviour
{
	public Image loadbar;

	IEnumerator Start () 
	{	
		for(int i = 0; i < 120; i++)
		{ 
			loadbar.fillAmount = loadbar.fillAmount + 1F/120F;
			yield return new WaitForEndOfFrame();
		}

		Application.LoadLevel("HomeScene");
	}
}

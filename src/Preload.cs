/*
 * After a short pause, loads PlayScene in the background, passes the chosen level through
 * PLayerInfo and shows progress on the bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Preload : MonoBehaviour
{
	public static Player map;
	public Image processbar;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.833F);

		processbar.fillAmount = 0;
		Time.timeScale = 1;
		PLayerInfo.MODE = 1;
		PLayerInfo.MapPlayer = map;

		AsyncOperation async = Application.LoadLevelAsync(Valuables.SCENE_PLAY);
		// With activation held back, progress stops near 0.9, so the loop waits for 0.89 rather
		// than 1 and then activates the scene itself.
		async.allowSceneActivation = false;

		while(async.progress < 0.89)
		{								
			processbar.fillAmount = async.progress;						
			yield return null;
		}
		
		yield return new WaitForSeconds(0.2F);				
		processbar.fillAmount = 1;
		async.allowSceneActivation = true;
	}
}

/*
 * Menu buttons' actions. SelectMap keeps the mode in PLayerInfo.MODE (the game only uses 1) and
 * opens the map-selection scene.
 */
using UnityEngine;

public class ButtonActionController : MonoBehaviour
{
	public void SelectMap(int mode)
	{
		PLayerInfo.MODE = (byte)mode;
		Application.LoadLevel(Valuables.SCENE_SELECTMAP);
	}
}

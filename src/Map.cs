/*
 * Level tile on the map. SetMapInfo draws its number, lock state and stars from its Player data,
 * and a press then release opens the level popup. Clicks count only while the camera is in WORD
 * state; OnMouseDown clears CameraMovement.movement, so anything that sets it before release
 * cancels the popup.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
	public Player map;
	public TextMesh text;

	void OnMouseDown()
	{
		if(CameraMovement.mcamera.state == CameraMovement.CameraState.WORD)
		{
			CameraMovement.setstate = true;
			CameraMovement.movement = false;

			if(DataLoader.enableclick)
			{
				// Squashes the tile image slightly as press feedback; OnMouseUp restores full
				// scale.
				transform.GetChild(0).transform.localScale = new Vector3(1, 0.92F, 1);
			}
		}
	}

	void OnMouseUp()
	{
		if(CameraMovement.mcamera.state == CameraMovement.CameraState.WORD)
		{
			CameraMovement.setstate = false;

			if(DataLoader.enableclick)
			{
				if(CameraMovement.movement == false)
				{
					PlayerPrefs.DeleteKey("LASTINDEX");
					// Saves the zero-based index, so level 1 is stored as 0.
					PlayerPrefs.SetInt("LASTINDEX", (map.Level-1));

					CameraMovement.mcamera.StarPoint.transform.position = transform.position + new Vector3(0, 0, -0.2F);
					CameraMovement.mcamera.PopUpShow(map);
				}
			}

			transform.GetChild(0).transform.localScale = new Vector3(1, 1, 1);
			CameraMovement.movement = false;
		}
	}

	public void SetMapInfo()
	{
		text.text = map.Level.ToString();
		SpriteRenderer mapImg = transform.GetChild(0).GetComponent<SpriteRenderer>();
		SpriteRenderer[] starImg = new SpriteRenderer[3];
		starImg[0] = transform.GetChild(2).GetComponent<SpriteRenderer>();
		starImg[1] = transform.GetChild(3).GetComponent<SpriteRenderer>();
		starImg[2] = transform.GetChild(4).GetComponent<SpriteRenderer>();

		// Child 0 is the tile image, child 1 is hidden on locked tiles, and children 2 to 4 are
		// the star slots. Locked tiles also lose their collider, so they take no clicks.
		if(map.Locked)
		{
			mapImg.sprite = DataLoader.Data.MapSprite[0];
			starImg[0].sprite = DataLoader.Data.MapSprite[2];
			starImg[1].sprite = DataLoader.Data.MapSprite[2];
			starImg[2].sprite = DataLoader.Data.MapSprite[2];
			transform.GetComponent<Collider2D>().enabled = false;
			transform.GetChild(1).gameObject.SetActive(false);
		}
		else
		{
			mapImg.sprite = DataLoader.Data.MapSprite[1];
			starImg[0].sprite = DataLoader.Data.MapSprite[2];
			starImg[1].sprite = DataLoader.Data.MapSprite[2];
			starImg[2].sprite = DataLoader.Data.MapSprite[2];

			// All slots first get the empty sprite, then the first map.Stars slots get the earned
			// one, so Stars must stay within 0 to 3.
			for(int s = 0; s < map.Stars; s++)
			{
				starImg[s].sprite = DataLoader.Data.MapSprite[3];
			}
		}
	}
}

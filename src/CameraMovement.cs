/*
 * The map scene's camera. While the map takes clicks (state WORD), dragging the pointer scrolls
 * the camera up and down the map, between MinY and MaxY, and sets movement so that the release
 * opens no level. StarPoint marks the last played tile at the start and the tapped tile after.
 * PopUpShow opens the level popup; its Play opens Preload with that level, its Close hides it
 * and gives the map its clicks back.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraMovement : MonoBehaviour
{
	public enum CameraState {WORD, POPUP};
	public static CameraMovement mcamera;
	public static bool setstate;
	public static bool movement;
	public static int StarPointMoveIndex = -1;
	public CameraState state;

	public GameObject StarPoint;
	public float MinY, MaxY;

	public GameObject PopUp;
	public Text LevelText, ScoreText;
	public GameObject[] PopUpStars;

	Player selected;
	Vector3 pressPos, lastPos;

	void Awake()
	{
		mcamera = this;
		state = CameraState.WORD;
	}

	void Start()
	{
		Map last = DataLoader.Data.Maps[PlayerPrefs.GetInt("LASTINDEX", 0)];
		StarPoint.transform.position = last.transform.position + new Vector3(0, 0, -0.2F);
	}

	void Update()
	{
		if (state != CameraState.WORD)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			pressPos = lastPos = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0))
		{
			// A press that wanders more than 10 pixels is a drag, not a tap.
			if (Vector2.Distance(Input.mousePosition, pressPos) > 10)
			{
				movement = true;
			}
			Camera cam = GetComponent<Camera>();
			float dy = cam.ScreenToWorldPoint(Input.mousePosition).y - cam.ScreenToWorldPoint(lastPos).y;
			float y = Mathf.Clamp01((transform.position.y - dy - MinY) / (MaxY - MinY)) * (MaxY - MinY) + MinY;
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
			lastPos = Input.mousePosition;
		}
	}

	public void PopUpShow(Player map)
	{
		selected = map;
		state = CameraState.POPUP;
		PopUp.SetActive(true);
		LevelText.text = map.Level.ToString();
		ScoreText.text = map.HightScore.ToString();
		for (int i = 0; i < PopUpStars.Length; i++)
		{
			PopUpStars[i].SetActive(i < map.Stars);
		}
	}

	public void PlayClick()
	{
		Preload.map = selected;
		Application.LoadLevel(Valuables.SCENE_PRELOAD);
	}

	public void PopUpClose()
	{
		PopUp.SetActive(false);
		state = CameraState.WORD;
	}
}

/*
 * Runs the home screen. Awake publishes the instance through the static home, and Start syncs the
 * audio buttons and starts menu music. The Escape key quits or closes the settings panel,
 * depending on State. Sound and music choices persist in PlayerPrefs, where 0 means on and 1 means
 * muted, and SetAudioButton turns those stored values into button sprites and mute state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Home : MonoBehaviour
{
	public enum HomeState {NOTHING, SETTING};
	public static Home home;
	public static bool isFirstTime;
	public HomeState State, LastState;

	public Image[] AudioButton;
	public Sprite[]	AudioSprites;

	public GameObject Setting, LoginFB, LogoutFB;

	void Awake()
	{
		home = this;
	}

	// Use this for initialization
	void Start()
	{
		SetAudioButton();
		MusicController.Music.BG_menu();
	}
	
	// Update is called once per frame
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			BackPress();
		}
	}

	/// <summary>
	/// Escape quits only from the plain home screen; while settings are open it closes the panel
	/// instead.
	/// </summary>
	void BackPress()
	{
		switch (State) 
		{
			case HomeState.NOTHING:
				Application.Quit();
				break;
			case HomeState.SETTING:
				SettingClose();
				break;
		}
	}
	public void ExitOK()
	{
		Application.Quit();
	}

	/// <summary>
	/// Missing keys read as 0, so a first launch starts with sound and music on. Sprite 1 shows
	/// sound on and 0 muted; sprite 2 shows music on and 3 muted.
	/// </summary>
	void SetAudioButton()
	{	
		//Set Sound of menu open
		if(PlayerPrefs.GetInt("SOUND", 0) == 0)
		{
			AudioButton[0].sprite = AudioSprites[1];
			SoundController.Sound.SoundON();
		}
		else
		{
			AudioButton[0].sprite = AudioSprites[0];
			SoundController.Sound.SoundMute();
		}

		//Set Music of menu open
		if(PlayerPrefs.GetInt("MUSIC", 0) == 0)
		{
			AudioButton[1].sprite = AudioSprites[2];
			MusicController.Music.audiosource.mute = false;
		}
		else
		{
			AudioButton[1].sprite = AudioSprites[3];
			MusicController.Music.audiosource.mute = true;
		}
	}

	/// <summary>
	/// Flips the stored SOUND value between 0 and 1, then SetAudioButton reapplies the sprite and
	/// audio state from the new value.
	/// </summary>
	public void SoundClick()
	{	
		if(PlayerPrefs.GetInt("SOUND", 0) == 1)
		{
			AudioButton[0].sprite = AudioSprites[0];
			PlayerPrefs.SetInt("SOUND", 0);
		}
		else
		{
			AudioButton[0].sprite = AudioSprites[1];
			PlayerPrefs.SetInt("SOUND", 1);
		}

		SetAudioButton();
	}

	public void MusicClick()
	{
		if(PlayerPrefs.GetInt("MUSIC", 0) == 1)
		{
			AudioButton[0].sprite = AudioSprites[0];
			PlayerPrefs.SetInt("MUSIC", 0);
		}
		else
		{
			AudioButton[0].sprite = AudioSprites[1];
			PlayerPrefs.SetInt("MUSIC", 1);
		}

		SetAudioButton();
	}

	public void SettingClick()
	{
		State = HomeState.SETTING;
		StopCoroutine("DisableSetting");
		Setting.SetActive(true);
		Setting.transform.GetChild(0).GetComponent<Animation>().Play("settingOn");
	}

	public void SettingClose()
	{
		State = HomeState.NOTHING;
		Setting.transform.GetChild(0).GetComponent<Animation>().Play("settingOff");
		
		StopCoroutine("DisableSetting");
		StartCoroutine("DisableSetting");
	}

	/// <summary>
	/// Gives the settingOff animation time to play before the panel is hidden.
	/// </summary>
	IEnumerator DisableSetting()
	{
		yield return new WaitForSeconds(1F);
		Setting.SetActive(false);
	}
}

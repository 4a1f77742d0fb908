/*
 * Plays the background music through its AudioSource, kept across scenes: BG_menu the menu
 * music, BG_play the music of a level. Home mutes the source from the saved MUSIC setting.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
	public static MusicController Music;
	public AudioSource audiosource;
	public AudioClip menu, play;

	void Awake()
	{
		Music = this;
		DontDestroyOnLoad(gameObject);
	}

	public void BG_menu()
	{
		PlayLoop(menu);
	}

	public void BG_play()
	{
		PlayLoop(play);
	}

	void PlayLoop(AudioClip clip)
	{
		if (audiosource.clip == clip && audiosource.isPlaying) return;
		audiosource.clip = clip;
		audiosource.loop = true;
		audiosource.Play();
	}
}

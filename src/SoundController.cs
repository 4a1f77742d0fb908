/*
 * Plays the game's sound effects through one AudioSource, kept across scenes. Play(int) plays
 * clip N of Clips (the scripts use 12 to 20); each named effect plays its own clip, and
 * Play(Valuables.SE) plays the clip that the effect's value names. SoundMute and SoundON turn the
 * effects off and on.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public static SoundController Sound;
	public AudioSource audiosource;
	public AudioClip[] Clips;

	void Awake()
	{
		Sound = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Play(int index)
	{
		audiosource.PlayOneShot(Clips[index]);
	}

	public void Play(Valuables.SE effect)
	{
		Play((int)effect);
	}

	public void IceCrash() { Play(0); }
	public void BirdFlying() { Play(1); }
	public void Suggesttion() { Play(2); }
	public void ClickOnJewel() { Play(3); }
	public void JewelCrash() { Play(4); }
	public void Fusion() { Play(5); }
	public void Boom() { Play(6); }
	public void Hammer() { Play(7); }
	public void BirdSing() { Play(8); }
	public void LifeAdd() { Play(9); }
	public void StartTrap() { Play(10); }
	public void BonusTimeStart() { Play(11); }

	public void SoundON()
	{
		audiosource.mute = false;
	}

	public void SoundMute()
	{
		audiosource.mute = true;
	}
}

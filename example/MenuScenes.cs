/*
 * Builds in code the objects of LoadingScene, HomeScene, MapScene and Preload that the scripts
 * expect, as the scenes would hold them.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class MenuScenes
{
	public static void Register()
	{
		// Each scene name is paired with the method that builds it; Program loads LoadingScene by
		// this name right after registering.
		Engine.Register("LoadingScene", Loading);
		Engine.Register("HomeScene", Home);
		Engine.Register("MapScene", MapScene);
		Engine.Register("Preload", PreloadScene);
	}

	static void Loading()
	{
		// The load bar starts empty, at fill 0.
		Obj("LoadWaiting").AddComponent<LoadWaiting>().loadbar = Image(Obj("LoadBar"), "loadbar", 0);

		GameObject sound = Obj("SoundController");
		SoundController sc = sound.AddComponent<SoundController>();
		sc.audiosource = sound.AddComponent<AudioSource>();
		// Twenty-two placeholder clips, se0 to se21, reached by their position in the array.
		sc.Clips = new AudioClip[22];
		for (int i = 0; i < sc.Clips.Length; i++)
		{
			sc.Clips[i] = new AudioClip("se" + i);
		}

		GameObject music = Obj("MusicController");
		MusicController mc = music.AddComponent<MusicController>();
		mc.audiosource = music.AddComponent<AudioSource>();
		mc.menu = new AudioClip("menu");
		mc.play = new AudioClip("play");
	}

	static void Home()
	{
		GameObject go = Obj("Home");
		Home home = go.AddComponent<Home>();
		ButtonActionController actions = go.AddComponent<ButtonActionController>();
		home.AudioSprites = new[] { Sprite("sound-off"), Sprite("sound-on"), Sprite("music-on"), Sprite("music-off") };

		// The lambda calls SelectMap(1) on the controller built on the Home object.
		Button("Play", null, () => actions.SelectMap(1));
		// Both audio buttons start with their on sprites.
		home.AudioButton = new[]
		{
			Image(Button("Sound", null, home.SoundClick), "sound-on"),
			Image(Button("Music", null, home.MusicClick), "music-on")
		};
		Button("Setting", null, home.SettingClick);

		home.Setting = Obj("SettingPanel");
		GameObject box = Obj("SettingBox", home.Setting.transform);
		Image(box, "setting-box");
		// The first clip, settingOn, becomes the box's default.
		Animation(box, Clip("settingOn", 0.5f), Clip("settingOff", 0.5f));
		Button("SettingClose", box.transform, home.SettingClose);
		// The panel is built whole and then hidden, so its children keep their own active state
		// for when it is shown.
		home.Setting.SetActive(false);

		GameObject exit = Obj("Exit");
		// The Exit button's listener is bound to Open on the DialogCall on the same object.
		exit.AddComponent<Button>().onClick.AddListener(exit.AddComponent<DialogCall>().Open);
		GameObject dialog = Obj("ExitDialog", exit.transform);
		dialog.AddComponent<Dialog>();
		GameObject panel = Obj("ExitPanel", dialog.transform);
		Text(panel, "Exit the game?");
		Button("OK", panel.transform, home.ExitOK);
		// Close hides the panel itself and also carries a CloseButton that points to the dialog.
		GameObject close = Button("Close", panel.transform, () => panel.SetActive(false));
		close.AddComponent<CloseButton>().dialog = dialog.GetComponent<Dialog>();
		panel.SetActive(false);
	}

	static void MapScene()
	{
		Camera cam = Camera();
		CameraMovement movement = cam.gameObject.AddComponent<CameraMovement>();
		DataLoader loader = Obj("DataLoader").AddComponent<DataLoader>();
		loader.MapSprite = new[] { Sprite("tile-locked"), Sprite("tile-open"), Sprite("star-empty"), Sprite("star") };

		// The tiles wind up the map, 1.2 units a level.
		loader.Maps = new Map[Valuables.MaxLevel];
		// Level i sits at x column[i % 4], y i * 1.2: level 3 (i = 2) is at (1.5, 2.4), level 6 (i
		// = 5) at (0, 6).
		float[] column = { -1.5f, 0, 1.5f, 0 };
		for (int i = 0; i < loader.Maps.Length; i++)
		{
			GameObject tile = Obj("Level " + (i + 1), null, column[i % 4], i * 1.2f);
			Map map = tile.AddComponent<Map>();
			map.text = tile.AddComponent<TextMesh>();
			Collider(tile, 1);
			// Shell's show prints unnamed children on their parent's line; these are a blank
			// renderer, the glow and three star slots at x -0.3, 0 and 0.3 below the tile.
			Renderer(Obj("", tile.transform), null);
			Renderer(Obj("", tile.transform), "tile-glow");
			for (int s = 0; s < 3; s++)
			{
				Renderer(Obj("", tile.transform, (s - 1) * 0.3f, -0.45f), null);
			}
			loader.Maps[i] = map;
		}
		movement.MinY = 0;
		// MaxY is the last tile's height, so the camera's limits run from the first tile's y to
		// the last one's.
		movement.MaxY = (loader.Maps.Length - 1) * 1.2f;
		movement.StarPoint = Obj("StarPoint");
		Renderer(movement.StarPoint, "star-marker");

		movement.PopUp = Obj("PopUp");
		Image(movement.PopUp, "popup");
		movement.LevelText = Text(Obj("PopUpLevel", movement.PopUp.transform));
		movement.ScoreText = Text(Obj("PopUpScore", movement.PopUp.transform));
		movement.PopUpStars = new GameObject[3];
		for (int s = 0; s < 3; s++)
		{
			movement.PopUpStars[s] = Obj("PopUpStar" + (s + 1), movement.PopUp.transform);
			Image(movement.PopUpStars[s], "star");
		}
		Button("PopUpPlay", movement.PopUp.transform, movement.PlayClick);
		Button("PopUpClose", movement.PopUp.transform, movement.PopUpClose);
		movement.PopUp.SetActive(false);
	}

	static void PreloadScene()
	{
		// Preload's bar, like LoadingScene's, starts at fill 0.
		Obj("Preload").AddComponent<Preload>().processbar = Image(Obj("LoadBar"), "loadbar", 0);
	}
}

// The menu scenes, through the start program's commands.
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartShowsTheLoadingBarThenHomeWithMenuMusic()
	{
		Game game = new Game().Start();
		// At the start the loading bar reads 0%.
		Assert.Contains("LoadBar: [loadbar] 0%", game.Run("show"));
		// 2.1 seconds take the loading scene through to home, where the menu music plays.
		string home = game.Run("wait 2.1", "show");
		Assert.Contains("scene: HomeScene", home);
		Assert.Contains("audio: music menu, sound on", home);
	}

	[Fact]
	public void SoundAndMusicTogglesChangeTheirButtonsMuteAndOutliveARestart()
	{
		Game game = new Game().Start();
		game.Run("wait 2.1");
		// Turning sound off mutes sounds but not music, and each button's sprite follows its own
		// setting.
		string sound = game.Run("click Sound", "show");
		Assert.Contains("Sound: [sound-off]", sound);
		Assert.Contains("Music: [music-on]", sound);
		Assert.Contains("music menu, sound muted", sound);
		Assert.Contains("music menu (muted), sound muted", game.Run("click Music", "show"));

		// Passing the first run keeps its PlayerPrefs file, so both settings come back after a
		// restart and can be switched on again.
		Game again = new Game(game).Start();
		string shown = again.Run("wait 2.1", "show");
		Assert.Contains("Sound: [sound-off]", shown);
		Assert.Contains("Music: [music-off]", shown);
		Assert.Contains("music menu (muted), sound muted", shown);
		Assert.Contains("Sound: [sound-on]", again.Run("click Sound", "show"));
	}

	[Fact]
	public void TheExitDialogOpensAndItsOkQuits()
	{
		Game game = new Game().Start();
		game.Run("wait 2.1");
		// Close removes the dialog, and reopening it and tapping OK quits.
		Assert.Contains("ExitPanel: \"Exit the game?\"", game.Run("click Exit", "show"));
		Assert.DoesNotContain("ExitPanel", game.Run("click Close", "show"));
		Assert.Contains("quit", game.Run("click Exit", "click OK"));
	}

	[Fact]
	public void PlayOpensTheMapWithLevelOneOpenAndTheOthersLocked()
	{
		string map = new Game().ToMap().Run("show");
		// Only level 1 is open and glowing, and with no score each tile shows three empty stars.
		Assert.Contains("Level 1: \"1\" [tile-open] [tile-glow] [star-empty] [star-empty] [star-empty]", map);
		Assert.Contains("Level 2: \"2\" [tile-locked] [star-empty] [star-empty] [star-empty]", map);
	}

	[Fact]
	public void ATapOnLevelOneMarksItOpensItsPopupAndPlayOpensPreloadThenPlayScene()
	{
		Game game = new Game().ToMap();
		string popup = game.Run("click Level 1", "show");
		Assert.Contains("PopUpLevel: \"1\"", popup);
		Assert.Contains("PopUpScore: \"0\"", popup);
		// A score of 0 shows no stars in the popup.
		Assert.DoesNotContain("PopUpStar", popup);
		// StarPoint moves onto the tapped tile, 0.2 nearer the camera.
		Assert.Equal(Game.Find("Level 1").transform.position + new Vector3(0, 0, -0.2f), Game.Find("StarPoint").transform.position);

		string play = game.Run("click PopUpPlay", "wait 2");
		// Within 2 seconds Preload opens and then PlayScene, with level 1 handed to PLayerInfo.
		Assert.Contains("scene: Preload\nscene: PlayScene", play.Replace("\r", ""));
		Assert.Equal(1, PLayerInfo.MapPlayer.Level);
	}

	[Fact]
	public void ATapOnALockedTileDoesNothing()
	{
		Game game = new Game().ToMap();
		Assert.DoesNotContain("PopUp", game.Run("click Level 2", "show"));
		// The camera stays in its WORD state because no popup opened.
		Assert.Equal(CameraMovement.CameraState.WORD, CameraMovement.mcamera.state);
	}

	[Fact]
	public void ADragScrollsTheMapAndOpensNoPopup()
	{
		Game game = new Game().ToMap();
		Vector3 tile = Camera.main.WorldToScreenPoint(Game.Find("Level 1").transform.position);
		// A 400 pixel downward drag that starts on level 1's tile counts as a scroll rather than a
		// tap, and it moves the camera up past y = 4.
		string shown = game.Run($"drag {tile.x} {tile.y} {tile.x} {tile.y - 400}", "show");
		Assert.DoesNotContain("PopUp", shown);
		Assert.Contains("Level 9:", shown);
		Assert.True(Camera.main.transform.position.y > 4);
	}

	[Fact]
	public void CloseHidesThePopupAndTheMapTakesTapsAgain()
	{
		Game game = new Game().ToMap();
		// After Close, the same tile opens the popup again.
		game.Run("click Level 1", "click PopUpClose");
		Assert.Null(Game.Find("PopUp"));
		Assert.Contains("PopUpLevel: \"1\"", game.Run("click Level 1", "show"));
	}

	[Fact]
	public void GoBesideAButtonActionControllerOpensTheMapAtOnce()
	{
		new Game();
		// The scene holds only these two components, and after one frame it has moved on to
		// MapScene.
		Engine.Register("GoScene", () =>
		{
			GameObject go = new GameObject("Go");
			go.AddComponent<ButtonActionController>();
			go.AddComponent<Go>();
		});
		Engine.LoadScene("GoScene");
		Engine.Frame();
		Assert.Equal("MapScene", Engine.sceneName);
	}
}

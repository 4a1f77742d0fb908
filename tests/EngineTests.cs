// The engine stand-in: the scripts run on the stand-in's frames, coroutines, animation and PlayerPrefs.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineTests
{
	[Fact]
	public void LoadWaitingFillsItsBarOver120FramesThenOpensHome()
	{
		new Game().Start();
		Image bar = Game.Find("LoadBar").GetComponent<Image>();

		// The bar is half full after 59 frames and full after 119, but the scene changes only on
		// the 120th frame.
		for (int i = 0; i < 59; i++) Engine.Frame();
		Assert.Equal(0.5f, bar.fillAmount, 3);
		for (int i = 0; i < 60; i++) Engine.Frame();
		Assert.Equal(1f, bar.fillAmount, 3);
		Assert.Equal("LoadingScene", Engine.sceneName);

		Engine.Frame();
		Assert.Equal("HomeScene", Engine.sceneName);
	}

	[Fact]
	public void PreloadHandsTheLevelOnShowsProgressAndOpensPlayScene()
	{
		new Game();
		// An empty PlayScene lets the load finish without building a board.
		Engine.Register("PlayScene", () => { });
		Player level = new Player { Level = 5 };
		Preload.map = level;
		// Cleared so that the handoff to PLayerInfo shows when it happens.
		PLayerInfo.MapPlayer = null;
		Engine.LoadScene("Preload");
		Image bar = Game.Find("LoadBar").GetComponent<Image>();

		// The level reaches PLayerInfo between 0.8 and 0.9 seconds, while the bar is still partly
		// filled, and PlayScene is open by 1.2 seconds.
		Engine.Run(0.8f);
		Assert.Null(PLayerInfo.MapPlayer);
		Engine.Run(0.1f);
		Assert.Same(level, PLayerInfo.MapPlayer);
		Assert.InRange(bar.fillAmount, 0.1f, 0.89f);

		Engine.Run(0.3f);
		Assert.Equal("PlayScene", Engine.sceneName);
	}

	[Fact]
	public void SettingsPanelOpensClosesASecondLaterAndEscapeClosesItThenQuits()
	{
		Game game = new Game().Start();
		// 2.1 seconds take the loading scene through to home before the button is clicked.
		game.Run("wait 2.1", "click Setting");
		Assert.True(Game.Find("SettingBox").GetComponent<Animation>().IsPlaying("settingOn"));

		// With the panel open, Escape closes it instead of quitting.
		game.Run("key Escape");
		Assert.True(Game.Find("SettingBox").GetComponent<Animation>().IsPlaying("settingOff"));
		// The panel is removed between 0.9 and 1.05 seconds after settingOff starts.
		game.Run("wait 0.9");
		Assert.NotNull(Game.Find("SettingPanel"));
		game.Run("wait 0.15");
		Assert.Null(Game.Find("SettingPanel"));
		Assert.False(Engine.quit);

		game.Run("click Setting", "click SettingClose", "wait 1.1");
		Assert.Null(Game.Find("SettingPanel"));
		// Escape quits only when no panel is open, and carriage returns are dropped so the check
		// holds with either newline style.
		Assert.EndsWith("quit\n", game.Run("key Escape").Replace("\r", ""));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void UltiMoveToSlidesOverTheDurationAndSwitchesTheAnimationOff(int overload)
	{
		new Game();
		GameObject go = new GameObject("Mover");
		Animation animation = go.AddComponent<Animation>();
		// Overloads 0 and 1 start from this position, and overload 2 starts from its own point
		// (-1, 0).
		go.transform.localPosition = new Vector3(1, 1, 0);
		if (overload == 0) Ulti.MoveTo(go, new Vector2(3, 2), 0.5f);
		if (overload == 1) Ulti.MoveTo(go, new Vector2(3, 2), 0.5f, -3f);
		if (overload == 2) Ulti.MoveTo(go, new Vector2(-1, 0), new Vector2(3, 2), 0.5f, -3f);

		Engine.Run(0.25f);
		// Halfway in time is halfway in space, so (1, 1) to (3, 2) gives (2, 1.5) and (-1, 0) to
		// (3, 2) gives (1, 1); a z argument of -3 holds from the start, and without one z stays 0.
		Vector3 half = overload == 2 ? new Vector3(1, 1, -3) : new Vector3(2, 1.5f, overload == 0 ? 0 : -3);
		Assert.True(Vector3.Distance(half, go.transform.localPosition) < 0.01f, go.transform.localPosition.ToString());
		Assert.True(animation.enabled);

		// 0.55 seconds in total passes the 0.5 second duration, so the object sits exactly on the
		// target and its Animation is switched off.
		Engine.Run(0.3f);
		Assert.Equal(new Vector3(3, 2, overload == 0 ? 0 : -3), go.transform.localPosition);
		Assert.False(animation.enabled);
		Assert.Empty(Engine.Errors);
	}
}

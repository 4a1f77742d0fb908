// The play scene: a level starts and is played, through the start program and the scripts.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Level 5 tests lay their own board with Layout after Settle, so the dealt colours do not affect
/// them.
/// </summary>
public class PlayTests
{
	[Fact]
	public void ALevelStartsWithItsCellsTargetIntroBoardHeartsAndBirds()
	{
		Game game = new Game();
		game.ToMap();
		// Tapping the tile and then the popup's Play, followed by 2.5 seconds, reaches level 1's
		// intro while the state is still PREPARE.
		game.Run("click Level 1", "click PopUpPlay", "wait 2.5");
		string intro = game.Run("show");
		Assert.Contains("IntroText: \"Rescue 2 birds to win\"", intro);
		Assert.Contains("IntroTarget: \"2\"", intro);
		Assert.Contains("state PREPARE", intro);
		Assert.True(Engine.Objects.Count(o => o.name.StartsWith("Border")) > 0);

		game.Run("click Intro");
		Until(() => Controller.gameState == Valuables.GameState.PLAYING);
		string shown = game.Run("show");
		Assert.DoesNotContain("IntroText", shown);
		Assert.Contains("hearts 3", shown);
		// Game seeds Random with 7, so the bottom row's colours repeat from run to run, and each
		// "b0" is blanked to keep the column spacing.
		Assert.EndsWith("G     W     R     R     W     B", Board(game).Replace("b0", "  ").TrimEnd());
		// Exactly one of the six bottom cells holds a bird.
		Assert.Single(Enumerable.Range(0, 6), x => At(x, 0).birdType == 1);
	}

	[Fact]
	public void ASwapThatLinesUpThreeCrashesScoresAndRefillsAndOneThatLinesUpNothingGoesBack()
	{
		Game game = Level(5);
		Settle();
		// The base colour at (2, 3) is already R, so with red at (1, 3) and at (3, 4), moving (3,
		// 4) down lines up three reds along y = 3 from x 1 to 3.
		new Layout().Set(1, 3, 'R').Set(3, 4, 'R').Lay();
		string before = Board(game);

		// (0, 0) and (1, 0) are Y and W and line up nothing, so the swap goes back and counts no
		// step.
		game.Run("swap 0 0 1 0", "wait 0.5");
		Assert.Equal(before, Board(game));
		Assert.Equal(0, Controller.StepCount);

		int score = Controller.Score;
		game.Run("swap 3 4 3 3", "wait 0.3");
		// The three-jewel crash scores 60 and counts one step.
		Assert.Equal(score + 60, Controller.Score);
		Assert.Equal(1, Controller.StepCount);
		Settle();
		// Once the board has settled, no cell shows "__", so the refill left no gap.
		Assert.DoesNotContain("__", Board(game));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("four", Valuables.JewelPower.BOOM)]
	[InlineData("five", Valuables.JewelPower.LIGHTING)]
	[InlineData("L", Valuables.JewelPower.MAGIC)]
	public void LongerLinesMakePowerJewels(string shape, Valuables.JewelPower power)
	{
		Game game = Level(5);
		Settle();
		// Each layout lines up red through (3, 3) once (3, 4) is swapped down onto it.
		Layout layout = new Layout().Set(1, 3, 'R').Set(2, 3, 'R').Set(3, 4, 'R').Set(3, 3, 'Y');
		// Red at (0, 3) makes four in the row, and adding (4, 3) makes five.
		if (shape != "L") layout.Set(0, 3, 'R');
		if (shape == "five") layout.Set(4, 3, 'R');
		// Here (1, 3) turns back to Y, so the row is x 2 to 4 with reds at (3, 2) and (3, 1) below
		// (3, 3): five jewels across two lines.
		if (shape == "L") layout.Set(3, 2, 'R').Set(3, 1, 'R').Set(1, 3, 'Y').Set(4, 3, 'R');
		layout.Lay();

		game.Run("swap 3 4 3 3", "wait 0.7");
		Assert.Single(Grib.Jewels.Cast<Jewel>(), j => j != null && j.JewelPower == power);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(Valuables.JewelPower.BOOM, 9)]
	[InlineData(Valuables.JewelPower.LIGHTING, 13)]
	public void ABombCrashesItsThreeByThreeAndALightningJewelItsRowAndColumn(Valuables.JewelPower power, int crashed)
	{
		Game game = Level(5);
		Settle();
		new Layout().Set(1, 3, 'R').Set(2, 3, 'R').Set(3, 4, 'R').Lay();
		// The middle red gets the power before the swap, so the match sets it off.
		At(2, 3).JewelPower = power;
		int count = Controller.jewelcount;

		game.Run("swap 3 4 3 3", "wait 0.5");
		// The check is a minimum because refills can add crashes: a 3 by 3 bomb takes 9, and on
		// this 7 by 7 board a row plus a column take 7 + 7 - 1 = 13.
		Assert.True(Controller.jewelcount - count >= crashed, (Controller.jewelcount - count).ToString());
		Settle();
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ALightningJewelsColumnEffectSpansAColumnTallerThanTheBoardIsWide()
	{
		Level(7);
		Settle();
		JewelCrash column = EffectManager.manager.SetBox[1];
		At(3, 0).JewelPower = Valuables.JewelPower.LIGHTING;
		// Destroying the jewel directly starts the column effect without a swap.
		At(3, 0).JewelDestroy(10);
		// Both expected values use eight rows: eight times 0.155 for the width scale, and 3.5, the
		// middle of rows 0 to 7, times 0.59 above JewelCrashPos.y.
		Assert.Equal(0.155f * 8, column.transform.localScale.x, 3);
		Assert.Equal(3.5f * 0.59f + Valuables.JewelCrashPos.y, column.transform.localPosition.y, 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AMagicJewelSwappedWithAJewelCrashesAllOfThatColour()
	{
		Game game = Level(5);
		Settle();
		new Layout().Lay();
		At(3, 3).JewelType = 6;
		At(3, 3).JewelPower = Valuables.JewelPower.MAGIC;
		// Counted before the swap, and the crash takes each of these jewels plus the magic jewel
		// itself.
		int blue = Grib.Jewels.Cast<Jewel>().Count(j => j.JewelType == 3);
		int count = Controller.jewelcount;

		game.Run("swap 3 3 3 4", "wait 0.5");
		Assert.Equal(blue + 1, Controller.jewelcount - count);
		Settle();
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AfterFiveIdleSecondsTheHintShowsAMatchingSwapAndWithNoMoveLeftTheBoardIsDealtAgain()
	{
		Game game = Level(5);
		Settle();
		// (2, 2) is already P, so swapping it down to (2, 1) lines it up with (3, 1) and (4, 1),
		// which is the move the hint should show.
		new Layout().Set(3, 1, 'P').Set(4, 1, 'P').Set(2, 2, 'P').Lay();
		// Counted from this reset, the hint has not appeared at 4.5 seconds but has by 5.5
		// seconds.
		Supporter.sp.reset(true);
		game.Run("wait 4.5");
		Assert.DoesNotContain("hint", game.Run("show"));
		game.Run("wait 1");
		Assert.Contains("hint (2,2) (2,1)", game.Run("show"));

		// The plain layout has no move, so EnableClick starts a new deal and the state drops to
		// PREPARE.
		new Layout().Lay();
		Controller.Doing = Valuables.Do.JEWELPROCESS;
		Controller.EnableClick(null);
		Assert.Equal(Valuables.GameState.PREPARE, Controller.gameState);
		// a jewel still falling lands during the deal and finds no move either: the deal under way goes on alone
		Controller.Doing = Valuables.Do.JEWELPROCESS;
		Controller.EnableClick(null);
		game.Run("wait 3");
		// The box sprite is shown during the deal and hidden once play resumes.
		Assert.True(Grib.boxSpriteRenderer.gameObject.activeSelf);
		Until(() => Controller.gameState == Valuables.GameState.PLAYING, 20);
		Supporter.sp.GetSupport(false);
		// Asking the Supporter again confirms that the new deal has a move.
		Assert.True(Supporter.sp.ismoremove);
		Assert.False(Grib.boxSpriteRenderer.gameObject.activeSelf);
		// the jewels dealt again are on the board, so none is left in the pool for the next refill
		Assert.DoesNotContain(Grib.JewelsBox, j => Grib.Jewels.Cast<Jewel>().Contains(j));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(1, "help0: (1,3) (2,2) (2,3) (3,3)", "hint (2,2) (2,3)", "2 2 2 3", null)]
	[InlineData(2, "help1: (1,3) (2,2) (2,3) (3,3) (4,3)", "hint (2,3) (2,2)", "2 3 2 2", "help4: (1,3) (2,3) (3,2) (3,3)")]
	[InlineData(3, "help2: (1,3) (2,3) (3,2) (3,3) (4,3) (5,3)", "hint (3,2) (3,3)", "3 2 3 3", "help5: (2,2) (2,3) (3,3) (4,3)")]
	[InlineData(4, "help3: (1,2) (2,2) (2,3) (2,4) (3,2) (4,2)", "hint (2,2) (1,2)", "2 2 1 2", "help6: (2,2) (3,2)")]
	public void TheTutorialHighlightsItsCellsAndHintsThePairThenItsSecondStep(int level, string first, string hint, string swap, string second)
	{
		// Tutorial levels 1 to 4 open with highlighted cells and a hint pair, and the listed swap
		// follows that hint.
		Game game = Level(level);
		string shown = game.Run("show");
		Assert.Contains("tutorial " + first, shown);
		Assert.Contains(hint, shown);

		int score = Controller.Score;
		game.Run("swap " + swap);
		Settle();
		Assert.True(Controller.Score > score);
		// Level 1's tutorial ends after one swap, while the others show a second step.
		if (second == null)
		{
			Assert.True(Help.help == null);
		}
		else
		{
			Assert.Contains("tutorial " + second, game.Run("show"));
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseResumeEscapeRestartAndHomeDoWhatTheButtonsSayAndShowAds()
	{
		Game game = Level(5);
		Settle();
		// Pausing shows an interstitial ad, and after Resume another ad is ready.
		Assert.Contains("ad: interstitial shown", game.Run("click Pause", "wait 0.6"));
		Assert.Equal(Valuables.GameState.PAUSE, Controller.gameState);
		Assert.NotNull(Game.Find("PauseUI"));

		game.Run("click Resume", "wait 0.6");
		Assert.Equal(Valuables.GameState.PLAYING, Controller.gameState);
		Assert.Null(Game.Find("PauseUI"));
		Assert.True(GoogleMobileAd.IsInterstitialReady);

		// Escape switches between PAUSE and PLAYING.
		game.Run("key Escape", "wait 0.6");
		Assert.Equal(Valuables.GameState.PAUSE, Controller.gameState);
		game.Run("key Escape", "wait 0.6");
		Assert.Equal(Valuables.GameState.PLAYING, Controller.gameState);

		// Restart reloads PlayScene, so the intro has to be tapped away again.
		Assert.Contains("scene: PlayScene", game.Run("click Pause", "wait 0.6", "click Restart", "wait 2.5", "click Intro"));
		Until(() => Controller != null && Controller.gameState == Valuables.GameState.PLAYING, 20);
		Assert.Contains("scene: MapScene", game.Run("click Pause", "wait 0.6", "click Home", "wait 0.6"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EveryLevelFileLoadsThroughMapReader()
	{
		new Game().Start();
		Engine.Run(2.1f);
		for (int level = 1; level <= 48; level++)
		{
			// Each level file is split on tabs and newlines into width, height, width times height
			// cell codes, the target, then True or False and a tornado count, so a 7 by 7 level
			// puts the target at token 51.
			string[] tokens = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Assets/Resources/Maps/" + level + ".txt")).Split('\t', '\n');
			int sizeX = int.Parse(tokens[0]), sizeY = int.Parse(tokens[1]);
			string[] codes = tokens.Skip(2).Take(sizeX * sizeY).ToArray();
			PLayerInfo.MapPlayer = new Player { Level = level };
			Engine.LoadScene("PlayScene");
			// One frame after loading is enough for the board to be built from MapPlayer.
			Engine.Frame();

			// Code 0 is a missing cell, 11 is a cell with effect type 1, and any 13 brings a
			// virus.
			Assert.Equal(codes.Count(c => c != "0"), Grib.Cells.Count(c => c.isActiveAndEnabled));
			Assert.Equal(codes.Count(c => c == "11"), Grib.Cells.Count(c => c.CellEffectType == 1));
			Assert.Equal(codes.Contains("13"), Controller.Virus != null);
			Assert.Equal(int.Parse(tokens[sizeX * sizeY + 2]), Valuables.GAMETARGET);
			Assert.Equal(tokens[sizeX * sizeY + 3] == "True" ? int.Parse(tokens[sizeX * sizeY + 4]) : 0, Controller.Tornados.Count);
			// Cells are stored in rows of eight, at index x + y * 8, and both the tornado's own
			// cell and the cell Size / 4 to the right and down must be active.
			Assert.All(Controller.Tornados, t => Assert.True(Grib.Cells[t.x + t.y * 8].isActiveAndEnabled && Grib.Cells[t.x + t.Size / 4 + (t.y - t.Size / 4) * 8].isActiveAndEnabled));
		}
		// No errors are logged across all 48 loads.
		Assert.Empty(Engine.Errors);
	}
}

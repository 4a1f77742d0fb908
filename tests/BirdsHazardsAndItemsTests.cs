// The play scene's birds and hearts, ice, virus and tornados, items, win and game over.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// Drives the play scene through text commands and checks birds, hearts, ice, the virus, tornados,
/// items, winning and losing. Each test starts a level with Level, optionally with item counts,
/// calls Settle, places jewels with Layout and then runs commands such as swap, wait, item, click
/// and show through Game.Run, whose returned text some assertions search. Board jewels are read
/// with At(x, y), and cell effects are read from Grib.Cells at index x + y * 8. Most tests finish
/// by asserting that Engine.Errors stayed empty.
/// </summary>
public class BirdsHazardsAndItemsTests
{
	[Fact]
	public void EachMoveBirdsClimbARowAndNewOnesAppearOnTheBottomRow()
	{
		Game game = Level(5);
		Settle();
		new Layout().Set(1, 3, 'R').Set(3, 4, 'R').Set(5, 0, 'r').Lay();
		Jewel bird = At(5, 0);

		game.Run("swap 3 4 3 3", "wait 0.5");
		// After one move the same bird object sits one row higher, at (5, 1), so climbing raises
		// y.
		Assert.Same(bird, At(5, 1));
		Assert.Equal(1, bird.birdType);
		// Exactly one jewel in the bottom row, across columns 0 to 6, is a new bird.
		Assert.Single(Enumerable.Range(0, 7), x => At(x, 0).birdType == 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CrashingABirdRescuesItAndACrashBesideABirdRaisesItsCount()
	{
		Game game = Level(5);
		Settle();
		new Layout().Set(1, 3, 'R').Set(2, 3, 'r').Set(3, 4, 'R').Set(1, 2, 'b').Lay();
		int score = Controller.Score;

		game.Run("swap 3 4 3 3");
		// The count on the bird at (1, 2) is raised as soon as the swap runs, before any wait, and
		// its text follows.
		Assert.Equal(1, At(1, 2).birdAmount);
		Assert.Equal("1", At(1, 2).amountRender.text);
		game.Run("wait 0.5");
		Assert.Equal(1, Controller.Target);
		// The move adds exactly 1000 + 20 + 30 = 1050 to the score from before the swap.
		Assert.Equal(score + 1000 + 20 + 30, Controller.Score);
		Assert.Contains("Birds: \"1/3\"", game.Run("show"));
		GameObject bird = Game.Find("FlyingBird");
		Assert.NotNull(bird);
		// a bird from the left half flies out to the right, in front like one from the right half
		game.Run("wait 3");
		Assert.Equal(7f, bird.transform.localPosition.x);
		Assert.Equal(-2f, bird.transform.localPosition.z);
		Assert.InRange(bird.transform.localPosition.y, 0, 6);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEggCrashedFirstHatchesIntoABird()
	{
		Game game = Level(5);
		Settle();
		new Layout().Set(1, 3, 'R').Set(2, 3, 'R').Set(3, 4, 'R').Lay();
		Jewel egg = At(2, 3);
		// Setting birdType to 2 makes this jewel the egg; after the crash it must be type 1, still
		// on the board and not counted toward Target.
		egg.birdType = 2;

		game.Run("swap 3 4 3 3", "wait 0.5");
		Assert.Equal(1, egg.birdType);
		Assert.False(egg.isDestroy);
		Assert.Equal(0, Controller.Target);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("Restart", "scene: PlayScene")]
	[InlineData("Home", "scene: MapScene")]
	public void ABirdThatReachesTheTopCostsAHeartAndTheThirdEndsTheLevel(string button, string scene)
	{
		Game game = Level(5);
		Settle();
		new Layout().Set(1, 3, 'R').Set(3, 4, 'R').Set(6, 6, 'g').Lay();
		// The bird at (6, 6) costs one heart within 2.5 seconds of the move.
		game.Run("swap 3 4 3 3", "wait 2.5");
		Assert.Contains("hearts 2", game.Run("show"));

		Settle();
		// Two more birds on row 6 take the remaining hearts, which must switch the game to LOSE
		// and show GameOverUI.
		new Layout().Set(1, 3, 'R').Set(3, 4, 'R').Set(0, 6, 'w').Set(5, 6, 'b').Lay();
		game.Run("swap 3 4 3 3", "wait 3");
		Assert.Equal(Valuables.GameState.LOSE, Controller.gameState);
		Assert.NotNull(Game.Find("GameOverUI"));
		// Each data row clicks one game over button and checks the scene loaded 0.6 seconds later.
		Assert.Contains(scene, game.Run("click " + button, "wait 0.6"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void IceCracksUnderACrashOnItsCell()
	{
		Game game = Level(9);
		Settle();
		new Layout().Set(3, 1, 'R').Set(3, 2, 'R').Set(4, 3, 'R').Lay();
		// Code 1 is the effect placed on (3, 2) before the move.
		Assert.Equal(1, Grib.Cells[3 + 2 * 8].CellEffectType);

		game.Run("swap 4 3 3 3", "wait 0.5");
		// The swap puts red at (3, 3), so column 3 crashes at y 1 to 3 and clears the effect
		// there, while (2, 2), outside the crash, keeps it.
		Assert.Equal(0, Grib.Cells[3 + 1 * 8].CellEffectType);
		Assert.Equal(0, Grib.Cells[3 + 2 * 8].CellEffectType);
		Assert.Equal(1, Grib.Cells[2 + 2 * 8].CellEffectType);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheVirusJumpsEachMoveFreezingTheCellItLeavesOrLeavingAFreezeBomb()
	{
		Game game = Level(13);
		Settle();
		Vector2 from = Controller.Virus.JewelPosition;
		new Layout().Set(5, 3, 'R').Set(6, 3, 'R').Set(4, 4, 'R').Lay();

		game.Run("swap 4 4 4 3", "wait 0.8");
		Assert.NotEqual(from, Controller.Virus.JewelPosition);
		Jewel left = At((int)from.x, (int)from.y);
		// The test accepts either outcome: the cell the virus left now has effect 1, or the jewel
		// left there holds a freeze bomb.
		Assert.True(Grib.Cells[(int)from.x + (int)from.y * 8].CellEffectType == 1 || left.JewelPower == Valuables.JewelPower.FREEZEBOOM);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFreezeBombGoesOffSevenMovesLaterAndFreezesItsThreeByThree()
	{
		Level(5);
		Settle();
		Grib.JewelsIns(3, 3, 0, Valuables.JewelPower.FREEZEBOOM);
		// With StepCount raised by six, dropping jewels leaves (3, 3) without the effect.
		Controller.StepCount += 6;
		Grib.DropAllJewel();
		Assert.Equal(0, Grib.Cells[3 + 3 * 8].CellEffectType);

		Controller.StepCount += 1;
		Grib.DropAllJewel();
		// The seventh move sets effect 1 on all nine cells with x and y from 2 to 4.
		Assert.All(new[] { 2, 3, 4 }, x => Assert.All(new[] { 2, 3, 4 }, y => Assert.Equal(1, Grib.Cells[x + y * 8].CellEffectType)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CrashesBesideTheVirusWearItsLifeDownUntilItIsGoneAndTheHammerHurtsIt()
	{
		Game game = Level(13, ("hammer", 1));
		Settle();
		Transform life = Controller.Virus.Render.transform.GetChild(1);
		Assert.Equal(new Vector2(1, 4), Controller.Virus.JewelPosition);
		game.Run("item hammer 1 4", "wait 1");
		// The hammer shrinks the life bar, the second child, to two thirds of its width and uses
		// up the only hammer.
		Assert.Equal(2f / 3, life.localScale.x, 3);
		Assert.Equal(0, PlayerPrefs.GetInt("hammer"));

		// A bomb swapped in beside it crashes three of its neighbours.
		Settle();
		new Layout().Set(2, 3, 'R').Set(2, 5, 'R').Set(3, 4, 'R').Set(5, 0, 'G').Set(6, 0, 'G').Set(4, 1, 'G').Lay();
		At(3, 4).JewelPower = Valuables.JewelPower.BOOM;
		game.Run("swap 3 4 2 4");
		// The neighbour crashes wear out the lives the hammer left, so the virus is gone.
		Assert.True(Controller.Virus == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATornadoTurnsItsBlockEveryThreeMovesAndCountsDown()
	{
		Game game = Level(17);
		Settle();
		TextMesh counter = EffectManager.manager.TornadoText[0];
		// The green pair in the bottom row leaves a move, so the board is not dealt again.
		new Layout().Set(5, 5, 'R').Set(6, 5, 'R').Set(4, 6, 'R').Set(5, 0, 'G').Set(6, 0, 'G').Set(4, 1, 'G').Lay();
		game.Run("swap 4 6 4 5", "wait 0.3");
		// The first move takes the counter from 3 to 2.
		Assert.Equal("2", counter.text);

		Settle();
		Jewel[] block = { At(2, 3), At(3, 3), At(3, 2), At(2, 2) };
		// With StepCount at 2, the next move is the third, the one that turns the block.
		Controller.StepCount = 2;
		new Layout().Set(5, 5, 'R').Set(6, 5, 'R').Set(4, 6, 'R').Set(5, 0, 'G').Set(6, 0, 'G').Set(4, 1, 'G').Lay();
		game.Run("swap 4 6 4 5", "wait 0.3");
		Assert.Equal("0", counter.text);
		Settle();
		// Each jewel of the block at x 2–3, y 2–3 moves one step along (2,3), (3,3), (3,2), (2,2),
		// wrapping round; for example, the jewel from (2,2) ends at (2,3).
		Assert.Equal(new[] { block[3], block[0], block[1], block[2] }, new[] { At(2, 3), At(3, 3), At(3, 2), At(2, 2) });
		// After the turn the counter starts again at 3.
		Assert.Equal("3", counter.text);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("hammer", 1)]
	[InlineData("boom", 9)]
	[InlineData("spiral", 9)]
	[InlineData("rocket", 13)]
	public void AnItemCrashesWhatItSaysAndTakesOneFromItsCount(string item, int crashed)
	{
		Game game = Level(5, (item, 2));
		Settle();
		new Layout().Lay();
		int count = Controller.jewelcount;

		game.Run($"item {item} 3 3");
		Until(() => PlayerPrefs.GetInt(item) == 1);
		// The jewel count rises by the row's figure: 1 for the hammer, 9 for boom and spiral and
		// 13 for the rocket, all used on (3, 3).
		Assert.Equal(crashed, Controller.jewelcount - count);
		// The UIItem slot for an item is its position in PlayCommands.ItemNames minus one, and
		// that slot's first child shows the count left.
		Assert.Equal("1", Controller.UIItem[System.Array.IndexOf(PlayCommands.ItemNames, item) - 1].transform.GetChild(0).GetComponent<Text>().text);
		Settle();
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnItemLetGoOverACellWithNoJewelIsNotUsed()
	{
		Game game = Level(9, ("spiral", 1));
		Settle();
		At(3, 2).gameObject.SetActive(false);
		// Both deactivating the jewel and clearing its slot in Grib.Jewels leave the cell with no
		// jewel.
		Grib.Jewels[3, 2] = null;

		// the pointer finds the ice on that cell, and so the cell
		game.Run("item spiral 3 2");
		// The spiral count stays at 1 and play goes on, so nothing was spent.
		Assert.Equal(1, PlayerPrefs.GetInt("spiral"));
		Assert.Equal(Valuables.GameState.PLAYING, Controller.gameState);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheSuperBirdComesOnceTheCrashesFillItsEnergyAndClearsItsRow()
	{
		Game game = Level(5);
		Settle();
		// The energy starts 2/54 short of full, so the crash from the next move fills it.
		EffectManager.manager.SuperBirdEnergy.fillAmount = 1 - 2f / 54;
		new Layout().Set(1, 3, 'R').Set(3, 4, 'R').Lay();
		game.Run("swap 3 4 3 3");
		// An active first item collider shows the super bird can be used.
		Until(() => Controller.ItemColliders[0].gameObject.activeSelf);
		Settle();
		Assert.Contains("super bird energy 100% (ready)", game.Run("show"));

		new Layout().Lay();
		int count = Controller.jewelcount;
		game.Run("item superbird 0 2", "wait 1.2");
		// Used on row 2, the super bird crashes 7 jewels, as many as there are columns from 0 to
		// 6.
		Assert.Equal(7, Controller.jewelcount - count);
		Assert.False(Controller.ItemColliders[0].gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RescuingTheTargetWinsTheLevelSavesTheProgressAndNextLevelPlaysIt()
	{
		Game game = Level(5);
		Settle();
		new Layout().Set(1, 3, 'r').Set(2, 3, 'r').Set(3, 4, 'r').Lay();
		// The bomb at (0, 0) must be back to NOMAL once the win sequence has played.
		At(0, 0).JewelPower = Valuables.JewelPower.BOOM;
		int items = PlayerPrefs.GetInt("hammer") + PlayerPrefs.GetInt("boom") + PlayerPrefs.GetInt("spiral");

		game.Run("swap 3 4 3 3", "wait 1");
		Assert.Equal(Valuables.GameState.WIN, Controller.gameState);
		Until(() => Game.Find("WinUI") != null, 30);
		game.Run("wait 4");
		Assert.Equal(Valuables.JewelPower.NOMAL, At(0, 0).JewelPower);
		Assert.DoesNotContain(EffectManager.manager.Hearts.Take(3), h => h.activeSelf);
		// More than 25000 points gives 3 stars and more than 12500 gives 2; for example, 20000
		// gives 2, and anything lower gives 1.
		int stars = Controller.Score > 25000 ? 3 : Controller.Score > 12500 ? 2 : 1;
		string win = game.Run("show");
		Assert.Contains("HighScore: \"" + Controller.Score + "\"", win);
		Assert.Contains("WinScore: \"" + Controller.Score + "\"", win);
		Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => Game.Find("WinStar" + i) != null));
		// Winning adds exactly one item in total across hammer, boom and spiral.
		Assert.Equal(items + 1, PlayerPrefs.GetInt("hammer") + PlayerPrefs.GetInt("boom") + PlayerPrefs.GetInt("spiral"));
		// The saved data opens with four blank level entries, followed by this level's entry
		// holding its stars and score.
		Assert.StartsWith(string.Concat(Enumerable.Repeat("False,0,0,0,", 4)) + $"False,{stars},{Controller.Score},0,False,", PlayerPrefs.GetString("DATA"));

		Assert.Contains("scene: Preload", game.Run("click NextLevel", "wait 1"));
		game.Run("wait 1.5");
		// After NextLevel and the Preload scene, the map player is on level 6.
		Assert.Equal(6, PLayerInfo.MapPlayer.Level);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheWriteMapButtonWritesTheBoardInTheFormOfStaticMap()
	{
		Game game = Level(1);
		string folder = Directory.CreateTempSubdirectory().FullName;
		string cwd = Directory.GetCurrentDirectory();
		// The current directory becomes a fresh temporary folder so the written file lands there,
		// and finally restores it even if the click throws.
		Directory.SetCurrentDirectory(folder);
		try
		{
			game.Run("click WriteMap");
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
		}
		// Single also checks that the click wrote exactly one file.
		string written = File.ReadAllText(Directory.GetFiles(folder).Single());
		// The file must hold each entry of StaticMap.mStatic[0], followed by ", ", with nothing
		// else.
		Assert.Equal(string.Concat(StaticMap.mStatic[0].Select(type => type + ", ")), written);
	}
}

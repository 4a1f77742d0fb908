// Helpers for the play scene's tests: a level opened from the map, and boards laid out by hand.
using System.Linq;
using UnityEngine;
using Xunit;

public static class Play
{
	public static GameController Controller => GameController.action;
	public static GribManager Grib => GribManager.manager;

	/// <summary>Opens the level from the map with every level open, taps the intro away and waits for play.</summary>
	public static Game Level(int level, params (string key, int value)[] prefs)
	{
		Game game = new Game();
		PlayerPrefs.SetString("DATA", string.Concat(Enumerable.Repeat("False,0,0,0,", 48)));
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		game.ToMap();
		Preload.map = DataLoader.MyData[level - 1];
		Engine.LoadScene("Preload");
		game.Run("wait 2.5", "click Intro");
		Until(() => Controller.gameState == Valuables.GameState.PLAYING, 20);
		return game;
	}

	/// <summary>Runs frames until the condition holds, failing after that many seconds.</summary>
	public static void Until(System.Func<bool> condition, float seconds = 10)
	{
		for (int i = 0; !condition(); i++)
		{
			if (i >= seconds * 60)
			{
				System.IO.StringWriter board = new System.IO.StringWriter();
				PlayCommands.ShowBoard(board);
				Assert.Fail("timed out:\n" + board);
			}
			Engine.Frame();
		}
	}

	/// <summary>Waits until the board is still and takes clicks again.</summary>
	public static void Settle() => Until(() => Controller.Doing == Valuables.Do.CLICK && Controller.gameState == Valuables.GameState.PLAYING && Grib.Jewels.Cast<Jewel>().All(j => j == null || !j.isMove && !j.isDestroy) && Full());

	static bool Full()
	{
		for (int x = 0; x < Grib.mapSizeX; x++)
			for (int y = 0; y < Grib.mapSizeY; y++)
				if (Grib.Cells[x + y * 8].isActiveAndEnabled && Grib.Jewels[x, y] == null) return false;
		return true;
	}

	/// <summary>Sets the jewels' colours by rows, the top row first: Y W G B P R, a lower case letter a bird, '.' leaves the jewel as it is.</summary>
	public static void Lay(params string[] rows)
	{
		for (int r = 0; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
			int y = Grib.mapSizeY - 1 - r;
			for (int x = 0; x < cells.Length; x++)
			{
				Jewel j = Grib.Jewels[x, y];
				if (cells[x] == "." || j == null || j.JewelType == 9) continue;
				char c = cells[x][0];
				j.birdType = char.IsLower(c) ? 1 : 0;
				j.birdAmount = 0;
				Grib.BirdList[x + y * 8] = char.IsLower(c) ? j : null;
				j.JewelPower = Valuables.JewelPower.NOMAL;
				j.SetSprite("YWGBPR".IndexOf(char.ToUpper(c)));
			}
		}
	}

	public static string Board(Game game) => string.Join("\n", game.Run("show").Replace("\r", "").Split('\n').Skip(1).TakeWhile(l => !l.StartsWith("  state") && !l.StartsWith("  hint") && !l.StartsWith("  tutorial")).Select(l => l.Trim()));

	public static Jewel At(int x, int y) => Grib.Jewels[x, y];
}

/// <summary>Boards for level 5 (7 by 7): colour (x + y) mod 6 leaves no match and no move; a test sets the cells it needs.</summary>
public class Layout
{
	readonly char[,] cells = new char[7, 7];

	public Layout()
	{
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
				cells[x, y] = "YWGBPR"[(x + y) % 6];
	}

	public Layout Set(int x, int y, char colour)
	{
		cells[x, y] = colour;
		return this;
	}

	public void Lay()
	{
		string[] rows = new string[7];
		for (int y = 0; y < 7; y++)
			rows[6 - y] = string.Join(" ", Enumerable.Range(0, 7).Select(x => cells[x, y].ToString()));
		Play.Lay(rows);
	}
}

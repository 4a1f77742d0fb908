// The scripts' own code, built, with the few objects each test needs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a fresh Game first, which resets the engine and points PlayerPrefs at a new
/// file.
/// </summary>
public class BuildTests
{
	[Fact]
	public void ProgressSavedByPlayerUtilsComesBackByLoad()
	{
		Game run = new Game();
		// Levels run 1 to 48, index 3 onward is locked, stars cycle 0 to 3 and backgrounds 0 to 2,
		// so i = 5 gives level 6, locked, 1 star, high score 500, background 2.
		List<Player> saved = Enumerable.Range(0, 48).Select(i => new Player { Level = i + 1, Locked = i > 2, Stars = i % 4, HightScore = i * 100, Background = i % 3 }).ToList();
		new PlayerUtils().Save(saved);

		// Passing the earlier run keeps its PlayerPrefs file while the engine is reset, so Load
		// must read what Save wrote to that file.
		new Game(run);
		List<Player> loaded = new PlayerUtils().Load();

		// Comparing save strings checks every field that ToSaveString writes, in its order.
		Assert.Equal(saved.Select(p => p.ToSaveString()), loaded.Select(p => p.ToSaveString()));
		Assert.Equal(Enumerable.Range(1, 48), loaded.Select(p => p.Level));
	}

	[Fact]
	public void DataLoaderMakesTheFirstLaunchWithOnlyLevelOneOpenAndHandsEachTileItsRecord()
	{
		new Game().ToMap();

		Assert.Equal(48, DataLoader.MyData.Count);
		Assert.Equal(new[] { 1 }, DataLoader.MyData.Where(p => !p.Locked).Select(p => p.Level));
		// Each map tile holds the same record object as MyData at its index.
		Assert.All(Enumerable.Range(0, 48), i => Assert.Same(DataLoader.MyData[i], DataLoader.Data.Maps[i].map));
		// The stored string opens with level one's four fields, unlocked, and the next record
		// starts with True.
		Assert.StartsWith("False,0,0,0,True,", PlayerPrefs.GetString("DATA"));
		Assert.True(DataLoader.enableclick);
	}

	/// <summary>Lays out types by rows, the top row first; '.' is no jewel.</summary>
	static GameController Board(params string[] rows)
	{
		new Game();
		GameObject go = new GameObject("Board");
		GribManager grib = go.AddComponent<GribManager>();
		GameController controller = go.AddComponent<GameController>();
		grib.mapSizeX = rows[0].Length;
		grib.mapSizeY = rows.Length;
		grib.Jewels = new Jewel[grib.mapSizeX, grib.mapSizeY];
		for (int y = 0; y < rows.Length; y++)
		{
			for (int x = 0; x < rows[0].Length; x++)
			{
				// Rows are given top first, so y counts from the bottom: with five rows, y = 0
				// reads rows[4].
				char c = rows[rows.Length - 1 - y][x];
				if (c == '.') continue;
				Jewel jewel = new GameObject("Jewel").AddComponent<Jewel>();
				// A digit becomes its type, so '3' gives 3, and cells marked '.' stay null.
				jewel.JewelType = c - '0';
				jewel.JewelPosition = new Vector2(x, y);
				grib.Jewels[x, y] = jewel;
			}
		}
		return controller;
	}

	[Fact]
	public void ProcessFindsARowAndAColumnOfThreeAndFlagsTheLOfFiveAsMagic()
	{
		GameController controller = Board(
			"33.45",
			"..345",
			"..34.",
			"11.2.",
			"4.12.");
		bool magic = false;

		// Type 1 at (2, 1) has two 1s to its left, and type 2 at (3, 2) has two 2s below it, so
		// each list holds just the two partners.
		Assert.Equal(2, controller.Process(2, 1, new Vector2(-1, -1), 1, ref magic).Count);
		Assert.Equal(2, controller.Process(3, 2, new Vector2(-1, -1), 2, ref magic).Count);
		Assert.False(magic);

		// Type 3 at (2, 4) meets two 3s to its left and two below, five jewels in an L, which sets
		// magic.
		List<Jewel> l = controller.Process(2, 4, new Vector2(-1, -1), 3, ref magic);
		Assert.Equal(4, l.Count);
		Assert.True(magic);

		bool none = false;
		// At (1, 0) there is one 1 above and one to the right, and single partners in two
		// directions make no line.
		Assert.Empty(controller.Process(1, 0, new Vector2(-1, -1), 1, ref none));
		// Naming (1, 1), the nearer row partner, as the vector leaves the first match with
		// nothing, whereas (-1, -1) names no cell.
		Assert.Empty(controller.Process(2, 1, new Vector2(1, 1), 1, ref none));
	}
}

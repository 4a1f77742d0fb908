/*
 * The play scene's commands and view: swap drags a jewel onto its neighbour as a finger does,
 * item takes an item from its slot and drops it on a cell, and the board is printed top row
 * first. A cell shows "--" where there is none and "__" where it has no jewel; a jewel shows its
 * colour (Y yellow, W white, G green, B blue, P purple, R red, M magic, VV and its life the
 * virus), then * boom, + lightning or f freeze bomb, or b and its count for a bird, e and its
 * count for an egg; each # before it is a layer of ice.
 */
using System;
using System.IO;
using UnityEngine;

public static class PlayCommands
{
	public static readonly string[] ItemNames = { "superbird", "hammer", "boom", "spiral", "rocket" };

	public static bool Execute(string[] words, float[] n, TextWriter output)
	{
		if (GameController.action == null || Engine.sceneName != "PlayScene")
		{
			return false;
		}
		switch (words[0])
		{
			case "swap":
				Shell.Drag(CellScreen((int)n[0], (int)n[1]), CellScreen((int)n[2], (int)n[3]), 1);
				return true;
			case "item":
				Item(words[1], (int)n[1], (int)n[2], output);
				return true;
		}
		return false;
	}

	/// <summary>Takes the item from its slot and drops it where the game reads the cell: 0.32 above
	/// the pointer, or the hammer's head.</summary>
	public static void Item(string name, int x, int y, TextWriter output)
	{
		int index = Array.IndexOf(ItemNames, name);
		if (index < 0 || !GameController.action.ItemColliders[index].gameObject.activeInHierarchy || GameController.action.ItemColliders[index].Amount <= 0)
		{
			output.WriteLine("no " + name + " to take");
			return;
		}
		Vector3 offset = index == 1 ? new Vector3(-0.56f, 0.279f) : new Vector3(0, 0.32f);
		Vector3 slot = Camera.main.WorldToScreenPoint(GameController.action.ItemColliders[index].transform.position);
		Shell.Drag(slot, Camera.main.WorldToScreenPoint(CellWorld(x, y) - offset), 3);
	}

	static Vector3 CellWorld(int x, int y) => GribManager.manager.Parent[0].position + new Vector3(x * 0.59f, y * 0.59f);

	static Vector3 CellScreen(int x, int y) => Camera.main.WorldToScreenPoint(CellWorld(x, y));

	/// <summary>The cell under the object, from its world position on the board.</summary>
	static string At(Transform t)
	{
		Vector3 p = t.position - GribManager.manager.Parent[0].position;
		return "(" + Mathf.RoundToInt(p.x / 0.59f) + "," + Mathf.RoundToInt(p.y / 0.59f) + ")";
	}

	public static string Token(Jewel j)
	{
		if (j.JewelType == 9) return "VV" + Mathf.RoundToInt(j.Render.transform.GetChild(1).localScale.x * 3);
		string t = j.JewelType >= 6 || j.JewelPower == Valuables.JewelPower.MAGIC ? "M" : "YWGBPR"[j.JewelType].ToString();
		switch (j.JewelPower)
		{
			case Valuables.JewelPower.BOOM: t += "*"; break;
			case Valuables.JewelPower.LIGHTING: t += "+"; break;
			case Valuables.JewelPower.FREEZEBOOM: t += "f"; break;
		}
		if (j.birdType > 0) t += (j.birdType == 1 ? "b" : "e") + j.birdAmount;
		return t;
	}

	public static void ShowBoard(TextWriter output)
	{
		GribManager grib = GribManager.manager;
		GameController game = GameController.action;
		if (grib == null || grib.Jewels == null || game == null)
		{
			return;
		}
		for (int y = grib.mapSizeY - 1; y >= 0; y--)
		{
			string row = "  ";
			for (int x = 0; x < grib.mapSizeX; x++)
			{
				Cell cell = grib.Cells[x + y * 8];
				Jewel j = grib.Jewels[x, y];
				string t = !cell.isActiveAndEnabled ? "--" : new string('#', cell.CellEffectType) + (j == null || j.isDestroy ? "__" : Token(j));
				row += t.PadRight(6);
			}
			output.WriteLine(row.TrimEnd());
		}
		if (Supporter.sp.ObjRender[0].activeSelf)
		{
			output.WriteLine("  hint " + At(Supporter.sp.ObjRender[0].transform) + " " + At(Supporter.sp.ObjRender[1].transform));
		}
		if (game.UIItem[4].activeSelf)
		{
			output.WriteLine("  picked " + At(game.UIItem[4].transform));
		}
		if (Help.help != null && Help.help.Panel.gameObject.activeSelf)
		{
			string cells = "";
			foreach (Jewel j in grib.Jewels)
			{
				if (j != null && j.transform.localPosition.z < -6) cells += " " + At(j.transform);
			}
			output.WriteLine("  tutorial " + Help.help.Panel.sprite.name + ":" + cells);
		}
		EffectManager effects = EffectManager.manager;
		int hearts = 0;
		for (int i = 0; i < 3; i++)
		{
			if (effects.Hearts[i].activeSelf && !game.LifeFakeObj[i].activeSelf) hearts++;
		}
		output.WriteLine($"  state {game.gameState} {game.Doing}, score {game.Score}, birds {game.Target}/{Valuables.GAMETARGET}, hearts {hearts}, moves {game.StepCount}");
		string items = "  items";
		for (int i = 1; i < 5; i++)
		{
			items += " " + ItemNames[i] + " " + game.ItemColliders[i].Amount;
		}
		output.WriteLine(items + $", super bird energy {Math.Round(effects.SuperBirdEnergy.fillAmount * 100)}%" + (game.ItemColliders[0].gameObject.activeSelf ? " (ready)" : ""));
	}
}

/*
 * Loads the progress of the 48 levels on the map scene. On the first launch, when nothing is
 * saved under DATA, it makes them with level 1 open and the rest locked and saves them. Each Map
 * tile then gets its Player record and draws itself, and only then do clicks go through.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataLoader : MonoBehaviour
{
	public static DataLoader Data;
	public static bool enableclick;
	public static List<Player> MyData;

	/// <summary>0 locked tile, 1 open tile, 2 empty star, 3 earned star.</summary>
	public Sprite[] MapSprite;
	public Map[] Maps;

	void Awake()
	{
		Data = this;
		enableclick = false;
	}

	void Start()
	{
		PlayerUtils utils = new PlayerUtils();
		if (PlayerPrefs.GetString("DATA", string.Empty) == string.Empty)
		{
			MyData = new List<Player>();
			for (int i = 0; i < Valuables.MaxLevel; i++)
			{
				Player p = new Player();
				p.Level = i + 1;
				p.Name = (i + 1).ToString();
				p.Locked = i > 0;
				MyData.Add(p);
			}
			utils.Save(MyData);
		}
		else
		{
			MyData = utils.Load();
		}

		for (int i = 0; i < Maps.Length; i++)
		{
			Maps[i].map = MyData[i];
			Maps[i].SetMapInfo();
		}
		enableclick = true;
	}
}

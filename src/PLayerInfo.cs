/*
 * Holds static player and level state and saves the progress of every level in one PlayerPrefs
 * string, four comma-separated fields per level.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLayerInfo : MonoBehaviour
{
    public static PLayerInfo Info;
    public int Score;
    public static Player MapPlayer;
    public static byte MODE;
    public TextMesh textlv;
    public static int BACKGROUND;
    /// <summary>
    /// MapPlayer must already be set when this component wakes, because Background is read from it.
    /// </summary>
    void Awake()
    {
        Info = this;
        BACKGROUND = MapPlayer.Background;
        MODE = 1;
    }
    // Use this for initialization
    void Start ()
    {
        Score = 0;

    }

}
[System.Serializable]
public class Player
{
    public int Level;

    public string Name;

    public bool Locked;

    public int Stars;

    public int HightScore;

    public int Background;

    /// <summary>
    /// Level and Name are not written; Load rebuilds them from the position. An example result is
    /// "False,3,12000,2,".
    /// </summary>
    public string ToSaveString()
    {
        return Locked + "," + Stars + "," + HightScore + "," + Background+",";
    }
}

public class PlayerUtils {

    private string KEY_DATA = "DATA";

    private string[] dataSplit;

    private string data = string.Empty;

    private Player p;

    /// <summary>
    /// Rebuilds the whole string from the list and replaces the stored key.
    /// </summary>
    public void Save(List<Player> Maps)
    {
        PlayerPrefs.DeleteKey(KEY_DATA);

        data = string.Empty;
        foreach(Player p in Maps)
            data += p.ToSaveString();

        PlayerPrefs.SetString(KEY_DATA, data);
    }


    /// <summary>
    /// Level i reads fields 4i to 4i+3; level 3 (i = 2) reads fields 8 to 11. The data is expected
    /// to hold at least Valuables.MaxLevel records.
    /// </summary>
    public List<Player> Load()
    {
        List<Player> results = new List<Player>();
        string saveData = PlayerPrefs.GetString(KEY_DATA,string.Empty);
        dataSplit = saveData.Split(',');            
        for (int i = 0; i < Valuables.MaxLevel; i++)
        {
            p = new Player();
            p.Level = i + 1;
            p.Name = (i + 1).ToString();
            p.Locked = bool.Parse(dataSplit[i * 4]);
            p.Stars = int.Parse(dataSplit[i * 4 + 1]);
            p.HightScore = int.Parse(dataSplit[i * 4 + 2]);
            p.Background = int.Parse(dataSplit[i * 4 + 3]);
            results.Add(p);
        }
        return results;
    }

    /// <summary>
    /// Replaces the entry at index Level - 1, then saves every level again.
    /// </summary>
    public void Update(Player player)
    {
        DataLoader.MyData[player.Level - 1] = player;
        Save(DataLoader.MyData);
    }
}

/*
 * Holds the game's shared enums and constants: game states and actions, item and jewel power
 * kinds, board geometry, tags, timings, scene names and key strings, all reached statically
 * without an instance.
 */
using UnityEngine;

public class Valuables : MonoBehaviour {
    //Struct and enum
	public enum Do{
		CLICK,JEWELPROCESS,CHECKNOMORE
	}
    //sound effects beyond SoundController's numbered clips
    public enum SE
    {
        HeartPop = 21
    }
    //state of game
    public enum GameState
    {
        DELAY,
        PREPARE,
        PLAYING,
        PAUSE,
        WIN,
        LOSE,
        ITEMUSING
    }

	public enum Item
	{
        SUPERBIRD,
        HAMMER,
        BOOM,
        SPIRAL,
        ROCKET,
	}
    //CAu truc cap cu
    public enum JewelPower
    {
        NOMAL,
        BOOM,
        LIGHTING,
        MAGIC,
        FREEZEBOOM
    }



    //CÁC KEY QUAN TROJNG CUA GAME
    public const int MaxLevel = 48;
    public const string AssetPath = "Assets/Resources/Maps/";
    /// <summary>
    /// Grid step in local units: Common places a jewel at JewelPosition times this, so cell (4, 1)
    /// sits at (2.36, 0.59).
    /// </summary>
    public const float cellSize = 0.59f;
    public const float basePosY = 4.8f;
    /// <summary>
    /// Durations in seconds; a lerp move over MOVETIME lasts about 14 frames at 60 frames per
    /// second.
    /// </summary>
    public const float SWAPTIME = 0.16f;
    public const float MOVETIME = 0.23f;
    public const string JEWELTAG = "Jewel";
    public const string ITEMTAG = "Item";
    public const string ICETAG = "Effect";
    public const string CELLTAG = "Cell";

    //can phoi position effect
    public static Vector3 JewelEffectPosition = new Vector3(0, 0.052f, -0.2f);
    public static Vector3 JewelCrashPos = new Vector3(0, 0, -0.2f);
    public static Vector3 ScorePos = new Vector3(0, 0, -2.1f);
    public static Vector3 EffectInsideObjPos = new Vector3(0,0,-0.01f);
    //loai target khi choi  0: points
    public static int GAMETARGET = 0;

    public static string[] KEYITEM =
	{
		"hammer"
		,"boom"
		,"spiral"
		,"rocket"
	};

    //MOVEMENT
    //Delay movement
    public const float DROPWAITTIME = 0.5f;
    public const float PREPAREMOVETIME = 0.5f;
    public static float POPUP_DELAY_TIME = 0.5f;
    public const float DELAYNEXTCLICK = 0.05f;

    //super bird
    public const int SBirdCondition = 54;
    //movement of superbird
    public const float SBFLYTIME = 1.2f;

    //TIME SUPPORT
    public const float SUPPORTTIME = 5.0f;
    /// <summary>
    /// The array contents stay writable even though the field is used like a constant, so any
    /// element changed at runtime is seen by every reader.
    /// </summary>
    public static string[] CrashTrigger = new string[]
    {
      "vang",
      "trang",
      "xanhla",
      "lam",
      "tim",
      "do"

  };
    //SCENE Constant
    public static string SCENE_PLAY = "PlayScene";
    public static string SCENE_HOME = "LoadingScene";
    public static string SCENE_SELECTMAP = "MapScene";
    public static string SCENE_PRELOAD = "Preload";

    //Drop speed
    public const float DROPSPEED = 5.0f;
    public const float BONUSPOSY = 0.2f;

    //social constant
    public const string SOCIAL_CATELORY = "Social";
}

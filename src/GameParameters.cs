/*
 * Holds shared constants: tag strings compared with GameObject.tag, movement and input tuning
 * values, and palette colours. The colours are static fields rather than const because C# allows
 * const only for built-in types, not for structs such as Color32. Every colour has alpha 255, so
 * all are opaque.
 */
using UnityEngine;

public static class GameParameters {

	/// <summary>
	/// CubeHolder matches the collectible and powerup tags to find group prefabs whose direct
	/// children it resets or scans.
	/// </summary>
	public const string PREFAB_COLLECTIBLE = "PrefabCollectible";
	public const string PREFAB_GENERAL = "PrefabGeneral";
	public const string PREFAB_POWERUP = "PrefabPowerup";
	public const string ADD_SCORE_TWEEN = "AddScoreTween";
	public const string SHAKE_CAMERA_TWEEN = "ShakeCameraTween";

	public const float ROTATE_SPEED = 50f;
	/// <summary>
	/// Multiplies GameManager.gameSpeed in CubeHolder.Update to give units per second: a speed of
	/// 0.1 moves a block 7.8 units per second, about 0.13 per frame at 60 frames per second.
	/// </summary>
	public const float SPEED_SCALING = 78f;
	public const float SWIPE_SENSEITIVITY = 1.9f;
	public const float DRIFT_FORCE = 110;
	public static Color32 COLOR_YELLOW = new Color32(255,207,70,255);
	public static Color32 COLOR_RED = new Color32(219,44,73,255);
	public static Color32 COLOR_GREEN = new Color32(53,206,167,255);
	public static Color32 COLOR_BLUE = new Color32(70,133,206,255);
	public static Color32 COLOR_PURPLE = new Color32(102,87,188,255);
	public static Color32 COLOR_WHITE = new Color32(255,255,255,255);
	public static Color32 COLOR_PINK = new Color32(122,67,126,255);

	public static Color32 COLOR_YELLOW_LIGHT = new Color32(255,203,101,255);
	public static Color32 COLOR_RED_LIGHT = new Color32(202,40,64,255);
	public static Color32 COLOR_GREEN_LIGHT = new Color32(109,198,175,255);
	public static Color32 COLOR_BLUE_LIGHT = new Color32(133,183,232,255);
	public static Color32 COLOR_PURPLE_LIGHT = new Color32(166,166,247,255);


	public static Color32 GREEN_BG_START = new Color32(8,71,55,255);
	public static Color32 PURPLE_BG_START = new Color32(53,34,79,255);
	public static Color32 YELLOW_BG_START = new Color32(60,57,35,255);
	public static Color32 RED_BG_START = new Color32(79,27,54,255);
	public static Color32 BLUE_BG_START = new Color32(32,53,103,255);

	public static Color32 TOM_SKIN_COLOR =new Color32(107,137,247,255);

	public static Color32 YODA_SKIN_COLOR =new Color32(168,191,117,255);
	public static Color32 SUPERMAN_SKIN_COLOR =new Color32(96,126,234,255);
	public static Color32 CARTMAN_SKIN_COLOR =new Color32(197,36,42,255);
	public static Color32 CAPTAIN_SKIN_COLOR =new Color32(107,137,247,255);
	public static Color32 IRON_SKIN_COLOR =new Color32(216,65,65,255);
	public static Color32 MAJOR_SKIN_COLOR =new Color32(100,142,79,255);
	public static Color32 BUZZ_SKIN_COLOR =new Color32(161,206,62,255);
	public static Color32 PIMP_SKIN_COLOR =new Color32(125,107,237,255);
	public static Color32 ALICE_SKIN_COLOR =new Color32(106,198,219,255);
	public static Color32 DISCO_SKIN_COLOR =new Color32(145,230,237,255);
	public static Color32 HULK_SKIN_COLOR =new Color32(129,178,66,255);
	public static Color32 DONALD_SKIN_COLOR =new Color32(255,201,123,255);
	public static Color32 FRED_SKIN_COLOR =new Color32(255,149,77,255);
	public static Color32 ASH_SKIN_COLOR =new Color32(67,163,236,255);
	public static Color32 WINNIE_SKIN_COLOR =new Color32(255,209,67,255);
	public static Color32 PP8_SKIN_COLOR =new Color32(255,151,80,255);
	public static Color32 NYAN_SKIN_COLOR =new Color32(237,32,164,255);
	public static Color32 THOR_SKIN_COLOR =new Color32(255,163,43,255);
	public static Color32 LEIA_SKIN_COLOR =new Color32(196,196,196,255);
}

/*
 * Holds constants shared across the game: a reference screen size, sound resource paths, damage
 * label colors and draw depths, timing values, volume defaults, and two sets of per-level tint
 * colors.
 */
using UnityEngine;

public static class Define
{
	/// <summary>
	/// Reference width and height stored as enum values, so callers cast them to int to use them.
	/// </summary>
	public enum STANDARD_SCREEN
	{
		WIDTH = 1280,
		HEIGHT = 720,
	}
	
    public const string SOUND_SPAWN = "Sound/376968__sounduser1__bubble-pop";
    public const string SOUND_GOLD = "Sound/353624__sounduser2__game-shot-light-gun";

    
    /// <summary>
    /// Parsed from a hex RRGGBBAA string by NGUI; LOCK_COLOR holds the same hex string.
    /// </summary>
    public static Color COLOR_CRITICAL = NGUIText.ParseColor32("FFA900FF", 0);
    public static Color COLOR_NORMAL = Color.white;

    /// <summary>
    /// Critical labels use a higher NGUI depth than normal ones, so they draw on top.
    /// </summary>
    public static int   DEPTH_CRITICAL = 300;
    public static int   DEPTH_NORMAL = 200;

    public const string LOCK_COLOR = "FFA900FF";

    public const float MIN_ATTACK_DURATION = 0.2f;
    public const float SPAWN_EXCEL_SPEED = 5f;

    /// <summary>
    /// Hue steps by 0.1 from 0.3 at level 1 to 1.0 at level 8, then wraps to 0.1 and 0.2 for levels
    /// 9 and 10, at saturation 0.5 and full value.
    /// </summary>
    public static Color COLOR_LEVEL1 = Color.HSVToRGB (0.3f, 0.5f, 1f);
    public static Color COLOR_LEVEL2 = Color.HSVToRGB (0.4f, 0.5f, 1f);
    public static Color COLOR_LEVEL3 = Color.HSVToRGB (0.5f, 0.5f, 1f);
    public static Color COLOR_LEVEL4 = Color.HSVToRGB (0.6f, 0.5f, 1f);
    public static Color COLOR_LEVEL5 = Color.HSVToRGB (0.7f, 0.5f, 1f);
    public static Color COLOR_LEVEL6 = Color.HSVToRGB (0.8f, 0.5f, 1f);
    public static Color COLOR_LEVEL7 = Color.HSVToRGB (0.9f, 0.5f, 1f);
    public static Color COLOR_LEVEL8 = Color.HSVToRGB (1.0f, 0.5f, 1f);
    public static Color COLOR_LEVEL9 = Color.HSVToRGB (0.1f, 0.5f, 1f);
    public static Color COLOR_LEVEL10 = Color.HSVToRGB (0.2f, 0.5f, 1f);

    /// <summary>
    /// Same hues as the COLOR_LEVEL set but at saturation 0.4, so each shade is slightly paler.
    /// </summary>
    public static Color COLOR_D_LEVEL1 = Color.HSVToRGB (0.3f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL2 = Color.HSVToRGB (0.4f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL3 = Color.HSVToRGB (0.5f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL4 = Color.HSVToRGB (0.6f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL5 = Color.HSVToRGB (0.7f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL6 = Color.HSVToRGB (0.8f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL7 = Color.HSVToRGB (0.9f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL8 = Color.HSVToRGB (1.0f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL9 = Color.HSVToRGB (0.1f, 0.4f, 1f);
    public static Color COLOR_D_LEVEL10 = Color.HSVToRGB (0.2f, 0.4f, 1f);

    public static float DEFAULT_BGM_VOLUME = 1f;
    public static float DEFAULT_SOUND_VOLUME = 1f;

    public const int MAX_DAMAGE_LABEL_COUNT = 30;

    public static Vector2 EFFECT_DISTANCE_NORMAL = new Vector2 (1, 1);
    /// <summary>
    /// The critical effect offset is three times the normal one on each axis.
    /// </summary>
    public static Vector2 EFFECT_DISTANCE_CRITIAL = new Vector2 (3, 3);

    public static int ARTIFACT_HIGH_ID = 10000;
}

using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Small helpers shared by the scripts: delayed calls, the level colours and screen bounds.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// For StartCoroutine: waits time in scaled seconds, then runs callback unless predicate says no.
    /// </summary>
    public static IEnumerator SleepAndExecute(float time, Action callback, Func<bool> predicate = null)
    {
        yield return new WaitForSeconds(time);
        if (predicate == null || predicate())
        {
            callback();
        }
    }

    /// <summary>
    /// The colour of colour level 1 to 5; 6 (and anything else) is white.
    /// </summary>
    public static Color32 ChooseColor(int colorLevel)
    {
        switch (colorLevel)
        {
        case 1: return GameParameters.COLOR_GREEN;
        case 2: return GameParameters.COLOR_BLUE;
        case 3: return GameParameters.COLOR_PURPLE;
        case 4: return GameParameters.COLOR_RED;
        case 5: return GameParameters.COLOR_YELLOW;
        default: return GameParameters.COLOR_WHITE;
        }
    }

    public static Color32 ChooseLightColor(int colorLevel)
    {
        switch (colorLevel)
        {
        case 1: return GameParameters.COLOR_GREEN_LIGHT;
        case 2: return GameParameters.COLOR_BLUE_LIGHT;
        case 3: return GameParameters.COLOR_PURPLE_LIGHT;
        case 4: return GameParameters.COLOR_RED_LIGHT;
        case 5: return GameParameters.COLOR_YELLOW_LIGHT;
        default: return GameParameters.COLOR_WHITE;
        }
    }

    /// <summary>
    /// The background's top colour for a colour level; the plain grey of the menu otherwise.
    /// </summary>
    public static Color32 ChooseBGColor(int colorLevel)
    {
        switch (colorLevel)
        {
        case 1: return GameParameters.GREEN_BG_START;
        case 2: return GameParameters.BLUE_BG_START;
        case 3: return GameParameters.PURPLE_BG_START;
        case 4: return GameParameters.RED_BG_START;
        case 5: return GameParameters.YELLOW_BG_START;
        default: return new Color32(44, 44, 56, 255);
        }
    }

    /// <summary>
    /// Tints a sprite in the colour of the level whose block is being filled (level 0 as 1).
    /// </summary>
    public static void ChooseSpriteColor(SpriteRenderer spriteRenderer)
    {
        spriteRenderer.color = ChooseColor(Mathf.Max(1, MonoSingleton<CubeManager>.instance.currNextLevelColor));
    }

    public static void ChooseSpriteLightColor(SpriteRenderer spriteRenderer)
    {
        spriteRenderer.color = ChooseLightColor(Mathf.Max(1, MonoSingleton<CubeManager>.instance.currNextLevelColor));
    }

    public static bool InRange(float value, float min, float max)
    {
        return value >= min && value <= max;
    }

    /// <summary>
    /// Keeps an object whose half-width is xBound inside the screen's sides.
    /// </summary>
    public static void LockBounds(Transform target, float xBound)
    {
        float edge = MonoSingleton<GameManager>.instance.screenSize.x - xBound;
        if (Mathf.Abs(target.position.x) > edge)
        {
            target.position = new Vector3(Mathf.Sign(target.position.x) * edge, target.position.y, target.position.z);
        }
    }

    /// <summary>
    /// An object whose half-width is xBound that has fully left one side comes back in at the other.
    /// </summary>
    public static void ObjectBounds(Transform target, float xBound)
    {
        float edge = MonoSingleton<GameManager>.instance.screenSize.x + xBound;
        if (Mathf.Abs(target.position.x) > edge)
        {
            target.position = new Vector3(-Mathf.Sign(target.position.x) * edge, target.position.y, target.position.z);
        }
    }
}

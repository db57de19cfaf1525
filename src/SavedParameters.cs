/*
 * Keeps the string keys for the game's saved settings and progress, and wraps
 * POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs with typed get and set helpers. FirstGameRun
 * seeds default values the first time it sees FIRST_RUN read as 0. It then calls SaveParameters,
 * which calls Flush. Every getter passes a fallback of 0, 0f or false, so code elsewhere can read
 * any key before it has been written.
 */
using UnityEngine;

public static class SavedParameters
{
    /// <summary>
    /// Each constant is a storage key. If a key's string value changes, data already saved under
    /// the old string is no longer read, and the getters return their fallback instead.
    /// </summary>
    public const string OLD_USER = "OldUser";
    public const string V2_ACTIVATED = "V2_Activated";
    public const string FIRST_RUN = "FirstRun";
    public const string FIRST_SESSION = "FirstSession";
    public const string FINISHED_LEVEL_1 = "FinishedLevel1";
    public const string TUTORIAL_COUNTER = "TutorialCounter";
    public const string CONTINUE_GLOBAL_COUNT = "ContinueGlobalCount";
    public const string HIGHEST_LEVEL_REACHED = "HighestLevelReached";
    public const string TOTAL_TIME_SPENT = "TotalTimeSpent";

    public const string POSTED_5_MIN = "Posted5Min";
    public const string POSTED_10_MIN = "Posted10Min";
    public const string POSTED_20_MIN = "Posted20Min";
    public const string POSTED_30_MIN = "Posted30Min";
    public const string POSTED_60_MIN = "Posted60Min";
    public const string POSTED_90_MIN = "Posted90Min";
    public const string POSTED_120_MIN = "Posted120Min";
    public const string POSTED_180_MIN = "Posted180Min";
    public const string POSTED_300_MIN = "Posted300Min";
    public const string POSTED_600_MIN = "Posted600Min";

    public const string MUSIC = "Music";
    public const string SFX = "SFX";
    public const string CONTROL = "Control";
    public const string GODMODE = "GodMode";
    public const string HIGHSCORE = "Highscore";
    public const string GOLD = "Gold";
    public const string HEARTS = "Hearts";
    public const string CURR_SUIT_IDX = "CurrentSuit";

    //Suits
    public const string TOM_SUIT = "TomSuit";
    public const string YODA_SUIT = "YodaSuit";
    public const string PIMP_SUIT = "PimpSuit";
    public const string FARTMAN_SUIT = "FartmanSuit";
    public const string DISCO_SUIT = "DiscoSuit";
    public const string ALICE_SUIT = "AliceSuit";
    public const string MAJOR_LAZER_SUIT = "MajorLazerSuit";

    public const string CAPTAIN_SUIT = "CaptainSuit";
    public const string HULK_SUIT = "HulkSuit";
    public const string IRON_SUIT = "IronSuit";
    public const string SUPERMAN_SUIT = "SupermanSuit";
    public const string BUZZ_SUIT = "BuzzSuit";
    public const string DOANLD_SUIT = "DonaldSuit";
    public const string FRED_SUIT = "FredSuit";
    public const string ASH_SUIT = "AshSuit";
    public const string WINNIE_SUIT = "WinnieSuit";
    public const string PP8_SUIT = "PP8Suit";
    public const string THOR_SUIT = "ThorSuit";
    public const string NYAN_SUIT = "NyanSuit";
    public const string LEIA_SUIT = "LeiaSuit";

    /// <summary>
    /// Runs the seeding only while FIRST_RUN reads 0, which is true for a key that has never been
    /// written, since GetParameter falls back to 0. After FIRST_RUN is set to 1, later calls skip
    /// the whole block.
    /// </summary>
    public static void FirstGameRun()
    {
        if (GetParameter(FIRST_RUN) == 0)
        {
            SetParamater(FIRST_RUN, 1);
            SetParamater(FIRST_SESSION, 0);
            SetParamater(FINISHED_LEVEL_1, 0);
            SetParamater(TUTORIAL_COUNTER, 0);
            SetParamater(CONTINUE_GLOBAL_COUNT, 0);
            SetParamater(HIGHEST_LEVEL_REACHED, 0);
            // The total time is stored through the float helper, so it must be read back with
            // GetFloat, not GetParameter.
            SetFloat(TOTAL_TIME_SPENT, 0.0f);

            SetParamater(POSTED_5_MIN, 0);
            SetParamater(POSTED_10_MIN, 0);
            SetParamater(POSTED_20_MIN, 0);
            SetParamater(POSTED_30_MIN, 0);
            SetParamater(POSTED_60_MIN, 0);
            SetParamater(POSTED_90_MIN, 0);
            SetParamater(POSTED_120_MIN, 0);
            SetParamater(POSTED_180_MIN, 0);
            SetParamater(POSTED_300_MIN, 0);
            SetParamater(POSTED_600_MIN, 0);

            // Music, sound effects and control start at 1, god mode, score and gold start at 0,
            // and hearts start at 7.
            SetParamater(MUSIC, 1);
            SetParamater(SFX, 1);
            SetParamater(CONTROL, 1);
            SetParamater(GODMODE, 0);
            SetParamater(HIGHSCORE, 0);
            SetParamater(GOLD, 0);
            SetParamater(HEARTS, 7);
            SetParamater(CURR_SUIT_IDX, 0);
            
            // TOM_SUIT is the only suit set to 1 here, and CURR_SUIT_IDX starts at 0 above.
            SetParamater(TOM_SUIT, 1);
            SetParamater(YODA_SUIT, 0);
            SetParamater(PIMP_SUIT, 0);
            SetParamater(FARTMAN_SUIT, 0);
            SetParamater(DISCO_SUIT, 0);
            SetParamater(ALICE_SUIT, 0);
            SetParamater(MAJOR_LAZER_SUIT, 0);
            SetParamater(CAPTAIN_SUIT, 0);
            SetParamater(HULK_SUIT, 0);
            SetParamater(IRON_SUIT, 0);
            SetParamater(SUPERMAN_SUIT, 0);
            SetParamater(BUZZ_SUIT, 0);
            SetParamater(FRED_SUIT, 0);
            SetParamater(ASH_SUIT, 0);
            SetParamater(WINNIE_SUIT, 0);
            SetParamater(PP8_SUIT, 0);
            SetParamater(THOR_SUIT, 0);
            SetParamater(LEIA_SUIT, 0);

            // DOANLD_SUIT and NYAN_SUIT are set to 0 only when they do not already read 1. A value
            // of 1 stored before seeding survives, while every other suit listed above is
            // overwritten.
            if (GetParameter(DOANLD_SUIT) != 1)
            {
                SetParamater(DOANLD_SUIT, 0);
            }

            if (GetParameter(NYAN_SUIT) != 1)
            {
                SetParamater(NYAN_SUIT, 0);
            }

            // Flush is called once, after all the writes of the seeding block.
            SaveParameters();
        }
    }

    /// <summary>
    /// Writes an int under the given key. Nothing here calls Flush, so callers use SaveParameters
    /// when they need it.
    /// </summary>
    public static void SetParamater(string parameterName, int value)
    {
        POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs.SetInt(parameterName, value);
    }

    public static void SetFloat(string parameterName, float value)
    {
        POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs.SetFloat(parameterName, value);
    }

    /// <summary>
    /// A key with no stored int reads as 0. FirstGameRun relies on this to detect a first run.
    /// </summary>
    public static int GetParameter(string parameterName)
    {
        return POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs.GetInt(parameterName, 0);
    }

    public static float GetFloat(string parameterName)
    {
        return POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs.GetFloat(parameterName, 0f);
    }

    /// <summary>
    /// A missing key reads as false. The seeding above stores none of its keys as a bool.
    /// </summary>
    public static bool GetBool(string parameterName)
    {
        return POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs.GetBool(parameterName, false);
    }

    public static void SetBool(string parameterName, bool value)
    {
        POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs.SetBool(parameterName, value);
    }

    public static void SaveParameters()
    {
        POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs.Flush();
    }

    /// <summary>
    /// If FIRST_RUN reads 0 after DeleteAll, the next FirstGameRun call seeds all defaults again.
    /// </summary>
    public static void DeleteParameters()
    {
        POA.POAExtendedPlayerPrefs.ExtendedPlayerPrefs.DeleteAll();
    }
}

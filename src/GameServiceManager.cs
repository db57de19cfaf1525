/*
 * Activates the Google Play Games platform at startup and reports scores to a leaderboard through
 * Unity's Social API. A persisted FailedToPostHighScore flag records whether the last report
 * failed. After a startup sign-in, the startup path uses that flag to resend the saved best score.
 * Startup sign-in is attempted only when an earlier successful login has been recorded.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using System;

public class GameServiceManager : MonoBehaviour {

    public string googlePlayGamesLeaderBoardID = "LEADERBOARD_ID_PLACEHOLDER";
    public string gameCenterLeaderBoardID = "SDRLB";
    
    private static System.Action<bool> authSuccessCallback;
    
    private static System.Action<bool> authFailCallback;

    void Start()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();

        // DidLoginToPlay defaults to 0, so on a fresh install Start activates the platform but
        // does not authenticate.
        if(SecurePlayerPrefs.GetInt("DidLoginToPlay", 0, "PREFS_PASSWORD_PLACEHOLDER") > 0)
        {
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "PREFS_PASSWORD_PLACEHOLDER");
            
            
            Social.localUser.Authenticate(delegate(bool success)
            {
                if (success)
                {
                    SecurePlayerPrefs.SetInt("DidLoginToPlay", 1, "PREFS_PASSWORD_PLACEHOLDER");

                    if(SavedParameters.GetParameter("Highscore")>0)
                    {
                        // The flag defaults to 1, so a saved high score with no recorded outcome
                        // is treated as unreported and is sent.
                        if(SecurePlayerPrefs.GetInt("FailedToPostHighScore", 1, "PREFS_PASSWORD_PLACEHOLDER")==1)
                        {
                            // The saved best score is reported rather than any score from the
                            // current session, and the result updates the same flag that
                            // PostHighScore uses.
                            Social.ReportScore(SavedParameters.GetParameter("Highscore"), googlePlayGamesLeaderBoardID,
                                (bool success2) =>
                                {
                                    if(!success2)
                                    {
                                        SecurePlayerPrefs.SetInt("FailedToPostHighScore", 1, "PREFS_PASSWORD_PLACEHOLDER");

                                    }
                                    else
                                    {
                                        SecurePlayerPrefs.SetInt("FailedToPostHighScore", 0, "PREFS_PASSWORD_PLACEHOLDER");
                                    }
                                }
                            );
                        }
                    }
                }
            });
        }
    }

    public void PostHighScore(int score)
    {
        // Zero and negative scores are not reported, and they leave the flag unchanged.
        if(score>0)
        {
            Social.ReportScore(score, googlePlayGamesLeaderBoardID,
                (bool success2) =>
                {
                    if(!success2)
                    {
                        SecurePlayerPrefs.SetInt("FailedToPostHighScore", 1, "PREFS_PASSWORD_PLACEHOLDER");
                    }
                    else
                    {
                        SecurePlayerPrefs.SetInt("FailedToPostHighScore", 0, "PREFS_PASSWORD_PLACEHOLDER");
                    }
                }
            );
        }
    }
}

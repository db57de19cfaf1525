/*
 * Initializes the Facebook SDK each time the component is enabled. It also posts a feed share,
 * logging in first when needed, and logs app events when high-score and games-played milestones
 * are reached. Share keeps the message in a field so that PostFeed can use it, whether PostFeed
 * runs at once or later from the login callback. Both event methods keep their counters in
 * SecurePlayerPrefs, so milestones are measured across sessions rather than per run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FacebookManager: MonoBehaviour {

    /// <summary>
    /// Set by Share and read by PostFeed. It is kept in a field because the post may happen later,
    /// inside LoginCallback.
    /// </summary>
    string message;

    public string pictureUrl = string.Empty;
    public string shareUrl = string.Empty;
    public string appName = string.Empty;
    public string caption = "Install NOW!";

    public void OnEnable()
    {
        // Runs on every enable. OnInitComplete activates the app only after initialization has
        // finished.
        Facebook.Unity.FB.Init(OnInitComplete);
    }
    
    private void OnInitComplete()
    {
        Facebook.Unity.FB.ActivateApp();
    }
    
    public void Share(string message)
    {
        this.message = message;
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            // The post is deferred to LoginCallback, so the message waits until the login result
            // arrives.
            Facebook.Unity.FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email", "user_friends"}, LoginCallback);
        }
        else
        {
            PostFeed();
        }
    }

    public void PostHighScoreEvent(int score)
    {
        // This is the highest score already reported. It defaults to 0, so the first call compares
        // against zero.
        int facebookHighScore = SecurePlayerPrefs.GetInt("LastFacebookHighScore", 0, "PREFS_PASSWORD_PLACEHOLDER");

        // A threshold fires only when this score crosses it. A jump from 10 to 130 logs 20, 50,
        // 75, 100 and 125 in one call. A score at or below the stored one logs and stores nothing.
        if(score > facebookHighScore)
        {
            if(facebookHighScore<20 && score>=20)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 20");
            }
            if(facebookHighScore<50 && score>=50)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 50");
            }
            if(facebookHighScore<75 && score>=75)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 75");
            }
            if(facebookHighScore<100 && score>=100)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 100");
            }
            if(facebookHighScore<125 && score>=125)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 125");
            }
            if(facebookHighScore<150 && score>=150)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 150");
            }
            if(facebookHighScore<200 && score>=200)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 200");
            }
            if(facebookHighScore<250 && score>=250)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 250");
            }
            if(facebookHighScore<300 && score>=300)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 300");
            }
            if(facebookHighScore<400 && score>=400)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 400");
            }
            if(facebookHighScore<600 && score>=600)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 600");
            }
            if(facebookHighScore<800 && score>=800)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 800");
            }
            if(facebookHighScore<1000 && score>=1000)
            {
                Facebook.Unity.FB.LogAppEvent("High Score 1000");
            }

            SecurePlayerPrefs.SetInt("LastFacebookHighScore", score, "PREFS_PASSWORD_PLACEHOLDER");
        }
    }

    public void PostGameCounterEvents()
    {
        int facebookGameCounter = SecurePlayerPrefs.GetInt("FacebookGameCounter", 0, "PREFS_PASSWORD_PLACEHOLDER");
        // The counter is incremented before the check, so the first call tests 1 and the fifth
        // call logs "Games Played: 5".
        facebookGameCounter++;
        
        if(facebookGameCounter==5 || facebookGameCounter==10 || facebookGameCounter==15 || facebookGameCounter==20 || facebookGameCounter==50 || facebookGameCounter==75 || facebookGameCounter==100 || facebookGameCounter==150 || facebookGameCounter==200 || facebookGameCounter==250 || facebookGameCounter==300 || facebookGameCounter==400 || facebookGameCounter==500 || facebookGameCounter==1000)
        {
            Facebook.Unity.FB.LogAppEvent("Games Played: "+facebookGameCounter.ToString());
        }
        
        // Saved on every call, not only at milestones.
        SecurePlayerPrefs.SetInt("FacebookGameCounter", facebookGameCounter, "PREFS_PASSWORD_PLACEHOLDER");
    }

    void LoginCallback(Facebook.Unity.ILoginResult result)
    {
        // Checks the SDK login state rather than the result object. A cancelled or failed login
        // leaves the message unposted.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            PostFeed();
        }
    }

    void PostFeed()
    {
        // new Uri throws for an empty or relative string, so pictureUrl and shareUrl must hold
        // absolute URLs before a share reaches this point.
        Uri picture = new Uri(pictureUrl);
        Facebook.Unity.FB.FeedShare(string.Empty, new Uri(shareUrl), appName, caption, message, picture);
    }

}

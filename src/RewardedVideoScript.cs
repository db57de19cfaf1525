using UnityEngine;
using POA.POACockpit;

public class RewardedVideoScript : MonoBehaviour {
    public GameObject videoButton;
    AdsManager adsManager;
    public static event System.Action<bool> RewardedVideoFinishedEvent;
    
    // Subscribe to the event
    void OnEnable () {
        // Needs an active object tagged AdsManager that has an AdsManager component, or this
        // throws when enabled.
        adsManager = GameObject.FindGameObjectWithTag ("AdsManager").GetComponent<AdsManager>();
        AdsManager.RewardedVideoFinishedEvent += VideoFinished;
        AdsManager.RewardedVideoStartedEvent += VideoStarted;
    }
    
    // Unsubscribe when disabled
    void OnDisable () {
        AdsManager.RewardedVideoFinishedEvent -= VideoFinished;
        AdsManager.RewardedVideoStartedEvent -= VideoStarted;
    }
    
    public bool ShowVideoButton () {
        bool available = adsManager.IsRewardedVideoAvailable ();
        videoButton.SetActive (available);

        return available;
    }

    public void HideVideoButton () {
        videoButton.SetActive (false);
    }
    
    // This is added as the On Click function on the button in the Unity inspector
    public void ButtonClicked () {
        adsManager.ShowRewardedVideo ();

    }

    // Our handler function, will be called whenever the event occurs.
    void VideoFinished (bool finished) {
        // Undo the pause and mute from VideoStarted. This runs whether or not the video was
        // watched to the end.
        AudioListener.volume = 1;
        Time.timeScale = 1;

        if(RewardedVideoFinishedEvent != null)
        {
            RewardedVideoFinishedEvent(finished);
        }

    }
    
    // Our handler function, will be called whenever the event occurs.
    void VideoStarted (bool started) {
        if(started)
        {
            Time.timeScale = 0;
            AudioListener.volume = 0;
        }

        // The button is hidden even when the video failed to start.
        HideVideoButton();
    }
}

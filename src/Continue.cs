/*
 * Runs a timed continue overlay. ActivateContinue shows and fades in its children, sets the offer
 * for GameManager's current continue session and starts a countdown. Update advances that
 * countdown each frame and calls GameManager.GameOver at zero. A video continue needs WatchPressed
 * first, then the rewarded-video event delivered to WatchVideoContinue, which asks GameManager to
 * continue. DisableContinue resets the timer, unsubscribes from that event, zeroes alpha and hides
 * every child.
 */
using UnityEngine;
using UnityEngine.UI;
using POA.POACockpit;

public class Continue : MonoBehaviour {

	public bool isContinue;
	public bool isTimerActive;
	/// <summary>
	/// Starts at 3.99 so the first digit shown is 3; currTimeText starts at "4", so that first
	/// frame counts as a digit change and plays the countdown sound.
	/// </summary>
	private float continueTimer;

	private Image backgroundImage;
	private Text continueText;
	private Text timerText;
	private string currTimeText;
	private Button videoButton;
	private Button heartsButton;
	private Text heartsButtonText;
	private bool videoWasAssigned;
	private bool didWatch;
	private Text tapToSkip;

	void Awake() {
		isContinue = false;
		isTimerActive = false;
		continueTimer = 3.99f;
		currTimeText = "4";
		videoWasAssigned = false;
		didWatch = false;

		backgroundImage = transform.FindChild("Continue_Background").GetComponent<Image>();
		continueText    = transform.FindChild("Continue_ContinueText").GetComponent<Text>();
		timerText       = transform.FindChild("Continue_TimerText").GetComponent<Text>();
		videoButton     = transform.FindChild("Continue_VideoButton").GetComponent<Button>();
		heartsButton    = transform.FindChild("Continue_HeartButton").GetComponent<Button>();
		heartsButtonText = heartsButton.transform.FindChild("Continue_HeartButtonCounter").GetComponent<Text>();
		tapToSkip		= transform.FindChild("Continue_TapToSkip").GetComponent<Text>();
	}

	private void AssignToVideo() {
		videoWasAssigned = true;
		AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent += this.WatchVideoContinue;
	}

	private void DeassignFromVideo() {
		AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent -= this.WatchVideoContinue;
		videoWasAssigned = false;
	}

	public void WatchVideoContinue(bool watched) {
		// didWatch is cleared before the result is checked, so after an unwatched video another
		// press is needed before a reward counts.
		if (didWatch) {
			didWatch = false;
			if (watched) {
				GameManager.instance.DoContinue(true);
				SoundManager.Instance.SetFadeAudioListener ();
			}
		}
	}

	public void WatchPressed() {
		didWatch = true;
	}
		
	public void StopTimer() {
		isTimerActive = false;
	}

	public void ResetContinueTimer() {
		isTimerActive = true;
		continueTimer = 3.99f;
		currTimeText = "4";
	}

	public void ActivateContinue()
	{
		isContinue = true;
		isTimerActive = true;

		//Activate continue
		foreach (Transform child in transform) {
			child.gameObject.SetActive(true);
		}

		continueText.enabled = true;
		timerText.enabled = true;
		videoButton.enabled = true;
		heartsButton.enabled = true;
		heartsButtonText.enabled = true;
		// Under a 0.2 time scale the tween times are a fifth of the normal ones; iTween runs on
		// scaled time by default, so 0.05 s there and 0.25 s at scale 1 both last about a quarter
		// second in real time.
		if (Time.timeScale == 0.2f) {
			iTween.ValueTo (gameObject, iTween.Hash (
					"from", 0, "to", 1,
					"onupdate", "FadeContinue",
					"time", 0.05f,
					"easeType", iTween.EaseType.easeInOutCubic)
			);
			// The background fades only to 0.92 alpha, through FadeBG, in half the time the text
			// and buttons take.
			iTween.ValueTo (gameObject, iTween.Hash (
					"from", 0, "to", 0.92f,
					"onupdate", "FadeBG",
					"time", 0.025f,
					"easeType", iTween.EaseType.easeInOutCubic)
			);
		}
		else {
			iTween.ValueTo (gameObject, iTween.Hash (
					"from", 0, "to", 1,
					"onupdate", "FadeContinue",
					"time", 0.25f,
					"easeType", iTween.EaseType.easeInOutCubic)
			);
			iTween.ValueTo (gameObject, iTween.Hash (
					"from", 0, "to", 0.92f,
					"onupdate", "FadeBG",
					"time", 0.125f,
					"easeType", iTween.EaseType.easeInOutCubic)
			);
		}

		// Session 1 costs 1 heart and adds the video button when a rewarded video is ready;
		// session 2 costs 3 hearts with no video; any other value leaves the buttons as they were.
		switch (GameManager.instance.continueSessionNum) {
		case 1:
			bool isVideo = AdsManager.Instance.HasRewardedVideo ();
			AssignToVideo();
			heartsButtonText.text = "1";
			if (isVideo) {
				// Beside the video button the hearts button sits at x = 220; alone it is centered
				// at x = 0.
				heartsButton.transform.localPosition = new Vector3(220f, heartsButton.transform.localPosition.y, heartsButton.transform.localPosition.z);
				videoButton.gameObject.SetActive(true);
			}
			else {
				heartsButton.transform.localPosition = new Vector3(0f, heartsButton.transform.localPosition.y, heartsButton.transform.localPosition.z);
				videoButton.gameObject.SetActive (false);
			}
			break;
		case 2:
			heartsButtonText.text = "3";
			heartsButton.transform.localPosition = new Vector3(0f, heartsButton.transform.localPosition.y, heartsButton.transform.localPosition.z);
			videoButton.enabled = false;
			videoButton.gameObject.SetActive(false);
			break;
		default:
			break;
		}

		//Do Continue Count for Tutorial!
		if (SavedParameters.GetParameter("ContinueGlobalCount") < 3) {
			int continueCount = SavedParameters.GetParameter("ContinueGlobalCount");
			continueCount++;
			SavedParameters.SetParamater ("ContinueGlobalCount", continueCount);
			tapToSkip.enabled = true;
		} else {
			tapToSkip.enabled = false;
		}
	}

	private void FadeBG(float alpha) {
		backgroundImage.color = new Color (backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, alpha);
	}

	/// <summary>
	/// Unlike FadeContinue it also sets the background, so one call zeroes every element; button
	/// images are forced to white.
	/// </summary>
	private void InitContinueColors(float alpha) {
		backgroundImage.color = new Color (backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, alpha);
		continueText.color = new Color (continueText.color.r, continueText.color.g, continueText.color.b, alpha);

		videoButton.GetComponent<Image>().color = new Color (1f, 1f, 1f, alpha);
		heartsButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f, alpha);
		heartsButtonText.color = new Color (heartsButtonText.color.r, heartsButtonText.color.g, heartsButtonText.color.b, alpha);

		tapToSkip.color = new Color (tapToSkip.color.r, tapToSkip.color.g, tapToSkip.color.b, alpha);
	}

	private void FadeContinue(float alpha) {
		continueText.color = new Color (continueText.color.r, continueText.color.g, continueText.color.b, alpha);

		videoButton.GetComponent<Image>().color = new Color (1f, 1f, 1f, alpha);
		heartsButton.GetComponent<Image> ().color = new Color (1f, 1f, 1f, alpha);
		heartsButtonText.color = new Color (heartsButtonText.color.r, heartsButtonText.color.g, heartsButtonText.color.b, alpha);

		tapToSkip.color = new Color (tapToSkip.color.r, tapToSkip.color.g, tapToSkip.color.b, alpha);
	}

	public void DisableContinue()
	{
		isContinue = false;
		isTimerActive = false;
		continueTimer = 3.99f;
		currTimeText = "4";

		continueText.enabled = false;
		timerText.enabled = false;
		videoButton.enabled = false;
		heartsButton.enabled = false;
		heartsButtonText.enabled =false;

		if (videoWasAssigned) {
			DeassignFromVideo();
		}

		// Tweens are stopped first, or their next onupdate call would raise the alpha again after
		// it is zeroed.
		iTween.Stop (gameObject);
		InitContinueColors (0f);

		foreach (Transform child in transform) {
			child.gameObject.SetActive(false);
		}
	}

	void Update () {
		if (isTimerActive) {
			// Shows the integer part of the invariant-culture string, e.g. 2.47 gives "2", so the
			// digit changes once per whole second and the sound plays once per change.
			timerText.text = continueTimer.ToString (System.Globalization.CultureInfo.InvariantCulture).Split ('.') [0];
			if (currTimeText != timerText.text) {
				SoundManager.Instance.PlaySound (SoundManager.Instance.countdownSE, 1f, 0f);
			}
			currTimeText = timerText.text;
			// Time.deltaTime is scaled, so multiplying by 5 at a 0.2 time scale keeps the
			// countdown at about real-time speed.
			if (Time.timeScale == 0.2f) {
				continueTimer -= (Time.deltaTime * 5);
			}
			else {
				continueTimer -= (Time.deltaTime * 1);
			}
			if (continueTimer <= 0) {
				GameManager.instance.GameOver ();
			}
		}
	}
}

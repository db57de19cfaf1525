/*
 * Drives the main menu panel: it looks up its child buttons, texts and sprites once, then shows
 * them either with a slide-and-fade intro or at once, and hides them with a slide-out followed by
 * a delayed reset. ActivateMenu starts the cycle and TweenMenuOut ends it, with a delayed
 * DisableMenu. The isTweeningOut flag links these two steps, so a menu activated again mid-slide
 * is not torn down. The score setters update the texts and report each current score to AppsFlyer
 * and the game-services leaderboard. Buttons are switched off during fades and turned on once the
 * panel is fully shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

using QUADETRA.QUADETRAPlayServices;
using POA.POAUtils;
using POA.POACockpit;
using QUADETRA.QUADETRALogger;

using DG.Tweening;

public class Menu : MonoBehaviour {

	/// <summary>
	/// Set true by ActivateMenu and SetCurrentMenuVisibility(true), false by DisableMenu; ShutMenu
	/// leaves it unchanged.
	/// </summary>
	public bool isActive = false;

	#region Private Variables

	Button storeButton;
	Button shareGamesButton;
	Button leaderboardButton;
	Button skinsButton;
	Button settingsButton;

	Button tapToStartButton1;
	Button tapToStartButton2;

	Button shareButton;

	Image settingsImage;
	Image spaceAdventureImage;
	SpriteRenderer logoRenderer;

	Text bestScoreText;
	Text currentScoreText;
	Text tapToStartText;

	SpriteRenderer skinsAnimationSprite;

	/// <summary>
	/// Value from the previous SetBestScore call; 0 means none yet, which suppresses the New Record
	/// text on the first call.
	/// </summary>
	int lastBestScore = 0;

	/// <summary>
	/// True from TweenMenuOut until ActivateMenu or DisableMenu clears it; the delayed callback and
	/// DisableMenu's full reset both run only while it is set.
	/// </summary>
	bool isTweeningOut = false;

    MoreGamesFeaturing moreGamesFeaturing;

    Sequence skinIconSeq;

    /// <summary>
    /// Device ANDROID_ID read in Awake and appended to the score value sent to AppsFlyer.
    /// </summary>
    string android_id;
	#endregion

	void Awake() {

		// Each lookup uses a fixed child name; FindChild returns null for a missing child, so a
		// renamed object makes the GetComponent call on that line throw.
		storeButton = transform.FindChild("Menu_StoreButton").GetComponent <Button> ();
		shareGamesButton = transform.FindChild("Menu_ShareGamesButton").GetComponent <Button> ();
		leaderboardButton = transform.FindChild("Menu_LeaderboardButton").GetComponent <Button> ();
		skinsButton = transform.FindChild("Menu_SkinsButton").GetComponent <Button> ();
		settingsButton = transform.FindChild("Menu_SettingsButton").GetComponent <Button> ();
		tapToStartText = transform.FindChild("Menu_TapToStart").GetComponent <Text> ();
		tapToStartButton1 = transform.FindChild("Menu_TapToStart_Button1").GetComponent <Button> ();
		tapToStartButton2 = transform.FindChild("Menu_TapToStart_Button2").GetComponent <Button> ();
		shareButton = transform.FindChild("Menu_ShareButton").GetComponent <Button> ();

		logoRenderer = transform.FindChild("Menu_Logo").GetComponent <SpriteRenderer> ();
		spaceAdventureImage = transform.FindChild("Menu_SpaceAdventure").GetComponent <Image> ();

		settingsImage = settingsButton.transform.FindChild("Menu_SettingsButtonImage").GetComponent <Image> ();

		bestScoreText = transform.FindChild("Menu_BestScore").GetComponent <Text> ();
		currentScoreText = transform.FindChild("Menu_CurrentScore").GetComponent <Text> ();

        skinsAnimationSprite = skinsButton.GetComponentInChildren<SpriteRenderer>();

        moreGamesFeaturing = transform.FindChild ("Menu_MoreGamesFeaturing").GetComponent <MoreGamesFeaturing>();

        lastBestScore = 0;
		// Buttons start non-interactive; ActivateMenu turns them on.
		SetMenuButtons (false);

		// Reads Settings.Secure ANDROID_ID through JNI, using the current Unity activity's content
		// resolver.
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
		AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
		android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
	}

	/// <summary>
	/// Shows or hides every direct child with no tween or button change, recording the state in
	/// isActive.
	/// </summary>
	public void SetCurrentMenuVisibility(bool set) {
		this.isActive = set;
		foreach (Transform objects in transform)
			objects.gameObject.SetActive (set);
	}

	public void ActivateMenu(bool isFirstTime = false) {
		isActive = true;
		isTweeningOut = false;
		foreach (Transform objects in transform) {
			objects.gameObject.SetActive (true);
		}

		// Stops leftover iTweens and restores resting positions first, so the intro slides start
		// from the normal layout rather than where a cut-short slide-out left them.
		ResetTweenedObjects ();

		// Starts with the share-games icon shown and the share icon hidden; SetBestScore swaps
		// them when a record is set.
		SetShareButton (false);

        moreGamesFeaturing.Generate (false);

        StoreIconTween();

		if(isFirstTime) {
			
			currentScoreText.enabled = false;
			bestScoreText.enabled = false;
			logoRenderer.enabled = true;
			spaceAdventureImage.enabled = true;

			// MoveFrom jumps the logo to local x = -3000 and slides it back over 1 s to the x = 0
			// set by ResetTweenedObjects; the image below comes in from +3000 toward x = 150.
			iTween.MoveFrom (logoRenderer.gameObject, iTween.Hash (
				"x", -3000,
				"time", 1.0f,
				"islocal", true
			));

			iTween.MoveFrom (spaceAdventureImage.gameObject, iTween.Hash (
				"x", 3000,
				"time", 1.0f,
				"islocal", true
			));

			// Alpha starts at 0. The 1 s value tween then calls FadeMenu by name each update with
			// values from 0 to 1, and calls SetMenuButtons(true) when it completes, so the buttons
			// wake only after the fade-in.
			InitMenuColors (0);
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0,
				"to", 1,
				"time", 1.0f,
				"easeType", iTween.EaseType.linear,
				"onupdate", "FadeMenu",
				"oncomplete", "SetMenuButtons",
				"oncompleteparams", true)
			);

		} else {

			// Later visits show the scores, full alpha and enabled buttons at once, with no slide.
			currentScoreText.enabled = true;
			bestScoreText.enabled = true;

			InitMenuColors (1);
			SetMenuButtons (true);
		}
	}

	/// <summary>
	/// Sets the alpha of every menu icon and the tap-to-start text to the given value (0 or 1 from
	/// ActivateMenu); at 1 it also starts a ping-pong pulse of the text to 0.8 scale.
	/// </summary>
	private void InitMenuColors(int initColorValue) {
		storeButton.GetComponent <Image>().color = new Color(1.0f, 1.0f, 1.0f, initColorValue);
		shareGamesButton.GetComponent <Image>().color = new Color(1.0f, 1.0f, 1.0f, initColorValue);
		shareButton.GetComponent <Image>().color = new Color(1.0f, 1.0f, 1.0f, initColorValue);
		leaderboardButton.GetComponent <Image>().color = new Color(1.0f, 1.0f, 1.0f, initColorValue);
		skinsButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, initColorValue);

		skinsAnimationSprite.color = new Color(1.0f, 1.0f, 1.0f, initColorValue);

		settingsImage.color = new Color(1.0f, 1.0f, 1.0f, initColorValue);
		tapToStartText.color = new Color (tapToStartText.color.r, tapToStartText.color.g, tapToStartText.color.b, initColorValue);

		if (initColorValue == 1) {
		iTween.ScaleTo (tapToStartText.gameObject, iTween.Hash ("x", 0.8f,
			"y", 0.8f,
			"z", 0.8f,
			"time", 0.3f,
			"loopType", iTween.LoopType.pingPong));
		}
	}

	/// <summary>
	/// Per-update target of the iTween value tweens in ActivateMenu and TweenMenuOut; it touches
	/// the same graphics as InitMenuColors, keeping the text's RGB and changing only alpha.
	/// </summary>
	private void FadeMenu(float value) {
		storeButton.GetComponent <Image>().color = new Color(1.0f, 1.0f, 1.0f, value);
		shareGamesButton.GetComponent <Image>().color = new Color(1.0f, 1.0f, 1.0f, value);
		shareButton.GetComponent <Image>().color = new Color(1.0f, 1.0f, 1.0f, value);
		leaderboardButton.GetComponent <Image>().color = new Color(1.0f, 1.0f, 1.0f, value);
		skinsButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, value);
		
		skinsAnimationSprite.color = new Color(1.0f, 1.0f, 1.0f, value);

		settingsImage.color = new Color(1.0f, 1.0f, 1.0f, value);
		tapToStartText.color = new Color (tapToStartText.color.r, tapToStartText.color.g, tapToStartText.color.b, value);
	}

	/// <summary>
	/// Toggles input on all menu buttons, both tap-to-start areas included; turning them on also
	/// starts a linear ping-pong pulse of the tap-to-start text to 0.95 scale.
	/// </summary>
	public void SetMenuButtons(bool set) {
		storeButton.enabled = set;
		shareGamesButton.enabled = set;
		shareButton.enabled = set;
		leaderboardButton.enabled = set;
		skinsButton.enabled = set;
		settingsButton.enabled = set;

		tapToStartButton1.enabled = set;
		tapToStartButton2.enabled = set;

		if (set) {
			iTween.ScaleTo (tapToStartText.gameObject, iTween.Hash ("x", 0.95f,
				"y", 0.95f,
				"z", 0.95f,
				"time", 0.3f,
				"loopType", iTween.LoopType.pingPong,
				"easeType", iTween.EaseType.linear));
		}
	}

	/// <summary>
	/// Called from both ActivateMenu and DisableMenu. It stops iTween motion on the slid or pulsed
	/// objects and restores their resting transforms (x = 0, the image at (150, 400, 0), text scale
	/// 1), so repeated in/out cycles don't drift.
	/// </summary>
	void ResetTweenedObjects() {
		iTween.Stop (logoRenderer.gameObject);
		iTween.Stop (spaceAdventureImage.gameObject);
		iTween.Stop (currentScoreText.gameObject);
		iTween.Stop (bestScoreText.gameObject);
		iTween.Stop (tapToStartText.gameObject);
		logoRenderer.transform.localPosition = new Vector3(0, logoRenderer.transform.localPosition.y, logoRenderer.transform.localPosition.z);
		spaceAdventureImage.transform.localPosition = new Vector3 (150.0f, 400.0f, 0.0f);

		currentScoreText.transform.localPosition = new Vector3(0, currentScoreText.transform.localPosition.y, currentScoreText.transform.localPosition.z);
		bestScoreText.transform.localPosition = new Vector3(0, bestScoreText.transform.localPosition.y, bestScoreText.transform.localPosition.z);
		tapToStartText.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	public void ShutMenu() {
		foreach (Transform objects in transform)
			objects.gameObject.SetActive (false);
	}

	/// <summary>
	/// Outside a TweenMenuOut cycle this only clears isActive and returns; the flag is cleared
	/// right after the check, so the full reset runs once per cycle.
	/// </summary>
	public void DisableMenu() {
		isActive = false;
		if (!isTweeningOut) {
			return;
		}
		isTweeningOut = false;
		ResetTweenedObjects ();

		SetShareButton (false);
		SetMenuButtons (false);


		// Kills the DOTween loops on the skins button and restores its scale and rotation, which
		// the looping tweens leave at arbitrary values.
		if (DOTween.IsTweening (skinsButton.transform)) {
			skinsButton.transform.DOKill ();
		}
		skinsButton.transform.localScale = new Vector3(1f,1f,1f);
		skinsButton.transform.localRotation = Quaternion.identity;

		// Renderers are turned off so the next non-first ActivateMenu shows only what it
		// re-enables: the score texts, but not the logo or image.
		logoRenderer.enabled = false;
		spaceAdventureImage.enabled = false;
		currentScoreText.enabled = false;
		bestScoreText.enabled = false;

		foreach (Transform objects in transform)
			objects.gameObject.SetActive (false);
	}

	public void SetBestScore(string score) {

		// Compares with the previous call's value before storing the new one. Example: previous
		// 120, score "150" gives New Record and the share button; "100" gives "Best: 100 m".
		// int.Parse throws on non-numeric text, before lastBestScore is updated.
		if(lastBestScore != 0 && int.Parse(score) > lastBestScore) {
			bestScoreText.text = "New Record";

			SetShareButton (true);

		} else {
			bestScoreText.text = "Best: " + score + " m";
		}
		lastBestScore = int.Parse(score);
	}

	public void SetCurrentScore(string score) {
		// Shows the score, then sends an af_level_achieved event whose af_score is the score,
		// "androidId" and the device id joined (score "42" gives "42androidId" plus the id). It
		// then posts the parsed score to the leaderboard; non-numeric text throws after the event
		// is sent.
		currentScoreText.text = score + " m";
        Dictionary<string, string> afValues = new Dictionary<string, string> ();
        afValues.Add ("af_score", score + "androidId" + android_id);
        AppsFlyer.trackRichEvent("af_level_achieved", afValues);
		Singleton<GameServices>.Instance.PostScore (int.Parse (score), AndroidLeaderboards.MajorTomLeaderboard);
	}

	public void TweenMenuOut() {
		// Set first so the delayed DisableMenu below runs its reset. Only enabled elements slide:
		// logo and current score to the left, image and best score to the right.
		isTweeningOut = true;
		if (logoRenderer.enabled) {
			iTween.MoveTo (logoRenderer.gameObject, iTween.Hash ("x", -3000, "time", 1.0f, "islocal", true));
		}
		if (currentScoreText.enabled) {
			iTween.MoveTo (currentScoreText.gameObject, iTween.Hash ("x", -3000, "time", 1.0f, "islocal", true));
		}
		if (spaceAdventureImage.enabled) {
			iTween.MoveTo (spaceAdventureImage.gameObject, iTween.Hash ("x", 3000, "time", 1.0f, "islocal", true));
		}
		if (bestScoreText.enabled) {
			iTween.MoveTo (bestScoreText.gameObject, iTween.Hash ("x", 3000, "time", 1.0f, "islocal", true));
		}

		// Fades icons and text from alpha 1 to 0 in 0.3 s, well before the 1 s slides end.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 1,
			"to", 0,
			"time", 0.3f,
			"easeType", iTween.EaseType.linear,
			"onupdate", "FadeMenu"));

		// Input is cut at once so taps during the exit are ignored.
		SetMenuButtons (false);
		// Waits 1.01 s, just past the 1 s slide tweens, so DisableMenu resets positions only after
		// they finish; skipped if the menu was activated again meanwhile.
		GameManager.instance.Sleep (1.01f, () => {
			DisableMenu ();
		}, () => isTweeningOut);
	}

	/// <summary>
	/// true swaps the share-games button for the share button and enables the share button's input;
	/// false only swaps the images back, leaving both buttons' enabled flags to SetMenuButtons.
	/// </summary>
	private void SetShareButton(bool isShare) {
		if (isShare) {
			shareGamesButton.enabled = false;
			shareGamesButton.GetComponent <Image> ().enabled = false;
			shareButton.enabled = true;
			shareButton.GetComponent<Image> ().enabled = true;
		} else {
			shareGamesButton.GetComponent <Image> ().enabled = true;
			shareButton.GetComponent<Image> ().enabled = false;
		}
	}

    private void StoreIconTween()
    {
        skinIconSeq.Append(skinsButton.transform.DOScale(1.1f, 0.4f).SetLoops(-1, LoopType.Yoyo))
            .Join(skinsButton.transform.DOLocalRotate(new Vector3(0, 0, 360), 5, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear));
    }

}

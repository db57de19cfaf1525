/*
 * Runs a settings panel whose children are all switched on or off together with their buttons. On
 * opening, it reads the saved SFX and Music flags and redraws each toggle. It also hides the
 * remove-ads and restore-purchases buttons when ads are already removed or purchases restored.
 * Each toggle stores 1 or 0 under its key and saves at once, so the choice outlives the session.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using POA.POAUtils;
using POA.POACockpit;

public class Settings : MonoBehaviour {

	public bool isSettings = false;
	/// <summary>
	/// Set outside this class; once true, every later ActivateSettings hides the restore button.
	/// </summary>
	public bool restored = false;

	GameObject settingsBackground;

	Text sfxText;
	Text musicText;

	Button sfxButton;
	Button musicButton;
	Button removeAdsButton;
	Button restoreIAPButton;
	Button xButton;

	Image sfxRect;
	Image musicRect;
	public Sprite offImage;
	public Sprite onImage;

	void Awake()
	{
		settingsBackground = transform.FindChild ("Settings_Background").gameObject;
		xButton = transform.FindChild ("Settings_XButton").GetComponent <Button> ();
		sfxButton = transform.FindChild ("Settings_SFXButton").GetComponent <Button> ();
		musicButton = transform.FindChild ("Settings_MusicButton").GetComponent <Button> ();
		removeAdsButton = transform.FindChild ("Settings_RemoveAdsButton").GetComponent <Button> ();
		restoreIAPButton = transform.FindChild ("Settings_RestoreIAPButton").GetComponent <Button> ();
		sfxText = transform.FindChild ("Settings_SFXText").GetComponent <Text> ();
		musicText = transform.FindChild ("Settings_MusicText").GetComponent <Text> ();
		sfxRect = transform.FindChild ("Settings_SFXRect").GetComponent <Image> ();
		musicRect = transform.FindChild ("Settings_MusicRect").GetComponent <Image> ();
	}

	public void ActivateSettings()
	{
		isSettings = true;
		foreach (Transform objects in transform) {
			objects.gameObject.SetActive (true);
		}

		xButton.enabled = true;
		sfxButton.enabled = true;
		musicButton.enabled = true;
		removeAdsButton.enabled = true;
		restoreIAPButton.enabled = true;

		// Redraws the toggles from stored values; this also writes the same values back and saves
		// them.
		SetSFXButton (Convert.ToBoolean(SavedParameters.GetParameter ("SFX")));
		SetMusicButton (Convert.ToBoolean(SavedParameters.GetParameter ("Music")));

		// Must follow the loop above, which reactivates every child, including buttons hidden on
		// an earlier visit; these checks only ever hide, never show.
		CheckRemoveAdsButton ();
		CheckRestoreIAPButton ();
	}

	public void DisableSettings()
	{				
		isSettings = false;
		xButton.enabled = false;
		sfxButton.enabled = false;
		musicButton.enabled = false;
		removeAdsButton.enabled = false;
		restoreIAPButton.enabled = false;		
		foreach (Transform objects in transform) {
			objects.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// The flag returned by SoundManager's MuteSFX is inverted to get the on state that is shown
	/// and stored; SetMusic works the same way.
	/// </summary>
	public void SetSFX()
	{
		bool isOn = SoundManager.Instance.MuteSFX ();
		isOn = !isOn;
		SetSFXButton (isOn);
	}

	public void SetMusic()
	{
		bool isOn = SoundManager.Instance.MuteMusic ();
		isOn = !isOn;
		SetMusicButton (isOn);
	}

	/// <summary>
	/// On moves the button to local x = 350 and off to x = 250, keeping y and z; the text, sprite
	/// and stored 1 or 0 change with it.
	/// </summary>
	private void SetSFXButton(bool isOn)
	{
		int val = 0;
		if (isOn) {
			val = 1;
			sfxText.text = "SFX is ON";
			sfxRect.sprite = onImage;
			sfxButton.transform.localPosition = new Vector3(350.0f, sfxButton.transform.localPosition.y, sfxButton.transform.localPosition.z);
		} else {
			val = 0;
			sfxText.text = "SFX is OFF";
			sfxRect.sprite = offImage;
			sfxButton.transform.localPosition = new Vector3(250.0f, sfxButton.transform.localPosition.y, sfxButton.transform.localPosition.z);
		}
		SavedParameters.SetParamater ("SFX", val);
		SavedParameters.SaveParameters ();
	}

	/// <summary>
	/// Mirrors SetSFXButton for the Music key, text and button.
	/// </summary>
	private void SetMusicButton(bool isOn)
	{
		int val = 0;
		if (isOn) {
			val = 1;
			musicText.text = "Music is ON";
			musicRect.sprite = onImage;
			musicButton.transform.localPosition = new Vector3(350.0f, musicButton.transform.localPosition.y, musicButton.transform.localPosition.z);
		} else {
			val = 0;
			musicText.text = "Music is OFF";
			musicRect.sprite = offImage;
			musicButton.transform.localPosition = new Vector3(250.0f, musicButton.transform.localPosition.y, musicButton.transform.localPosition.z);
		}
		SavedParameters.SetParamater ("Music", val);
		SavedParameters.SaveParameters ();
	}

	/// <summary>
	/// Returns the script on the restore button; GetComponent gives null if it is not attached.
	/// </summary>
	public RestoreIAPButtonScript GetRestoreIAP() {
		return restoreIAPButton.GetComponent <RestoreIAPButtonScript> ();
	}

	/// <summary>
	/// Only hides; nothing in this class shows the button again.
	/// </summary>
	public void CheckRemoveAdsButton() {
		if (Cockpit.AdsFree) {
			removeAdsButton.gameObject.SetActive(false);
		}
	}

	public void CheckRestoreIAPButton()
	{				
		if (restored) {

			restoreIAPButton.gameObject.SetActive (false);
		}
	}
}

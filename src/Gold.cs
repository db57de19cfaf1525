/*
 * Displays the saved gold and hearts counts, read from SavedParameters each time SetGoldText or
 * SetHeartsText runs, and flags when hearts are zero. ActivateGold shows every child and refreshes
 * both counts. DisableGold hides the counters and images and clears isGold, while ShutGold only
 * deactivates children and leaves isGold set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gold : MonoBehaviour {

	public bool noHearts;
	public bool isGold;

	private Text goldCounter;
	private Image goldImage;
	private Text heartsCounter;
	private Image heartsImage;

	void Awake() {
		goldCounter = transform.FindChild("Gold_Counter").GetComponent<Text>();
		goldImage = transform.FindChild("Gold_Image").GetComponent<Image> ();
		heartsCounter = transform.FindChild ("Hearts_Counter").GetComponent<Text> ();
		heartsImage = transform.FindChild("Hearts_Image").GetComponent<Image>();
	}

	public void ActivateGold() {
		isGold = true;

		foreach (Transform child in transform) {
			child.gameObject.SetActive (true);
		}

		goldImage.gameObject.SetActive(true);
		goldCounter.gameObject.SetActive (true);
		goldCounter.enabled = true;
		heartsImage.gameObject.SetActive(true);
		heartsCounter.gameObject.SetActive (true);
		heartsCounter.enabled = true;

		SetGoldText ();
		SetHeartsText ();
	}

	public void ShutGold() {
		foreach (Transform child in transform) {
			child.gameObject.SetActive (false);
		}
	}

	public void DisableGold() {
		isGold = false;
		goldCounter.enabled = false;
		goldCounter.gameObject.SetActive(false);
		goldImage.gameObject.SetActive(false);
		heartsCounter.enabled = false;
		heartsImage.gameObject.SetActive(false);
		heartsCounter.gameObject.SetActive(false);
	}
	public void SetGoldText()
	{
		goldCounter.text = SavedParameters.GetParameter("Gold").ToString();
	}

	public void SetHeartsText() {
		heartsCounter.text = SavedParameters.GetParameter ("Hearts").ToString ();
		// noHearts is derived by parsing the shown text back, so it reflects the saved value as of
		// the last refresh; a count of 0 sets it.
		if (int.Parse (heartsCounter.text) == 0) {
			noHearts = true;
		} else {
			noHearts = false;
		}
	}

	public void ShakeGold() {
		// Shakes the counter's scale along x by 0.1 over 0.1 seconds.
		iTween.ShakeScale (goldCounter.gameObject, iTween.Hash ("x", 0.1f, "time", 0.1f, "easeType", iTween.EaseType.easeInOutCubic));
	}

	public void ShakeHearts() {
		iTween.ShakeScale (heartsCounter.gameObject, iTween.Hash ("x", 0.1f, "time", 0.1f, "easeType", iTween.EaseType.easeInOutCubic));
	}
}

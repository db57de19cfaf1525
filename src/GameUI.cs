/*
 * Shows and hides the in-game score, unit label and fuel display together, fading them in over 0.6
 * seconds through iTween calls to FadeGameUI and zeroing their alpha when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour {

	public Text scoreText;
	private Text unitText;

	private FuelManager fuelManager;

	void Awake() {
		scoreText = transform.FindChild("Game_ScoreOutput").GetComponent<Text>();
		unitText = transform.FindChild("Game_Unit").GetComponent<Text>();
		fuelManager = transform.FindChild ("Game_FuelManager").GetComponent<FuelManager> ();
	}

	public void ActivateGameUI() {
		unitText.enabled = true;
		scoreText.enabled = true;
		fuelManager.ActivateFuel();
		// Alpha is zeroed first so the fade starts from invisible even if the UI was left visible.
		SetGameUIAlpha (0);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0, "to", 1, "time", 0.6f, "onupdate", "FadeGameUI"));
	}

	public void DisableGameUI() {
		// Stopping the tween first keeps a running fade from raising alpha again after it is
		// zeroed.
		iTween.Stop (gameObject);
		SetGameUIAlpha (0);
		unitText.enabled = false;
		scoreText.enabled = false;
		fuelManager.DisableFuel();
	}

	private void SetGameUIAlpha(int value) {
		unitText.color = new Color (1f, 1f, 1f, value);
		scoreText.color = new Color (1f, 1f, 1f, value);
		fuelManager.powerFrame.color = new Color (fuelManager.powerFrame.color.r, fuelManager.powerFrame.color.g, fuelManager.powerFrame.color.b, value);
		// The power block takes the frame's RGB; only its alpha follows value.
		fuelManager.powerBlock.GetComponent<Image> ().color = new Color (fuelManager.powerFrame.color.r, fuelManager.powerFrame.color.g, fuelManager.powerFrame.color.b, value);
		fuelManager.icon.color = new Color(1f, 1f, 1f, value);
	}


	private void FadeGameUI(float value) {
		unitText.color = new Color (1f, 1f, 1f, value);
		scoreText.color = new Color (1f, 1f, 1f, value);
		fuelManager.powerFrame.color = new Color (fuelManager.powerFrame.color.r, fuelManager.powerFrame.color.g, fuelManager.powerFrame.color.b, value);
		fuelManager.powerBlock.GetComponent<Image> ().color = new Color (fuelManager.powerFrame.color.r, fuelManager.powerFrame.color.g, fuelManager.powerFrame.color.b, value);
		fuelManager.icon.color = new Color(1f, 1f, 1f, value);
	}

	public void SetGameScore(string score) {
		scoreText.text = score;
	}

}

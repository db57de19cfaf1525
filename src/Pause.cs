/*
 * Runs a pause overlay in two stages. ActivateTapToContinue nearly freezes the game (timeScale
 * 0.0001), sets the Pause state and shows a tap prompt. ActivatePause then hides the prompt and
 * runs a 3-2-1 countdown timed in real time. After the countdown, DisablePause restores timeScale
 * 1 and the Game state. GameManager.currGameState is shared with the rest of the game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using QUADETRA.QUADETRALogger;

public class Pause : MonoBehaviour
{	

	GameObject pauseBackground;
	SpriteRenderer countdownRenderer;

	public Sprite threeSprite;
	public Sprite twoSprite;
	public Sprite oneSprite;
	public Button tapToContinue_area;
	public Text tapToContinue_text;

	/// <summary>
	/// True from ActivateTapToContinue until DisablePause.
	/// </summary>
	public bool isPause = false;

	// Use this for initialization
	void Awake ()
	{
		isPause = false;
		pauseBackground = transform.FindChild("Pause_Background").gameObject;
		countdownRenderer = transform.FindChild("Pause_Countdown").GetComponent <SpriteRenderer>();
	}

	// basic functions available from the outside
	public void ActivateTapToContinue ()
	{
		// Re-entering while already paused stops, hides and rewinds the countdown so it restarts
		// from 3.
		if (isPause) {
			StopCoroutine ("Unpause");
			countdownRenderer.gameObject.SetActive (false);
			countdownRenderer.sprite = threeSprite;
		}
		isPause = true;
		GameManager.instance.currGameState = GameManager.GameStates.Pause;
		Time.timeScale = 0.0001f;
		tapToContinue_area.gameObject.SetActive (true);
		tapToContinue_text.gameObject.SetActive (true);
		pauseBackground.SetActive (true);
		tapToContinue_area.enabled = true;
		tapToContinue_text.enabled = true;

		QUADETRA.QUADETRALogger.Logger.d ("Activated Tap To Continue, TimeScale: " + Time.timeScale);
	}

	public void ActivatePause ()
	{		
		tapToContinue_area.gameObject.SetActive (false);
		tapToContinue_text.gameObject.SetActive (false);
		tapToContinue_area.enabled = false;
		tapToContinue_text.enabled = false;
		countdownRenderer.gameObject.SetActive (true);
		// Starting by name lets the string-based StopCoroutine here and in ActivateTapToContinue
		// cancel a countdown already running.
		StopCoroutine ("Unpause");
		StartCoroutine ("Unpause", 1.5f);

		QUADETRA.QUADETRALogger.Logger.d ("Activated 3 2 1 Sequence, TimeScale: " + Time.timeScale);
	}

	public void DisablePause ()
	{		
		isPause = false;
		GameManager.instance.currGameState = GameManager.GameStates.Game;
		pauseBackground.SetActive (false);
		countdownRenderer.gameObject.SetActive (false);
		countdownRenderer.sprite = threeSprite;
		tapToContinue_area.gameObject.SetActive (false);
		tapToContinue_text.gameObject.SetActive (false);
		tapToContinue_area.enabled = false;
		tapToContinue_text.enabled = false;
		Time.timeScale = 1;

		QUADETRA.QUADETRALogger.Logger.d ("Disabling Pause, TimeScale: " + Time.timeScale);
	}

	/// <summary>
	/// Uses realtimeSinceStartup because scaled time barely advances at timeScale 0.0001. With 1.5
	/// s, sprite 3 shows for the first 0.35 s, 2 until 0.7 s and 1 until 1.05 s. After that no
	/// branch matches and 1 stays up until 1.5 s, when DisablePause ends the pause.
	/// </summary>
	IEnumerator Unpause (float resumetime)
	{		
		Time.timeScale = 0.0001f;
		float pauseEndTime = Time.realtimeSinceStartup + resumetime;
		float number3 = Time.realtimeSinceStartup + 0.35f;
		float number2 = Time.realtimeSinceStartup + 0.7f;
		float number1 = Time.realtimeSinceStartup + 1.05f;
		while (Time.realtimeSinceStartup < pauseEndTime) {
			if (Time.realtimeSinceStartup <= number3) {
				countdownRenderer.sprite = threeSprite;
			} else if (Time.realtimeSinceStartup <= number2) {
				countdownRenderer.sprite = twoSprite;
			} else if (Time.realtimeSinceStartup <= number1) {
				countdownRenderer.sprite = oneSprite;
			}
			// Waits one frame; frames keep running while timeScale is near zero.
			yield return null;
		}
		DisablePause ();
	}
}

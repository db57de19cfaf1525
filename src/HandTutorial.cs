/*
 * Shows a hand tutorial: a hand moving along a DOTween path with particles, a control-area label
 * and a background. ActivateHandTutorial resets them to invisible and fades them in after 1.5
 * seconds, starting the path and particles when the hand's fade begins. DisableHandTutorial fades
 * them out over 0.5 seconds and hides them once the hand's fade completes. Awake leaves everything
 * inactive at zero alpha so the first activation fades in from nothing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HandTutorial : MonoBehaviour {

	private DOTweenPath handPath;
	private GameObject hand;
	private ParticleSystem handParticle;
	private Text controlAreaText;
	private Image background;

	public bool isActive;

	// Use this for initialization
	void Awake () {
		background = transform.FindChild ("Tutorial_Background").GetComponent<Image> ();
		controlAreaText = transform.FindChild ("Tutorial_ControlArea").GetComponent<Text> ();
		hand = transform.FindChild ("Hand").gameObject;
		handParticle = hand.transform.FindChild ("ParticleSystem").GetComponent<ParticleSystem> ();
		handPath = hand.GetComponent<DOTweenPath> ();
		isActive = false;
		background.color = new Color (background.color.r, background.color.g, background.color.b, 0f);
		background.gameObject.SetActive (false);
		controlAreaText.color = new Color (controlAreaText.color.r, controlAreaText.color.g, controlAreaText.color.b, 0f);
		controlAreaText.gameObject.SetActive (false);
		hand.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
		hand.SetActive (false);
	}
	
	public void DisableHandTutorial() {
		isActive = false;
		handParticle.Stop ();
		controlAreaText.DOFade (0f, 0.5f);
		background.DOFade (0f, 0.5f);
		// Path pausing and hiding wait for the hand's fade to finish; the other two fades have the
		// same 0.5 s length.
		hand.GetComponent<Image>().DOFade (0f, 0.5f).OnComplete(() => {
			handPath.DOPause();
			hand.SetActive (false);
			controlAreaText.gameObject.SetActive (false);
			background.gameObject.SetActive (false);
		});
	}

	public void ActivateHandTutorial() {
		isActive = true;
		// A fade-out still running is killed, so its completion does not hide the tutorial again.
		hand.GetComponent<Image> ().DOKill ();
		hand.SetActive (true);
		hand.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
		controlAreaText.gameObject.SetActive (true);
		controlAreaText.color = new Color (controlAreaText.color.r, controlAreaText.color.g, controlAreaText.color.b, 0f);
		background.gameObject.SetActive (true);
		background.color = new Color (background.color.r, background.color.g, background.color.b, 0f);
		// The background only fades to half alpha, while the label and hand go to full.
		background.DOFade (0.5f, 1f).SetDelay (1.5f);
		controlAreaText.DOFade (1f, 1f).SetDelay (1.5f);
		hand.GetComponent<Image> ().DOFade (1f, 1.5f).SetDelay (1.5f).OnStart( () => {
			handPath.DOPlay();
			handParticle.Play();
		});
	}
}

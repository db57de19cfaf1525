/*
 * Shows a "+score" label in the given color and triggers the FloatScore animation; FlushFloater
 * hands the object back through Recycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloaterScript : MonoBehaviour {

	private Text floaterText;
	private Animator floaterAnimator;

	void Awake() {
		floaterText = GetComponentInChildren<Text>();
		floaterAnimator = GetComponent<Animator> ();
	}

	public void SetFloaterScore(int floaterScore, Color32 floaterColor) {
		floaterText.text = "+" + floaterScore.ToString();
		floaterText.color = floaterColor;
		floaterAnimator.SetTrigger ("FloatScore");
	}

	public void FlushFloater() {
		gameObject.Recycle ();
	}
}

/*
 * Drives a laser obstacle that tints its sprites and either spins or sits at a set angle. When
 * isOnOff is set, it also cycles through separate turn-on, steady and turn-off sprite animations.
 * EmptyInit schedules TurnOnLazer after a random delay, and ActivateLazer swaps the turn-on
 * objects for the steady beam before handing over to DeactivateLazer. ShutLazer then rewinds and
 * hides the turn-off objects. The reloaded flag, set by EmptyReload and cleared by EmptyInit, lets
 * queued steps skip work after a reset.
 */
using UnityEngine;

public class Lazer : Obstacle {

	public Sprite lastLightSprite, lastLinesSprite;

	public Sprite firstLightSprite, firstLinesSprite;

	/// <summary>
	/// Latches once the sound has played for this appearance; EmptyReload clears it so the next
	/// appearance plays it again.
	/// </summary>
	private bool lazerIsInScreen;
	public bool isOnOff;
	public bool rotateableLazer;
	private bool rotatable;
	private Collider2D coll;
	private float direction;
	public enum LazerOrientation { Vertical, Horizontal, DiagonalLeft, DiagonalRight }
	public LazerOrientation lazerOrientation;

	/// <summary>
	/// Child renderers found by name in Awake; the ON pair draws the steady beam.
	/// </summary>
	private SpriteRenderer leftBall, rightBall, linesAnimationON, lightAnimationON;
	/// <summary>
	/// Looked up only when isOnOff is set, so they stay null otherwise.
	/// </summary>
	private Animator linesAnimatorTURN, linesAnimatorTURNOFF, lightAnimatorTURN, lightAnimatorTURNOFF;

	public bool quickLazer;
	public bool reloaded;

	protected override void Awake () {
		base.Awake ();
		coll = GetComponent<Collider2D> ();
		leftBall = transform.FindChild ("Lazer_Ball_Left").GetComponent<SpriteRenderer>();
		rightBall = transform.FindChild ("Lazer_Ball_Right").GetComponent<SpriteRenderer>();
		linesAnimationON = transform.FindChild ("Lazer_Lines_Animation_ON").GetComponent<SpriteRenderer>();
		lightAnimationON = transform.FindChild ("Lazer_Light_Animation_ON").GetComponent<SpriteRenderer>();
		// isOnOff must already be set when Awake runs, because it decides whether the animator
		// children are looked up; DisableLazers then leaves them rewound and hidden.
		if (isOnOff) {
			linesAnimatorTURN = transform.FindChild ("Lazer_Lines_Animation_TURN").GetComponent<Animator>();
			lightAnimatorTURN = transform.FindChild ("Lazer_Light_Animation_TURN").GetComponent<Animator>();
			linesAnimatorTURNOFF = transform.FindChild ("Lazer_Lines_Animation_TURNOFF").GetComponent<Animator>();
			lightAnimatorTURNOFF = transform.FindChild ("Lazer_Light_Animation_TURNOFF").GetComponent<Animator>();
			DisableLazers();
		}
	}
	
	public override void EmptyInit () {
		base.EmptyInit ();
		reloaded = false;

		Utilities.ChooseSpriteColor (leftBall);
		Utilities.ChooseSpriteColor (rightBall);
		Utilities.ChooseSpriteLightColor(lightAnimationON); 
		Utilities.ChooseSpriteColor (linesAnimationON);
		
		// The collider starts off until TurnOnCollider, and the steady beam stays hidden until
		// ActivateLazer shows it.
		if (isOnOff) {
			coll.enabled = false;
			Utilities.ChooseSpriteLightColor(lightAnimatorTURN.GetComponent<SpriteRenderer>());
			Utilities.ChooseSpriteColor (linesAnimatorTURN.GetComponent<SpriteRenderer>());

			Utilities.ChooseSpriteLightColor(lightAnimatorTURNOFF.GetComponent<SpriteRenderer>());
			Utilities.ChooseSpriteColor (linesAnimatorTURNOFF.GetComponent<SpriteRenderer>());
			
			lightAnimationON.gameObject.SetActive(false);
			linesAnimationON.gameObject.SetActive(false);
			// Float Random.Range includes both ends, so a quick laser waits 0 to 3 seconds and
			// others 0 to 2; the predicate turns false once reloaded is set.
			if(quickLazer){
				GameManager.instance.Sleep(Random.Range(0, 3f), delegate {
					TurnOnLazer(); }, () => !reloaded);
			}
			else{
				GameManager.instance.Sleep(Random.Range(0, 2f), delegate {
				TurnOnLazer(); }, () => !reloaded);
			}
		}
		SetRotateability();
		SetOrientation (lazerOrientation);
	}

	public override void EmptyReload () {
		base.EmptyReload ();
		reloaded = true;
		if (isOnOff) {
			DisableLazers();
		}
		lazerIsInScreen = false;
	}

	private void Update () {
		if (rotatable) {
			if(GameManager.instance.tomController.isSlowmo){
				// Turns about z at 50 degrees a second, half in slow motion, with direction
				// setting the sense; about 0.83 degrees a frame at 60 fps.
				transform.Rotate(new Vector3(0, 0, 5 * direction), Time.deltaTime*50f/2f);
			}
			else{
				transform.Rotate(new Vector3(0, 0, 5 * direction), Time.deltaTime*50f);
			}
		}

		if (parentCubeHolder.isCubeInScreen && !lazerIsInScreen) {
			lazerIsInScreen = true;
			SoundManager.Instance.PlaySound(SoundManager.Instance.lazerSE, 0.25f);
		}
	}

	private void SetRotateability () {
		if (rotateableLazer) {
			rotatable = true;
			// Integer Random.Range excludes the top, so the result is 0 or 1 and direction is
			// always set.
			int selectRandomDirection = Random.Range (0, 2);
			if (selectRandomDirection == 0) {
				direction = 1;
			} 
			else if (selectRandomDirection == 1) {
				direction = -1;
			}
		}
	}

	/// <summary>
	/// Horizontal is 0 degrees, Vertical 90, DiagonalLeft -45 and DiagonalRight 45 about z; the
	/// rotation is set outright, replacing any earlier spin.
	/// </summary>
	private void SetOrientation (LazerOrientation orientation) {
		switch (orientation) {
		case LazerOrientation.Horizontal:
			transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
			break;
		case LazerOrientation.Vertical:
			transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 90));
			break;
		case LazerOrientation.DiagonalLeft:
			transform.rotation = Quaternion.Euler (new Vector3 (0, 0, -45));
			break;
		case LazerOrientation.DiagonalRight:
			transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 45));
			break;
		default:
			break;
		}
	}

	public void TurnOnCollider () {
		coll.enabled = true;
	}

	public void TurnOffCollider () {
		coll.enabled = false;
	}

	public void TurnOnLazer () {
		lightAnimatorTURN.gameObject.SetActive (true);
		linesAnimatorTURN.gameObject.SetActive (true);
	}

	public void ActivateLazer () {
		// Restores the first frame and rewinds both animations to time 0 before hiding them, so
		// the next turn-on starts from its beginning.
		lightAnimatorTURN.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.firstLightLazer;
		linesAnimatorTURN.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.firstLineLazer;
		lightAnimatorTURN.Play ("LazerLightAnimationTURN", -1, 0f);
		linesAnimatorTURN.Play ("LazerLinesAnimationTURN", -1, 0f);
		lightAnimatorTURN.gameObject.SetActive (false);
		linesAnimatorTURN.gameObject.SetActive (false);

		lightAnimationON.gameObject.SetActive (true);
		linesAnimationON.gameObject.SetActive (true);

		// A quick laser goes straight into its turn-off, while others keep the beam for 0.15
		// seconds; both skip it once reloaded is set.
		if (quickLazer) {
			if (reloaded) {
				return;
			} else {
				DeactivateLazer();
			}
		}
		else{
			GameManager.instance.Sleep(0.15f, delegate { 
				if(reloaded){
					return;
				}
				else{
					DeactivateLazer();
				}}, null);
		}
	}

	void DeactivateLazer(){
		lightAnimationON.gameObject.SetActive (false);
		linesAnimationON.gameObject.SetActive (false);
		
		lightAnimatorTURNOFF.gameObject.SetActive (true);
		linesAnimatorTURNOFF.gameObject.SetActive (true);
	}

	public void ShutLazer () {
		// Sets the last sprite, rewinds to time 0 and hides the turn-off objects, leaving the
		// laser dark until the next TurnOnLazer.
		lightAnimatorTURNOFF.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.lastLightLazer;
		linesAnimatorTURNOFF.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.lastLineLazer;
		lightAnimatorTURNOFF.Play ("LazerLightAnimationTURNOFF", -1, 0f);
		linesAnimatorTURNOFF.Play ("LazerLinesAnimationTURNOFF", -1, 0f);
		lightAnimatorTURNOFF.gameObject.SetActive (false);
		linesAnimatorTURNOFF.gameObject.SetActive (false);
	}

	private void DisableLazers () {
		// Returns both animator pairs to their starting sprites and time 0 and hides them, so no
		// half-played animation shows on reuse.
		lightAnimatorTURN.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.firstLightLazer;
		linesAnimatorTURN.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.firstLineLazer;
		lightAnimatorTURNOFF.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.lastLightLazer;
		linesAnimatorTURNOFF.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.lastLineLazer;
		lightAnimatorTURNOFF.Play ("LazerLightAnimationTURNOFF", -1, 0f);
		linesAnimatorTURNOFF.Play ("LazerLinesAnimationTURNOFF", -1, 0f);
		lightAnimatorTURN.Play ("LazerLightAnimationTURN", -1, 0f);
		linesAnimatorTURN.Play ("LazerLinesAnimationTURN", -1, 0f);
		
		lightAnimatorTURNOFF.gameObject.SetActive (false);
		linesAnimatorTURNOFF.gameObject.SetActive (false);

		lightAnimatorTURN.gameObject.SetActive (false);
		linesAnimatorTURN.gameObject.SetActive (false);
	}
}

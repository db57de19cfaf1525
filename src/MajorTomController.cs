/*
 * Drives the player character: it finds its child parts and creates a looping thruster audio
 * source in Awake, resets looks and physics in InitTom, and, while the game state is Game, drains
 * fuel every frame. Dropping below BOTTOM_BORDER or touching an obstacle stops thrusters and
 * powerups and hands control to GameManager through state changes, PopContinue and delayed
 * GameManager.Sleep callbacks. Powerups share currPowerup; at most one is active, with a named
 * coroutine timer that CurrPowerupCheck and DisablePowerups cancel by name. The flame holders stay
 * null until LoadSkin picks the normal or nyan pair, so InitTom must run before any thruster
 * method.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MajorTomController : MonoBehaviour {
	/// <summary>
	/// None marks that no powerup is running; currPowerup holds one value, so starting a powerup
	/// first ends any other.
	/// </summary>
	public enum PowerupType {Magnet, Bottle, Slowmo, None}
	/// <summary>
	/// Works out to -1350; Update compares the world y position against it.
	/// </summary>
	public const float BOTTOM_BORDER = -1050f - 300f;
	public const string ROTATION_TWEEN = "RotationTween";

	public int currPresetNum;
	public Rigidbody2D tomBody;
	public bool canThrustUp;
	public bool noFuel;

	private bool leftFlameEnabled;
	private bool rightFlameEnabled;
	private bool isThrusting;
	/// <summary>
	/// Half the sprite width in world units, passed to Utilities.LockBounds; for example, extents.x
	/// 50 at scale 2 gives 100.
	/// </summary>
	private float xBound;

	private Flame normal_leftFlameHolder;
	private Flame normal_rightFlameHolder;
	private Flame nyan_leftFlameHolder;
	private Flame nyan_rightFlameHolder;
	/// <summary>
	/// Points to either the normal or the nyan holder of the same side, chosen in LoadSkin, so
	/// every flame call reaches whichever pair is showing.
	/// </summary>
	private Flame leftFlameHolder;
	private Flame rightFlameHolder;
	private Animator tomAnimator;
	private Animator handsAnimator;
	private Animator electrifyAnimator;
	private TomPartsController partsController;
	public Collider2D tomCollider;
	private AudioSource lowThrusterAudioSource;

	public AudioClip lowThursterClip;
	public Sprite tomInitSprite;
	public Sprite tomHandsInitSprite;

	private ReSkinAnimation tomReskin;
	private ReSkinAnimation handsReskin;
	private SpriteRenderer tomRenderer;
	private SpriteRenderer handsRenderer;
	/// <summary>
	/// Passed to ExplosionBreakParts when Tom explodes; LoadSkin sets it to white for skin 0 and
	/// otherwise to the reskin's colour.
	/// </summary>
	private Color32 currSkinColor;

	public PowerupType currPowerup;
	public GameObject pussyMagnet;
	public bool isSlowmo;
	public TomPowerUpParticleSystem tomPowerupParticleSystem;

	//TWEEN
    public Vector3 originalTomScale;	//original scale of tom
	private Tweener untiltTween;		//tween to make tom go back to mean
	private Tweener shakeTween;			//tween to shake tom
	private Sequence shakeSeq;
	private Sequence fadeToBlackSeq;	//fade to black tween
	/// <summary>
	/// True from SetTomBodyVelocity until StopDrifting; DriftTom reads it so a drift velocity is
	/// set only once per release.
	/// </summary>
	private bool isDrifting;

	void Awake() {
		normal_leftFlameHolder 	= transform.FindChild("Left_FlameHolder").GetComponent<Flame>();
		normal_rightFlameHolder = transform.FindChild("Right_FlameHolder").GetComponent<Flame>();
		nyan_leftFlameHolder 	= transform.FindChild("Left_FlameHolder_NYAN").GetComponent<Flame>();
		nyan_rightFlameHolder 	= transform.FindChild("Right_FlameHolder_NYAN").GetComponent<Flame>();
		partsController 		= GameObject.Find("TomBodyParts").GetComponent<TomPartsController>();
		tomPowerupParticleSystem = transform.FindChild("Tom_PowerUpSystem").GetComponent<TomPowerUpParticleSystem>();
		tomAnimator 		= GetComponent<Animator>();
		handsAnimator 		= transform.FindChild("Hands_Animation").GetComponent<Animator>();
		tomRenderer 		= GetComponent<SpriteRenderer>();
		handsRenderer 	    = transform.FindChild("Hands_Animation").GetComponent<SpriteRenderer>();
		tomReskin = GetComponent<ReSkinAnimation>();
		handsReskin 		= transform.FindChild("Hands_Animation").GetComponent<ReSkinAnimation>();
		electrifyAnimator 	= transform.FindChild("Tom_Electrify_Animation").GetComponent<Animator>();
		// GameObject.Find only returns active objects, so the magnet must be active in the scene
		// at load; it is switched off at once so the powerup starts inactive.
		pussyMagnet 		= GameObject.Find("PussyMagnet");
		pussyMagnet.SetActive(false);

		tomBody 			= GetComponent<Rigidbody2D>();
		tomCollider 		= GetComponent<Collider2D>();

		xBound			    = GetComponent<SpriteRenderer>().sprite.bounds.extents.x * transform.localScale.x;

		// The audio source has to exist before InitThrust calls PlayThrustersAudio.
		InitThurstersAudio();
	}

	void Start() {
		InitTom();
		SetControlsPreset();
	}

	/// <summary>
	/// Resets Tom for a new run: it kills the fade, shake, untilt and iTween tweens so none go on
	/// moving the transform after the reset.
	/// </summary>
	public void InitTom() {
		fadeToBlackSeq.Kill(false);
		shakeTween.Kill(false);
		untiltTween.Kill(false);
		iTween.Stop(this.gameObject);
		isThrusting = false;
		canThrustUp = false;
		noFuel = false; 
		tomBody.constraints = RigidbodyConstraints2D.FreezeRotation;
		tomCollider.enabled = true;
		SetTomAnimator(false);
		SetElectrifyAnimator(false);
		tomRenderer.sprite = tomInitSprite;
		tomRenderer.enabled = true;
		handsRenderer.sprite = tomHandsInitSprite;
		handsRenderer.enabled = true;
		// LoadSkin has to come before DisableThursters, because it assigns the flame holders that
		// DisableThursters uses.
		LoadSkin(SavedParameters.GetParameter("CurrentSuit"));
		// The parts are only active after an earlier death, so each reset runs just for the kind
		// of break that happened.
		if(partsController.explosionParts.activeSelf) {partsController.ExplosionResetParts(); }
		if(partsController.burnParts.activeSelf) {partsController.BurnResetParts(); }
		DisableThursters();
		DisablePowerups();
	}

	/// <summary>
	/// Gravity is global, but Tom's gravityScale of 0 keeps him still until InitThrust raises it.
	/// </summary>
	public void SetControlsPreset() {
		Physics2D.gravity = new Vector2(0.0f, -1100.0f);
		tomBody.mass = 50;
		tomBody.gravityScale = 0;
		tomBody.angularDrag = 0;
	}

	void Update() {
		Utilities.LockBounds(transform, xBound);
		if(GameManager.instance.currGameState == GameManager.GameStates.Game) {
			// Drains a fixed amount every frame, with no deltaTime factor: 4 under slow motion, 8
			// otherwise, so slow motion halves the drain.
			if(currPowerup == MajorTomController.PowerupType.Slowmo) {
				FuelManager.instance.DrainFuel(4);
			}
			else {
				FuelManager.instance.DrainFuel(8);
			}
		}

		//check border
		if (transform.position.y < BOTTOM_BORDER) {
			// Falling past the border ends the run like a crash, but without the explosion effects
			// or any state change here.
			if (GameManager.instance.currGameState == GameManager.GameStates.Game || GameManager.instance.currGameState == GameManager.GameStates.Tutorial) {
				FuelManager.instance.CheckLowFuel();
				StopThrustersAudio();
				DisableThursters();
				DisablePowerups();
				tomPowerupParticleSystem.DisablePowerupParticle();
				GameManager.instance.PopContinue();
			}
		}

	}

	/// <summary>
	/// Clears both the thrusting and the thrusters flags on the flames, and the enabled flags, so
	/// the next ThrustUpForInit turns the flames back on.
	/// </summary>
	public void DisableThursters() {
		leftFlameHolder.SetThursting(false);
		rightFlameHolder.SetThursting(false);
		leftFlameHolder.SetThrusters(false);
		rightFlameHolder.SetThrusters(false);
		leftFlameEnabled = false;
		rightFlameEnabled = false;
	}

	/// <summary>
	/// Stops only the thrusting effect; the thrusters and the enabled flags stay set.
	/// </summary>
	public void ThrustDone() {
		leftFlameHolder.SetThursting(false);
		rightFlameHolder.SetThursting(false);
	}

	/// <summary>
	/// Starts the launch: CheckStart leaves the state at Land, and gravityScale 0.7 gives an
	/// effective gravity of 0.7 × -1100 = -770 while ThrustUpForInit pushes Tom up.
	/// </summary>
	public void InitThrust() {
		canThrustUp = true;
		PlayThrustersAudio();
		CheckStart();
		tomBody.gravityScale = 0.7f;
		tomBody.angularDrag = 0.05f;
		tomBody.interpolation = RigidbodyInterpolation2D.Interpolate;
		// After 1.75 s the body is stopped and made weightless again, and the state moves to
		// WaitingForStart, which ends the launch window.
		GameManager.instance.Sleep(1.75f, ()=>{
			tomBody.gravityScale = 0;
			tomBody.angularDrag = 0;
			tomBody.interpolation = RigidbodyInterpolation2D.None;
			tomBody.velocity = Vector2.zero;
			GameManager.instance.currGameState = GameManager.GameStates.WaitingForStart;
			canThrustUp = false;
			isThrusting = false;
			ThrustDone();
		});
	}

	public void ThrustUpForInit() {
		// The isThrusting guard turns the flames on only once per launch, but the impulse below is
		// added on every call.
		if(!isThrusting) {
			isThrusting = true;
			if (!leftFlameEnabled) {
				leftFlameEnabled = true;
				leftFlameHolder.SetThrusters(true);
				leftFlameHolder.SetThursting(true);
			}
			
			if (!rightFlameEnabled) {
				rightFlameEnabled = true;
				rightFlameHolder.SetThrusters(true);
				rightFlameHolder.SetThursting(true);
			}
		} 

		//thrust upward
		tomBody.AddForce(new Vector2(0, 1350), ForceMode2D.Impulse);
		
	}

	/// <summary>
	/// The null check covers calls made before LoadSkin has assigned the holders.
	/// </summary>
	public void TriggerTomLowFuel(bool set) {
		if(rightFlameHolder != null && leftFlameHolder != null) {
			rightFlameHolder.canLowFuel = set;
			leftFlameHolder.canLowFuel = set;
		}

		// Only flames that are already on start or stop their low fuel particles now; the stored
		// canLowFuel flag covers the rest.
		if (rightFlameEnabled) {
			if (rightFlameHolder.canLowFuel) {
				rightFlameHolder.lowFuelSystem.Play();
			} else {
				rightFlameHolder.lowFuelSystem.Stop();
			}
		}
		if (leftFlameEnabled) {
			if (leftFlameHolder.canLowFuel) {
				leftFlameHolder.lowFuelSystem.Play();
			} else {
				leftFlameHolder.lowFuelSystem.Stop();
			}
		}

	}

	void OnCollisionEnter2D(Collision2D collision){
		// Explosion path: the state goes to Limbo, then time slows to 0.2 at 0.2 s, GameEnded
		// follows at 0.22 s and PopContinue at 0.5 s. Each step checks the state first, so a reset
		// in between cancels the steps after it.
		if(collision.transform.tag == "Obstacle") {
			FuelManager.instance.CheckLowFuel();
			StopThrustersAudio();
			DisableThursters();
			DisablePowerups();
			tomPowerupParticleSystem.DisablePowerupParticle();
			GameManager.instance.currGameState = GameManager.GameStates.Limbo;
			SoundManager.Instance.PlaySound(SoundManager.Instance.explosionSE, 0.5f);
			SetTomAnimator(false);
			SetElectrifyAnimator(false);
			tomCollider.enabled = false;
			ParticleSystemManager.instance.ActivateDeathSystem(transform.position);
			ParticleSystemManager.instance.ActivateDustSystem(new Vector3(transform.position.x, transform.position.y - 100, transform.position.z));

			partsController.ExplosionBreakParts(transform.position, transform.rotation, transform.localScale, currSkinColor);
			GameManager.instance.Sleep(0.2f, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.Limbo) {
					Time.timeScale = 0.2f;
				}
			});
			GameManager.instance.Sleep(0.22f, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.Limbo) {
					GameManager.instance.currGameState = GameManager.GameStates.GameEnded;
				}
			});
			GameManager.instance.Sleep(0.5f, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.GameEnded) {
					GameManager.instance.PopContinue();
				}
			});
		}

		// Burn path: the state goes straight to GameEnded and time slows at once, so only the
		// PopContinue callback is scheduled.
		if(collision.transform.tag == "FireObstacle") {
			FuelManager.instance.CheckLowFuel();
			StopThrustersAudio();
			DisableThursters();
			DisablePowerups();
			tomPowerupParticleSystem.DisablePowerupParticle();
			GameManager.instance.currGameState = GameManager.GameStates.GameEnded;
			SoundManager.Instance.PlaySound(SoundManager.Instance.burnSE, 0.7f);
			SetTomAnimator(false);
			SetElectrifyAnimator(false);
			ParticleSystemManager.instance.ActivateDustSystem(new Vector3(transform.position.x, transform.position.y - 100, transform.position.z));

			partsController.BurnBreakParts(transform.position, transform.rotation, transform.localScale);
			tomCollider.enabled = false;

			Time.timeScale = 0.2f;

			GameManager.instance.Sleep(0.5f, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.GameEnded) {
					GameManager.instance.PopContinue();
				}
			});
		}
	}

	/// <summary>
	/// Handles trigger colliders with the same obstacle and fire paths as OnCollisionEnter2D, plus
	/// the Electrify effect.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll){
		if(coll.transform.tag == "Obstacle") {
			FuelManager.instance.CheckLowFuel();
			StopThrustersAudio();
			DisableThursters();
			DisablePowerups();
			tomPowerupParticleSystem.DisablePowerupParticle();
			GameManager.instance.currGameState = GameManager.GameStates.Limbo;
			SoundManager.Instance.PlaySound(SoundManager.Instance.explosionSE, 0.5f);
			SetTomAnimator(false);
			SetElectrifyAnimator(false);
			tomCollider.enabled = false;
			ParticleSystemManager.instance.ActivateDeathSystem(transform.position);
			ParticleSystemManager.instance.ActivateDustSystem(new Vector3(transform.position.x, transform.position.y - 100, transform.position.z));

			partsController.ExplosionBreakParts(transform.position, transform.rotation, transform.localScale, currSkinColor);
			GameManager.instance.Sleep(0.2f, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.Limbo) {
					Time.timeScale = 0.2f;
				}
			});
			GameManager.instance.Sleep(0.22f, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.Limbo) {
					GameManager.instance.currGameState = GameManager.GameStates.GameEnded;
				}
			});
			GameManager.instance.Sleep(0.5f, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.GameEnded) {
					GameManager.instance.PopContinue();
				}
			});
		}

		if(coll.transform.tag == "FireObstacle") {
			FuelManager.instance.CheckLowFuel();
			StopThrustersAudio();
			DisableThursters();
			DisablePowerups();
			tomPowerupParticleSystem.DisablePowerupParticle();
			GameManager.instance.currGameState = GameManager.GameStates.GameEnded;
			SoundManager.Instance.PlaySound(SoundManager.Instance.burnSE, 0.7f);
			SetTomAnimator(false);
			SetElectrifyAnimator(false);
			ParticleSystemManager.instance.ActivateDustSystem(new Vector3(transform.position.x, transform.position.y - 100, transform.position.z));

			partsController.BurnBreakParts(transform.position, transform.rotation, transform.localScale);
			tomCollider.enabled = false;

			Time.timeScale = 0.2f;

			GameManager.instance.Sleep(0.5f, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.GameEnded) {
					GameManager.instance.PopContinue();
				}
			});
		}

		// Shows the electrify animation in place of Tom for 1 s, then brings Tom back unless the
		// run has ended or is in Limbo by then.
		if(coll.transform.tag == "Electrify") {
			SetTomAnimator(false);
			SetElectrifyAnimator(true);
			GameManager.instance.Sleep(1, ()=>{
				if(GameManager.instance.currGameState == GameManager.GameStates.GameEnded || GameManager.instance.currGameState == GameManager.GameStates.Limbo) {
					return;
				}
				SetTomAnimator(true);
				SetElectrifyAnimator(false);
			});
		}


	}

	/// <summary>
	/// When hidden, the clip is rewound to normalized time 0, so the next time it shows it plays
	/// from the start.
	/// </summary>
	public void SetElectrifyAnimator(bool set) {
		electrifyAnimator.gameObject.SetActive(set);
		electrifyAnimator.GetComponent<SpriteRenderer>().enabled = set;
		electrifyAnimator.enabled = set;
		if(!set) {
			electrifyAnimator.Play("Tom_Electrify_Animation", -1, 0);
		}
	}

	/// <summary>
	/// Hiding also rewinds both animations and puts back the starting sprites, so Tom restarts from
	/// a known frame.
	/// </summary>
	public void SetTomAnimator(bool set) {
		tomRenderer.enabled = set;
		handsRenderer.enabled = set;
		tomAnimator.enabled = set;
		handsAnimator.enabled = set;
		if(!set) {
			tomAnimator.Play("TheRealTomAnimation_Full", -1, 0);
			handsAnimator.Play("TheRealTomAnimationHands_Full", -1, 0);
			tomRenderer.sprite = tomInitSprite;
			handsRenderer.sprite = tomHandsInitSprite;
		}
	}

	private void InitThurstersAudio() {
		lowThrusterAudioSource = gameObject.AddComponent<AudioSource>();
		lowThrusterAudioSource.clip = lowThursterClip;
		lowThrusterAudioSource.playOnAwake = false;
		lowThrusterAudioSource.loop = true;
		lowThrusterAudioSource.volume = 1f;
	}

	public void PlayThrustersAudio() {
		lowThrusterAudioSource.Play();
		// The volume is set to half each time playback starts, replacing the 1 set in
		// InitThurstersAudio.
		lowThrusterAudioSource.volume = 0.5f;
	}

	public void StopThrustersAudio() {
		lowThrusterAudioSource.Stop();
	}

	/// <summary>
	/// Both sizes are factors of the current localScale: at scale 1 with midTomSize 0.5 and
	/// newTomSize 0.6, Tom eases to 0.5 over 0.2 s, then to 0.6 over 0.05 s. If the bottle is
	/// already active, only the timer restarts.
	/// </summary>
	public void ScaleTom(float time, float newTomSize, float midTomSize) {
		if(!CurrPowerupCheck(MajorTomController.PowerupType.Bottle)) {
			currPowerup = MajorTomController.PowerupType.Bottle;
			Vector3 midTomScale = new Vector3(transform.localScale.x * midTomSize, transform.localScale.y * midTomSize, transform.localScale.z * midTomSize);
			Vector3 newTomScale = new Vector3(transform.localScale.x * newTomSize, transform.localScale.y * newTomSize, transform.localScale.z * newTomSize);

			iTween.ScaleTo(this.gameObject, iTween.Hash(
	            					"scale", midTomScale,
	            					"easeType", iTween.EaseType.linear,
	            					"time", 0.2f));

			iTween.ScaleTo(this.gameObject, iTween.Hash(
									"scale", newTomScale,
									"delay", 0.2f,
									"easeType", iTween.EaseType.linear,
									"time", 0.05f));
			tomPowerupParticleSystem.SetPowerup(TomPowerUpParticleSystem.powerupParticleType.Bottle);
		}
        // Started by name so that StopCoroutine("StopBottle") in CurrPowerupCheck and
        // DisablePowerups can cancel it.
        StartCoroutine("StopBottle", time);
    }


    /// <summary>
    /// If the magnet is already active, CurrPowerupCheck cancels its old timer and only a new
    /// StopMagnet timer starts.
    /// </summary>
    public void ActivateMagnet(float time) {
		if(!CurrPowerupCheck(MajorTomController.PowerupType.Magnet)) {
			currPowerup = MajorTomController.PowerupType.Magnet;
			pussyMagnet.SetActive(true);
			tomPowerupParticleSystem.SetPowerup(TomPowerUpParticleSystem.powerupParticleType.Magnet);
		}
        StartCoroutine("StopMagnet", time);
    }

	public void ActivateSlowmo(float time, int gameSpeed, float slowmoForce) {
		if(!CurrPowerupCheck(MajorTomController.PowerupType.Slowmo)) {
			// Clears any running value tween, including one still easing the speed back from an
			// earlier slow motion, so it doesn't overwrite the new speed. A scale tween, such as the
			// bottle's shrink back just started by CurrPowerupCheck, runs on.
			iTween.Stop(this.gameObject, "value");
			
			currPowerup = MajorTomController.PowerupType.Slowmo;
			isSlowmo = true;

			//change scroll speed
			GameManager.instance.gameSpeed = gameSpeed;
			// lastSpeed is set along with gameSpeed to the slow motion value.
			GameManager.instance.lastSpeed = gameSpeed;

			//change gravity
			GameManager.instance.flyingForceFactor = slowmoForce;
			
			tomPowerupParticleSystem.SetPowerup(TomPowerUpParticleSystem.powerupParticleType.Slowmo);
		}
        StartCoroutine("StopSlowmo", time);
    }

    /// <summary>
    /// Ends any powerup at once: it cancels all three timers, then undoes only the effect of
    /// currPowerup before setting it to None.
    /// </summary>
    public void DisablePowerups() {
		tomPowerupParticleSystem.DisablePowerupParticle();
    	StopCoroutine("StopBottle");
        StopCoroutine("StopMagnet");
        StopCoroutine("StopSlowmo");
        if(currPowerup == MajorTomController.PowerupType.Magnet) {
        	pussyMagnet.SetActive(false);
        }
       
		if(currPowerup == MajorTomController.PowerupType.Slowmo) {
			// These ease back without a time argument, unlike the 2 s used in StopSlowmo and
			// CurrPowerupCheck.
			iTween.ValueTo(gameObject, iTween.Hash("from", GameManager.instance.gameSpeed, "to", CubeManager.instance.currSpeedLevel, "onupdate", "UpdateGameSpeed"));
			iTween.ValueTo(gameObject, iTween.Hash("from", GameManager.instance.flyingForceFactor, "to", 1, "onupdate", "UpdateFlyingScaleFactor"));
			isSlowmo = false;
		}

		if(currPowerup == MajorTomController.PowerupType.Bottle) {
			// Shrinks back to ObjectParameters.originalScale over 0.5 s; originalTomScale is not
			// used here.
			iTween.ScaleTo(this.gameObject, iTween.Hash(
	            					"scale", this.gameObject.GetComponent<ObjectParameters>().originalScale,
									"time", 0.5f));
		}

		currPowerup = MajorTomController.PowerupType.None;
    }

    /// <summary>
    /// Timer started by ScaleTom: after waitTime it clears the powerup and scales Tom back to his
    /// original size.
    /// </summary>
    private IEnumerator StopBottle(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        currPowerup = MajorTomController.PowerupType.None;
		iTween.ScaleTo(this.gameObject, iTween.Hash(
            					"scale", this.gameObject.GetComponent<ObjectParameters>().originalScale));
		tomPowerupParticleSystem.DisablePowerupParticle();
    }

    /// <summary>
    /// After waitTime, eases the game speed back to the cube speed level and the flying force
    /// factor back to 1 over 2 s.
    /// </summary>
    private IEnumerator StopSlowmo(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        currPowerup = MajorTomController.PowerupType.None;
		isSlowmo = false;
		iTween.ValueTo(gameObject, iTween.Hash("from", GameManager.instance.gameSpeed, "to", CubeManager.instance.currSpeedLevel, "onupdate", "UpdateGameSpeed", "time", 2));
		iTween.ValueTo(gameObject, iTween.Hash("from", GameManager.instance.flyingForceFactor, "to", 1, "onupdate", "UpdateFlyingScaleFactor", "time", 2));
		tomPowerupParticleSystem.DisablePowerupParticle();
    }

    /// <summary>
    /// After waitTime, switches the magnet off and clears the powerup.
    /// </summary>
    private IEnumerator StopMagnet(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        currPowerup = MajorTomController.PowerupType.None;
        pussyMagnet.SetActive(false);
		tomPowerupParticleSystem.DisablePowerupParticle();
    }

	/// <summary>
	/// iTween calls this by its name string as the onupdate callback, so renaming it silently stops
	/// the slow motion ease.
	/// </summary>
	private void UpdateGameSpeed(float gameSpeed) {
		GameManager.instance.gameSpeed = gameSpeed;
	}

	private void UpdateFlyingScaleFactor(float flyingScaleFactor) {
		GameManager.instance.flyingForceFactor = flyingScaleFactor;
	}

	/// <summary>
	/// Returns true when the requested powerup is already running, after cancelling its timer so
	/// the caller can restart it. Otherwise it undoes whichever other powerup is running (nothing
	/// for None) and returns false. It does not reset currPowerup; the caller overwrites it.
	/// </summary>
	public bool CurrPowerupCheck(MajorTomController.PowerupType powerup) {
		if(powerup == currPowerup) {
			if(currPowerup == MajorTomController.PowerupType.Bottle) {
				StopCoroutine("StopBottle");
			}
			if(currPowerup == MajorTomController.PowerupType.Magnet) {
				StopCoroutine("StopMagnet");
			}
			if(currPowerup == MajorTomController.PowerupType.Slowmo) {
				StopCoroutine("StopSlowmo");
			}
			return true;
		}
		else {
			switch(currPowerup) {
				case MajorTomController.PowerupType.Bottle:
					StopCoroutine("StopBottle");
					iTween.ScaleTo(this.gameObject, iTween.Hash(
						"scale", this.gameObject.GetComponent<ObjectParameters>().originalScale));
					tomPowerupParticleSystem.DisablePowerupParticle();
					break;
				case MajorTomController.PowerupType.Magnet:
					StopCoroutine("StopMagnet");
					pussyMagnet.SetActive(false);
					tomPowerupParticleSystem.DisablePowerupParticle();
					break;
				case MajorTomController.PowerupType.Slowmo:
					StopCoroutine("StopSlowmo");
					isSlowmo = false;
					iTween.ValueTo(gameObject, iTween.Hash("from", GameManager.instance.gameSpeed, "to", CubeManager.instance.currSpeedLevel, "onupdate", "UpdateGameSpeed", "time", 2));
					iTween.ValueTo(gameObject, iTween.Hash("from", GameManager.instance.flyingForceFactor, "to", 1, "onupdate", "UpdateFlyingScaleFactor", "time", 2));
					tomPowerupParticleSystem.DisablePowerupParticle();
					break;
				default:
					break;
			}
		}
		return false;
	}

	/// <summary>
	/// The state is Game while the land animation, camera tween and Tom animator start, and ends as
	/// Land. The hand tutorial only shows when the score is 0.
	/// </summary>
	public void CheckStart() {
		GameManager.instance.currGameState = GameManager.GameStates.Game;
		GameManager.instance.AnimateLand();
		GameManager.instance.GameTweenCamera();
		SetTomAnimator(true); 
		if (GameManager.instance.score == 0) {
			GameManager.instance.handTutorial.ActivateHandTutorial();
		}
		GameManager.instance.currGameState = GameManager.GameStates.Land;
	}

	public void LoadSkin(int skinIndex) {
		tomReskin.LoadTomSprites(skinIndex);
		handsReskin.LoadTomSprites(skinIndex);

		// The flame pair depends on the saved CurrentSuit, not on skinIndex, so the two can differ
		// if a caller passes another index.
		if (SavedParameters.GetParameter("CurrentSuit") == (int)ReSkinAnimation.TomSkins.NyanSuit) {
			leftFlameHolder = nyan_leftFlameHolder;
			rightFlameHolder = nyan_rightFlameHolder;
			normal_leftFlameHolder.DisableFlame();
			normal_rightFlameHolder.DisableFlame();
			leftFlameHolder.ActivateFlame();
			rightFlameHolder.ActivateFlame();
		} else {
			leftFlameHolder = normal_leftFlameHolder;
			rightFlameHolder = normal_rightFlameHolder;
			nyan_leftFlameHolder.DisableFlame();
			nyan_rightFlameHolder.DisableFlame();
			leftFlameHolder.ActivateFlame();
			rightFlameHolder.ActivateFlame();
		}

	

		if(skinIndex == 0) {
			currSkinColor = new Color32(255, 255, 255, 255);
		}
		else {
			currSkinColor = tomReskin.GetSkinColor(skinIndex);
		}
	}



	//TILT TOM WHEN DRAGGING
	public void TiltTom(float magnitude, float direction, Vector2 normalizedVec) {
		// The tilt amount is magnitude / 80 × x, and Mathf.Lerp clamps it to between 0 and 60
		// degrees. For example, magnitude 40 with x 0.5 gives 0.25, so 15 degrees.
		float factor = normalizedVec.x / 1;
		float tomTilt = magnitude / 80f * factor;
		float ang = Mathf.Lerp(0f, 60f, tomTilt);
		Quaternion rotator = Quaternion.identity;
		// Tilting only happens while the horizontal share is above 0.3; otherwise Tom eases back
		// upright each call.
		if(factor > 0.3f) {
			if(direction < 0f) {
				rotator = Quaternion.Euler(new Vector3(0f, 0f, -ang));
			}
			else {
				rotator = Quaternion.Euler(new Vector3(0f, 0f, ang));
			}
			transform.localRotation = Quaternion.Lerp(transform.localRotation, rotator, Time.deltaTime * 20);
		}
		else {
			transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.identity, Time.deltaTime * 20);
		}
	}


	//UNTILT TOM AFTER DRAGGING
	public void UnTiltTom() {
		// A new 0.25 s rotate back to zero starts only if no untilt tween is playing, so repeated
		// calls don't stack tweens.
		if(untiltTween != null && !untiltTween.IsPlaying()) {
			untiltTween = transform.DOLocalRotate(Vector3.zero, 0.25f, RotateMode.Fast);
		}
		else if(untiltTween == null) {
			untiltTween = transform.DOLocalRotate(Vector3.zero, 0.25f, RotateMode.Fast);
		}
	}

	public void UseThrusters(Vector2 normalizedVec, float direction, float magnitude) {
		// The flames show thrust once the drag magnitude is over 40; for example, 50 / 40 = 1.25.
		float factor = magnitude / 40f;
		if(factor > 1) {
			leftFlameHolder.SetThursting(true);
			rightFlameHolder.SetThursting(true);
		}
		else {
			leftFlameHolder.SetThursting(false);
			rightFlameHolder.SetThursting(false);
		}
	}

	public void MoveTomLerp(Vector3 to) {
		// The lerp factor is deltaTime × 117, and Vector3.Lerp clamps it to 1: at 60 fps, 0.0167 ×
		// 117 ≈ 1.95 snaps straight to the target, while at 200 fps 0.585 moves about half way.
		transform.localPosition = Vector3.Lerp(transform.localPosition, to, Time.deltaTime * 78f * 1.5f);
	}

	public void DriftTom(float magnitude, float prevMagnitude, Vector2 lastNormalizedVec) {
		// A magnitude above 5 that is still growing cancels a drift; one under 20 that is
		// shrinking starts a single drift. A call can only do one of these, since prevMagnitude
		// can't be both lower and higher.
		if(magnitude > 5f) {
			if(prevMagnitude < magnitude) {
				StopDrifting();
			}
		}
		if(magnitude < 20f) {
			if(prevMagnitude > magnitude) {
				if(!isDrifting) {
					SetTomBodyVelocity(lastNormalizedVec);
				} 
			}
		}
	}

	public void StopDrifting() {
		isDrifting = false;
		tomBody.velocity = Vector2.zero;
		tomBody.constraints = RigidbodyConstraints2D.FreezeRotation;
	}

	public void SetTomBodyVelocity(Vector2 normalizedVec) {
		isDrifting = true;
		// The velocity is opposite to the drag direction, scaled by 110: (0.6, 0.8) gives (-66,
		// -88). Rotation is unfrozen so torque can spin Tom while he drifts.
		tomBody.velocity = new Vector2(normalizedVec.x * (-1), normalizedVec.y * (-1)) * 110f;
		tomBody.constraints = RigidbodyConstraints2D.None;
	}

	public void AddTorque(float direction) {
		if (direction < 0f) {
			direction = -1.0f;
		} else {
			direction = 1.0f;
		}
		// Random.Range with ints excludes the upper bound, so the torque ranges from 300000 to
		// 399999, in the sign of direction.
		int numb = Random.Range(300000, 400000);
		tomBody.AddTorque(numb * direction);
	}

	public void ConsumeFuel(float magnitude) {
		int fuel = 0;
		// Convert.ToInt32 rounds half to even: magnitude 13 gives 6.5, which becomes 6, and 15
		// gives 7.5, which becomes 8. Under slow motion, integer division then halves it, so 7
		// becomes 3.
		int temp = (System.Convert.ToInt32(magnitude / 2f));
		if(currPowerup == MajorTomController.PowerupType.Slowmo) {
			fuel = temp / 2;
		}
		else {
			fuel = temp;
		}
		FuelManager.instance.DrainFuel(fuel);
	}

	public void FadeToBlack() {
		// Stored so InitTom can kill it. Tom shrinks to 0.8 over 0.2 s while making three full
		// turns over 0.6 s; at 0.5 s he scales to 0 over 0.1 s, and the suck sound plays 0.05 s
		// after that starts.
		fadeToBlackSeq = DOTween.Sequence();
		fadeToBlackSeq.
			Append(transform.DOScale(0.8f, 0.2f).SetEase(Ease.Linear)).
			Join(transform.DOLocalRotate(new Vector3(0, 0, 360 * 3), 0.6f, RotateMode.LocalAxisAdd)).
			Insert(0.5f, transform.DOScale(0f, 0.1f).SetEase(Ease.InExpo).OnStart(()=>{
			GameManager.instance.Sleep(0.05f, ()=>{
				SoundManager.Instance.PlaySound(SoundManager.Instance.suckSE, 1f);
			});
		}));
	}

	public void ShakeTom(int amount) {
		// The velocity is zeroed first so physics doesn't fight the tween; a new drop by amount
		// over 0.2 s only starts when no shake is playing.
		tomBody.velocity = Vector2.zero;
		if(shakeTween != null && !shakeTween.IsPlaying()) {
			shakeTween = transform.DOLocalMoveY(transform.localPosition.y - amount, 0.2f);
		}
		else if(shakeTween == null) {
			shakeTween = transform.DOLocalMoveY(transform.localPosition.y - amount, 0.2f);
		}
	}
}

/*
 * A collectible pickup that shows as one of five kinds, spins or pulses while it waits, and hands
 * its effect to the player controller, fuel manager or game manager when the player touches it.
 * Each time the object is enabled, EmptyInit clears the flags and picks a random spin direction,
 * and objects flagged isFuel are forced to the fuel look; SetPowerup then dresses the object for
 * its kind. On first contact with the Player tag, the trigger plays a shrink or fly-away tween.
 * That tween's oncomplete callback, called by name, ends in DisableCollectible, which deactivates
 * the object so the next enable starts the cycle again.
 */
using UnityEngine;

public class Powerup : MonoBehaviour {

	public enum PowerUpTypes {Heart, Fuel, Slowmo, Bottle, Magnet};

	private const string POWERUP_TWEEN = "PowerupTween";

	/// <summary>
	/// Read by the trigger to choose the effect; set by SetPowerup or SetFuelOnly.
	/// </summary>
	public PowerUpTypes currPowerupType;
	/// <summary>
	/// When true the object is locked to the fuel look: EmptyInit applies it and SetPowerup ignores
	/// any other kind.
	/// </summary>
	public bool isFuel;

	private SpriteRenderer powerupRenderer;
	private Animator powerupAnimator;
	private ParticleSystem powerupParticleSystem;

	private bool isActive;
	/// <summary>
	/// Despite the name, false means not yet collected; the trigger sets it true on the first
	/// player contact so later overlaps are ignored.
	/// </summary>
	private bool canCollect;
	private bool canRotate;
	/// <summary>
	/// Either 1 or -1; its sign flips the spin axis in Update, so the pickups turn either way with
	/// even odds.
	/// </summary>
	private int direction;

	void Awake()
	{
		powerupRenderer = GetComponent<SpriteRenderer>();
		powerupAnimator = GetComponent<Animator>();
		// Awake needs a child with this exact name holding a ParticleSystem; without it the lookup
		// throws.
		powerupParticleSystem = transform.FindChild("Powerup_ParticleSystem").GetComponent<ParticleSystem>();
	}

	void OnEnable()
	{
		EmptyInit();
	}

	public void EmptyInit()
	{
		isActive = true;
		canCollect = false;
		canRotate = false;


		// Integer Range excludes the max, so this yields 0 or 1.
		int rand = Random.Range(0, 2);

		if(rand == 0)
		{
			direction = 1;
		}
		else
		{
			direction = -1;
		}

		if(isFuel)
		{
			SetFuelOnly();
		}
	}

	public void EmptyReload()
	{
		// Stops the looping pulse tween and any collect tween so none keeps driving the scale.
		iTween.Stop(this.gameObject);
		isActive = false;
		canCollect = false;
		canRotate = false;

		powerupParticleSystem.Stop();
	}

	/// <summary>
	/// Same setup as the Fuel case of SetPowerup, reachable even when isFuel makes SetPowerup
	/// return early.
	/// </summary>
	public void SetFuelOnly()
	{
		powerupParticleSystem.transform.localPosition = new Vector3(0,0,0);
		powerupParticleSystem.Play();

		canRotate = false;
		powerupAnimator.enabled = true;
		powerupAnimator.runtimeAnimatorController = SpriteManager.instance.fuelAnimator;
		this.transform.rotation = Quaternion.identity;

		currPowerupType = PowerUpTypes.Fuel;
	}

	public void SetPowerup(PowerUpTypes powerupType)
	{
		if(isFuel) //defaults as fuel
			return;

		// Magnet, Bottle and Slowmo show a static sprite with the animator off and pulse endlessly
		// to 1.2 times the current scale and back over 0.6 seconds; Heart and Fuel use an animator
		// controller and reset rotation so they stay upright.
		switch(powerupType)
		{
		case PowerUpTypes.Magnet:
			powerupParticleSystem.transform.localPosition = new Vector3(0,0,0);
			powerupParticleSystem.Play();

			canRotate = false;
			powerupAnimator.enabled = false;
			powerupRenderer.sprite = SpriteManager.instance.magnetSprite;
			iTween.ScaleTo(this.gameObject, iTween.Hash("x", this.transform.localScale.x * 1.2f, "y", this.transform.localScale.y * 1.2f, "z", this.transform.localScale.z * 1.2f, "time", 0.6f, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.linear));
			break;
		case PowerUpTypes.Bottle:
			// Only the bottle offsets its particles from the center.
			powerupParticleSystem.transform.localPosition = new Vector3(20,-10,0);
			powerupParticleSystem.Play();
			canRotate = true;
			powerupAnimator.enabled = false;
			powerupRenderer.sprite = SpriteManager.instance.bottleSprite;
			iTween.ScaleTo(this.gameObject, iTween.Hash("x", this.transform.localScale.x * 1.2f, "y", this.transform.localScale.y * 1.2f, "z", this.transform.localScale.z * 1.2f, "time", 0.6f, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.linear));

			break;
		case PowerUpTypes.Slowmo:
			powerupParticleSystem.transform.localPosition = new Vector3(0,0,0);
			powerupParticleSystem.Play();
			canRotate = true;
			powerupAnimator.enabled = false;
			powerupRenderer.sprite = SpriteManager.instance.slowmoSprite;
			iTween.ScaleTo(this.gameObject, iTween.Hash("x", this.transform.localScale.x * 1.2f, "y", this.transform.localScale.y * 1.2f, "z", this.transform.localScale.z * 1.2f, "time", 0.6f, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.linear));
			break;
		case PowerUpTypes.Heart:
			powerupParticleSystem.transform.localPosition = new Vector3(0,0,0);
			powerupParticleSystem.Play();
			canRotate = false;
			powerupAnimator.enabled = true;
			powerupAnimator.runtimeAnimatorController = SpriteManager.instance.heartAnimator;
			this.transform.rotation = Quaternion.identity;
			break;
		case PowerUpTypes.Fuel:
			powerupParticleSystem.transform.localPosition = new Vector3(0,0,0);
			powerupParticleSystem.Play();
			canRotate = false;
			powerupAnimator.enabled = true;
			powerupAnimator.runtimeAnimatorController = SpriteManager.instance.fuelAnimator;
			this.transform.rotation = Quaternion.identity;
			break;
		}
		currPowerupType = powerupType;
	}

	void Update()
	{
		if(canRotate)
		{
			if(GameManager.instance.tomController.isSlowmo)
			{
				// Rotate takes degrees about the given axis, so the axis length of 5 does not
				// matter and direction sets the sense; 50 / 2 gives 25 degrees per second, halved
				// to 12.5 while the player is in slowmo.
				transform.Rotate(new Vector3(0,0,5 * direction), Time.deltaTime * 50 / 4f);	
			}
			else
			{
				transform.Rotate(new Vector3(0,0,5 * direction), Time.deltaTime * 50 / 2f);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.transform.tag == "Player" && !canCollect)
		{
			powerupParticleSystem.Stop();


			canCollect = true;
			if(currPowerupType == PowerUpTypes.Magnet)
			{
				// Collect tweens shrink to zero over 0.5 seconds; iTween then calls
				// DisableCollectible by name on this object.
				iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0, "y", 0, "oncomplete", "DisableCollectible", "time", 0.5f));
				GameManager.instance.tomController.ActivateMagnet(7f);

				SoundManager.Instance.PlaySound(SoundManager.Instance.magnetSE);
			}

			if(currPowerupType == PowerUpTypes.Slowmo)
			{
				iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0, "y", 0, "oncomplete", "DisableCollectible", "time", 0.5f));
				int slowTimeMultiplier = 0;
				float slowStartTime = 0;
				// Slowmo and Bottle pass these fixed values to the controller along with the same
				// 7 second duration the magnet uses.
				slowTimeMultiplier = -9;
				slowStartTime = 0.5f;
				GameManager.instance.tomController.ActivateSlowmo(7f, slowTimeMultiplier, slowStartTime);


				SoundManager.Instance.PlaySound(SoundManager.Instance.slowmoSE);
			}

			if(currPowerupType == PowerUpTypes.Bottle)
			{
				iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0, "y", 0, "oncomplete", "DisableCollectible", "time", 0.5f));
				float endStartTime = 0;
				float endTimeMultiplier = 0;

				endStartTime = 0.3f;
				endTimeMultiplier = 0.5f;

				GameManager.instance.tomController.ScaleTom(7f, endTimeMultiplier, endStartTime);

				SoundManager.Instance.PlaySound(SoundManager.Instance.shrinkSE);
			}

			if(currPowerupType == PowerUpTypes.Fuel)
			{
				iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0, "y", 0, "oncomplete", "DisableCollectible", "time", 0.5f));

				// Fuel plays the heart sound and adds 0.4 through the fuel manager.
				SoundManager.Instance.PlaySound(SoundManager.Instance.heartSE);
				FuelManager.instance.AddRemoveFuel(0.4f, false);
			}

			switch(currPowerupType)
			{
			case PowerUpTypes.Heart:
				// A heart instead flies to a fixed world position in 0.3 seconds while shrinking
				// to 0.4 scale, and its callback TakeHeart awards the heart before disabling.
				iTween.MoveTo(this.gameObject, iTween.Hash("x", -430, "y", 1150, "time", 0.3f, "easeType", iTween.EaseType.linear) );
				iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0.4f, "y", 0.4f, "oncomplete", "TakeHeart", "time", 0.35f, "easeType", iTween.EaseType.linear));

				SoundManager.Instance.PlaySound(SoundManager.Instance.heartSE);
				break;
			}
		}
	}

	/* animation functions */

	void TakeHeart()
	{
		GameManager.instance.AddHeart(1);
		DisableCollectible();
	}
	void DisableCollectible()
	{
		// Clears any remaining tweens, including the endless pulse, before the object is hidden.
		iTween.Stop(this.gameObject);
		this.gameObject.SetActive(false);
	}
}

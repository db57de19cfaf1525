/*
 * Launches a rocket across the screen once its cube is visible. Until then the sprite and its
 * children are hidden. At launch it leaves the cube, jumps 200 units past the side edge it started
 * on and aims at a random point beyond the opposite edge and below the screen. It then turns its
 * nose that way, shows itself and is pushed off. FixedUpdate holds a fixed speed, and Update
 * recycles the ship once it has entered and then left the screen. A trigger contact with anything
 * but the player or a floating asteroid destroys a visible ship.
 */
using UnityEngine;

public class Spaceship : Obstacle {
	private const float SPACESHIP_VELOCITY = 1333f;

	public float forceAmount;

	private float xBound, yTarget, xTarget, angle;
	private bool canFly, enteredScreen;
	public enum shipSizeEnum{ Big, Small}
	public shipSizeEnum shipSize;
	Vector2 targetDirection;

	protected override void Awake () {
		base.Awake ();
		// Three times the sprite's scaled half-width; the off-screen margin on both axes.
		xBound = GetComponent<SpriteRenderer>().sprite.bounds.max.x * 3 * ScaleFactor.instance.scaleFactor;
	}
	
	public override void EmptyInit () {
		Utilities.ChooseSpriteColor (obstacleSpriteRenderer);
		
		SetRocketVisibility (false);
	}

	public override void EmptyReload () {
		// Stops any shake tween still running on this object before it is reused.
		iTween.Stop (gameObject);
		obstacleRigidbody.isKinematic = true;
		SetRocketVisibility (false);
		canFly = false;
		enteredScreen = false;
		xTarget = 0;
		yTarget = 0;
		angle = 0;
		targetDirection = Vector2.zero;
	}

	void Update () {
		// canFly latches the launch to once per reload; both sizes run the same sequence.
		if (parentCubeHolder.isCubeInScreen && !canFly) {
			canFly = true;
			if(shipSize == shipSizeEnum.Small){
				DetachRocketFromCube ();
				SetRocketPosAndTargetPosition ();
				SetRocketAngle ();
				ActivateRocket ();
			}
			if(shipSize == shipSizeEnum.Big){
				DetachRocketFromCube ();
				SetRocketPosAndTargetPosition ();
				SetRocketAngle ();
				ActivateRocket ();
			}
		}
		
		if (transform.position.y < GameManager.instance.screenSize.y) {
			if (transform.position.y > -GameManager.instance.screenSize.y && !enteredScreen) {
				enteredScreen = true;
			}
		}
		
		if (enteredScreen) {
			if (transform.position.x - xBound > GameManager.instance.screenSize.x || transform.position.x + xBound < -GameManager.instance.screenSize.x) {
				RecycleSelf ();
			}
			else if (transform.position.y - xBound > GameManager.instance.screenSize.y || transform.position.y + xBound < -GameManager.instance.screenSize.y) {
				RecycleSelf ();
			}
		}
	}

	private void SetRocketVisibility (bool setRocket) {
		obstacleSpriteRenderer.enabled = setRocket;
		// GetComponentInChildren<Transform> returns this object's own transform, so the loop
		// toggles its direct children.
		foreach (Transform child in GetComponentInChildren<Transform>()) {
			child.gameObject.SetActive (setRocket);
		}
	}

	private void DetachRocketFromCube () {
		parentCubeHolder.DetachPrefab (GetComponent<ObjectParameters> ().indexInCubeHolder);
		transform.parent = GameManager.instance.spaceGarbageCollector.transform;
	}

	private void SetRocketPosAndTargetPosition () {
		// At x 0 neither branch runs, so the ship stays put and xTarget keeps its earlier value, 0
		// after EmptyReload.
		if (transform.position.x > 0) {
			transform.position = new Vector3(GameManager.instance.screenSize.x + 200, transform.position.y, transform.position.z);
			// Float Random.Range accepts its bounds in either order. With screenSize (540, 960)
			// and a start at x 100, the ship moves to x 740 and targets x in -810..-540 and y in
			// -1920..-480.
			xTarget = Random.Range (-GameManager.instance.screenSize.x, -(GameManager.instance.screenSize.x * 1.5f));
		}
		else if (transform.position.x < 0) {
			transform.position = new Vector3(-GameManager.instance.screenSize.x - 200, transform.position.y, transform.position.z);
			xTarget = Random.Range (GameManager.instance.screenSize.x, (GameManager.instance.screenSize.x * 1.5f));
		}

		yTarget = Random.Range (-GameManager.instance.screenSize.y + (GameManager.instance.screenSize.y / 2), -(GameManager.instance.screenSize.y * 2));

		Vector3 vec = new Vector3 (xTarget, yTarget, transform.position.z);
		targetDirection = (vec - transform.position).normalized;
	}
	
	private void SetRocketAngle () {
		// Example: going from (740, 1000) to (-600, -1000), dx -1340 and dy -2000 give -33.8
		// degrees, plus 180 makes 146.2. That turns local up to about (-0.56, -0.83), the
		// direction of the target.
		float xDif = xTarget - transform.position.x;
		float yDif = yTarget - transform.position.y;
		
		if (xDif != 0) {
			// Turns the ship so its nose follows the atan(dx/dy) slope. It adds 180 degrees when
			// the ship is above its target, because atan alone cannot tell up from down.
			angle = Mathf.Atan (xDif / yDif) * 180 / Mathf.PI * -1;
			if (transform.position.y > yTarget) {
				angle = angle + 180;
			}
		} else if (xDif == 0) {
			if (transform.position.y < GameManager.instance.tomController.transform.position.y) {
				angle = -180;
			}
		}
		transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
	}

	private void SetRocketAngleTowardsTom () {
		float xDif = GameManager.instance.tomController.transform.position.x - transform.position.x;
		float yDif = GameManager.instance.tomController.transform.position.y - transform.position.y;
		if (xDif != 0) {
			angle = Mathf.Atan (xDif / yDif) * 180 / Mathf.PI * -1;
			if (transform.position.y > GameManager.instance.tomController.transform.position.y)
				angle = angle + 180;
		} else if (xDif == 0) {
			if(transform.position.y < GameManager.instance.tomController.transform.position.y)
				angle = -180;
		}
		transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
	}

	private void ActivateRocketTowardsTom () {
		Vector2 angleNorm = (GameManager.instance.tomController.transform.position - transform.position).normalized;
		obstacleRigidbody.AddForce (angleNorm * (forceAmount/100));
	}

	private void ActivateRocket () {
		SoundManager.Instance.PlaySound (SoundManager.Instance.rocketSE, 0.5f);
		SetRocketVisibility (true);
		obstacleRigidbody.isKinematic = false;
		// Only the force's direction lasts, because FixedUpdate rescales the velocity each step to
		// 1333 times flyingForceFactor.
		obstacleRigidbody.AddForce (targetDirection * forceAmount);
	}

	private void FixedUpdate () {
		if (canFly) {
			obstacleRigidbody.velocity = obstacleRigidbody.velocity.normalized * SPACESHIP_VELOCITY * GameManager.instance.flyingForceFactor;
		}
	}

	public void RecycleSelf () {
		EmptyReload ();
		
		GetComponent<ObjectParameters> ().Reload ();
		gameObject.Recycle ();	
	}

	void OnTriggerEnter2D (Collider2D coll) {
		// isVisible is set only by OnBecameVisible, so earlier contacts are ignored; the particles
		// take the ship's tint.
		if (coll.gameObject.tag == "FloatingAstroid" && isVisible) {
			iTween.ShakeScale (gameObject, iTween.Hash ("x", .2, "y", .2, "time", .3f));
		}
		else if (coll.gameObject.tag != "Player" && isVisible) {
			gameObject.SetActive (false);
			ParticleSystemManager.instance.ActivateSpaceshipSystem (transform.position, obstacleSpriteRenderer.color);
			iTween.ShakeScale (coll.gameObject, iTween.Hash ("x", .2, "y", .2, "time", .5f));
		}
	}
}

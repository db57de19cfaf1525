/*
 * Flies a satellite across the screen once its cube is visible. It leaves the cube, reparents to
 * the space garbage collector and is pushed toward the bottom corner opposite its starting side.
 * FixedUpdate spins it and holds its speed, and Update recycles it after it has entered and then
 * left the screen. A visible satellite hitting anything but the player or a floating asteroid is
 * destroyed with particles.
 */
using UnityEngine;

public class Satellite : Obstacle {
	private const float SAT_VELOCITY = 1999.5f;

	private float xBound;
	private int direction;
	private bool isRight, isLeft, canFly, enteredScreen;

	protected override void Awake () {
		base.Awake ();
		// Three times the sprite's scaled half-width; used as the off-screen margin on both axes.
		xBound = GetComponent<SpriteRenderer>().sprite.bounds.max.x * 3 * ScaleFactor.instance.scaleFactor;
	}

	private void Update () {
		if (parentCubeHolder.isCubeInScreen && !canFly) {
			canFly = true;
			DetachSatelliteFromCube ();
			ActivateSatellite ();
		}

		// screenSize acts as half-extents, and the edge test waits until y has once been inside
		// ±screenSize.y.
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

	private void FixedUpdate () {
		if (canFly) {
			if(GameManager.instance.tomController.isSlowmo){
				obstacleRigidbody.MoveRotation (obstacleRigidbody.rotation + 25f * Time.fixedDeltaTime);
			}
			else{
				obstacleRigidbody.MoveRotation (obstacleRigidbody.rotation + 50f * Time.fixedDeltaTime);
			}
			// Keeps the heading but sets speed to 1999.5 times flyingForceFactor every physics
			// step, so the start force only picks the direction.
			obstacleRigidbody.velocity = obstacleRigidbody.velocity.normalized * SAT_VELOCITY * GameManager.instance.flyingForceFactor;
		}
	}

	private void DetachSatelliteFromCube () {
		parentCubeHolder.DetachPrefab (GetComponent<ObjectParameters> ().indexInCubeHolder);
		transform.parent = GameManager.instance.spaceGarbageCollector.transform;
	}

	private void ActivateSatellite () {
		obstacleRigidbody.isKinematic = false;
		
		Vector3 vec = Vector3.zero;
		// A satellite right of centre aims at the bottom-left corner and one left of centre at the
		// bottom-right; at x 0 neither flag is set, so it aims at the origin.
		if (isRight) {
			vec = new Vector3 (-GameManager.instance.screenSize.x, -GameManager.instance.screenSize.y, transform.position.z);
		} else if (isLeft) {
			vec = new Vector3 (GameManager.instance.screenSize.x, -GameManager.instance.screenSize.y, transform.position.z);
		}
		Vector3 dir = (vec - transform.position).normalized;
		
		obstacleRigidbody.AddForce (dir * 150000);
	}

	public override void EmptyInit () {
		base.EmptyInit ();
		canFly = false;
		enteredScreen = false;
		if (transform.position.x > 0) {
			isRight = true;
		} 
		else if (transform.position.x < 0) {
			isLeft = true;
		}
	}

	public override void EmptyReload () {
		base.EmptyReload ();
		isRight = false;
		isLeft = false;
		canFly = false;
		enteredScreen = false;
		isVisible = false;
		obstacleRigidbody.isKinematic = true;
	}

	public void RecycleSelf () {
		// State is reset and parameters reloaded before gameObject.Recycle is called.
		EmptyReload ();
		
		GetComponent<ObjectParameters> ().Reload ();
		gameObject.Recycle ();	
	}

	public override void OnCollisionEnter2D (Collision2D coll) {
		base.OnCollisionEnter2D (coll);
		// Reacts only after OnBecameVisible has set isVisible, which EmptyReload clears.
		if (coll.gameObject.tag == "FloatingAstroid" && isVisible) {
			iTween.ShakeScale (gameObject, iTween.Hash ("x", .2, "y", .2, "time", .3f));
		}
		else if (coll.gameObject.tag != "Player" && isVisible) {
			gameObject.SetActive (false);
			ParticleSystemManager.instance.ActivateSpaceshipSystem (transform.position, GameParameters.COLOR_GREEN);
			iTween.ShakeScale (coll.gameObject, iTween.Hash ("x", .2, "y", .2, "time", .5f));
		}
	}
}

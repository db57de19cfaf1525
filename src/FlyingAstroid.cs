/*
 * An astroid that waits in its cube holder until the cube is on screen, then detaches and flies
 * across the screen at a fixed speed. It breaks up on its first collision while visible. EmptyInit
 * tilts it by the side it starts on. Update launches it once, and recycles it after it has come
 * into view and then left the screen. FixedUpdate holds its speed constant along whatever
 * direction physics leaves it.
 */
using UnityEngine;

public class FlyingAstroid : Obstacle
{
	bool collided;
	const float FLYING_VELOCITY = 2000f;
	bool canFly;
	float xBound;
	bool enteredScreen;
	int direction;

	public bool isRight;
	public bool isLeft;
	public bool isStaright;
	public float forceAmountToTom;
	public float deductFuelAmount;
	public int shakeAmount;
	public int maxSpeed;
	public int minSpeed;

	public GameObject flameHolder;

	public override void EmptyInit()
	{
		base.EmptyInit();
		collided = false;
		canFly = false;
		enteredScreen = false;
		flameHolder.SetActive(true);
		gameObject.GetComponent<Collider2D>().enabled = true;
		xBound = GetComponent<SpriteRenderer>().sprite.bounds.max.x * MonoSingleton<ScaleFactor>.instance.scaleFactor;
		// x > 0 sets isRight with a -30 degree tilt, and x < 0 sets isLeft with +30. At exactly 0
		// neither is set. isStaright overrides the tilt.
		if(transform.position.x > 0) {
			isRight = true;
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, -30));
		}
		else if(transform.position.x < 0)
		{
			isLeft = true;
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
		}

		if (isStaright)
			transform.rotation = Quaternion.identity;
	}

	public override void EmptyReload()
	{
		base.EmptyReload();
		if(collided)
			iTween.Stop(gameObject);
		collided = false;
		canFly = false;
		isRight = false;
		isLeft = false;
		obstacleRigidbody.isKinematic = true;
	}

	public override void OnCollisionEnter2D(Collision2D coll)
	{
		// Only the first collision while visible breaks it: the flame is hidden, the collider is
		// disabled so no further hits arrive, and it shrinks over half a second before
		// RecycleSelf.
		if(!collided && isVisible){
			collided = true;
			flameHolder.SetActive(false);
			MonoSingleton<ParticleSystemManager>.instance.ActivateBrownAstroidParticleSystem(new Vector3(transform.position.x, transform.position.y - 50, transform.position.z), ParticleSystemManager.CollisionTypes.Flying, true);
			gameObject.GetComponent<Collider2D>().enabled = false;
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "oncomplete", "RecycleSelf"));
		}
		if (coll.gameObject.tag != "Player")
		{
			iTween.ShakeScale(coll.gameObject, iTween.Hash("x", 0.2, "y", 0.2, "time", 0.5f));
		}
		// Each player collision shakes the camera when shakeAmount is non-zero and calls
		// AddRemoveFuel with deductFuelAmount.
		if(coll.gameObject.tag == "Player"){
			if (shakeAmount != 0)
			{
				iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", shakeAmount, "y", shakeAmount, "time", 3, "name", "ShakeCameraTween"));
			}
			MonoSingleton<FuelManager>.instance.AddRemoveFuel (deductFuelAmount, true);
		}
	}

	void DetachAstroidFromCube()
	{
		parentCubeHolder.DetachPrefab(GetComponent<ObjectParameters>().indexInCubeHolder);
		transform.parent = MonoSingleton<GameManager>.instance.spaceGarbageCollector.transform;
	}

	void ActivateAstroid()
	{
		SoundManager.Instance.PlaySound(SoundManager.Instance.flyingastroidSE, 0.15f, 0.25f);
		obstacleRigidbody.isKinematic = false;
		Vector3 endPoint = Vector3.zero;
		// A right-side astroid aims at a random point with x between -screenSize.x and 0 and y
		// between -screenSize.y and 0. A left-side one mirrors x. A straight one aims at
		// -screenSize.y directly below.
		if(isRight){
			endPoint = new Vector3(UnityEngine.Random.Range(0f, -MonoSingleton<GameManager>.instance.screenSize.x), UnityEngine.Random.Range(0f, -MonoSingleton<GameManager>.instance.screenSize.y), transform.position.z);
		} else if(isLeft){
			endPoint = new Vector3(UnityEngine.Random.Range(0f, MonoSingleton<GameManager>.instance.screenSize.x), UnityEngine.Random.Range(0f, -MonoSingleton<GameManager>.instance.screenSize.y), transform.position.z);
		}
		if (isStaright)
		{
			endPoint = new Vector3(transform.position.x,-MonoSingleton<GameManager>.instance.screenSize.y, transform.position.z);
        }
			Vector3 direction = (endPoint - transform.position).normalized;
			// This force only sets the starting direction, because FixedUpdate rescales the
			// velocity every step.
			obstacleRigidbody.AddForce(direction * UnityEngine.Random.Range(minSpeed, maxSpeed));
		}

		void FixedUpdate()
		{
			if(canFly){
				// Speed is 2000 times flyingForceFactor; for example, a factor of 0.5 gives 1000
				// units per second along the current direction.
				obstacleRigidbody.velocity = obstacleRigidbody.velocity.normalized * FLYING_VELOCITY * MonoSingleton<GameManager>.instance.flyingForceFactor;
			}
		}

		void Update()
		{
			// Launches once, on the first frame the cube holder reports it on screen; canFly stays
			// true until EmptyReload.
			if(parentCubeHolder.isCubeInScreen && canFly == false){
				canFly = true;
				DetachAstroidFromCube();
				ActivateAstroid();
			}
			// enteredScreen turns on once y lies strictly between -screenSize.y and screenSize.y,
			// so the edge test below cannot recycle the astroid before it first comes into view.
			if(transform.position.y < MonoSingleton<GameManager>.instance.screenSize.y){
				if(transform.position.y > -MonoSingleton<GameManager>.instance.screenSize.y && !enteredScreen){
					enteredScreen = true;
				}
			}
			if(enteredScreen){
				// Recycles once the position, padded by xBound, is past any screen edge; the
				// vertical test uses xBound as well.
				if((transform.position.x - xBound) > MonoSingleton<GameManager>.instance.screenSize.x || (transform.position.x + xBound) < -MonoSingleton<GameManager>.instance.screenSize.x){
					RecycleSelf();
				} else if((transform.position.y - xBound) > MonoSingleton<GameManager>.instance.screenSize.y || (transform.position.y + xBound) < -MonoSingleton<GameManager>.instance.screenSize.y)
				{
					RecycleSelf();
				}
			}
		}

		public void RecycleSelf()
		{
			EmptyReload();
			GetComponent<ObjectParameters>().Reload();
			gameObject.Recycle();
		}

	}

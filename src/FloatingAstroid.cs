/*
 * A pooled, spinning astroid that breaks up the first time the player or an object on layer 11
 * touches it. On a hit it moves under the space garbage collector and detaches from its cube
 * holder. It then shrinks to zero over half a second with iTween, and the tween's completion calls
 * RecycleSelf, which resets it and returns it to its pool. The collided flag makes each astroid
 * react to one hit only, until EmptyReload clears it.
 */
using UnityEngine;

public class FloatingAstroid : Obstacle
{
	bool collided;
	bool canRotate;
	int direction;
	float xBound;

	public float forceAmountToTom;
	public float deductFuelAmount;
	public int shakeAmount;
	public override void EmptyInit()
	{
		base.EmptyInit();
		collided = false;
		canRotate = true;
		SetSprite(MonoSingleton<SpriteManager>.instance.smallStaticAstroidSpriteArr);
		xBound = GetComponent<SpriteRenderer>().sprite.bounds.max.x * MonoSingleton<ScaleFactor>.instance.scaleFactor;
		// Kept kinematic so physics does not move it; only a layer 11 hit makes the body dynamic.
		obstacleRigidbody.isKinematic = true;
		int randomNum = Random.Range(0, 2);
		if (randomNum == 0)
		{
			direction = 1;
		}
		else if (randomNum == 1)
		{
			direction = -1;
		}
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360)));
	}

	public override void EmptyReload()
	{
		base.EmptyReload();
		// Stops a shrink tween that is still running from an earlier hit before the object is
		// reused.
		if(collided)
			iTween.Stop(gameObject);
		collided = false;
		canRotate = false;
	}

	public override void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Player" && !collided)
		{
			collided = true;
			transform.parent = MonoSingleton<GameManager>.instance.spaceGarbageCollector.transform;
			if(parentCubeHolder != null)
				parentCubeHolder.DetachPrefab(GetComponent<ObjectParameters>().indexInCubeHolder);
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "oncomplete", "RecycleSelf"));
			ParticleSystemManager.CollisionTypes collisionType = ParticleSystemManager.CollisionTypes.Small;
			// A non-zero shakeAmount marks a big astroid: the camera shakes for 3 seconds, the
			// particles use the Big type, and Tom shakes by 200 when shakeAmount is 10, otherwise
			// by 100.
			if (shakeAmount != 0)
			{
				iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", shakeAmount, "y", shakeAmount, "time", 3, "name", "ShakeCameraTween"));
				collisionType = ParticleSystemManager.CollisionTypes.Big;
				if (shakeAmount == 10)
				{
					MonoSingleton<GameManager>.instance.tomController.ShakeTom(200);
				}
				else
				{
					MonoSingleton<GameManager>.instance.tomController.ShakeTom(100);
				}
			}
			// Particles appear 50 units below the astroid's centre.
			MonoSingleton<ParticleSystemManager>.instance.ActivateGreyAstroidParticleSystem(new Vector3(transform.position.x, transform.position.y - 50, transform.position.z), collisionType);
			if (deductFuelAmount != 0)
			{
				MonoSingleton<FuelManager>.instance.AddRemoveFuel(deductFuelAmount, true);
			}

			SoundManager.Instance.PlaySound(SoundManager.Instance.smallExplosionSE,0.4f);
		}
		else if (coll.gameObject.layer == 11 && !collided)
		{
			collided = true;
			transform.parent = MonoSingleton<GameManager>.instance.spaceGarbageCollector.transform;
			if(parentCubeHolder != null)
				parentCubeHolder.DetachPrefab(GetComponent<ObjectParameters>().indexInCubeHolder);
			obstacleRigidbody.isKinematic = false;
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "oncomplete", "RecycleSelf"));
			ParticleSystemManager.CollisionTypes collisionType = ParticleSystemManager.CollisionTypes.Small;
			MonoSingleton<ParticleSystemManager>.instance.ActivateGreyAstroidParticleSystem(new Vector3(transform.position.x, transform.position.y - 50, transform.position.z), collisionType);
		}
	}

	/// <summary>
	/// Gives a trigger contact from layer 11 the same break-up as the collision case above.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.layer == 11 && !collided)
		{
			collided = true;
			transform.parent = MonoSingleton<GameManager>.instance.spaceGarbageCollector.transform;
			if(parentCubeHolder != null)
				parentCubeHolder.DetachPrefab(GetComponent<ObjectParameters>().indexInCubeHolder);
			obstacleRigidbody.isKinematic = false;
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "oncomplete", "RecycleSelf"));
			ParticleSystemManager.CollisionTypes collisionType = ParticleSystemManager.CollisionTypes.Small;
			MonoSingleton<ParticleSystemManager>.instance.ActivateGreyAstroidParticleSystem(new Vector3(transform.position.x, transform.position.y - 50, transform.position.z), collisionType);
		}
	}

	void Update()
	{
		if(canRotate){
			if (MonoSingleton<GameManager>.instance.tomController.isSlowmo)
			{
				transform.Rotate(new Vector3(0, 0, 5 * direction), Time.deltaTime * 50 / 2);
				} else {
					transform.Rotate(new Vector3(0, 0, 5 * direction), Time.deltaTime * 50);
				}
			}
		}

		public void RecycleSelf()
		{
			// An astroid from a cube holder goes back to the recycle pool. Otherwise, when it has
			// a prefab holder, it is parked inactive under that holder. With neither holder,
			// nothing is reset.
			if(parentCubeHolder != null)
			{
				EmptyReload();
				GetComponent<ObjectParameters>().Reload();
				gameObject.Recycle();
			}
			else if(prefabHolder != null)
			{
				EmptyReload();
				GetComponent<ObjectParameters>().Reload();
				transform.parent = prefabHolder;
				gameObject.SetActive(false);
			}
		}
	}

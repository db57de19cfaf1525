/*
 * Spins a pooled obstacle about its z axis in a random direction, from EmptyInit until EmptyReload
 * stops it.
 */
using UnityEngine;

public class DancingAstroids : Obstacle
{
	bool canRotate;
	int direction;

	void Update()
	{
		if(canRotate){
			if (MonoSingleton<GameManager>.instance.tomController.isSlowmo)
			{
				// Slow motion halves the angle per frame, so the spin is 25 degrees per second
				// instead of 50.
				transform.Rotate(new Vector3(0, 0, 5 * direction), Time.deltaTime * 50 / 2);
				} else {
					transform.Rotate(new Vector3(0, 0, 5 * direction), Time.deltaTime * 50);
				}
			}
		}

		public override void EmptyInit()
		{
			base.EmptyInit();
			canRotate = true;
			int randomNum = UnityEngine.Random.Range(0, 2);
			if (randomNum == 0)
			{
				direction = 1;
			}
			else if (randomNum == 1)
			{
				direction = -1;
			}
		}

		public override void EmptyReload()
		{
			base.EmptyReload();
			canRotate = false;
		}
	}

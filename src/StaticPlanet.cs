/*
 * Spins a planet obstacle with random colors. EmptyInit tints its sprite and child sprites, colors
 * the ring particles from the cube manager's next-level color, picks a spin direction and shows
 * giraff about one time in five. EmptyInit sets canRotate and EmptyReload clears it, so Update
 * spins the planet only between those two calls.
 */
using System;
using UnityEngine;

public class StaticPlanet : Obstacle
{
	private int direction;

	private bool canRotate;

	public ParticleSystem[] ringParticleSystem;

	public GameObject giraff;

	private void Update()
	{
		if (this.canRotate)
		{
			if (MonoSingleton<GameManager>.instance.tomController.isSlowmo)
			{
				base.transform.Rotate(new Vector3(0f, 0f, (float)(5 * this.direction)), Time.deltaTime * 50f / 2f);
			}
			else
			{
				base.transform.Rotate(new Vector3(0f, 0f, (float)(5 * this.direction)), Time.deltaTime * 50f);
			}
		}
	}

	public override void EmptyInit()
	{
		base.EmptyInit();
		this.canRotate = true;
		Utilities.ChooseSpriteColor(this.obstacleSpriteRenderer);
		if (this.ringParticleSystem != null)
		{
			ParticleSystem[] array = this.ringParticleSystem;
			for (int i = 0; i < array.Length; i++)
			{
				ParticleSystem particleSystem = array[i];
				particleSystem.startColor = Utilities.ChooseLightColor(MonoSingleton<CubeManager>.instance.currNextLevelColor);
			}
		}
		if (base.transform.childCount > 0)
		{
			// Iterating a Transform walks its direct children, and giraff is skipped so it keeps
			// its own colors.
			foreach (Transform transform in base.GetComponentInChildren<Transform>())
			{
				if (transform.GetComponent<SpriteRenderer>() != null && transform.gameObject != this.giraff)
				{
					Utilities.ChooseSpriteLightColor(transform.GetComponent<SpriteRenderer>());
				}
			}
		}
		// Range with int bounds excludes 2, so num is 0 or 1 and direction is always 1 or -1.
		int num = UnityEngine.Random.Range(0, 2);
		if (num == 0)
		{
			this.direction = 1;
		}
		else if (num == 1)
		{
			this.direction = -1;
		}
		if (this.giraff != null)
		{
			float num2 = UnityEngine.Random.Range(0f, 1f);
			if (num2 > 0.8f)
			{
				this.giraff.SetActive(true);
			}
			else
			{
				this.giraff.SetActive(false);
			}
		}
	}

	public override void EmptyReload()
	{
		base.EmptyReload();
		this.canRotate = false;
	}
}

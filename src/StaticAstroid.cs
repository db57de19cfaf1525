/*
 * Places a small asteroid obstacle whose sprite comes from the sprite manager's small set and
 * whose collision shape follows that sprite. Awake and EmptyReload disable every collider in
 * astroidColliderArr, then EmptyInit enables those matching digits 1 to 4 in the sprite name. With
 * canRotate set, EmptyInit also picks a spin direction that Update uses.
 */
using System;
using UnityEngine;

public class StaticAstroid : Obstacle
{
	public bool canRotate;

	private int direction;

	public PolygonCollider2D[] astroidColliderArr;

	protected override void Awake()
	{
		base.Awake();
		this.SetObstacleColliders(false);
	}

	private void Update()
	{
		if (this.canRotate)
		{
			// The axis sign sets the spin direction, and the angle is deltaTime*50 degrees, halved
			// in slow motion, so 50 degrees per second drops to 25.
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
		base.SetSprite(MonoSingleton<SpriteManager>.instance.smallStaticAstroidSpriteArr, true);
		// Each digit test is separate, so a name holding several of these digits enables several
		// colliders.
		if (this.obstacleSpriteRenderer.sprite.name.Contains("1"))
		{
			this.ActivateCollider(0);
		}
		if (this.obstacleSpriteRenderer.sprite.name.Contains("2"))
		{
			this.ActivateCollider(1);
		}
		if (this.obstacleSpriteRenderer.sprite.name.Contains("3"))
		{
			this.ActivateCollider(2);
		}
		if (this.obstacleSpriteRenderer.sprite.name.Contains("4"))
		{
			this.ActivateCollider(3);
		}
		if (this.canRotate)
		{
			int num = UnityEngine.Random.Range(0, 2);
			if (num == 0)
			{
				this.direction = 1;
			}
			else if (num == 1)
			{
				this.direction = -1;
			}
		}
	}

	public override void EmptyReload()
	{
		base.EmptyReload();
		this.SetObstacleColliders(false);
	}

	private void SetObstacleColliders(bool set)
	{
		PolygonCollider2D[] array = this.astroidColliderArr;
		for (int i = 0; i < array.Length; i++)
		{
			PolygonCollider2D polygonCollider2D = array[i];
			polygonCollider2D.enabled = set;
		}
	}

	private void ActivateCollider(int colliderNum)
	{
		this.astroidColliderArr[colliderNum].enabled = true;
	}
}

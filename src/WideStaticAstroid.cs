/*
 * Places a wide asteroid obstacle whose sprite comes from the sprite manager's wide set and whose
 * enabled collider follows digits 1 to 3 in the sprite name. Awake and EmptyReload hide mikous and
 * tuzzBeer and disable every collider, so each EmptyInit starts with none of them active.
 */
using System;
using UnityEngine;

public class WideStaticAstroid : Obstacle
{
	public PolygonCollider2D[] wideColliderArr;

	public GameObject mikous;

	public GameObject tuzzBeer;

	protected override void Awake()
	{
		base.Awake();
		if (this.mikous != null)
		{
			this.mikous.SetActive(false);
		}
		if (this.tuzzBeer != null)
		{
			this.tuzzBeer.SetActive(false);
		}
		this.SetObstacleColliders(false);
	}

	public override void EmptyInit()
	{
		base.EmptyInit();
		base.SetSprite(MonoSingleton<SpriteManager>.instance.wideStaticAstroidSpriteArr, true);
		// Each digit test is separate, so a name with several of these digits enables several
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
		// When the saved CurrentSuit parameter is 16, only tuzzBeer can appear, for a roll above
		// 0.8, about one time in five. Otherwise only mikous can appear, for a roll above 0.9,
		// about one time in ten.
		if (SavedParameters.GetParameter("CurrentSuit") == 16)
		{
			if (this.tuzzBeer != null)
			{
				float num = UnityEngine.Random.Range(0f, 1f);
				if (num > 0.8f)
				{
					this.tuzzBeer.SetActive(true);
				}
			}
		}
		else if (this.mikous != null)
		{
			float num2 = UnityEngine.Random.Range(0f, 1f);
			if (num2 > 0.9f)
			{
				this.mikous.SetActive(true);
			}
		}
	}

	public override void EmptyReload()
	{
		base.EmptyReload();
		this.SetObstacleColliders(false);
		if (this.mikous != null)
		{
			this.mikous.SetActive(false);
		}
		if (this.tuzzBeer != null)
		{
			this.tuzzBeer.SetActive(false);
		}
	}

	private void SetObstacleColliders(bool set)
	{
		PolygonCollider2D[] array = this.wideColliderArr;
		for (int i = 0; i < array.Length; i++)
		{
			PolygonCollider2D polygonCollider2D = array[i];
			polygonCollider2D.enabled = set;
		}
	}

	private void ActivateCollider(int colliderNum)
	{
		this.wideColliderArr[colliderNum].enabled = true;
	}
}

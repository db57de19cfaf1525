/*
 * Moves an asteroid obstacle sideways once its cube is on screen. EmptyInit picks a random small
 * or wide sprite, enables the polygon collider matching it and chooses a direction. Update then
 * releases the body and slides it each frame until a collision stops it. EmptyReload disables
 * every collider and makes the body kinematic again, so the next cycle can start over.
 */
using UnityEngine;

public class MovingObstacle : Obstacle {
	private float direction;
	private bool canStart;
	private float xBound;
	private float speedRandom;

	public bool small;
	public bool wide;
	public PolygonCollider2D[] movingAstroidPolyArr;

	protected override void Awake () {
		base.Awake ();
		// All polygon colliders start off; EmptyInit enables only those matching the chosen
		// sprite.
		SetObstacleColliders (false);
	}

	public override void EmptyInit () {
		if (small) {
			SetSprite (SpriteManager.instance.smallMovingAstroidSpriteArr, true);
			// Each digit test is separate: a sprite whose name contains 2 enables collider index
			// 1.
			if(obstacleSpriteRenderer.sprite.name.Contains("1")){
				ActivateCollider(0);
			}
			if( obstacleSpriteRenderer.sprite.name.Contains("2")){
				ActivateCollider(1);
			}
			if(obstacleSpriteRenderer.sprite.name.Contains("3")){
				ActivateCollider(2);
			}
			if(obstacleSpriteRenderer.sprite.name.Contains("4")){
				ActivateCollider(3);
			}
		}
		else if (wide) {
			SetSprite (SpriteManager.instance.wideMovingAstroidSpriteArr, true);
			if(obstacleSpriteRenderer.sprite.name.Contains("1")){
				ActivateCollider(0);
			}
			if( obstacleSpriteRenderer.sprite.name.Contains("2")){
				ActivateCollider(1);
			}
			if(obstacleSpriteRenderer.sprite.name.Contains("3")){
				ActivateCollider(2);
			}
		}
		// Scaled half-width of the sprite, passed to Utilities.ObjectBounds as the margin.
		xBound = GetComponent<SpriteRenderer> ().sprite.bounds.max.x * ScaleFactor.instance.scaleFactor;
		int sceeD = Random.Range (0, 2);
		if (sceeD == 0) {
			direction = 1;
		} else {
			direction = -1;
		}
		speedRandom = Random.Range (200f, 700f);
	}

	public override void EmptyReload () {
		canStart = false;
		xBound = 0;
		speedRandom = 0;
		
		direction = 0;
		obstacleRigidbody.isKinematic = true;
		SetObstacleColliders (false);
	}

	private void Update () {
		// Starts once per reload: once started the body is no longer kinematic, so the stop after a
		// collision holds.
		if (parentCubeHolder.isCubeInScreen && !canStart && obstacleRigidbody.isKinematic) {
			canStart = true;
			obstacleRigidbody.isKinematic = false;
		}
		if (canStart) {
			Utilities.ObjectBounds (transform, xBound);
			if(small){
				if(GameManager.instance.tomController.isSlowmo){
					transform.Rotate(new Vector3(0, 0, 5 * direction), Time.deltaTime*50f/2f);
				}
				else{
					transform.Rotate(new Vector3(0, 0, 5 * direction), Time.deltaTime*50f);
				}
			}
			// Moves gameSpeed times 39 units a second, signed by direction; with gameSpeed 1 at 60
			// fps that is 0.65 units a frame.
			transform.position = new Vector3 (transform.position.x + GameManager.instance.gameSpeed * Time.deltaTime * 78f/2f*direction, transform.position.y, transform.position.z);
		}
	}

	public override void OnCollisionEnter2D (Collision2D coll) {
		base.OnCollisionEnter2D (coll);
		canStart = false;
	}

	private void SetObstacleColliders (bool set) {
		foreach (PolygonCollider2D poly in movingAstroidPolyArr) {
			poly.enabled = set;
		}
	}

	private void ActivateCollider (int colliderNum) {
		movingAstroidPolyArr [colliderNum].enabled = true;
	}

}

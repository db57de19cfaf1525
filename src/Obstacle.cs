/*
 * Base class for obstacles. Awake caches the sprite renderer and rigidbody when present, EmptyInit
 * readies the obstacle, EmptyReload resets it, and subclasses override both.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {
	public CubeHolder parentCubeHolder;

	public Transform prefabHolder;

	protected Rigidbody2D obstacleRigidbody;
	protected SpriteRenderer obstacleSpriteRenderer;
	
	protected bool startWasCalled;

	protected bool isVisible;

	protected virtual void Awake () {
		if (GetComponent<SpriteRenderer> () != null) {
			obstacleSpriteRenderer = GetComponent<SpriteRenderer>();
		}
		if(GetComponent<Rigidbody2D>() != null){
			obstacleRigidbody = GetComponent<Rigidbody2D>();
		}
	}

	protected virtual void Start () {
		EmptyInit ();
		startWasCalled = true;
	}

	/// <summary>
	/// Unity calls OnEnable before Start on first activation, so the flag keeps EmptyInit from
	/// running twice; each later re-enable reinitialises.
	/// </summary>
	void OnEnable () {
		if (startWasCalled) {
			EmptyInit();
		}
	}

	public virtual void EmptyInit () {
		if(GetComponent<SpriteRenderer>() != null){
			obstacleSpriteRenderer.enabled = true;
		}
	}

	public virtual void EmptyReload () {
		isVisible = false;
	}

	public virtual void OnCollisionEnter2D (Collision2D coll) {
		return;
	}

	public virtual void SetSprite (Sprite sprite, bool withCollider = true) {
		obstacleSpriteRenderer.sprite = sprite;
	}

	public virtual void SetSprite (Sprite[] spriteArr, bool withCollider = true){
		// Integer Range excludes the top, so any index can come up; an empty array fails when
		// indexed.
		int random = Random.Range(0, spriteArr.Length);
		obstacleSpriteRenderer.sprite = spriteArr[random];
	}

	public virtual void PlainEmpty () {}

	public virtual void OnBecameVisible ()
	{
		isVisible = true;
	}
}

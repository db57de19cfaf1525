/*
 * Keeps myObstacle hidden until this marker is rendered, then shows it, moves the marker under
 * spaceGarbageCollector and takes it out of its block's list so block recycling skips it.
 */
using UnityEngine;

public class Visibility : Obstacle {

	public Obstacle myObstacle;

	protected override void Awake() {
		base.Awake();
		myObstacle.gameObject.SetActive(false);
		
	}
	public override void OnBecameVisible() {
		myObstacle.gameObject.SetActive(true);
		transform.parent = MonoSingleton<GameManager>.instance.spaceGarbageCollector.transform;
        if(parentCubeHolder != null)
		parentCubeHolder.DetachPrefab(GetComponent<ObjectParameters>().indexInCubeHolder);
		// Detached, the marker belongs to no block, so seeing it again detaches nothing.
		parentCubeHolder = null;

	}

	public override void EmptyInit() {
		base.EmptyInit();
	}

	public override void EmptyReload() {
		base.EmptyReload();
		GetComponent<ObjectParameters>().Reload();
		gameObject.Recycle();
	}
}

/*
 * A trigger that, on a Player-tagged contact, disables its own collider and tells GameManager to
 * set a new level, passing bonusLevel.
 */
using UnityEngine;

public class NewLevel : Obstacle {
	public bool bonusLevel;
	private Collider2D newLevelCollider;

	void OnTriggerEnter2D (Collider2D coll) {
		if (coll.tag == "Player") {
			newLevelCollider.enabled = false;
			if(bonusLevel){
				GameManager.instance.SetNewLevel(true);
			}
			else{
				GameManager.instance.SetNewLevel(false);
			}
		}
	}
	
	protected override void Awake () {
		base.Awake ();
		newLevelCollider = GetComponent<Collider2D> ();
	}
	
	public override void EmptyInit () {
		base.EmptyInit ();
		// Re-enabling on each init lets a reused trigger fire again.
		newLevelCollider.enabled = true;
	}
	
	public override void EmptyReload () {
		base.EmptyReload ();
	}
}

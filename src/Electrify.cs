/*
 * Deducts fuelDeductAmount through FuelManager and plays the electrify sound each time a
 * Player-tagged collider enters this trigger.
 */
using UnityEngine;


public class Electrify : MonoBehaviour {

	public float fuelDeductAmount;

	void OnTriggerEnter2D(Collider2D coll) {
		if(coll.transform.tag == "Player") {
			MonoSingleton<FuelManager>.instance.AddRemoveFuel(fuelDeductAmount,true);
            SoundManager.Instance.PlaySound(SoundManager.Instance.electrifySE, 0.7f, 0f, null);
        }
	}
}

/*
 * Holds a Mikous child found by name; StartWithMikous shows it about one time in ten, and
 * DisableMikous hides it.
 */
using UnityEngine;

public class Land : MonoBehaviour {
	
	private GameObject mikous;
	void Awake() {
		mikous = transform.FindChild("Mikous").gameObject;
	}
	public void StartWithMikous() {
		float chance = Random.Range(0f,1f);
		if(chance > 0.9f) {
			 mikous.SetActive(true);
		}
	}
	public void DisableMikous() {
		mikous.SetActive(false);
	}
}

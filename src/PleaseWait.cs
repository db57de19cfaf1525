/*
 * Shows or hides the wait indicator by toggling its own GameObject.
 */
using UnityEngine;

public class PleaseWait : MonoBehaviour {
	public void SetPleaseWait(bool set) {
		this.gameObject.SetActive (set);
	}
}

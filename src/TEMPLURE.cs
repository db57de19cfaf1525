/*
 * While the player stays in this trigger, pulls it toward this object with a constant force of
 * 70000 along the unit direction.
 */
using UnityEngine;

public class TEMPLURE : MonoBehaviour
{
	const int LURE_FORCE = 70000;

	void OnTriggerStay2D(Collider2D coll)
	{
		if(coll.gameObject.tag == "Player"){
			Vector2 force = (transform.position - MonoSingleton<GameManager>.instance.tomController.transform.position).normalized;
			coll.GetComponent<Rigidbody2D>().AddForce(force * LURE_FORCE);
		}
	}

}

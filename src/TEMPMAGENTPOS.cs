/*
 * While enabled, keeps this object on Tom's position every physics step with its collider on;
 * disabling it turns the collider off.
 */
using UnityEngine;

public class TEMPMAGENTPOS : MonoBehaviour
{
	bool isActive;
    Collider2D magnetCollider;

	void Awake()
	{
		isActive = false;
        magnetCollider = GetComponent<Collider2D>();

    }

	void OnEnable()
	{
		isActive = true;
        magnetCollider.enabled = true;
    }

	void OnDisable()
	{
		isActive = false;
        magnetCollider.enabled = false;

    }

	void FixedUpdate(){

		if(isActive){
			transform.position = MonoSingleton<GameManager>.instance.tomController.transform.position;
		}
	}
}

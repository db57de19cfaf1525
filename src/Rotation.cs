/*
 * Spins the object about z at rotationSpeed degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	public float rotationSpeed;
	void Update()
	{
		transform.Rotate(new Vector3(0, 0, 5), Time.deltaTime * rotationSpeed);
    }
}

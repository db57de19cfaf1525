/*
 * Breaks the player figure into loose pieces for two death effects: a scattered explosion and a
 * staggered burn collapse. Awake gathers the children of the ExplosionParts and BurnParts objects
 * and hides them. Each Break method shows one set at the given pose and sets its pieces moving,
 * and the matching Reset method returns that set to its hidden rest state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class TomPartsController : MonoBehaviour {

	public GameObject explosionParts;
	private List<GameObject> explosionBodyParts;
	public GameObject burnParts;
	private List<BurnPart> burnBodyParts;

	void Awake()
	{
		explosionParts = transform.FindChild("ExplosionParts").gameObject;
		explosionBodyParts = new List<GameObject>();

		// GetComponentInChildren<Transform> finds the container's own Transform, and iterating a
		// Transform walks its direct children, so only first-level children are collected.
		foreach(Transform t in explosionParts.GetComponentInChildren<Transform>())
		{
			explosionBodyParts.Add(t.gameObject);
			t.gameObject.SetActive(false);
		}
		explosionParts.SetActive(false);

		burnParts = transform.FindChild("BurnParts").gameObject;
		burnBodyParts = new List<BurnPart>();

		foreach(Transform t in burnParts.GetComponentInChildren<Transform>())
		{
			burnBodyParts.Add(t.GetComponent<BurnPart>());
			t.gameObject.SetActive(false);
		}
		burnParts.SetActive(false);
	}

	public void ExplosionBreakParts(Vector3 breakPos, Quaternion breakRot, Vector3 breakScale, Color32 currExplosionColor)
	{
		explosionParts.SetActive(true);
		explosionParts.transform.rotation = breakRot;
		explosionParts.transform.localScale = breakScale;

		foreach(GameObject bodyPart in explosionBodyParts)
		{
			bodyPart.gameObject.SetActive(true);
			bodyPart.transform.position = breakPos;

			// Only parts whose name contains Color take the explosion tint; the rest keep their
			// sprite colors until the reset sets them to white.
			if(bodyPart.name.Contains("Color"))
			{
				bodyPart.GetComponent<SpriteRenderer>().color = currExplosionColor;
			}
			// Integer Range gives an impulse from -1500 to 1499 on each axis and torque from -700
			// to 699, scattering the parts in random directions.
			bodyPart.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-1500,1500),Random.Range(-1500,1500)),ForceMode2D.Impulse);
			bodyPart.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-700,700));
		}
	}

	public void ExplosionResetParts()
	{
		explosionParts.transform.rotation = Quaternion.identity;
		explosionParts.transform.localScale = new Vector3(1,1,1);

		foreach(GameObject bodyPart in explosionBodyParts)
		{
			bodyPart.transform.localPosition = Vector3.zero;
			bodyPart.transform.localRotation = Quaternion.identity;
			bodyPart.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
			bodyPart.gameObject.SetActive(false);
		}
		explosionParts.SetActive(false);
	}

	public void BurnBreakParts(Vector3 breakPos, Quaternion breakRot, Vector3 breakScale)
	{
		burnParts.SetActive(true);
		burnParts.transform.rotation = breakRot;
		burnParts.transform.localScale = breakScale;

		int randTime = 10;

		List<BurnPart> singleLineBodyParts = new List<BurnPart>();
		for(int i = 0; i < burnBodyParts.Count; i++)
		{
			singleLineBodyParts.Add(burnBodyParts[i]);	
		}
		// A reversed copy, so the last child starts falling first while the stored list keeps its
		// order for reset.
		singleLineBodyParts.Reverse();

		for(int i = 0; i < singleLineBodyParts.Count; i++)
		{
			singleLineBodyParts[i].gameObject.SetActive(true);
			singleLineBodyParts[i].DoDaThing();
			singleLineBodyParts[i].transform.position = breakPos;

			randTime += 1;
			// Parsed with the invariant culture so the dot reads as a decimal point on any device;
			// the first part waits 0.11 / 7, about 0.016 seconds, the next 0.12 / 7, about 0.017,
			// giving a small stagger.
			string rand = "0." + randTime.ToString();
			float waitTime = float.Parse(rand, CultureInfo.InvariantCulture)/7f;

			StartCoroutine(BreakThePart(waitTime, singleLineBodyParts[i]));
		}

	}

	private IEnumerator BreakThePart(float waitTime, BurnPart thePart)
	{
		// Runs on this component, so deactivating this object drops any waits still pending.
		yield return new WaitForSeconds(waitTime);
		thePart.BreakThePart();
	}

	private void ActivateThePartVelocity()
	{

	}

	public void BurnResetParts()
	{
		burnParts.transform.rotation = Quaternion.identity;
		burnParts.transform.localPosition = Vector3.zero;
		burnParts.transform.localScale = new Vector3(1,1,1);

		foreach(BurnPart bodyPart in burnBodyParts)
		{
			bodyPart.canFall = false;
			bodyPart.ResetBurnPart();
		}
		burnParts.SetActive(false);
	}


}

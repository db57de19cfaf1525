/*
 * Records a pooled object's transform baseline (parent, local position, scale and rotation) at
 * Awake, at Start or on a manual Init call, and Reload restores it before reuse.
 */
using UnityEngine;

public class ObjectParameters : MonoBehaviour {

	public enum StartUpParamMode {Awake,Start,Manual}
	public StartUpParamMode startUpMode;
	public bool dontResize;
	/// <summary>
	/// Stored as Vector2, so Reload puts local z back to 0.
	/// </summary>
	public Vector2 originalLocalPosition;
	public Quaternion originalRotation;
	public Vector3 originalScale;
	public Transform originalParent;
	public bool itsTom;
	/// <summary>
	/// -1 marks an object not in a CubeHolder list; Reload sets it back.
	/// </summary>
	public int indexInCubeHolder = -1;

	void Awake () {
		if(startUpMode == StartUpParamMode.Awake) 
			Init ();
	}
	void Start () {
		if(startUpMode == StartUpParamMode.Start) {
			Init ();
		}
		
	}
	
	public void Init() {
		// Scaling happens before the capture, so the stored scale already includes scaleFactor;
		// each extra Init call scales again.
		if(!dontResize)
			ResizeObject();
		originalParent = transform.parent;
		originalLocalPosition = transform.localPosition;
		originalScale = transform.localScale;
		originalRotation = transform.localRotation;
		if(itsTom) {
			gameObject.GetComponent<Rigidbody2D>().WakeUp();
		}
	}

	public void Reload() {
		gameObject.SetActive(true);
		transform.localScale = originalScale;
		transform.localPosition = originalLocalPosition;
		transform.localRotation = originalRotation;
		// The parent is set last, keeping the local values just assigned.
		transform.SetParent(originalParent, false);
        indexInCubeHolder = -1;

        if (itsTom)
        {
            gameObject.GetComponent<Rigidbody2D>().Sleep();
        }
	}
	private void ResizeObject() {
		transform.localScale = new Vector3(transform.localScale.x*MonoSingleton<ScaleFactor>.instance.scaleFactor,transform.localScale.y*MonoSingleton<ScaleFactor>.instance.scaleFactor,transform.localScale.z*MonoSingleton<ScaleFactor>.instance.scaleFactor);
	}

}

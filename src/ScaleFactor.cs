/*
 * Init stores 1.7777778 divided by screen height over width; a ratio of 2 gives about 0.889.
 */
using UnityEngine;

public class ScaleFactor : MonoSingleton<ScaleFactor>
{
	public float scaleFactor;

	public override void Init()
	{
		base.Init();
		scaleFactor = Mathf.Abs(1.7777778f / ((float)Screen.height / (float)Screen.width));
	}

}

/*
 * Starts an Android ACTION_SEND intent of plain text from Unity's current activity. The text is
 * inviteText followed, on a new line, by the fixed link held in Subject. It relies on
 * AndroidJavaClass, so it only works on Android.
 */
using UnityEngine;

public class MajorProductUtils
{
	/*
     * Share text using Android intent.
     */
	public static void ShowInviteView(string inviteText)
	{
		string Subject = "http://link.example/invite";
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), inviteText + "\n" + Subject + "");
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
	}
}

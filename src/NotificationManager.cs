/*
 * Wraps a native Android notification plugin behind a lazily created singleton. The constructor
 * reads Unity's current activity, builds the plugin object with it and asks that object for its
 * notification manager. Scheduling and cancelling then forward to that manager.
 */
using UnityEngine;

public class NotificationManager
{
	AndroidJavaObject activityContext = null;
	AndroidJavaObject poaAndroidNative = null;
	AndroidJavaObject notificationManagerNative = null;
	
	private static NotificationManager instance = null;
	
	public string notificationIconName = "default_notification_icon";
	
	// Private Constructor	
	private NotificationManager() {
		// If any Java call throws, the error is only logged and fields not yet assigned stay null.
		try {
			
			AndroidJavaClass androidUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activityContext = androidUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
			poaAndroidNative = new AndroidJavaObject("com.poa_media.poaandroidnative.main.POAAndroidNative", activityContext);
			notificationManagerNative = poaAndroidNative.Call<AndroidJavaObject>("notificationManager");
			
		} catch (AndroidJavaException e) {
			Debug.LogError(e.Message);
		}
	}
	
	public static NotificationManager Instance
	{
		get {
			if (instance == null) {
				instance = new NotificationManager();
			}
			return instance;
		}
	}
	
	public void ScheduleNotification(string notificationTitle, string notificationText, int delayInSecs)
	{
		// Passed positionally to the Java scheduleNotification method as title, text and delay in
		// seconds.
		object[] args = new object[3] {notificationTitle, notificationText, delayInSecs};
		notificationManagerNative.Call("scheduleNotification", args);
	}
	
	public void UnscheduleAll()
	{
		notificationManagerNative.Call("cancelAll");
	}
}

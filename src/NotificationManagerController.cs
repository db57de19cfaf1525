/*
 * Schedules a test notification when the app pauses and cancels pending notifications when it
 * resumes, but only while showTestNotification is set.
 */
using UnityEngine;

public class NotificationManagerController : MonoBehaviour {
	// UI
	public Texture2D notificationIcon;
	
	public bool showTestNotification = false;
	public string notificationIconName = "default_notification_icon";
	public string testNotificationTitle = "Test Title";
	public string testNotificationBody = "Test Body";
	public int testNotificationDelay = 5;
	void Start () {
		// Reading Instance builds the native wrapper at startup; with the test flag on,
		// notifications from an earlier pause are cleared.
		NotificationManager notificationManager = NotificationManager.Instance;
		if (showTestNotification) {
			notificationManager.UnscheduleAll();
		}
	}
	
	void OnApplicationPause(bool pauseStatus) {
		if (showTestNotification) {
			NotificationManager notificationManager = NotificationManager.Instance;
			if (pauseStatus) {
				notificationManager.ScheduleNotification(testNotificationTitle, testNotificationBody, testNotificationDelay);
			}
			else {
				notificationManager.UnscheduleAll();
			}
		}
	}
}

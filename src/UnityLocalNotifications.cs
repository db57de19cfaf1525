/*
 * Schedules local notifications from a LocalPush database table and rotates among messages that
 * share the same delay. Each Schedule call records the current time and measures how long it has
 * been since the previous call. It then advances the rotation for rows whose Minutes value falls
 * within that elapsed time. Finally, it schedules every row at priority 1, with the text
 * personalized by the high score. A lazily created, lock-guarded single instance gives access to
 * these methods.
 */
using System;
using UnityEngine;

public class UnityLocalNotifications
{
    static private UnityLocalNotifications instance;
    private UnityLocalNotifications() { }

    static System.Object olock = new System.Object();
    public static UnityLocalNotifications GetInstance()
    {
        if (instance == null)
        {
            // The instance is checked again inside the lock, so two threads that both pass the
            // first check still create only one instance.
            lock (olock)
            {
                if (instance == null)
                {
        
                    instance = new UnityLocalNotifications();
                }
            }
        }
        return instance;
    }

    public void UnSchedule()
    {
        NotificationManager.Instance.UnscheduleAll();
        Debug.LogError("Local push canceled.");

    }

    public void Schedule(string strPathOfIcon = "", string strSound = "", string strTitle = "")
    {
        string strDateTimeStorage = Prefs.getTimeSincePlayed();
        // The previous time is read before it is overwritten, so the span below measures the time
        // since the last Schedule call. If the stored text does not parse, the span is about zero
        // and only rows with Minutes of 0 or less rotate.
        Prefs.setTimeSincePlayed(DateTime.Now.ToString());

        DateTime DateTimeNow;
        if( !DateTime.TryParse(strDateTimeStorage,out DateTimeNow) )
        {
            DateTimeNow= DateTime.Now;
        }

        TimeSpan tsPassedTime= DateTime.Now-DateTimeNow;

        SQLFormater oSQLFormater = new SQLFormater("LocalPush");

        if (DAL.IsTableExist(oSQLFormater))
        {
            // Priority update
            Debug.LogError("Local push step 1.");
            // Rows within the elapsed minutes drop one priority, and a row at 1 wraps to the
            // number of rows sharing its Minutes. For example, three 60-minute rows at 1, 2 and 3
            // become 3, 1 and 2 once 60 minutes have passed, so a different message reaches
            // priority 1.
            string sSQL = "UPDATE LocalPush SET Priority = CASE WHEN (CAST(LocalPush.Priority as integer) = 1) THEN (select count(*) from LocalPush b where b.Minutes = LocalPush.Minutes) ELSE (LocalPush.Priority - 1) END WHERE (CAST(Minutes as integer) <= " + Math.Floor(tsPassedTime.TotalMinutes) + ")";
            DAL.FreeSQLNonQuery(sSQL);

            DataTable oClientData = DAL.FreeSQLQuery(" SELECT Minutes, String  FROM LocalPush  WHERE CAST(Priority as integer) = 1 ");

            string sProcessedMessage = string.Empty;
            int iString, iMinutesDelay;
            object oMinutesDelay, oString;
            string sMinutesDelay = string.Empty;
            Debug.LogError("Local push step 2.");
            foreach (DataRow soloClient in oClientData.Rows)
            {
                if (soloClient.TryGetValue("String", out oString))
                {
                    Debug.LogError("Local push step 3.");
                    sProcessedMessage = Convert.ToString(oString);
                    // [X] in the stored text is replaced with the current high score.
                    sProcessedMessage = sProcessedMessage.Replace("[X]", Prefs.getHighScore().ToString());
                    Debug.LogError("Local push step 4.");

                    if (soloClient.TryGetValue("Minutes", out oMinutesDelay))
                    {
                        sMinutesDelay = oMinutesDelay.ToString();
                        Debug.LogError("Local push step 5.");

                        if (int.TryParse(sMinutesDelay, out iString))
                        {
                            Debug.LogError("Local push step 6.");

                            // The Minutes value is multiplied by 60 before scheduling, so 30 gives
                            // 1800. Rows whose Minutes is not an integer string are skipped.
                            iMinutesDelay = 60 * iString;
                            NotificationManager.Instance.ScheduleNotification("Major Tom", sProcessedMessage, iMinutesDelay);
                            Debug.LogError("Local push scheduled.");
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("LocalPush table does not exist");
        }
    }
}

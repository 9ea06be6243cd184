/*
 * Unity component that calls ClearNotifications as soon as its Awake runs.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		ClearNotifications();
	}

	void OnApplicationPause( bool pauseStatus )
	{
	}

	void ClearNotifications()
	{
	}

	void ScheduleLocalNotification()
    {
    }
}

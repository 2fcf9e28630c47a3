// Stand-in for FelloPush (push notification SDK): overlay permission state, prints and records local notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FelloPush : MonoBehaviour
{
	public static bool OverlayPermission;
	public static readonly List<(string message, DateTime time, string tag)> Scheduled = new List<(string, DateTime, string)>();

	static FelloPush()
	{
		EngineHost.WorldReset += () => { OverlayPermission = false; Scheduled.Clear(); };
	}

	public bool HasOverlayPermission()
	{
		return OverlayPermission;
	}

	/// <summary>
	/// Unlike the real SDK, which asks the user, this only logs; OverlayPermission stays unchanged.
	/// </summary>
	public void RequestOverlayPermission(bool force)
	{
		Debug.Log("FelloPush: request overlay permission");
	}

	public void ScheduleLocalNotification(string message, DateTime time, string tag)
	{
		Debug.Log("FelloPush: local notification " + tag + " at " + time.ToString("u") + ": " + message);
		Scheduled.Add((message, time, tag));
	}
}

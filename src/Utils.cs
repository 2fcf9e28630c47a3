/*
 * Stateless helpers shared by the game: a clock and an interval check, UI event wiring, wrappers
 * for analytics and hashing, comparison of version strings and a store link. None of them keeps
 * state, so they can be called in any order.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 共通処理.
/// </summary>
public static class Utils {

	/// <summary>
	/// FIRST_ARGUMENT_IS_LARGER and LAST_ARGUMENT_IS_SMALLER share the value 1, so they are the
	/// same result under two names.
	/// </summary>
	public enum VersionCompareResult {
		AGRUMENTS_IS_EQUALS = 0,
		FIRST_ARGUMENT_IS_LARGER = 1,
		LAST_ARGUMENT_IS_SMALLER = 1,
		LAST_ARGUMENT_IS_LARGER = 2,
		UNPARSABLE_ARGUMENT = 3,
	}

	public static long GetUnixTime() {
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// latestSec から intervalSec 経過したら true. latestSec が -1 (未実行) なら常に true.
	/// </summary>
	public static bool IsTimeOver(float latestSec, float intervalSec) {
		// -1 marks "never ran"; with latestSec 10 and intervalSec 5, this is true from Time.time
		// 15 on.
		return latestSec == -1 || Time.time >= latestSec + intervalSec;
	}

	public static void AddEvent(GameObject go, EventTriggerType type, UnityAction<BaseEventData> action) {
		// Reuses an existing EventTrigger, so repeated calls stack entries on one component; each
		// call adds a new entry, even for a type already present.
		var trigger = go.GetComponent<EventTrigger>();
		if (trigger == null) {
			trigger = go.AddComponent<EventTrigger>();
		}
		var entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback.AddListener(action);
		trigger.triggers.Add(entry);
	}

	public static void SendCustomEventToAnalytics(string name, Dictionary<string, object> data) {
		UnityEngine.Analytics.Analytics.CustomEvent(name, data);
	}

	public static void SetUserIdToAnalytics(string id) {
		UnityEngine.Analytics.Analytics.SetUserId(id);
	}

	public static string GetSHA256String(string s) {
		using (var sha = SHA256.Create()) {
			// Lower-case hex of the UTF-8 bytes with the dashes removed, so the result is always
			// 64 characters.
			return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "").ToLower();
		}
	}

	/// <summary>
	/// "1.10" と "1.9" のようなドット区切りの数値を前から比べる. 足りない部分は 0.
	/// </summary>
	public static VersionCompareResult CompareVersionString(string first, string last) {
		var a = ParseVersion(first);
		var b = ParseVersion(last);
		if (a == null || b == null) {
			return VersionCompareResult.UNPARSABLE_ARGUMENT;
		}
		// "1.10" against "1.9" gives [1,10] and [1,9], and 10 > 9 makes the first larger; "1.0"
		// against "1" pads the second to 0 and returns equal.
		for (int i = 0; i < Math.Max(a.Length, b.Length); i++) {
			int x = i < a.Length ? a[i] : 0;
			int y = i < b.Length ? b[i] : 0;
			if (x != y) {
				return x > y ? VersionCompareResult.FIRST_ARGUMENT_IS_LARGER : VersionCompareResult.LAST_ARGUMENT_IS_LARGER;
			}
		}
		return VersionCompareResult.AGRUMENTS_IS_EQUALS;
	}

	static int[] ParseVersion(string s) {
		if (s == null) {
			return null;
		}
		// A part that int.TryParse rejects makes the whole string unparsable, and an empty part
		// from "" or "1..2" is rejected.
		var parts = s.Split('.');
		var nums = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++) {
			if (!int.TryParse(parts[i], out nums[i])) {
				return null;
			}
		}
		return nums;
	}

	public static void OpenStore(BuildSetting setting) {
		Application.OpenURL("market://details?id=" + setting.androidPackage);
	}
}

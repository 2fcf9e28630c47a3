using UnityEngine;
using System.Diagnostics;

/// <summary>
/// アサートを使う用
/// </summary>
public static class MyAssert
{
	[Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
	public static void IsNotNull(object target, ScriptableObject selfobj = null) {
#if UNITY_EDITOR || DEVELOPMENT_BUILD
		if (target != null) {
			return;
		}
        
		if (selfobj != null) {
			throw new UnityException("target is null. This's in " + selfobj);
		} else {
			throw new UnityException("target is null.");
		}
#endif
	}

	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void IsNotNull(object target, MonoBehaviour selfobj = null) {
#if UNITY_EDITOR || DEVELOPMENT_BUILD
		if (target != null) {
			return;
		}

		if (selfobj != null) {
			throw new UnityException("target is null. This's in " + selfobj);
		} else {
			throw new UnityException("target is null.");
		}
#endif
	}

	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void IsNotNullOrEmpty(string target, ScriptableObject selfobj = null) {
#if UNITY_EDITOR || DEVELOPMENT_BUILD
		if (!string.IsNullOrEmpty(target)) {
			return;
		}

		if (selfobj != null) {
			throw new UnityException("target is null or Empty. This's in " + selfobj);
		} else {
			throw new UnityException("target is null or Empty.");
		}
#endif
	}

	[Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
	public static void AreNotEqual(object target1, object target2, ScriptableObject selfobj = null) {
#if UNITY_EDITOR || DEVELOPMENT_BUILD
		if (!object.Equals(target1, target2)) {
			return;
		}

		if (selfobj != null) {
			throw new UnityException("target1 =" + target1 + ", target2=" + target2 + ". This's in " + selfobj);
		} else {
			throw new UnityException("target1 =" + target1 + ", target2=" + target2);
		}
#endif
	}
}

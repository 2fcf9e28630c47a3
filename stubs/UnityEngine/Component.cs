// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour with coroutines, SendMessageOptions).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				// For Behaviours that are not MonoBehaviours, such as AudioSource, only the flag
				// changes here, whereas in Unity disabling an AudioSource also stops its playback.
				if (this is MonoBehaviour)
					EngineHost.Sync((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = this };
			EngineHost.coroutines.Add(co);
			EngineHost.Advance(co);
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var co in EngineHost.coroutines.ToArray())
				if ((object)co.owner == this && co.routine == routine)
					EngineHost.Finish(co);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}

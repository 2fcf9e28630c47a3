// Stand-in for the Unity engine (GameObject: activation, components, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal string scene;
		static readonly Dictionary<(Type, string), MethodInfo[]> receivers = new Dictionary<(Type, string), MethodInfo[]>();

		public GameObject(string name)
		{
			this.name = name;
			scene = EngineHost.ActiveScene;
			// Every object gets a RectTransform here; Unity gives a new GameObject a plain
			// Transform.
			transform = new RectTransform();
			Attach(transform);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; internal set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			SyncTree();
		}

		internal void SyncTree()
		{
			foreach (var go in Tree())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour)
						EngineHost.Sync((MonoBehaviour)c);
		}

		internal List<GameObject> Tree()
		{
			var list = new List<GameObject>();
			Collect(list);
			return list;
		}

		void Collect(List<GameObject> list)
		{
			list.Add(this);
			foreach (var child in transform.children)
				child.gameObject.Collect(list);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour)
				EngineHost.behaviours.Add((MonoBehaviour)c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(r.type.IsInstanceOfType))
					AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour)
				EngineHost.Sync((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Tree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		/// <summary>
		/// The name is compared whole here; Unity's Find also treats a '/' in the name as a path
		/// down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return EngineHost.FindActive(name).FirstOrDefault();
		}

		/// <summary>
		/// Calls the 0- or 1-parameter method of that name, private or public, on every MonoBehaviour
		/// of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToArray()) {
				var type = b.GetType();
				MethodInfo[] found;
				if (!receivers.TryGetValue((type, methodName), out found)) {
					var list = new List<MethodInfo>();
					for (var t = type; t != null; t = t.BaseType)
						list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.Where(m => m.Name == methodName && m.GetParameters().Length < 2));
					receivers[(type, methodName)] = found = list.ToArray();
				}
				MethodInfo pick = null;
				object[] args = null;
				foreach (var m in found) {
					var ps = m.GetParameters();
					object arg;
					if (ps.Length == 1 && value != null && Convert(value, ps[0].ParameterType, out arg)) {
						pick = m;
						args = new[] { arg };
						break;
					}
					if (pick == null && (ps.Length == 0 || value == null && !ps[0].ParameterType.IsValueType)) {
						pick = m;
						args = ps.Length == 0 ? new object[0] : new object[] { null };
					}
				}
				if (pick == null)
					continue;
				received = true;
				EngineHost.Invoke(pick, b, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static bool Convert(object value, Type type, out object arg)
		{
			arg = value;
			if (type.IsInstanceOfType(value))
				return true;
			try {
				arg = System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				return type.IsPrimitive;
			} catch (Exception) {
				return false;
			}
		}
	}
}

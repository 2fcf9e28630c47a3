// Stand-in for the Unity engine (base Object: null semantics of destroyed objects, Destroy, Instantiate; assets; UnityException).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; } = "";

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			if (obj != null)
				EngineHost.pendingDestroy.Add(obj);
		}

		/// <summary>
		/// Clones the original's whole hierarchy; each new component gets the serialized fields of its
		/// original, with references into the hierarchy pointing at the clones.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			// Only GameObjects and components can be cloned here; any other Object, such as a
			// ScriptableObject, fails the Component cast, whereas Unity's Instantiate also copies
			// assets.
			var source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			clone.SyncTree();
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.activeSelf = source.activeSelf;
			RectTransform from = (RectTransform)source.transform, to = (RectTransform)go.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			to.sizeDelta = from.sizeDelta;
			if (parent != null) {
				to.parentT = parent;
				parent.children.Add(to);
			}
			map[source] = go;
			map[from] = to;
			foreach (var c in source.components) {
				if (c is Transform)
					continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (n is Behaviour)
					((Behaviour)n).on = ((Behaviour)c).on;
				go.Attach(n);
				map[c] = n;
			}
			foreach (var child in from.children)
				CloneTree(child.gameObject, to, map);
			return go;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
						continue;
					var v = f.GetValue(from);
					if (engine)
						f.SetValue(to, v is Object && map.ContainsKey((Object)v) ? map[(Object)v] : v);
					else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType))
						f.SetValue(to, CopyValue(v, map));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray)
				return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serialized(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v is ValueType)
				return v;
			if (v is Object)
				return map.ContainsKey((Object)v) ? map[(Object)v] : v;
			if (v is Array) {
				var a = (Array)v;
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList) {
				var r = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in (IList)v)
					r.Add(CopyValue(e, map));
				return r;
			}
			var copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
			CopyFields(v, copy, v.GetType(), map);
			return copy;
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// No Awake runs here, because CreateAsset calls only OnEnable; Unity's CreateInstance
		/// calls Awake and then OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return EngineHost.CreateAsset<T>(null);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}

// Stand-in for the Unity engine (the player loop, lifecycle calls, scenes and the host's controls: the editor's and device's part).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static readonly List<Action> pendingScenes = new List<Action>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<string> loaded = new List<string>();
		internal static string building;
		internal static int frame, tapFrame = -10;
		internal static bool inStep;
		static string dataPath;

		public static event Action WorldReset;

		public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static SystemLanguage Language { get; set; } =
			(Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;

		public static string DataPath
		{
			get {
				var env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				return dataPath ?? (string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game") : env);
			}
			set { dataPath = value; }
		}

		public static string Version = "1.0.0", Identifier = "com.example.game";
		public static int BuildNumber = 1;

		internal static string ActiveScene
		{
			get { return building ?? loaded.FirstOrDefault(); }
		}

		public static void RegisterScene(string name, Action builder)
		{
			builders[name] = builder;
		}

		public static void LoadFirstScene(string name)
		{
			BuildScene(name);
		}

		/// <summary>
		/// Runs the builder with Awake/OnEnable held back, then runs them in creation order, as a scene
		/// load does.
		/// </summary>
		public static void Build(string sceneName, Action builder)
		{
			if (!loaded.Contains(sceneName))
				loaded.Add(sceneName);
			var outer = building;
			building = sceneName;
			try {
				builder();
			} finally {
				building = outer;
			}
			if (outer == null)
				foreach (var b in behaviours.ToArray())
					Sync(b);
		}

		static void BuildScene(string name)
		{
			Action builder;
			if (builders.TryGetValue(name, out builder))
				Build(name, builder);
			else
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
		}

		public static T CreateAsset<T>(Action<T> init) where T : ScriptableObject
		{
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			if (init != null)
				init(asset);
			Call(asset, "OnEnable");
			return asset;
		}

		public static void Step()
		{
			frame++;
			inStep = true;
			var now = (float)clock.Elapsed.TotalSeconds;
			Time.deltaTime = now - Time.time;
			Time.time = now;
			try {
				foreach (var b in behaviours.ToArray())
					if (b.live && !b.started) {
						b.started = true;
						Call(b, "Start");
					}
				// Step never calls FixedUpdate or LateUpdate, which Unity calls every frame:
				// FixedUpdate on its fixed timestep and LateUpdate after all Updates.
				foreach (var b in behaviours.ToArray())
					if (b.live && b.started)
						Call(b, "Update");
				// A yielded IEnumerator is not a Coroutine here, so it resumes next frame like
				// yield null and its body never runs; Unity runs a yielded IEnumerator as a nested
				// coroutine and waits for it to finish.
				foreach (var co in coroutines.ToArray())
					if (!co.done && frame >= co.readyFrame && !(co.wait is WaitForEndOfFrame)
						&& (co.wait is WaitForSeconds ? Time.time >= co.until : co.wait is AsyncOperation ? ((AsyncOperation)co.wait).isDone : !(co.wait is Coroutine) || ((Coroutine)co.wait).done))
						Advance(co);
				foreach (var co in coroutines.ToArray())
					if (!co.done && co.wait is WaitForEndOfFrame)
						Advance(co);
				foreach (var o in Take(pendingDestroy))
					DestroyNow(o);
				foreach (var load in Take(pendingScenes))
					load();
			} finally {
				inStep = false;
			}
		}

		static T[] Take<T>(List<T> list)
		{
			var items = list.ToArray();
			list.Clear();
			return items;
		}

		public static void RunFor(float seconds)
		{
			var end = clock.Elapsed.TotalSeconds + seconds;
			while (clock.Elapsed.TotalSeconds < end)
				Frame();
		}

		public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
		{
			var end = clock.Elapsed.TotalSeconds + timeoutSeconds;
			while (!condition()) {
				if (clock.Elapsed.TotalSeconds >= end)
					return false;
				Frame();
			}
			return true;
		}

		static void Frame()
		{
			var next = clock.Elapsed.TotalSeconds + 1.0 / 60;
			Step();
			var rest = next - clock.Elapsed.TotalSeconds;
			if (rest > 0)
				Thread.Sleep(TimeSpan.FromSeconds(rest));
		}

		public static List<GameObject> FindActive(string name)
		{
			return objects.Where(go => go.name == name && go.activeInHierarchy && (go.scene == null || loaded.Contains(go.scene))).ToList();
		}

		/// <summary>
		/// Pointer down, then click, on the object's enabled handlers; false when nothing received it.
		/// </summary>
		public static bool Tap(GameObject go)
		{
			if (go == null || !go.activeInHierarchy)
				return false;
			tapFrame = inStep ? frame : frame + 1;
			var data = new PointerEventData();
			bool received = false;
			foreach (var h in Handlers<IPointerDownHandler>(go)) {
				received = true;
				Guard(() => h.OnPointerDown(data));
			}
			foreach (var h in Handlers<IPointerClickHandler>(go)) {
				received = true;
				Guard(() => h.OnPointerClick(data));
			}
			return received;
		}

		static IEnumerable<T> Handlers<T>(GameObject go)
		{
			return go.components.ToArray().Where(c => c is T && c is MonoBehaviour && ((MonoBehaviour)c).live).Cast<T>();
		}

		public static void SendPause(bool paused)
		{
			foreach (var b in behaviours.ToArray())
				if (b.awoken && b.gameObject.activeInHierarchy)
					Call(b, "OnApplicationPause", paused);
		}

		public static void SendQuit()
		{
			foreach (var b in behaviours.ToArray())
				if (b.awoken && b.gameObject.activeInHierarchy)
					Call(b, "OnApplicationQuit");
		}

		public static void ResetWorld()
		{
			foreach (var go in objects.ToArray())
				if (go.transform.parentT == null)
					DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			pendingScenes.Clear();
			loaded.Clear();
			builders.Clear();
			building = null;
			frame = 0;
			tapFrame = -10;
			clock.Restart();
			Time.time = Time.deltaTime = 0f;
			if (WorldReset != null)
				WorldReset();
		}

		// Lifecycle: brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Sync(MonoBehaviour b)
		{
			if (b.destroyed)
				return;
			if (!b.gameObject.activeInHierarchy)
				StopAll(b);
			if (building != null)
				return;
			if (b.gameObject.activeInHierarchy && !b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			bool want = b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
			if (want != b.live) {
				b.live = want;
				Call(b, want ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Call(object target, string name, params object[] args)
		{
			var key = (target.GetType(), name, args.Length);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (var t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m != null)
				Invoke(m, target, args);
		}

		internal static void Invoke(MethodInfo m, object target, object[] args)
		{
			Guard(() => m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null));
		}

		static void Guard(Action action)
		{
			try {
				action();
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
		}

		// Coroutines: one step runs the body up to its next yield and records what it waits for.
		internal static void Advance(Coroutine co)
		{
			bool more = false;
			Guard(() => more = co.routine.MoveNext());
			if (co.done)
				return;
			if (!more) {
				Finish(co);
				return;
			}
			co.wait = co.routine.Current;
			co.readyFrame = frame + 1;
			if (co.wait is WaitForSeconds)
				co.until = Time.time + ((WaitForSeconds)co.wait).seconds;
		}

		internal static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		static void StopAll(MonoBehaviour b)
		{
			foreach (var co in coroutines.ToArray())
				if (co.owner == (object)b)
					Finish(co);
		}

		static void DestroyNow(Object o)
		{
			if (o == null)
				return;
			if (o is GameObject) {
				var go = (GameObject)o;
				if (go.transform.parentT != null)
					go.transform.parentT.children.Remove(go.transform);
				foreach (var g in go.Tree()) {
					foreach (var c in g.components.ToArray())
						Remove(c);
					g.destroyed = true;
					objects.Remove(g);
				}
			} else if (o is Component) {
				// Destroying a Transform is silently ignored here, where Unity logs an error
				// saying a Transform cannot be destroyed.
				if (o is Transform)
					return;
				Remove((Component)o);
				((Component)o).gameObject.components.Remove((Component)o);
			} else
				o.destroyed = true;
		}

		static void Remove(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null) {
				// Destroyed behaviours get OnDisable here but never OnDestroy, which Unity calls
				// on each destroyed behaviour whose Awake has run.
				if (b.live) {
					b.live = false;
					Call(b, "OnDisable");
				}
				StopAll(b);
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		// Scenes: loads and unloads take effect at the end of the frame.
		internal static void QueueLoad(string name, bool single, AsyncOperation op)
		{
			pendingScenes.Add(() => {
				if (single) {
					foreach (var go in objects.ToArray())
						if (go.transform.parentT == null)
							DestroyNow(go);
					loaded.Clear();
				}
				BuildScene(name);
				if (op != null)
					op.isDone = true;
			});
		}

		internal static bool Unload(string name)
		{
			if (!loaded.Remove(name))
				return false;
			foreach (var go in objects)
				if (go.scene == name && go.transform.parentT == null)
					pendingDestroy.Add(go);
			return true;
		}
	}
}

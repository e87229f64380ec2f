// Stand-in for the Unity engine's player loop: scenes, life cycle messages, Invoke, coroutines,
// Instantiate/Destroy, plus Time, Input, Application, Resources and the host-facing Engine class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 30f;
		public static string SceneName { get; private set; } = "";
		public static Action<string> Output = Console.WriteLine;

		class Inv { public MonoBehaviour owner; public string name; public double due; }
		class Co { public MonoBehaviour owner; public string name; public IEnumerator it; public double due; public int frame; public bool done; }
		internal static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<Inv> invokes = new List<Inv>();
		static List<Co> cos = new List<Co>();
		static List<(Object obj, double due)> kills = new List<(Object, double)>();
		static bool building, framing, dirty;
		static double clock;
		static int frame;
		internal static string pendingLoad;
		internal static TouchScreenKeyboard keyboard;

		// Awake waits while a scene is being built, and before any scene outside a frame (assets made at start).
		static bool Deferring { get { return building || (SceneName == "" && !framing); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object Load(string path) { Object o; resources.TryGetValue(path, out o); return o; }

		public static T Asset<T>(T obj) where T : Object
		{
			var g = obj is Component c ? c.go : obj as GameObject;
			if (!(g is null)) { g.asset = true; Sync(Behaviours(g)); }
			return obj;
		}

		public static void LoadScene(string name)
		{
			pendingLoad = null;
			foreach (var g in objects.ToArray()) if (g.tr.parentT is null && !g.asset) DestroyNow(g);
			invokes.RemoveAll(i => i.owner.destroyed);
			cos.RemoveAll(c => c.owner.destroyed);
			kills.RemoveAll(k => k.obj.destroyed);
			var build = scenes[name];
			SceneName = name;
			building = true;
			try { build(); } finally { building = false; }
			SyncAll();
			if (pendingLoad != null) LoadScene(pendingLoad);
		}

		public static void Frame()
		{
			framing = true;
			try
			{
				if (dirty) SyncAll();
				Input.down = Input.nextDown; Input.up = Input.nextUp;
				Input.nextDown = Input.nextUp = false;
				Time.deltaTime = FrameTime * Time.timeScale;
				clock += Time.deltaTime;
				frame++;
				var bs = SceneBehaviours();
				foreach (var b in bs) if (b.live && !b.started && Alive(b)) { b.started = true; Call(b, "Start"); }
				foreach (var b in bs) if (b.live && b.started && Alive(b)) Call(b, "Update");
				RunInvokes();
				RunCos();
				foreach (var b in bs) if (b.live && b.started && Alive(b)) Call(b, "LateUpdate");
				Input.down = Input.up = false;
				var due = kills.FindAll(k => k.due <= clock + 1e-6);
				kills.RemoveAll(k => k.due <= clock + 1e-6);
				foreach (var k in due) DestroyNow(k.obj);
			}
			finally { framing = false; }
			if (pendingLoad != null) LoadScene(pendingLoad);
		}

		static int Frames(float seconds) { return (int)Math.Ceiling(seconds / FrameTime - 1e-4); }
		public static void Step(float seconds) { for (int i = 0, n = Frames(seconds); i < n; i++) Frame(); }
		public static void Run(float seconds)
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0, n = Frames(seconds); i < n; i++)
			{
				Frame();
				var wait = (i + 1) * FrameTime * 1000 - sw.ElapsedMilliseconds;
				if (wait > 0) System.Threading.Thread.Sleep((int)wait);
			}
		}

		public static void MouseDown(Vector2 screenPos) { Input.mousePosition = screenPos; Input.nextDown = true; }
		public static void MouseUp(Vector2 screenPos) { Input.mousePosition = screenPos; Input.nextUp = true; }
		public static void FinishKeyboard(string text)
		{
			if (keyboard == null) return;
			keyboard.text = text;
			keyboard.done = true;
			keyboard = null;
		}
		public static void Pause(bool paused)
		{
			foreach (var b in SceneBehaviours()) if (b.live && Alive(b)) Call(b, "OnApplicationPause", new object[] { paused });
		}

		public static List<GameObject> SceneObjects()
		{
			var l = new List<GameObject>();
			foreach (var g in objects.ToArray()) if (g.tr.parentT is null && !g.asset && !g.destroyed) Walk(g, l.Add);
			return l;
		}

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.tr.parentT is null) DestroyNow(g);
			objects.Clear(); scenes.Clear(); resources.Clear(); invokes.Clear(); cos.Clear(); kills.Clear();
			pendingLoad = null; keyboard = null; SceneName = ""; dirty = false; clock = 0; frame = 0;
			Input.down = Input.up = Input.nextDown = Input.nextUp = false;
			Input.mousePosition = Vector3.zero;
			Time.timeScale = 1f; Time.deltaTime = 0f;
			global::IT_Gesture.Clear();
			global::GoogleMobileAd.Clear();
		}

		// --- life cycle ---
		static void Walk(GameObject g, Action<GameObject> f)
		{
			f(g);
			foreach (var t in g.tr.children.ToArray()) Walk(t.go, f);
		}
		internal static List<MonoBehaviour> Behaviours(GameObject g)
		{
			var l = new List<MonoBehaviour>();
			Walk(g, x => { foreach (var c in x.comps) if (c is MonoBehaviour m) l.Add(m); });
			return l;
		}
		static List<MonoBehaviour> SceneBehaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (var g in SceneObjects()) foreach (var c in g.comps) if (c is MonoBehaviour m) l.Add(m);
			return l;
		}
		static bool Alive(MonoBehaviour b) { return !b.destroyed && !b.go.destroyed && !b.go.IsAsset; }
		static void SyncAll() { dirty = false; Sync(SceneBehaviours()); }

		// Brings each behaviour to its state: Awake once when active, OnEnable/OnDisable, OnApplicationPause(false) once.
		internal static void Sync(List<MonoBehaviour> list)
		{
			// Unity runs Awake inside AddComponent or Instantiate before either returns. Here a
			// behaviour made while a scene is built, or before any scene outside a frame, gets
			// Awake only at the next SyncAll, after its fields have been set.
			if (Deferring) { dirty = true; return; }
			foreach (var b in list)
				if (!b.awoken && Alive(b) && b.go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
			foreach (var b in list)
			{
				bool on = b.awoken && Alive(b) && b.isActiveAndEnabled;
				if (on != b.live) { b.live = on; Call(b, on ? "OnEnable" : "OnDisable"); }
				if (!b.go.activeInHierarchy) StopCo(b, null);
			}
			foreach (var b in list)
				if (b.awoken && !b.pauseSent) { b.pauseSent = true; if (b.live) Call(b, "OnApplicationPause", new object[] { false }); }
		}

		internal static object Call(MonoBehaviour b, string name, object[] args = null, bool must = false)
		{
			MethodInfo m;
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out m))
			{
				int n = args == null ? 0 : args.Length;
				for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == n);
				methods[key] = m;
			}
			if (m == null)
			{
				if (must) Output("Trying to call method " + b.GetType().Name + "." + name + " that does not exist");
				return null;
			}
			try
			{
				var r = m.Invoke(b, args);
				if (r is IEnumerator it && !must) StartCo(b, name, it);
				return r;
			}
			catch (TargetInvocationException e) { Report(b, name, e.InnerException); return null; }
		}
		internal static void Report(Object o, string where, Exception e)
		{
			Output("Exception in " + o.GetType().Name + "." + where + ": " + e);
		}

		// --- invokes and coroutines, on scaled time ---
		internal static void AddInvoke(MonoBehaviour b, string name, float t) { invokes.Add(new Inv { owner = b, name = name, due = clock + t }); }
		internal static void CancelInvoke(MonoBehaviour b, string name) { invokes.RemoveAll(i => ReferenceEquals(i.owner, b) && i.name == name); }
		static void RunInvokes()
		{
			foreach (var i in invokes.Where(i => i.due <= clock + 1e-6).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Remove(i) || i.owner.destroyed) continue;
				Call(i.owner, i.name, null, true);
			}
		}

		internal static void StartCo(MonoBehaviour b, string name, IEnumerator it)
		{
			if (!b.go.activeInHierarchy)
			{
				Output("Coroutine '" + name + "' couldn't be started because the game object '" + b.name + "' is inactive!");
				return;
			}
			if (it == null) it = Call(b, name, null, true) as IEnumerator;
			if (it == null) return;
			var c = new Co { owner = b, name = name, it = it };
			cos.Add(c);
			Next(c);
		}
		internal static void StopCo(MonoBehaviour b, string name)
		{
			foreach (var c in cos) if (ReferenceEquals(c.owner, b) && (name == null || c.name == name)) c.done = true;
		}
		static void Next(Co c)
		{
			bool more;
			try { more = c.it.MoveNext(); }
			catch (Exception e) { Report(c.owner, c.name ?? "coroutine", e); more = false; }
			if (!more) { c.done = true; return; }
			c.frame = frame;
			var w = c.it.Current as WaitForSeconds;
			// Any yielded value other than WaitForSeconds resumes on the next frame, whereas Unity
			// waits for a yielded Coroutine to finish.
			c.due = w == null ? 0 : clock + w.seconds;
		}
		static void RunCos()
		{
			foreach (var c in cos.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (c.frame < frame && c.due <= clock + 1e-6) Next(c);
			}
			cos.RemoveAll(c => c.done);
		}

		// --- Instantiate / Destroy ---
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			var src = original is Component c0 ? c0.go : (GameObject)original;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var root = Copy(src, map);
			root.name = src.name + "(Clone)";
			root.tr.localPosition = pos ?? src.tr.position;
			root.tr.rotation = rot ?? src.tr.rotation;
			foreach (var o in map.Values) if (o is Component c && !(c is Transform)) Remap(c, map);
			Sync(Behaviours(root));
			return map[original];
		}
		static GameObject Copy(GameObject s, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, self = s.self };
			map[s] = g;
			map[s.tr] = g.tr;
			g.tr.localPosition = s.tr.localPosition; g.tr.rotation = s.tr.rotation; g.tr.localScale = s.tr.localScale;
			foreach (var c in s.comps)
			{
				if (c is Transform) continue;
				var n = (Component)c.Copy();
				n.Rebind(g);
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (var t in s.tr.children)
			{
				var ch = Copy(t.go, map);
				ch.tr.parentT = g.tr;
				g.tr.children.Add(ch.tr);
			}
			return g;
		}
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsValueType) f.SetValue(c, Map(f.GetValue(c), map));
		}
		static object Map(object v, Dictionary<Object, Object> map)
		{
			Object n;
			if (v is Object o) return map.TryGetValue(o, out n) ? n : o;
			if (v is Array a)
			{
				a = (Array)a.Clone();
				if (a.Rank == 1 && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) nl.Add(Map(x, map));
				return nl;
			}
			if (v is Delegate d)
			{
				Delegate r = null;
				foreach (var x in d.GetInvocationList())
					r = Delegate.Combine(r, x.Target is Object t && map.TryGetValue(t, out n) ? Delegate.CreateDelegate(d.GetType(), n, x.Method) : x);
				return r;
			}
			return v;
		}

		internal static void DestroyLater(Object obj, float t)
		{
			if (!(obj is null)) kills.Add((obj, t <= 0 ? double.MinValue : clock + t));
		}
		static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var b in Behaviours(g)) if (b.live) { b.live = false; Call(b, "OnDisable"); }
				if (!(g.tr.parentT is null)) g.tr.parentT.children.RemoveAll(x => ReferenceEquals(x, g.tr));
				Walk(g, x => { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; });
				objects.RemoveAll(x => x.destroyed);
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
				c.destroyed = true;
				c.go.comps.RemoveAll(x => ReferenceEquals(x, c));
			}
			else o.destroyed = true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		/// <summary>
		/// A writable field set each frame to FrameTime times timeScale, while Unity's deltaTime is
		/// a read-only value measured from real frame time.
		/// </summary>
		public static float deltaTime;
		public static float timeScale = 1f;
	}

	public static class Input
	{
		internal static bool down, up, nextDown, nextUp;
		public static Vector3 mousePosition;
		/// <summary>
		/// Only the left button is tracked, so any other button index always reads false, unlike
		/// Unity, which reports each button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.pendingLoad = name; }
		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Engine.Output("OpenURL " + url); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.Load(path); }
	}
}

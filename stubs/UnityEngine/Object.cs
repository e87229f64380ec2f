// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Dead(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, position, rotation); }
		public static void Destroy(Object obj, float t = 0f) { Engine.DestroyLater(obj, t); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool self = true, asset;
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			Engine.objects.Add(this);
		}
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.parentT is null || tr.parentT.go.activeInHierarchy); } }
		internal bool IsAsset { get { for (var t = tr; t != null; t = t.parentT) if (t.go.asset) return true; return false; } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			Engine.Sync(Engine.Behaviours(this));
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour m) Engine.Sync(new List<MonoBehaviour> { m });
			return c;
		}

		public T GetComponent<T>() { foreach (var c in comps) if (c is T x) return x; return default(T); }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T x) l.Add(x); return l.ToArray(); }
		public T GetComponentInChildren<T>() { var a = GetComponentsInChildren<T>(); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { var l = new List<T>(); Collect(this, l); return l.ToArray(); }
		static void Collect<T>(GameObject g, List<T> l)
		{
			if (!g.activeInHierarchy) return;
			foreach (var c in g.comps) if (c is T x) l.Add(x);
			foreach (var t in g.tr.children) Collect(t.go, l);
		}

		public static GameObject FindWithTag(string tag)
		{
			// An undefined tag simply finds nothing here, while Unity throws for a tag that is not
			// defined.
			foreach (var g in Engine.objects) if (!g.destroyed && g.tag == tag && g.activeInHierarchy && !g.IsAsset) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		internal virtual void Rebind(GameObject g) { go = g; destroyed = false; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	public sealed class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// Positions are only added, ignoring the parent's rotation and scale, which Unity's
			// world position takes into account.
			get { return parentT is null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT is null ? value : value - parentT.position; }
		}
		/// <summary>
		/// Always world +z whatever the rotation, unlike Unity, where forward follows the rotation.
		/// </summary>
		public Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// This does nothing, whereas in Unity it turns the transform toward the target.
		/// </summary>
		public void LookAt(Transform target) { }

		public void SetParent(Transform p)
		{
			var world = position;
			if (parentT != null) parentT.children.RemoveAll(x => ReferenceEquals(x, this));
			parentT = p;
			if (p != null) p.children.Add(this);
			position = world;
			Engine.Sync(Engine.Behaviours(go));
		}
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour m) Engine.Sync(new List<MonoBehaviour> { m });
			}
		}
		public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live, pauseSent;
		internal override void Rebind(GameObject g) { base.Rebind(g); awoken = started = live = pauseSent = false; }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		/// <summary>
		/// These return nothing, while Unity's StartCoroutine returns a Coroutine.
		/// </summary>
		public void StartCoroutine(string methodName) { Engine.StartCo(this, methodName, null); }
		public void StartCoroutine(IEnumerator routine) { Engine.StartCo(this, null, routine); }
		public void StopCoroutine(string methodName) { Engine.StopCo(this, methodName); }
	}
}

// Stand-in for the Unity engine (UnityEngine objects, life cycle, coroutines, frame loop): a plain .NET replacement that lets the game's scripts run; not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
	public class Object
	{
		string n;
		internal bool dead;
		Object Named { get { var c = this as Component; return c != null ? c.go : this; } }
		public string name { get { return Named.n; } set { Named.n = value; } }
		internal Object Copy() { return (Object)MemberwiseClone(); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.dead; }
		public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original); }
		public static Object Instantiate(Object original) { return Host.Clone(original); }
		public static void Destroy(Object obj) { if (obj) Host.doomed.Add(obj); }
		public static T FindObjectOfType<T>() where T : Object { return Host.Live().SelectMany(g => g.comps.Cast<Object>().Prepend(g)).OfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Host.Live().SelectMany(g => g.comps.Cast<Object>().Prepend(g)).OfType<T>().ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true, asset;
		internal int id = ++Host.ids;
		/// <summary>
		/// Any string is accepted here; Unity throws when a tag not defined in the project is set.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject(string name) : this(name, Host.roots) { }
		internal GameObject(string name, List<GameObject> home)
		{
			this.name = name;
			if (home != null) home.Add(this);
			// Every object gets a RectTransform here, where Unity gives a plain Transform unless
			// the object is UI.
			transform = (Transform)Host.Attach(this, typeof(RectTransform));
		}
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { var p = transform.par; return self && !dead && (p ? p.go.activeInHierarchy : !asset); } }
		public void SetActive(bool value)
		{
			if (value == self) return;
			bool was = activeInHierarchy;
			self = value;
			Host.Flip(this, was);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var q in r.types)
					if (!comps.Any(q.IsInstanceOfType)) AddComponent(q);
			var c = Host.Attach(this, t);
			if (activeInHierarchy) Host.Wake(c);
			return c;
		}
		public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return Sub(false).SelectMany(g => g.comps).OfType<T>().FirstOrDefault(); }
		internal IEnumerable<GameObject> Sub(bool all)
		{
			if (!all && !self) yield break;
			yield return this;
			foreach (var k in transform.kids.ToArray())
				foreach (var x in k.go.Sub(all)) yield return x;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return Host.Live().FirstOrDefault(g => g.tag == tag); }
		/// <summary>
		/// Matches the whole name only; Unity also accepts a slash-separated path.
		/// </summary>
		public static GameObject Find(string name) { return Host.Live().FirstOrDefault(g => g.name == name); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, on, started;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
	}

	public class Transform : Component
	{
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public void SetAsLastSibling() { SetParent(par, false); }
		/// <summary>
		/// worldPositionStays is ignored and position is never converted, since positions here are
		/// plain stored values.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var g = go;
			bool was = g.activeInHierarchy;
			if ((object)par != null) par.kids.Remove(this);
			else { Host.roots.Remove(g); Host.assets.Remove(g); }
			par = parent;
			if ((object)parent != null) parent.kids.Add(this);
			else (g.asset ? Host.assets : Host.roots).Add(g);
			Host.Flip(g, was);
		}
	}

	public sealed class RectTransform : Transform { }

	public class Behaviour : Component
	{
		[SerializeField] bool en = true;
		public bool enabled
		{
			get { return en; }
			set
			{
				if (en == value) return;
				en = value;
				if (!go.activeInHierarchy) return;
				if (value) Host.Wake(this); else Host.Off(this);
			}
		}
		public bool isActiveAndEnabled { get { return on; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.Start(this, routine); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator e;
		internal MonoBehaviour owner;
		internal bool done;
		internal int frame;
		internal Func<bool> ready;
		internal Coroutine parent, on;
	}

	public static class Host
	{
		internal static List<GameObject> roots = new List<GameObject>(), assets = new List<GameObject>();
		internal static List<Coroutine> cos = new List<Coroutine>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Action> next = new List<Action>();
		internal static int ids, frames;
		static List<Selectable> shown = new List<Selectable>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		public static bool quitRequested;
		public static event Action<float> Frame;
		public static event Action Cleared;

		internal static IEnumerable<GameObject> Live() { return roots.ToArray().SelectMany(r => r.Sub(false)); }

		// Engine message (Awake, Start, ...): the most derived declaration of any access; exceptions are logged as Unity does.
		internal static void Msg(object o, string m)
		{
			MethodInfo mi;
			var k = (o.GetType(), m);
			if (!methods.TryGetValue(k, out mi))
			{
				for (var t = k.Item1; t != null && mi == null; t = t.BaseType)
					mi = t.GetMethod(m, F, null, Type.EmptyTypes, null);
				methods[k] = mi;
			}
			if (mi == null) return;
			try
			{
				var r = mi.Invoke(o, null) as IEnumerator;
				if (r != null) Start((MonoBehaviour)o, r);
			}
			catch (TargetInvocationException x) { Debug.LogError(x.InnerException); }
		}

		internal static Component Attach(GameObject g, Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = g;
			g.comps.Add(c);
			return c;
		}

		internal static void Flip(GameObject g, bool was)
		{
			if (was != g.activeInHierarchy) if (was) Sleep(g); else Wake(g);
		}

		internal static void Wake(GameObject g)
		{
			foreach (var c in g.comps.ToArray())
			{
				if (!g.activeInHierarchy) return;
				Wake(c);
			}
			foreach (var k in g.transform.kids.ToArray())
				if (k.go.activeInHierarchy) Wake(k.go);
		}

		internal static void Wake(Component c)
		{
			if (c.dead) return;
			if (!c.awoken) { c.awoken = true; Msg(c, "Awake"); }
			var b = c as Behaviour;
			if (b != null && b.enabled && !c.on && !c.dead && c.go.activeInHierarchy) { c.on = true; Msg(c, "OnEnable"); }
		}

		internal static void Off(Component c)
		{
			if (c.on) { c.on = false; Msg(c, "OnDisable"); }
		}

		static void Sleep(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) { Off(c); Stop(c); }
			foreach (var k in g.transform.kids.ToArray()) Sleep(k.go);
		}

		internal static void Stop(Component c)
		{
			foreach (var co in cos) if (co.owner == (object)c) co.done = true;
		}

		internal static Coroutine Start(MonoBehaviour b, IEnumerator e)
		{
			if (!b.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine not started: " + b.name + " is inactive");
				return null;
			}
			var co = new Coroutine { e = e, owner = b };
			cos.Add(co);
			Resume(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			co.frame = frames;
			co.ready = null;
			co.on = null;
			bool more;
			try { more = co.e.MoveNext(); }
			catch (Exception x) { Debug.LogError(x); more = false; }
			if (co.done) return;
			if (!more)
			{
				co.done = true;
				var p = co.parent;
				if (p != null && !p.done && p.on == co) Resume(p);
				return;
			}
			object y = co.e.Current;
			var w = y as WaitForSeconds;
			var a = y as AsyncOperation;
			var c = y as Coroutine;
			if (w != null) { double t = Time.clock + w.s; co.ready = () => Time.clock + 1e-5 >= t; }
			else if (a != null) co.ready = () => a.isDone;
			else if (c == null && y is IEnumerator) c = Start(co.owner, (IEnumerator)y);
			if (c != null) { c.parent = co; co.on = c; co.ready = () => c.done; }
		}

		static void Kill(Object o)
		{
			if (!o) return;
			var g = o as GameObject;
			var c = o as Component;
			if (g != null)
			{
				if (g.activeInHierarchy) Sleep(g);
				foreach (var x in g.Sub(true).ToArray())
				{
					foreach (var k in x.comps) Gone(k);
					x.dead = true;
				}
				var p = g.transform.par;
				if ((object)p != null) p.kids.Remove(g.transform);
				roots.Remove(g);
				assets.Remove(g);
			}
			else if (c != null)
			{
				// Destroying a Transform is silently ignored here; Unity logs an error instead.
				if (c is Transform) return;
				Off(c);
				Gone(c);
				c.go.comps.Remove(c);
			}
			else o.dead = true;
		}

		static void Gone(Component c)
		{
			Stop(c);
			if (c.awoken) Msg(c, "OnDestroy");
			c.dead = true;
		}

		// Instantiate: copies the hierarchy, then serialized fields with references inside it pointed at the copy.
		internal static Object Clone(Object o)
		{
			var c = o as Component;
			var g = c != null ? c.go : o as GameObject;
			// Objects other than GameObjects and components get a shallow memberwise copy, so
			// their arrays and lists stay shared with the original, while Unity copies serialized
			// data.
			if (g == null) return o.Copy();
			var map = new Dictionary<object, object>();
			var r = Dup(g, map);
			foreach (var kv in map.ToArray())
			{
				var s = kv.Key as Component;
				if (s == null) continue;
				for (var t = s.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(F))
						if (Saved(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
							f.SetValue(kv.Value, Map(f.GetValue(s), map));
			}
			roots.Add(r);
			if (r.activeInHierarchy) Wake(r);
			return c != null ? (Object)map[c] : r;
		}

		static GameObject Dup(GameObject g, Dictionary<object, object> map)
		{
			// The copy keeps the original name; Unity gives the root clone a (Clone) suffix.
			var n = new GameObject(g.name, null) { self = g.self, tag = g.tag };
			map[g] = n;
			map[g.transform] = n.transform;
			foreach (var c in g.comps) if (!(c is Transform)) map[c] = Attach(n, c.GetType());
			foreach (var k in g.transform.kids)
			{
				var d = Dup(k.go, map);
				d.transform.par = n.transform;
				n.transform.kids.Add(d.transform);
			}
			return n;
		}

		static object Map(object v, Dictionary<object, object> map)
		{
			object r;
			if (v == null) return null;
			if (map.TryGetValue(v, out r)) return r;
			var a = v as Array;
			if (a != null)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
				return n;
			}
			var l = v as IList;
			// Values other than arrays and List<T>, including plain serializable classes, are
			// returned as they are and so stay shared with the original, whereas Unity copies
			// them.
			if (l == null || !v.GetType().IsGenericType || v.GetType().GetGenericTypeDefinition() != typeof(List<>)) return v;
			var m = (IList)Activator.CreateInstance(v.GetType());
			foreach (var x in l) m.Add(Map(x, map));
			return m;
		}

		static bool Saved(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		public static void Step(float seconds)
		{
			frames++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.clock += Time.deltaTime;
			Input.down = Input.pend;
			Input.pend = false;
			var todo = next.ToArray();
			next.Clear();
			foreach (var a in todo) a();
			var bs = Live().SelectMany(g => g.comps).OfType<Behaviour>().ToArray();
			foreach (var b in bs) if (!b.started && Ok(b)) { b.started = true; Msg(b, "Start"); }
			foreach (var b in bs) if (b.started && Ok(b)) Msg(b, "Update");
			foreach (var co in cos.ToArray())
				if (!co.done && co.frame != frames && (co.ready == null || co.ready())) Resume(co);
			cos.RemoveAll(x => x.done);
			if (Frame != null) Frame(Time.deltaTime);
			var d = doomed.ToArray();
			doomed.Clear();
			foreach (var o in d) Kill(o);
		}

		static bool Ok(Behaviour b) { return !b.dead && b.enabled && b.on; }

		public static void Run(float seconds, float frame = 1f / 30f)
		{
			for (double t = 0; t < seconds - 1e-6; t += frame) Step((float)Math.Min(frame, seconds - t));
		}

		public static void Clear()
		{
			foreach (var g in roots.Concat(assets).ToArray()) Kill(g);
			roots.Clear(); assets.Clear(); cos.Clear(); doomed.Clear(); next.Clear(); shown.Clear();
			Resources.reg.Clear();
			SceneManagement.SceneManager.builds.Clear();
			SceneManagement.SceneManager.loaded.Clear();
			Time.timeScale = 1;
			Time.clock = 0;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			quitRequested = Input.down = Input.pend = false;
			Shader.colors.Clear();
			Shader.floats.Clear();
			Social.reported.Clear();
			if (Cleared != null) Cleared();
		}

		public static T Create<T>(string name) where T : Component
		{
			var g = new GameObject(name) { self = false };
			var c = g.AddComponent<T>();
			FillAll(g, 0);
			g.SetActive(true);
			return c;
		}

		public static T CreatePrefab<T>(string name) where T : Component
		{
			var g = new GameObject(name, assets) { asset = true };
			var c = g.AddComponent<T>();
			FillAll(g, 0);
			return c;
		}

		static void FillAll(GameObject g, int d) { foreach (var c in g.comps.ToArray()) Fill(c, d); }

		public static void Fill(Component c) { Fill(c, 0); }

		// Null serialized references of the game's own classes get what a saved scene would hold.
		static void Fill(Component c, int d)
		{
			for (var t = c.GetType(); t != null && !(t.Namespace ?? "").StartsWith("UnityEngine"); t = t.BaseType)
				foreach (var f in t.GetFields(F))
				{
					Type ft = f.FieldType;
					string n = f.Name;
					// Unlike Unity, where an unassigned reference stays null, each empty one here
					// gets a new placeholder object, recursing up to four levels deep.
					if (!Saved(f) || f.GetValue(c) != null) continue;
					if (ft == typeof(Sprite) || ft == typeof(Material) || ft == typeof(AudioClip))
					{
						var o = (Object)Activator.CreateInstance(ft, true);
						o.name = n;
						f.SetValue(c, o);
					}
					else if (d < 4 && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
					{
						bool pre = n.EndsWith("Prefab");
						var k = new GameObject(n, pre ? assets : null) { asset = pre, self = pre };
						if (!pre)
						{
							k.transform.par = c.transform;
							c.transform.kids.Add(k.transform);
						}
						object v = k;
						if (typeof(Transform).IsAssignableFrom(ft)) v = k.transform;
						else if (ft != typeof(GameObject)) v = k.AddComponent(ft);
						FillAll(k, d + 1);
						f.SetValue(c, v);
						k.SetActive(true);
					}
				}
		}

		// Text dump of the active UI (texts, bars, buttons and toggles); numbers the buttons and toggles for Tap.
		public static string Screen()
		{
			var sb = new StringBuilder();
			shown.Clear();
			foreach (var g in Live())
				foreach (var c in g.comps)
				{
					var t = c as Text;
					var s = c as Selectable;
					var tg = c as Toggle;
					var bar = c as Slider;
					if (t != null && t.enabled) sb.AppendLine(t.text);
					else if (bar != null && bar.enabled) sb.AppendLine(g.name + " [" + new string('=', (int)Math.Round(bar.value * 10)).PadRight(10) + "]");
					else if (s != null && s.enabled && (s is Button || tg != null))
					{
						shown.Add(s);
						sb.Append("[" + shown.Count + "] ").Append(tg == null ? "" : tg.isOn ? "[x] " : "[ ] ")
							.Append(g.name).AppendLine(s.interactable ? "" : " (disabled)");
					}
				}
			return sb.ToString();
		}

		public static bool Tap(string numberOrName)
		{
			int i;
			Selectable s;
			if (int.TryParse(numberOrName, out i)) s = i > 0 && i <= shown.Count ? shown[i - 1] : null;
			else s = Live().SelectMany(g => g.comps).OfType<Selectable>()
				.Where(x => (x is Button || x is Toggle) && x.enabled && x.name == numberOrName).OrderBy(x => x.go.id).LastOrDefault();
			if (!s || !s.interactable || !s.isActiveAndEnabled) return false;
			var b = s as Button;
			if (b != null) b.onClick.Invoke();
			else ((Toggle)s).isOn = !((Toggle)s).isOn;
			return true;
		}

		public static void Back() { Input.pend = true; }
	}
}

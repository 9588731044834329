// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and coroutines.
// Lifecycle messages are found by reflection and run by the Host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public class Object {
	static int lastId;
	readonly int id = ++lastId;
	internal bool destroyed;
	string objectName;

	public virtual string name { get { return objectName; } set { objectName = value; } }
	public int GetInstanceID () { return id; }

	public static bool operator == (Object a, Object b) {
		bool na = a is null || a.destroyed, nb = b is null || b.destroyed;
		return na || nb ? na && nb : ReferenceEquals(a, b);
	}
	public static bool operator != (Object a, Object b) { return !(a == b); }
	public override bool Equals (object o) { return o is Object u ? this == u : o == null && destroyed; }
	public override int GetHashCode () { return id; }

	/// <summary>
	/// Takes effect at once and only for GameObjects, so any other Object passed in is left as it
	/// is, unlike Unity, which defers destruction to the end of the frame and also removes
	/// components passed to it.
	/// </summary>
	public static void Destroy (Object o) {
		GameObject g = o as GameObject;
		if (g == null) return;
		List<GameObject> all = g.transform.Tree().Select(t => t.gameObject).ToList();
		all.ForEach(x => x.destroyed = true);
		Host.Sync(g);
		foreach (GameObject x in all) {
			x.components.ForEach(c => c.destroyed = true);
			Host.objects.Remove(x);
		}
		g.transform.SetParent(null, false);
	}

	public static void DontDestroyOnLoad (Object o) {
		GameObject g = o as GameObject ?? ((Component) o).gameObject;
		g.transform.root.gameObject.keep = true;
	}

	public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
	public static T[] FindObjectsOfType<T> () where T : Object {
		return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	// Copies the whole hierarchy; references into it point at the copies, other references are kept.
	public static T Instantiate<T> (T original) where T : Object {
		GameObject src = original as GameObject ?? ((Component) (Object) original).gameObject;
		Dictionary<object, object> map = new Dictionary<object, object>();
		Host.building++;
		foreach (Transform t in src.transform.Tree()) {
			GameObject g = new GameObject(t.gameObject.name, t.GetType());
			g.tag = t.gameObject.tag;
			g.layer = t.gameObject.layer;
			g.active = t.gameObject.active;
			map[t.gameObject] = g;
			map[t] = g.transform;
			foreach (Component c in t.gameObject.components.Skip(1)) map[c] = g.Attach(c.GetType());
		}
		foreach (KeyValuePair<object, object> kv in map.ToList()) {
			if (!(kv.Key is Component)) continue;
			for (Type t = kv.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				// Copies every instance field, private and unserialized ones too, unlike Unity,
				// which copies only serialized fields.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(kv.Value, Remap(f.GetValue(kv.Key), map));
			}
		}
		GameObject copy = (GameObject) map[src];
		copy.transform.parentTransform = null;
		copy.name = src.name + "(Clone)";
		Host.building--;
		Host.Sync(copy);
		return (T) map[original];
	}

	static object Remap (object v, Dictionary<object, object> map) {
		if (v is Object && map.ContainsKey(v)) return map[v];
		if (v is Array a) {
			Array n = (Array) a.Clone();
			for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
			return n;
		}
		if (v is IList l && v.GetType().IsGenericType) {
			IList n = (IList) Activator.CreateInstance(v.GetType());
			foreach (object x in l) n.Add(Remap(x, map));
			return n;
		}
		if (v is IDictionary) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}
}

public sealed class GameObject : Object {
	internal readonly List<Component> components = new List<Component>();
	internal bool active = true, keep;
	public string tag = "Untagged";
	public int layer;

	public Transform transform { get { return (Transform) components[0]; } }
	public bool activeSelf { get { return active; } }
	public bool activeInHierarchy { get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

	public GameObject (string name, params Type[] types) {
		this.name = name;
		Type tt = types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
		Attach(tt);
		Host.objects.Add(this);
		foreach (Type t in types) if (t != tt) Attach(t);
		Host.Sync(this);
	}

	internal Component Attach (Type t) {
		Component c = (Component) Activator.CreateInstance(t);
		c.gameObject = this;
		components.Add(c);
		return c;
	}

	public T AddComponent<T> () where T : Component {
		T c = (T) Attach(typeof(T));
		Host.Sync(this);
		return c;
	}

	public void SetActive (bool value) {
		active = value;
		Host.Sync(this);
	}

	public T GetComponent<T> () { return components.OfType<T>().FirstOrDefault(); }
	public T[] GetComponents<T> () { return components.OfType<T>().ToArray(); }
	public T GetComponentInChildren<T> () { return GetComponentsInChildren<T>().FirstOrDefault(); }
	public T[] GetComponentsInChildren<T> () { return transform.Tree().SelectMany(t => t.gameObject.components).OfType<T>().ToArray(); }

	/// <summary>
	/// The options argument is ignored, so no error appears when nothing answers, unlike Unity with
	/// RequireReceiver, which logs one.
	/// </summary>
	public void SendMessage (string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		foreach (Component c in components.ToList()) Host.Call(c, methodName);
	}

	// A name, or a path "Root/Child" that walks down from an object of the first name; active objects only.
	public static GameObject Find (string name) {
		string[] path = name.Split(new[] {'/'}, 2);
		foreach (GameObject g in Host.objects) {
			if (g.name != path[0] || !g.activeInHierarchy) continue;
			Transform t = path.Length > 1 ? g.transform.Find(path[1]) : g.transform;
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
		}
		return null;
	}
}

public class Component : Object {
	internal bool awoken, live, started;

	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
	internal virtual bool isOn { get { return true; } }

	public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
	public T[] GetComponents<T> () { return gameObject.GetComponents<T>(); }
	public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T>(); }
}

public class Behaviour : Component {
	public bool enabled = true;
	internal override bool isOn { get { return enabled; } }
}

public class MonoBehaviour : Behaviour {
	internal readonly List<Coroutine> routines = new List<Coroutine>();

	// Runs to the first yield at once.
	public Coroutine StartCoroutine (IEnumerator routine) {
		Coroutine c = new Coroutine(routine);
		routines.Add(c);
		c.Step();
		return c;
	}

	public void StopAllCoroutines () {
		routines.ForEach(c => c.done = true);
		routines.Clear();
	}
}

public sealed class Coroutine {
	readonly IEnumerator routine;
	float until;
	Coroutine waitFor;
	int frame;
	internal bool done;

	internal Coroutine (IEnumerator routine) { this.routine = routine; }

	internal bool Ready { get { return !done && frame != Host.frame && Time.time >= until && (waitFor == null || waitFor.done); } }

	internal void Step () {
		frame = Host.frame;
		try {
			if (!routine.MoveNext()) { done = true; return; }
		} catch (Exception e) {
			done = true;
			Debug.LogError(e);
			return;
		}
		WaitForSeconds w = routine.Current as WaitForSeconds;
		until = w != null ? Time.time + w.seconds : 0;
		waitFor = routine.Current as Coroutine;
	}
}

public class WaitForSeconds {
	internal readonly float seconds;
	public WaitForSeconds (float seconds) { this.seconds = seconds; }
}
}

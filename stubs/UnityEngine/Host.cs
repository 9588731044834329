// Stand-in for the Unity engine: the host's frame loop and scene loading, with Time, Input, PlayerPrefs,
// Screen, Camera, Application, QualitySettings, GUI, Debug and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

// The program that loads the scripts: fixed 1/60 s frames, fixed steps of 0.02 s.
public static class Host {
	internal static readonly List<GameObject> objects = new List<GameObject>();
	internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
	internal static int building, fixedSteps;
	internal static bool quitting;
	internal static float levelLoad;
	internal static int frame;
	public static bool running;

	public static void Register (string scene, Action build) { scenes[scene] = build; }

	// A new run: the engine's state is cleared, PlayerPrefs read from the file, the first scene loaded.
	public static void Start (string scene, string prefsFile) {
		objects.ToList().ForEach(g => g.destroyed = true);
		objects.Clear();
		frame = fixedSteps = 0;
		Time.time = levelLoad = 0;
		quitting = false;
		running = true;
		Input.Clear();
		PlayerPrefs.Load(prefsFile);
		SceneManager.Reset();
		SceneManager.LoadScene(scene);
	}

	public static void Frame () {
		frame++;
		// Time advances by exactly 1/60 s each frame, whatever the wall clock does; Unity takes
		// time and deltaTime from the real frame time.
		Time.time = frame / 60f;
		Input.NextFrame();
		Each(null);
		while ((fixedSteps + 1) * 6 <= frame * 5) {
			fixedSteps++;
			Each("FixedUpdate");
			Physics.Step(Time.fixedDeltaTime);
		}
		Each("Update");
		foreach (MonoBehaviour b in Live().OfType<MonoBehaviour>()) {
			foreach (Coroutine c in b.routines.ToList()) if (b.live && c.Ready) c.Step();
			b.routines.RemoveAll(c => c.done);
		}
		Each("LateUpdate");
		// OnGUI runs once a frame here; Unity calls it once for each GUI event, often several
		// times a frame.
		Each("OnGUI");
		if (quitting) {
			Each("OnApplicationQuit");
			PlayerPrefs.Save();
			running = false;
		}
	}

	internal static List<Component> Live () {
		return objects.SelectMany(g => g.components).Where(c => c.live).ToList();
	}

	// Runs each live behaviour's pending Start, then the message.
	static void Each (string message) {
		foreach (Component c in Live()) {
			if (!c.live) continue;
			if (!c.started) {
				c.started = true;
				Call(c, "Start");
			}
			if (message != null && c.live) Call(c, message);
		}
	}

	internal static void Load (string scene) {
		foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) Object.Destroy(g);
		building++;
		scenes[scene]();
		building--;
		levelLoad = Time.time;
		foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Sync(g);
	}

	// Awake and OnEnable for what has become active, OnDisable and stopped coroutines for what has not.
	internal static void Sync (GameObject g) {
		foreach (Transform t in g.transform.Tree().ToList()) {
			foreach (Component c in t.gameObject.components.ToList()) {
				if (!c.awoken) {
					if (building > 0 || !t.gameObject.activeInHierarchy) continue;
					c.awoken = true;
					Call(c, "Awake");
				}
				bool on = t.gameObject.activeInHierarchy && c.isOn;
				if (on == c.live) continue;
				c.live = on;
				if (!on) (c as MonoBehaviour)?.StopAllCoroutines();
				Call(c, on ? "OnEnable" : "OnDisable");
			}
		}
	}

	// Calls a message on the component's type or its bases, any access; exceptions are logged, as the engine does.
	internal static void Call (Component c, string name, object arg = null) {
		int n = arg == null ? 0 : 1;
		(Type, string, int) key = (c.GetType(), name, n);
		if (!methods.TryGetValue(key, out MethodInfo m)) {
			for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == n);
			methods[key] = m;
		}
		try {
			m?.Invoke(c, n == 0 ? null : new[] {arg});
		} catch (TargetInvocationException e) {
			Debug.LogError(e.InnerException);
		}
	}
}

public static class Time {
	public static float time { get; internal set; }
	public static float deltaTime { get { return 1 / 60f; } }
	public static float fixedDeltaTime { get { return 0.02f; } }
	public static float timeSinceLevelLoad { get { return time - Host.levelLoad; } }
}

public enum KeyCode { Alpha1, Alpha2, Alpha3, T, Escape, F1, F2, F3, F4, F6 }

// Buttons, keys and axes that the host holds; a press starts in the first frame it is held.
public static class Input {
	static HashSet<string> held = new HashSet<string>(), now = new HashSet<string>(), before = new HashSet<string>();
	static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	public static Vector3 mousePosition;

	public static void Hold (string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
	public static void SetAxis (string name, float value) { axes[name] = value; }
	public static void Clear () { held.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
	internal static void NextFrame () { before = now; now = new HashSet<string>(held); }

	/// <summary>
	/// An axis gives exactly the value last set, with no smoothing or gravity, unlike Unity's input
	/// manager axes.
	/// </summary>
	public static float GetAxis (string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
	public static bool GetButton (string name) { return now.Contains(name); }
	public static bool GetButtonDown (string name) { return now.Contains(name) && !before.Contains(name); }
	public static bool GetButtonUp (string name) { return !now.Contains(name) && before.Contains(name); }
	/// <summary>
	/// Keys are looked up by their enum name among the held buttons, so a button with a key's name
	/// counts as that key; Unity keeps keys and buttons apart.
	/// </summary>
	public static bool GetKey (KeyCode key) { return GetButton(key.ToString()); }
	public static bool GetKeyDown (KeyCode key) { return GetButtonDown(key.ToString()); }
}

// Kept in a small text file: read when the host starts, written when the application quits.
public static class PlayerPrefs {
	static readonly Dictionary<string, int> values = new Dictionary<string, int>();
	static string path;

	public static int GetInt (string key, int defaultValue = 0) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
	public static void SetInt (string key, int value) { values[key] = value; }

	internal static void Load (string file) {
		path = file;
		values.Clear();
		if (File.Exists(file))
			foreach (string[] kv in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(kv => kv.Length == 2)) values[kv[0]] = int.Parse(kv[1]);
	}
	internal static void Save () { File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + kv.Value)); }
}

public struct Resolution { public int width, height; }

public static class Screen {
	public static int width = 1280, height = 720;
	// The display: a full-screen window takes its size.
	public static Resolution currentResolution = new Resolution { width = 1920, height = 1200 };

	public static void SetResolution (int w, int h, bool full) {
		// Here w and h are dropped when full is true; Unity switches to the given width and height
		// in full screen as well.
		width = full ? currentResolution.width : w;
		height = full ? currentResolution.height : h;
	}
}

public enum CameraClearFlags { Skybox, SolidColor }

public class Camera : Behaviour {
	public Rect rect = new Rect(0, 0, 1, 1);
	public CameraClearFlags clearFlags;
	public Color backgroundColor;
	public int cullingMask = -1;
	public float farClipPlane = 1000, depth;

	public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
}

public static class Application {
	public static void Quit () { Host.quitting = true; }
}

public static class QualitySettings {
	static int level = 5;
	public static void SetQualityLevel (int index) { level = index; }
	public static int GetQualityLevel () { return level; }
}

// Draws nothing.
public static class GUI {
	public static int depth;
	public static Color color;
	public static void DrawTexture (Rect position, Texture image) { }
}

public static class Debug {
	public static void Log (object message) { Console.Error.WriteLine(message); }
	public static void LogWarning (object message) { Console.Error.WriteLine("Warning: " + message); }
	public static void LogError (object message) { Console.Error.WriteLine("Error: " + message); }
	public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
}
}

namespace UnityEngine.SceneManagement {

public struct Scene {
	public string name { get; internal set; }
}

public static class SceneManager {
	static Scene active;
	public static event Action<Scene, Scene> activeSceneChanged;

	internal static void Reset () { activeSceneChanged = null; active = new Scene(); }
	public static Scene GetActiveScene () { return active; }

	// Destroys the scene's objects, builds the new scene, then raises activeSceneChanged; an unknown scene
	// and each handler's exception are logged.
	public static void LoadScene (string sceneName) {
		if (!Host.scenes.ContainsKey(sceneName)) {
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
			return;
		}
		Scene old = active;
		// The new scene is built at once, inside this call; Unity's LoadScene finishes loading in
		// the next frame.
		Host.Load(sceneName);
		active = new Scene { name = sceneName };
		foreach (Action<Scene, Scene> handler in activeSceneChanged?.GetInvocationList() ?? new Delegate[0]) {
			try {
				handler(old, active);
			} catch (Exception e) {
				Debug.LogError(e);
			}
		}
	}
}
}

/*
 * Boot restores each non-const, non-readonly static field of the game's assembly to the value
 * captured once after all class constructors ran, takes a fresh prefs file unless told to keep the
 * last one, sets a 1920 by 1200 screen and boots the game; Run forwards a line to Game.Run. Tests
 * run one at a time because they share these statics.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example anew, as a new run of the program: the game's statics back to their first values.
static class Play {
	public static string prefs;

	/// <summary>
	/// Each class constructor is forced to run first, so the values read are the initial ones; only
	/// references are saved, so an object changed in place keeps its changes.
	/// </summary>
	static readonly (FieldInfo f, object v)[] first = typeof(Player).Assembly.GetTypes()
		.Where(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return true; })
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

	public static void Boot (bool keepPrefs = false) {
		foreach ((FieldInfo f, object v) in first) f.SetValue(null, v);
		if (!keepPrefs) prefs = Path.GetTempFileName();
		Screen.currentResolution = new Resolution { width = 1920, height = 1200 };
		Game.Boot(prefs);
	}

	// From the title through Start into demoMain, with input back on.
	public static void Demo (bool keepPrefs = false) {
		Boot(keepPrefs);
		Run("50");
		Run("1 Start");
		Run("150");
	}

	public static string Run (string line) { return Game.Run(line); }

	public static Player Hero { get { return Player.trans.GetComponent<Player>(); } }
	public static Orudakoitan Oru { get { return Find<Orudakoitan>(); } }
	public static T Find<T> () where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	public static GameObject Obj (string path) { return GameObject.Find(path); }
	public static Animator Anim { get { return Obj("Player/Model").GetComponent<Animator>(); } }

	public static void Place (Vector3 position, float yaw) {
		Player.trans.position = position;
		Player.trans.eulerAngles = new Vector3(0, yaw, 0);
	}

	public static GameObject[] Active (string pool) {
		// Null when no active Player is found; otherwise only the pool members that are switched
		// on themselves.
		return Find<Player>() == null ? null : Obj(pool).GetComponent<ObjectPool>().pool.Where(g => g.activeSelf).ToArray();
	}

	public static object Field (object o, string name) {
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}
}

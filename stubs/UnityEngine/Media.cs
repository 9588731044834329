// Stand-in for the Unity engine: audio, animator, rendering and UI, without sound or drawing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class AudioClip : Object {
	public int samples, frequency;

	public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) {
		return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
	}
}

// timeSamples advances while playing; at the clip's end it wraps when looping, else it stops.
public class AudioSource : Behaviour {
	public AudioClip clip;
	public float volume = 1;
	public bool loop;
	public AudioClip lastOneShot;
	double position;

	public bool isPlaying { get; private set; }
	public int timeSamples { get { return (int) position; } set { position = value; } }

	public void Play () { isPlaying = clip != null; }
	public void Stop () { isPlaying = false; position = 0; }
	/// <summary>
	/// Only records the clip for tests to read; nothing sounds and volumeScale is ignored, unlike
	/// Unity, which plays the clip at the scaled volume.
	/// </summary>
	public void PlayOneShot (AudioClip oneShot, float volumeScale = 1) { lastOneShot = oneShot; }

	void Update () {
		if (!isPlaying) return;
		position += Time.deltaTime * clip.frequency;
		if (position < clip.samples) return;
		if (loop) position -= clip.samples;
		else Stop();
	}
}

public struct AnimatorStateInfo {
	readonly string state;
	internal AnimatorStateInfo (string state) { this.state = state; }
	public bool IsName (string name) { return state == name; }
}

// Parameters and the state each layer was last told to play; every layer starts in "New State". No clips.
public class Animator : Behaviour {
	readonly Dictionary<string, object> values = new Dictionary<string, object>();
	readonly Dictionary<int, string> layers = new Dictionary<int, string>();
	public float speed = 1;

	T Get<T> (string name) { return values.TryGetValue(name, out object v) ? (T) v : default(T); }
	public void SetBool (string name, bool value) { values[name] = value; }
	public bool GetBool (string name) { return Get<bool>(name); }
	/// <summary>
	/// The trigger stays true until it is overwritten, unlike Unity, where a trigger resets once a
	/// transition consumes it.
	/// </summary>
	public void SetTrigger (string name) { values[name] = true; }
	public void SetInteger (string name, int value) { values[name] = value; }
	public int GetInteger (string name) { return Get<int>(name); }
	public void SetFloat (string name, float value) { values[name] = value; }
	public void SetFloat (string name, float value, float dampTime, float deltaTime) {
		values[name] = dampTime > 0 ? Mathf.Lerp(GetFloat(name), value, deltaTime / dampTime) : value;
	}
	public float GetFloat (string name) { return Get<float>(name); }

	public void Play (string stateName, int layer = -1, float normalizedTime = 0) { layers[Math.Max(layer, 0)] = stateName; }
	public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) {
		return new AnimatorStateInfo(layers.TryGetValue(layer, out string s) ? s : "New State");
	}
	/// <summary>
	/// Always false, unlike Unity, which reports true while a layer blends between states; Play
	/// switches a layer's state at once.
	/// </summary>
	public bool IsInTransition (int layer) { return false; }
}

public class Renderer : Component {
	public bool enabled = true;
}

public class MeshRenderer : Renderer { }

public class SpriteRenderer : Renderer {
	public Sprite sprite;
	public Color color = Color.white;
}

public class Sprite : Object { }

public class Texture : Object { }

public class Texture2D : Texture {
	public Texture2D (int width, int height) { }
}

public class Material : Object {
	readonly Dictionary<string, float> floats = new Dictionary<string, float>();
	public Vector2 mainTextureOffset;

	public void SetFloat (string name, float value) { floats[name] = value; }
	public float GetFloat (string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
}

public static class RenderSettings {
	public static Material skybox;
}

// Alive for its duration after its object turns on.
public class ParticleSystem : Component {
	public float duration = 1;
	float born;

	void OnEnable () { born = Time.time; }
	public bool IsAlive () { return Time.time < born + duration; }
}

public class TextAsset : Object {
	public TextAsset (string text) { this.text = text; }
	public string text { get; }
}

public struct Keyframe {
	public float time, value;
	public Keyframe (float time, float value) { this.time = time; this.value = value; }
}

// Linear between keys.
public class AnimationCurve {
	readonly Keyframe[] keys;
	public AnimationCurve (params Keyframe[] keys) { this.keys = keys; }

	public float Evaluate (float t) {
		Keyframe a = keys.LastOrDefault(k => k.time <= t), b = keys.FirstOrDefault(k => k.time > t);
		if (t <= keys[0].time) return keys[0].value;
		if (b.time <= a.time) return a.value;
		return Mathf.Lerp(a.value, b.value, (t - a.time) / (b.time - a.time));
	}
}

public class CanvasGroup : Component {
	public float alpha = 1;
}
}

namespace UnityEngine.UI {

public class Image : Behaviour {
	public Color color = Color.white;
}

public class Text : Behaviour {
	public string text;
}
}

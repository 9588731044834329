/*
 * Persistent singleton that draws a full-screen tinted texture in OnGUI and animates its alpha.
 * With dir 1, Fade covers the screen and then uncovers it. It raises FadeStart at the beginning,
 * FadeMid while covered and FadeEnd when done, and can lerp an optional second color back to the
 * base color. With dir -1 it only uncovers. The static isFading flag drops new requests while a
 * fade runs.
 */
using System.Collections;
using UnityEngine;

public class Fader : MonoBehaviour {

	public delegate void FadeHandler();
	public static event FadeHandler FadeStart;
	public static event FadeHandler FadeMid;
	public static event FadeHandler FadeEnd;

	public static Fader Instance {get; private set;}

	public Texture2D fadeTexture;
	private static Color color;
	private static bool isFading = false;
	private static Color defaultColor = Color.black;

	public static Color Color {
		get {return color;}
		// The setter keeps the current alpha, so changing the tint does not disturb fade progress.
		set {color = new Color(value.r, value.g, value.b, color.a);}
	}
	
	private void Awake () {
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
		color = defaultColor;
		// Color.black has alpha 1, so this single dir -1 pass fades the game in from black at
		// startup.
		Fade(0.75f, 0.75f, 0, 0, default(Color), -1);
	}

	public static void Fade (float spOut = 0.75f, float spIn = 0.75f, float waitMid = 0, float waitDouble = 0, Color doubleFade = default(Color), int dir = 1) {
		Instance.StartCoroutine(CoFade(spOut, spIn, waitMid, waitDouble, doubleFade, dir));
	}

	private static IEnumerator CoFade (float spOut, float spIn, float waitMid, float waitDouble, Color doubleFade, int dir) {
		
		if (isFading) yield break;
		
		isFading = true;

		if (FadeStart != null) FadeStart();

		// dir -1 runs one pass. dir 1 runs two: a pass to opaque, then dir flips to -1 for a pass
		// back to clear.
		int fadeNum = dir == -1 ? 1 : 2;

		// Indexed by fadeNum - 1. With dir 1, the first pass (fadeNum 2) uses spOut and the second
		// uses spIn.
		float[] sp = new float[] {spIn, spOut};

		Color defCol = Color;
		defCol.a = 1;
		if (doubleFade != default(Color)) Color = doubleFade;

		while (fadeNum > 0) {

			while (dir == -1 && color.a > 0 || dir == 1 && color.a < 1) {
				// Alpha changes by deltaTime over the duration, so spOut 0.75 takes 0.75 s.
				color.a += dir * (Time.deltaTime / (sp[fadeNum - 1]));
				color.a = Mathf.Clamp01(color.a);
				yield return null;
			}


			if (doubleFade != default(Color)) {
				yield return new WaitForSeconds(waitDouble);
				float lrp = 0;
				// Runs only on the covering pass: the screen stays opaque while the tint shifts
				// from doubleFade to the base color.
				while (dir == 1 && lrp < 1) {
					lrp += dir * (Time.deltaTime / (sp[fadeNum - 1]));
					lrp = Mathf.Clamp01(lrp);
					color = Color.Lerp(doubleFade, defCol, lrp);
					yield return null;
				}
			}

			yield return new WaitForSeconds(waitMid);

			if (FadeMid != null && dir == 1) FadeMid();

			dir = -dir;
			fadeNum--;
		}

		if (FadeEnd != null) FadeEnd();
		isFading = false;
		// Resets the tint to black while keeping the alpha.
		Color = defaultColor;
	}

	private void OnGUI () {
		GUI.depth = -1000;
		GUI.color = Color;
		GUI.DrawTexture(new Rect (0 , 0, Screen.width, Screen.height), fadeTexture);
	}

}

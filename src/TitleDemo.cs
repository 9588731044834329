/*
 * Runs the title screen. Input is accepted only after a Fader fade-end event sets canGo. Start
 * fades out and loads the demo scene, and Jump toggles the controls image. A fade-start event
 * clears canGo and plays a sound, so presses during the fade are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TitleDemo : MonoBehaviour
{
  bool canGo, controlsFading;
  public Image controls;
  InputController input;
  public AudioClip[] sfx;
  AudioSource aS;
  public Material[] mat;

  void Start ()
  {
    input = GetComponent<InputController>();
    aS = GetComponent<AudioSource>();

    for (int i = 0; i < mat.Length; i++) {
      // Texture offsets are reset to zero so that any scrolling starts from the origin.
      mat[i].mainTextureOffset = new Vector2(0, 0);
    }

  }

	void OnEnable ()
	{
		Fader.FadeStart += StartFade;
		Fader.FadeEnd += EndFade;
	}

	void OnDisable ()
	{
		Fader.FadeStart -= StartFade;
		Fader.FadeEnd -= EndFade;
	}

  void Update ()
  {
    if (canGo) {
      if (input.Start (1)) {
        MenuStart ();
      }
      if (input.Jump (1)) {
        MenuControls ();
      }
    }
  }

  IEnumerator FadeControls () {
    // This guard stops a second press from starting an overlapping fade.
    if (controlsFading) {
      yield break;
    }
    controlsFading = true;
    float elapsedTime = 0;
    float sp = 0.3f;

    aS.clip = sfx [1];

    Color start = Color.clear;
    Color end = Color.white;

    // A fully opaque image fades out with clip 2, and any other alpha fades in with clip 1.
    if (controls.color.a == 1) {
      aS.clip = sfx [2];
      start = Color.white;
      end = Color.clear;
    }

    aS.Play();

    while (elapsedTime < sp) {
      elapsedTime += Time.deltaTime;
      controls.color = Color.Lerp (start, end, elapsedTime / sp);
      yield return null;
    }
    controlsFading = false;
  }

  public void MenuStart ()
  {
    Fader.Fade (1.5f, 0.75f);
    SceneHandler.ChangeScene ("demoMain");
  }

  public void MenuControls ()
  {
    StartCoroutine (FadeControls());
  }

	void StartFade ()
	{
      if (canGo) {
        canGo = false;
        aS.clip = sfx [3];
        aS.Play();
      }
	}

	void EndFade ()
	{
		canGo = true;
	}

}

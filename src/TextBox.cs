/*
 * Shows dialogue with a typewriter effect. Talk makes the box visible and starts Typewriter unless
 * it is already running. Typewriter appends one character per step, playing a sound and waiting
 * between steps. Pressing T mid-typing drops the waits so the rest appears at once. Marker
 * characters switch colored runs on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextBox : MonoBehaviour
{
  string textTyping;
  bool typing, isColoring, interrupt;
  Text textOutput;
  AudioSource sfx;
  CanvasGroup canvasGroup;
  InputController input;

  // Variables de tags.
  char[] endTags = new char[] { '[', ']' };
  /// <summary>
  /// Each marker's index selects the color at the same index, and any marker ends the current
  /// colored run.
  /// </summary>
  char[] code = new char[] { '|', '`', '{', '}' };
  string[] color = new string[] { "0AFF83FF", "FF0000FF", "00D4FFFF", "FFFF00FF" }; // verde, rojo, turquesa, amarillo
  string colorEnd = "</color>";

  float typeTime = 0.02f;

  void Start ()
  {
    textOutput = transform.Find ("Text").GetComponent<Text> ();
    sfx = GetComponent<AudioSource> ();
    canvasGroup = GetComponent<CanvasGroup> ();
    input = GetComponent<InputController> ();
  }

  void Update ()
  {
    if (typing && Input.GetKeyDown (KeyCode.T)) {
      interrupt = true;
    }
  }

  // Hablar o mostrar texto.
  public void Talk (string txt)
  {
    canvasGroup.alpha = 1;
    if (!typing) {
      StartCoroutine (Typewriter (txt, typeTime));
    }
  }

  IEnumerator Typewriter (string txt, float t)
  {
    typing = true;

    for (int i = 0; i < txt.Length; i++) {
      int codeIndex = System.Array.IndexOf (code, txt [i]);
      if (codeIndex > -1) {
        isColoring = !isColoring;
        if (isColoring) {
          // The opening and closing tags are added together, so later characters are inserted
          // before the closing tag.
          textTyping += "<color=#" + color [codeIndex] + ">" + colorEnd;
        }
        // This skips the marker itself, and a marker at the end of the string ends typing.
        i++;
        if (i >= txt.Length) {
          break;
        }
      }
      if (isColoring) {
        textTyping = textTyping.Insert (textTyping.Length - colorEnd.Length, txt [i].ToString ());
      } else {
        textTyping += txt [i];
      }
      textOutput.text = textTyping;

      // Sonido de arranque y tardañza en escupir letras.
      if (!interrupt) {
        sfx.Play ();
        yield return new WaitForSeconds (t);
      }
    }
    textTyping = string.Empty;
    typing = false;
    interrupt = false;
    yield return null;
  }
}

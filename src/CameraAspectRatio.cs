/*
 * Keeps the attached camera's view at a 16:9 shape by letterboxing or pillarboxing it inside the
 * window. Start can add a black background camera, picks the resolution from PlayerPrefs, and then
 * runs SetAspect. F1 to F3 choose and save a new resolution, and F4 reapplies the current one.
 * SetAspect sets the resolution, waits one frame, and then shrinks the camera's viewport rect.
 */
using System.Collections;
using UnityEngine;

public class CameraAspectRatio : MonoBehaviour {

	private static Vector2 defSize = Vector2.zero;

	private Camera myCamera;
	private Vector2[] sizes = new Vector2[] {new Vector2 (1920, 1080), new Vector2 (1280,720), new Vector2 (640, 360)};
	private Vector2 aspRatio = new Vector2 (16, 9);

	public bool createBoxCamera = true;

	private void Start () {

		if (createBoxCamera) CreateBoxCamera();

		myCamera = GetComponent<Camera>();

		// defSize is static, so only the first instance in a session reads the saved index. The
		// index is clamped to 0..2 to stay inside sizes, and the default 1 picks 1280x720.
		if (defSize == Vector2.zero) defSize = sizes[Mathf.Clamp(PlayerPrefs.GetInt("ScreenSize", 1),0,2)];

		StartCoroutine(SetAspect());
	}

	private void Update () {
		if (Input.GetKeyDown(KeyCode.F1)) {
			PlayerPrefs.SetInt("ScreenSize", 0);
			defSize = sizes[0];
			StartCoroutine(SetAspect());
		}
		if (Input.GetKeyDown(KeyCode.F2)) {
			PlayerPrefs.SetInt("ScreenSize", 1);
			defSize = sizes[1];
			StartCoroutine(SetAspect());
		}
		if (Input.GetKeyDown(KeyCode.F3)) {
			PlayerPrefs.SetInt("ScreenSize", 2);
			defSize = sizes[2];
			StartCoroutine(SetAspect());
		}
		if (Input.GetKeyDown(KeyCode.F4)) {
			StartCoroutine(SetAspect());
		}
	}

	private IEnumerator SetAspect () {
		Screen.SetResolution((int) defSize.x, (int) defSize.y, GameManager.toggleFullScreen);
		// Waits one frame so that Screen.width and Screen.height report the new resolution.
		yield return null;

		float targetAspect = aspRatio.x / aspRatio.y;

		float windowAspect = (float) Screen.width / Screen.height;

		float scaleHeight = windowAspect / targetAspect;

		float scaleWidth = 1 / scaleHeight;

		// For example, a 4:3 window gives windowAspect 1.333 and scaleHeight 0.75, so the rect is
		// full width and 75% high, with 0.125 bars top and bottom.
		if (scaleHeight < 1) myCamera.rect = new Rect(0, (1 - scaleHeight) / 2, 1, scaleHeight);
		else myCamera.rect = new Rect((1 - scaleWidth) / 2, 0, scaleWidth, 1);
	}

	/// <summary>
	/// This camera draws nothing because its cullingMask is 0, and at depth -500 it renders first.
	/// It clears to black, so the area outside the main camera's rect shows black bars.
	/// </summary>
	private void CreateBoxCamera () {
		GameObject bg = new GameObject("Aspect Ratio Box", typeof(Camera));
		bg.transform.parent = transform;
		bg.transform.position = transform.position;
		bg.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		bg.GetComponent<Camera>().backgroundColor = Color.black;
		bg.GetComponent<Camera>().cullingMask = 0;
		bg.GetComponent<Camera>().farClipPlane = 0.4f;
		bg.GetComponent<Camera>().depth = -500;
	}
}

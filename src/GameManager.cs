/*
 * Persistent singleton for global keys. Holding Escape quits, keys 1 to 3 set quality levels, and
 * F4 flips the static fullscreen flag that CameraAspectRatio passes to Screen.SetResolution. The
 * flag is loaded from PlayerPrefs in Awake and saved in OnApplicationQuit.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public static GameManager Instance {get; private set;}

	public static bool toggleFullScreen = false;
	
	private void Awake () {

		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		// Any stored value above 0 counts as fullscreen.
		toggleFullScreen = PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", 0) > 0;
	}

	private void Update () {
		if (Input.GetKey(KeyCode.Escape)) Application.Quit();

		if (Input.GetKeyDown(KeyCode.Alpha1)) QualitySettings.SetQualityLevel(5);
		if (Input.GetKeyDown(KeyCode.Alpha2)) QualitySettings.SetQualityLevel(4);
		if (Input.GetKeyDown(KeyCode.Alpha3)) QualitySettings.SetQualityLevel(2);
		if (Input.GetKeyDown(KeyCode.F4)) toggleFullScreen = !toggleFullScreen;
	}

	private void OnApplicationQuit () {
		int x = toggleFullScreen ? 1 : 0;
		PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", x);
	}

}

/*
 * Drives the game from text: Main boots the host on the title scene, reads lines from standard
 * input and prints Run's status for each, until input ends or the game stops running.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The start: loads the title scene and plays lines of input, each "FRAMES [NAME[=VALUE]]..." or "scene NAME [DOOR]".
public static class Game {

	public static void Boot (string prefsFile = "playerprefs.txt") {
		Scenes.Register();
		Host.Start("title", prefsFile);
	}

	// Holds the named buttons, keys and axes for that many frames, then tells the status.
	public static string Run (string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return Status();
		if (words[0] == "scene") {
			SceneHandler.ChangeScene(words[1], words.Length > 2 ? int.Parse(words[2]) : -1);
			return Status();
		}
		// Input is cleared first, so each line sets the whole held state and anything not named on
		// it is released.
		Input.Clear();
		foreach (string word in words.Skip(1)) {
			// Underscores become spaces in a name, because the line's words are split on spaces.
			string[] nv = word.Replace('_', ' ').Split('=');
			if (nv.Length == 1) Input.Hold(nv[0], true);
			else if (nv[0] == "Mouse") Input.mousePosition = new Vector3(Number(nv[1].Split(',')[0]), Number(nv[1].Split(',')[1]), 0);
			else Input.SetAxis(nv[0], Number(nv[1]));
		}
		// Frames stop early once the host stops running after a quit.
		for (int i = int.Parse(words[0]); i > 0 && Host.running; i--) Host.Frame();
		return Status();
	}

	static float Number (string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static string Status () {
		Transform p = Player.trans != null && Player.trans.gameObject.activeInHierarchy ? Player.trans : null;
		GameObject text = GameObject.Find("TextBox/Text");
		return string.Format(CultureInfo.InvariantCulture, "t={0:F2} scene={1} player={2} facing={3:F0} energy={4} zenny={5} text=\"{6}\" enemies=[{7}]",
			Time.time, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, p != null ? p.position.ToString() : "none",
			p != null ? p.eulerAngles.y : 0, HUDEnergy.energy, HUDEnergy.zenny, text != null ? text.GetComponent<Text>().text : "",
			string.Join(",", UnityEngine.Object.FindObjectsOfType<Enemy>().Select(e => e.hp)));
	}

	public static void Main () {
		Boot();
		string line;
		while (Host.running && (line = Console.ReadLine()) != null) Console.WriteLine(Run(line));
		// When input ends with the game still running, Quit sets the flag and one more frame runs
		// OnApplicationQuit and writes PlayerPrefs.
		if (!Host.running) return;
		Application.Quit();
		Host.Frame();
	}
}

/*
 * Wraps Unity's input axes and buttons so gameplay reads them through one place that can be muted.
 * The static disabled flag silences every instance, disabledLocal silences only this one, and
 * while either is set every query returns zero or false.
 */
using UnityEngine;

public class InputController : MonoBehaviour {

	public static bool disabled = false;
	public bool disabledLocal;

	private void Start () {

	}

	private void Update () {
	}

	/// <summary>
	/// Returns movement on the X/Z plane.
	/// </summary>
	public Vector3 Axis1 () {
		if (disabled || disabledLocal) {
			return Vector3.zero;
		}
		Vector3 dir = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		
		//Deadzone
		if (dir.sqrMagnitude < 0.01f) dir = Vector3.zero;
		//Normalize if outside unit circle
		if (dir.sqrMagnitude > 1) dir.Normalize();

		// For example, input (1,0,1) has sqrMagnitude 2 and is normalized to about
		// (0.707,0,0.707). A stick offset below 0.1 in length returns zero.
		return dir;
	}

	/// <summary>
	/// press picks the mode: 0 means held, 1 pressed this frame, 2 released this frame, and any
	/// other value acts as 0. Attack, Jump and Etc follow the same pattern.
	/// </summary>
	public bool Start (int press = 0) {
		if (disabled || disabledLocal) return false;
		bool button = Input.GetButton("Start");
		if (press == 1) button = Input.GetButtonDown("Start");
		if (press == 2) button = Input.GetButtonUp("Start");

		return button;
	}

	public bool Attack (int press = 0) {
		if (disabled || disabledLocal) return false;
		bool button = Input.GetButton("Attack");
		if (press == 1) button = Input.GetButtonDown("Attack");
		if (press == 2) button = Input.GetButtonUp("Attack");

		return button;
	}

	public bool Jump (int press = 0) {
		if (disabled || disabledLocal) return false;
		bool button = Input.GetButton("Jump");
		if (press == 1) button = Input.GetButtonDown("Jump");
		if (press == 2) button = Input.GetButtonUp("Jump");

		return button;
	}

	public bool Etc (int press = 0) {
		if (disabled || disabledLocal) return false;
		bool button = Input.GetButton("Etc");
		if (press == 1) button = Input.GetButtonDown("Etc");
		if (press == 2) button = Input.GetButtonUp("Etc");

		return button;
	}
}

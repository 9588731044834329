/*
 * Re-enables this renderer after something has hidden it, once PlayerCamera.hitWall no longer
 * refers to this object.
 */
using UnityEngine;

public class WallCast : MonoBehaviour {

	private Renderer rend;
	private int myID;

	private void Awake () {
		rend = GetComponent<Renderer>();
		myID = gameObject.GetInstanceID();
	}

	private void LateUpdate () {
		if (!rend.enabled && myID != PlayerCamera.hitWall.gameObject.GetInstanceID()) {
			rend.enabled = true;
		}
	}
}

/*
 * Holds a door's ID number; the demo scene's one door gets 1.
 */
using UnityEngine;

public class DoorScene : MonoBehaviour {

	public int myID;
}

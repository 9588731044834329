/*
 * Spins the object about its vertical axis at 70 degrees per second.
 */
using UnityEngine;

public class SturmRun : MonoBehaviour
{
	void Update ()
	{
		transform.Rotate (0, 70f * Time.deltaTime, 0f);
	}
}

/*
 * Turns the scene's skybox by speed degrees per second, keeping the angle within one full turn in
 * the sign of speed.
 */
using UnityEngine;

public class SkyboxRotate : MonoBehaviour {

	public float speed = -0.5f;
	private float rot;

	private void Update () {
		rot += speed * Time.deltaTime;
			if (speed < 0) rot %= -360;
			else rot %= 360;
		RenderSettings.skybox.SetFloat("_Rotation", rot);
	}
}

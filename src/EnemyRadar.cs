/*
 * Detects the player for its parent Enemy. Each physics step it casts a ray from above itself
 * toward a point above the player, but only inside a forward cone. On the first Player-tagged hit
 * it enlarges its trigger sphere, raises OnRadar and calls PlayerFound. When the player leaves the
 * trigger, or the component is disabled, RadarOff reverses this.
 */
using UnityEngine;

public class EnemyRadar : MonoBehaviour {

	public delegate void RadarAction (bool tf, bool playSfx);
	public static event RadarAction OnRadar;

	public float expandedRadius;
	public float raycastAngle = 140;
	public float raycastSourceHeight = 1;
	public float raycastTargetHeight = 5;
	public bool playSound = true;

	private SphereCollider sc;
	private Transform trans;
	private Transform playerTrans;
	private Enemy enemy;
	/// <summary>
	/// Inspector radius of the trigger. It is used both as the ray length and as the value restored
	/// by RadarOff.
	/// </summary>
	private float originalRadius;
	private bool spotted;

	private void Awake () {
		sc = GetComponent<SphereCollider>();
		trans = GetComponent<Transform>();
		playerTrans = GameObject.Find("Player").GetComponent<Transform>();
		enemy = trans.parent.GetComponent<Enemy>();
		originalRadius = sc.radius;
	}

	private void OnDisable () {
		RadarOff();
	}

	private void FixedUpdate () {
		RaycastHit hit;
		Vector3 start = trans.position + Vector3.up * raycastSourceHeight;
		Vector3 dir = (playerTrans.position + Vector3.up * raycastTargetHeight - start).normalized;

		// Compares against half the cone: with the default 140, the player must be within 70
		// degrees of forward.
		if (Vector3.Angle(dir, trans.forward) < raycastAngle / 2) {
			if (Physics.Raycast(start, dir, out hit, originalRadius)) {
				Debug.DrawRay(start, dir * originalRadius, Color.red);
				// spotted keeps the events from firing again on every physics step.
				if (!spotted && hit.transform.tag == "Player") {
					sc.radius = expandedRadius;
					if (OnRadar != null) OnRadar(true, playSound);
					spotted = true;
					if (enemy != null) enemy.PlayerFound();
				}
			}
		}
	}

	private void OnTriggerExit (Collider other) {
		if (other.tag == "Player") {
			RadarOff();
		}
	}

	private void RadarOff () {
		// Guarded so that an exit or disable without a prior sighting does nothing.
		if (spotted) {
			sc.radius = originalRadius;
			if (OnRadar != null) OnRadar(false, false);
			spotted = false;
			if (enemy != null) enemy.PlayerLost();
		}
	}
}

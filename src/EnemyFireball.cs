/*
 * Pooled projectile that flies straight at a point above the player while spinning. It deactivates
 * when it hits terrain, when it hits the player (after dealing damage), or after timeToDeactivate
 * seconds. Setup must run on each activation because it sets the direction and the deadline.
 */
using UnityEngine;

public class EnemyFireball : MonoBehaviour {

	public int myPower = 30;
	public float moveSpeed = 20;
	public float rotateSpeed = 1000;
	public float timeToDeactivate = 5;

	private float ttd;
	private Vector3 dir;

	private void Update () {
		transform.Translate(dir * moveSpeed * Time.deltaTime, Space.World);
		transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);

		if (Time.time > ttd) gameObject.SetActive(false);
	}

	public void Setup (float playerHeight) {
		transform.LookAt(Player.trans.position - Vector3.up * 180);
		// The direction is fixed here and never updated, so the fireball does not home in.
		dir = (Player.trans.position + Vector3.up * playerHeight - transform.position).normalized;
		ttd = Time.time + timeToDeactivate;
	}

	private void OnTriggerEnter (Collider other) {
		if (other.gameObject.GetComponent<TerrainType>() != null) {
			gameObject.SetActive(false);
			return;
		}

		Player p = other.gameObject.GetComponent<Player>();
		if (p != null) {
			gameObject.SetActive(false);
			p.TakeDamage(myPower, -dir, 0);
			return;
		}
	}
}

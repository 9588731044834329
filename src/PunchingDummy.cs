/*
 * Pushes a rigidbody away from the player when it takes damage.
 */
using UnityEngine;

public class PunchingDummy : MonoBehaviour, IDamageable
{
	Rigidbody rb;
	Transform player;

	void Awake ()
	{
		rb = GetComponent<Rigidbody >();
		player = GameObject.Find ("Player").transform;
	}

	public void TakeDamage (int damage, bool kb)
	{
		Vector3 dir = player.position - transform.position;
		// The negated direction points away from the player, and the force scales with damage: 2
		// damage gives a force of 60.
		dir = - dir.normalized;
		rb.velocity = Vector3.zero;
		rb.AddForce (dir * 30 * damage);
	}
}

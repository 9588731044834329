/*
 * Base class for damageable enemies. Awake finds child parts and scene objects by name. TakeDamage
 * lowers hp and calls the virtual Knockback and Dying hooks. Subclasses call Die to spawn a pooled
 * explosion, drop pickups and deactivate.
 */
using UnityEngine;

public class Enemy : MonoBehaviour, IDamageable {

	protected bool dead = false;

	protected Transform model;

	public int hp = 10;
	public int attack = 15;
	public float explosionSize = 5;

	protected PickupSpawn pickupSpawn;
	protected Rigidbody rb;
	protected Transform player;
	protected ObjectPool explosionPool;
	protected Transform explosionPoint;

	protected virtual void Awake () {
		model = transform.Find("Model");
		pickupSpawn = gameObject.GetComponentInChildren<PickupSpawn>();
		rb = GetComponent<Rigidbody>();
		player = GameObject.Find("Player").transform;
		explosionPool = GameObject.Find("Pool - Explosions").GetComponent<ObjectPool>();
		explosionPoint = transform.Find("ExplosionPoint");
	}

	public virtual void TakeDamage (int damage, bool knockback) {
		// The dead flag blocks all damage once hp reaches zero, so Dying runs only once.
		if (dead) return;

		hp -= damage;
		if (knockback) Knockback();
		if (hp <= 0) {
			dead = true;
			Dying();
		}
	}

	/// <summary>
	/// Empty here. Base TakeDamage never calls Die, so subclasses decide when death completes.
	/// </summary>
	protected virtual void Dying () {

	}

	protected virtual void Die () {
		if (explosionPoint != null) Explode(explosionPoint.position);
		if (pickupSpawn != null) pickupSpawn.Generate();
		gameObject.SetActive(false);
	}

	protected virtual void Explode (Vector3 pos) {
		// Activate may return null, and then no explosion is set up.
		Explosion e = explosionPool.Activate(pos, -1)?.GetComponent<Explosion>();
		if (e != null) e.Setup(explosionSize);
	}

	protected virtual void Knockback () {

	}

	public virtual void PlayerFound () {
	}

	public virtual void PlayerLost () {
	}
}

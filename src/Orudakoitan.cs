/*
 * Turret enemy that spins its head. While the radar reports the player, it fires a pooled fireball
 * from 4.5 units up every shootTime seconds. On death it explodes its base, raises the head along
 * headCurve, and then calls Die.
 */
using System.Collections;
using UnityEngine;

public class Orudakoitan : Enemy {

	public AnimationCurve headCurve;
	public float shootTime = 2;

	private Transform head;
	private Transform body;
	private ObjectPool fireballPool;
	
	/// <summary>
	/// Start runs after the base Awake, so model is already assigned.
	/// </summary>
	private void Start () {
		head = model.Find("orudakoitanHead");
		body = model.Find("orudakoitanBase");
		fireballPool = GameObject.Find("Pool - EnemyFireballs").GetComponent<ObjectPool>();
	}

	private void Update () {
		head.Rotate(0,0,180 * Time.deltaTime);
	}

	public override void TakeDamage (int damage, bool knockback) {
		base.TakeDamage(damage, knockback);
	}

	public override void PlayerFound () {
		StartCoroutine(Shoot());
	}

	public override void PlayerLost () {
		StopAllCoroutines();
	}

	protected override void Dying () {
		Explode(body.position);
		body.gameObject.SetActive(false);
		StartCoroutine(OruDeath());
	}

	private IEnumerator OruDeath () {
		float lrp = 0;
		while (lrp <= 1.0f) {
			// lrp rises 2.5 per second, so the head rise lasts about 0.4 s.
			lrp += Time.deltaTime * 2.5f;
			head.localPosition = Vector3.Lerp(Vector3.zero, new Vector3 (0,5.3f), headCurve.Evaluate(lrp));
			yield return null;
		}

		Die();
	}

	private IEnumerator Shoot () {
		if (dead) yield break;

		EnemyFireball fb = fireballPool.Activate(transform.position + Vector3.up * 4.5f, -1)?.GetComponent<EnemyFireball>();
		if (fb != null) fb.Setup(4.5f);
		yield return new WaitForSeconds(shootTime);

		// Each shot starts a fresh coroutine, making a loop that ends when dead is set or
		// StopAllCoroutines runs.
		StartCoroutine(Shoot());
		yield break;
	}
}

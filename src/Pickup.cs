/*
 * Pooled collectible worth energy or zenny. Setup picks the mesh from the type and value index,
 * launches the pickup with a random force and starts Vanish, which flickers it after 6 s and
 * deactivates it at 7 s. Touching the Player adds to HUDEnergy's static counters, plays a sound
 * and lets the animator run, and the animation's AnimationEnd event deactivates it.
 */
using System.Collections;
using UnityEngine;

public class Pickup : MonoBehaviour {

	public enum PickupType {Energy, Zenny};

	public PickupType myType;
	public int value;

	public MeshRenderer[] energyRend;
	public MeshRenderer[] zennyRend;

	private Rigidbody rb;
	private Animator animator;
	private BoxCollider boxCollider;
	private AudioSource[] aS;
	/// <summary>
	/// value is an index into these arrays, not an amount: energy takes 0..1 and zenny takes 0..4.
	/// </summary>
	private int[] energyValue = new int[]{30, 90};
	private int[] zennyValue = new int[]{50, 100, 250, 500, 1000};
	private MeshRenderer currentRend;

	private void Awake () {
		rb = GetComponent<Rigidbody>();
		animator = GetComponent<Animator>();
		boxCollider = transform.Find("pickups").GetComponent<BoxCollider>();
		aS = GameObject.Find("Canvas/EnergyBar").GetComponents<AudioSource>();
		// Default renderer, so OnDisable has something to hide before the first Setup.
		currentRend = energyRend[0];
	}

	private void OnEnable () {
		
	}

	private void OnDisable () {
		transform.localScale = Vector3.one;
		// Hides the mesh so that the next Setup, possibly of another type, starts from hidden.
		currentRend.enabled = false;
	}

	private void Update () {
		transform.Rotate(0, 360 * Time.deltaTime, 0);
	}

	private void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			// Turning the collider off allows each pickup to be collected only once.
			boxCollider.enabled = false;
			animator.speed = 1;
			switch (myType) {
				case PickupType.Energy:
					HUDEnergy.energy += energyValue[value];
					aS[1].Play();
					break;
				case PickupType.Zenny:
					HUDEnergy.zenny += zennyValue[value];
					aS[2].Play();
					break;
			}

			// Stops Vanish and Flicker so the collect animation is not cut short, then forces the
			// mesh visible.
			StopAllCoroutines();
			
			currentRend.enabled = true;
		}
	}

	public void Setup (PickupType typ, int val, Vector3 dir, Vector2 vel) {
		myType = typ;
		value = val;
		animator.speed = 0;
		boxCollider.enabled = true;

		if (myType == PickupType.Energy) 
			currentRend = energyRend[value];
		if (myType == PickupType.Zenny) 
			currentRend = zennyRend[value];

		currentRend.enabled = true;

		StartCoroutine(Vanish());
		// The upward part is fixed at 1.5 before scaling, and vel gives the min and max of the
		// random force.
		rb.AddForce(new Vector3 (dir.normalized.x, 1.5f, dir.normalized.z) * Random.Range(vel.x, vel.y));

	}

	public void AnimationEnd () {
		gameObject.SetActive(false);
	}

	private IEnumerator Vanish () {
		yield return new WaitForSeconds(6);
		StartCoroutine(Flicker());
		yield return new WaitForSeconds(1);
		gameObject.SetActive(false);
	}

	private IEnumerator Flicker () {
		// Toggles visibility every 0.02 s by restarting itself until deactivation ends the
		// coroutines.
		currentRend.enabled = !currentRend.enabled;
		
		yield return new WaitForSeconds(0.02f);
		StartCoroutine(Flicker());
	}
}

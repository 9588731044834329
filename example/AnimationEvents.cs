using UnityEngine;

// Stands in for the events of the game's animation clips, which the engine stand-in does not play: the
// attack clips call the cane's ColliderCtrl when the Animator's "attack" changes (0 turns it off, and a new
// swing first ends the last one), and a pickup's collect clip calls Pickup.AnimationEnd when it has played.
public class AnimationEvents : MonoBehaviour {

	public float collectLength = 0.5f;

	private Animator animator;
	private PlayerCaneCollider cane;
	private Pickup pickup;
	private int attack;
	private float collecting;

	private void Awake () {
		animator = GetComponent<Animator>();
		cane = GetComponent<PlayerCaneCollider>();
		pickup = GetComponent<Pickup>();
	}

	private void Update () {
		if (cane != null && animator.GetInteger("attack") != attack) {
			attack = animator.GetInteger("attack");
			cane.ColliderCtrl(0);
			// The walking and air swings (4 and 5) use the first swing's event.
			if (attack > 0) cane.ColliderCtrl(attack > 3 ? 1 : attack);
		}

		if (pickup != null) {
			collecting = animator.speed > 0 ? collecting + Time.deltaTime : 0;
			if (collecting >= collectLength) pickup.AnimationEnd();
		}
	}
}

/*
 * Drops pooled pickups when called from Enemy.Die. It spawns one zenny for each entry in
 * dropsZenny and, with 1-in-energyChance odds, one energy for each entry in dropsEnergy, each
 * pushed in a random horizontal direction.
 */
using UnityEngine;

public class PickupSpawn : MonoBehaviour {

	public int[] dropsZenny;
	public int[] dropsEnergy;
	public int energyChance = 4;
	public Transform spawnPoint;

	public Vector2 dropForce = new Vector2 (300 , 601);
	public Vector3 dropDir = new Vector3 (-359, 1, 359);
	private float energyForceMulti = 1.25f;

	private ObjectPool dropsPool;

	private void Awake () {
		dropsPool = GameObject.Find("Pool - Pickups").GetComponent<ObjectPool>();
		if (spawnPoint == null) spawnPoint = transform;
	}

	public void Generate () {
		foreach (int drop in dropsZenny) {
			Pickup p = dropsPool.Activate(spawnPoint.position, -1)?.GetComponent<Pickup>();
			if (p != null) p.Setup(Pickup.PickupType.Zenny, drop, DropDirection(), dropForce);
		}
		
		// The int overload excludes the max, so the default 4 draws 0..3, a 25% chance of energy
		// drops.
		if (Random.Range(0,energyChance) == 0) {
			foreach (int drop in dropsEnergy) {
				Pickup p = dropsPool.Activate(spawnPoint.position, -1)?.GetComponent<Pickup>();
				if (p != null) p.Setup(Pickup.PickupType.Energy, drop, DropDirection(), dropForce * energyForceMulti);
			}
		}
	}

	private Vector3 DropDirection () {
		// Both x and z are drawn between dropDir.x and dropDir.z, while y stays fixed.
		return new Vector3(Random.Range(dropDir.x, dropDir.z), dropDir.y, Random.Range(dropDir.x, dropDir.z));
	}
}

/*
 * Resolves cane trigger contacts into at most one hit per object per swing. Damageable targets
 * take damage, play the source's own clip and get a type 1 particle. Terrain plays a clip chosen
 * by surface and gets a type 0 particle aimed above the player. PlayerCaneCollider sets attack and
 * clears hits between swings.
 */
using System.Collections; using UnityEngine; using System.Collections.Generic;

public class PlayerCane : MonoBehaviour {
    private AudioSource audioSource;
    private ObjectPool  particlePool;
    public  AudioClip[] sfxHit;
    public  int         attack;
    public  List<int>   hits;

    void Awake () {
        audioSource = GetComponent<AudioSource>();
        particlePool = GameObject.Find("Pool - CaneParticles").GetComponent<ObjectPool>();
    }

	void OnTriggerEnter(Collider other) {
        IDamageable damageable = other.gameObject.GetComponent<IDamageable>();
        TerrainType terrain   = other.gameObject.GetComponent<TerrainType>();
        int         id = other.gameObject.GetInstanceID();
        Vector3     contactPoint = other.ClosestPointOnBounds(transform.position);

        // The instance ID list stops a collider that re-enters, or has several triggers, from
        // being hit twice in one swing.
        if (damageable != null && !hits.Contains(id)) {
            hits.Add(id);
            // Attack is 30 only on the third swing type, which sets the second flag.
            damageable.TakeDamage(attack, attack == 30);
            audioSource.Play();
            Particle  p = particlePool.Activate(contactPoint)?.GetComponent<Particle>();
            if (p != null) p.Setup(1);
        }

        if (terrain != null && !hits.Contains(id)) {
            hits.Add(id);
            // Walls marked SameAsSurface reuse their floor type's clip. Otherwise the wall value
            // indexes sfxHit directly.
            if (terrain.myWall == TerrainType.Surface.SameAsSurface) {
                audioSource.PlayOneShot(sfxHit[(int)terrain.myType]);
            } else {
                audioSource.PlayOneShot(sfxHit[(int)terrain.myWall]);
            }
            Particle  p = particlePool.Activate(contactPoint)?.GetComponent<Particle>();
            if (p != null) p.Setup(0, Player.trans.position + Vector3.up * 4f);
        }
	}
}

/*
 * Holds several child particle systems, of which Setup turns on one by index, optionally aiming it
 * at a point. With oneShot the object disables itself once that system finishes, and disabling it
 * hides every child.
 */
using UnityEngine;

public class Particle : MonoBehaviour {
    private ParticleSystem[] ps;
    private int par;
    private bool alive;

    public bool oneShot = true;

    void Awake() {
        ps = GetComponentsInChildren<ParticleSystem>();
    }

    void Update() {
        if (alive && oneShot && !ps[par].IsAlive()) {
            gameObject.SetActive(false);
        }
    }
    void OnDisable() {
        alive = false;
        for (int i = 0; i < ps.Length; i++) {
            ps[i].gameObject.SetActive(false);
        }
    }

    public void Setup(int n, Vector3 lookAt = new Vector3()) {
        par = n;
        ps[par].gameObject.SetActive(true);
        if (lookAt != new Vector3()) {
            transform.rotation = Quaternion.LookRotation(lookAt - transform.position);
        }
        alive = true;
    }
}

/*
 * Pushes the player back with BackOff(false) while a collider named "Player" stays inside this
 * trigger.
 */
using UnityEngine;

public class PushPlayerOff : MonoBehaviour {
    private Player p;

    void Awake() {
        p = GameObject.Find("Player").GetComponent<Player>();
    }

    void OnTriggerStay(Collider c) {
        if (c.name == "Player") p.BackOff(false);
    }
}

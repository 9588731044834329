/*
 * Pushes the player back whenever the head trigger overlaps terrain or an object carrying
 * PushPlayerOff. It passes true to BackOff, unlike PushPlayerOff's own trigger.
 */
using UnityEngine;

public class PlayerHead : MonoBehaviour {

    private Player p;

    void Awake() {
        p = GameObject.Find("Player").GetComponent<Player>();
    }

    void OnTriggerStay(Collider other) {
        TerrainType     terrain  = other.gameObject.GetComponent<TerrainType>();
        PushPlayerOff   pushBack = other.gameObject.GetComponent<PushPlayerOff>();

        if (terrain != null || pushBack != null) {
            p.BackOff(true);
        }
    }
}

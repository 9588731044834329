/*
 * Plays one footstep clip when this trigger touches a collider that has TerrainType, choosing the
 * clip by terrain type and the volume from the player's FootPressure. hitGround blocks further
 * steps until the trigger leaves terrain and a 0.1 second delay has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FootstepSound : MonoBehaviour {
    // Private
    private AudioSource audioSource;

    // Public
    public Player player;
    public Transform playerTrans;

    // MThings
    private bool hitGround;

    // Use this for initialization
    void Start() {
        audioSource = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider other) {

        // Find ground
        float groundY = 4000;
        // 4000 stays if the ray misses, which fails the height test below, so no step plays.
        RaycastHit hit;
        Vector3 rayStart = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
        Ray ray = new Ray(rayStart, -Vector3.up);
        if (other.Raycast(ray, out hit, 3)) {
            groundY = hit.point.y;
        }

        // Play sound
        TerrainType tt = other.gameObject.GetComponent<TerrainType>();
        if (tt != null && !hitGround) {
            if (groundY <= playerTrans.position.y + 2) {
                hitGround = true;
                audioSource.clip = player.sfxFootstep[(int)tt.myType];
                // Slow walking gives 0.16, which is raised to the 0.3 floor.
                float footVol = Mathf.Clamp(player.FootPressure, 0.3f, 1);
                // Steps in the first second after a level loads stay silent.
                if (Time.timeSinceLevelLoad > 1.0f) {
                    audioSource.PlayOneShot(audioSource.clip, footVol);
                }
            }
        }
    }
    // Buffer on triggers
    void OnTriggerExit(Collider other) {
        TerrainType tt = other.gameObject.GetComponent<TerrainType>();
        if (tt != null) {
            StartCoroutine(CanPlay(0.1f));
        }
    }
    IEnumerator CanPlay(float t) {
        yield return new WaitForSeconds(t);
        hitGround = false;
    }
}

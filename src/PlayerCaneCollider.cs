/*
 * Handles the cane for each swing, set up from animation events: enables the collider, sets attack
 * power and plays the swing audio. It also shifts the mouth and eyes textures to an attack face
 * and shows the matching trail after a delay. Passing zero undoes all of it and clears the hit
 * list.
 */
using UnityEngine;
using System.Collections;

public class PlayerCaneCollider : MonoBehaviour {
    AudioSource[]   audioSource;
    public AudioClip[]          sfxCaneSwing;
    public CapsuleCollider      caneCollider;
    public PlayerCane           playerCane;
    public MeshRenderer[]       caneSwing;
    public Material             matMouth, matEyes;
    /// <summary>
    /// Vertical texture offsets for the rows of each face texture, indexed by the values passed to
    /// OffsetMouth and OffsetEyes.
    /// </summary>
    float[]         mouthOffset = new float[3] { 0.0f, 0.5f, 0.75f},
                    eyesOffset  = new float[4] { 0.0f, -0.125f, -0.25f, -0.375f };
    /// <summary>
    /// Per swing type: the mouth and eyes rows to show during that attack.
    /// </summary>
    int[]           attackOffsetMouth   = new int[] {2, 1, 2},
                    attackOffsetEyes    = new int[] {1, 0, 1};

    void Awake() {
        audioSource = GetComponents<AudioSource>();
    }

    /// <summary>
    /// Resets the face offsets on quit, so the materials do not keep an attack expression.
    /// </summary>
    void OnApplicationQuit() {
        OffsetMouth(0);
        OffsetEyes(0);
    }

    public void ColliderCtrl(int onOff) {
        // Swing types 1 to 3 give attack 10, 20 or 30; zero disables damage.
        playerCane.attack = onOff * 10;
        if (onOff == 0) {
            StopAllCoroutines();
            caneCollider.enabled = false;
            caneSwing[0].enabled = false;
            caneSwing[1].enabled = false;
            caneSwing[2].enabled = false;
            OffsetMouth(0);
            OffsetEyes(0);
            playerCane.hits.Clear();
        } else {
            caneCollider.enabled = true;
            // The index is onOff - 1, so onOff must be 0 to 3 to stay inside every array used
            // here.
            StartCoroutine(ShowCaneSwing(onOff - 1));
            audioSource[0].clip = sfxCaneSwing[onOff - 1];
            audioSource[0].Play();
            audioSource[1].Play();
            OffsetMouth(attackOffsetMouth[onOff - 1]);
            OffsetEyes(attackOffsetEyes[onOff - 1]);
        }
    }

    IEnumerator ShowCaneSwing(int cs) {
        yield return new WaitForSeconds(0.15f);
        caneSwing[cs].enabled = true;
    }

    public void StopAll() {
        // Stops pending trail coroutines first, so a delayed ShowCaneSwing cannot re-show a trail
        // after the reset.
        StopAllCoroutines();
        ColliderCtrl(0);
        audioSource[0].Stop();
        audioSource[1].Stop();
    }

    public void OffsetMouth(int val) {
        matMouth.mainTextureOffset = new Vector2(0, mouthOffset[val]);
    }

    public void OffsetEyes(int val) {
        matEyes.mainTextureOffset = new Vector2(0, eyesOffset[val]);
    }
}

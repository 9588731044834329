/*
 * Per-scene data read by Music: a clip and its loop sample.
 */
using UnityEngine;

public class MusicInit : MonoBehaviour {
    public AudioClip bgm;
    public int loopPoint;
}

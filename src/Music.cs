/*
 * Keeps one persistent music player across scene loads: when the active scene changes, it finds
 * the scene's MusicInit and plays that clip, unless the clip is already playing. FixedUpdate turns
 * a plain looping clip into intro-plus-loop playback by jumping back to loopPoint after each wrap
 * instead of to the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Music : MonoBehaviour {

    // Private
    private AudioSource music;

    // Vars
    private int loopPoint;
    private bool canLoop;

    // One to rule them all (Awake)
    public static Music Instance { get; private set; }

    // Volume controller
    public static float vol = 1.0f;
    #region Awake

    // One to rule them all (Awake)
    void Awake() {
        // A second copy destroys itself, so the surviving instance keeps its clip playing.
        if (Instance != null && Instance != this) {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        music = GetComponent<AudioSource>();
        music.volume = vol;

    }
    #endregion
    #region On/Off Methods

    // Interscene handler
    void OnEnable() {
        SceneManager.activeSceneChanged += OnSceneChanged;
    }
    void OnDisable() {
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }
    #endregion
    #region Music Fix

    // Music to loop from fix
    void FixedUpdate() {
        // canLoop only turns on after playback has passed loopPoint once, so the part before it
        // plays only the first time through.
        if (music.timeSamples > loopPoint && !canLoop) {
            canLoop = true;
        }
        // A wrap back to the start of the clip shows up as timeSamples below loopPoint.
        if (music.timeSamples < loopPoint && canLoop) {
            music.timeSamples = loopPoint;
        }
    }
    #endregion
    #region Playing Methods

    // Every time scene changes
    void OnSceneChanged(Scene oldScene, Scene newScene) {
        FindMusic();
    }

    // Look for music in scene
    private void FindMusic() {
        MusicInit musicPoint = FindObjectOfType<MusicInit>();
        if (musicPoint != null) {
            PlayMusic(musicPoint.bgm, musicPoint.loopPoint);
        }
    }

    public void PlayMusic(AudioClip mus, int lp) {
        if (music.clip == mus) {
            return;
        }
        StopMusic();
        loopPoint = lp;
        music.clip = mus;
        // -1 plays the clip once; any other value loops from that sample.
        music.loop = lp != -1;
        music.Play();
    }
    public void StopMusic() {
        music.Stop();
        music.clip = null;
        music.timeSamples = 0;
        loopPoint = 0;
        canLoop = false;
    }
    public void FadeOutMusic(float dur=1.5f) {
        StartCoroutine(CoFadeOutMusic(dur));
    }
    IEnumerator CoFadeOutMusic(float duration) {
        while (music.volume > 0) {
            // Volume falls at vol/duration per second, so from vol 1 with the default 1.5 seconds
            // it drops about 0.67 each second.
            music.volume -= Time.deltaTime * (vol / duration);
            yield return null;
        }
        StopMusic();
        music.volume = vol;
    }
    public void ChangeVolume(float newVol) {
        vol = newVol;
        music.volume = vol;
    }
    #endregion
}

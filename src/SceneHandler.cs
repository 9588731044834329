using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneHandler : MonoBehaviour {

    // Private
    private static string gotoScene = null;
    private static int gotoDoor = 0;
    private static bool isChanging = false;

    // One to rule them all (Awake)
    public static SceneHandler Instance { get; private set; }

    #region On/Off Methods

    // One to rule them all (Awake)
    void Awake() {
        if (Instance != null && Instance != this) {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    // Interscene handler
    void OnEnable() {
        Fader.FadeMid += MidFade;
        Fader.FadeEnd += EndFade;

        SceneManager.activeSceneChanged += PlayerPosition;
    }
    void OnDisable() {
        Fader.FadeMid -= MidFade;
        Fader.FadeEnd -= EndFade;

        SceneManager.activeSceneChanged -= PlayerPosition;
    }
    #endregion
    #region Method

    // Start changing a scene
    public static void ChangeScene(string sceneName, int doorID = -1) {
        // Set variables
        Fader.Fade(0.75f, 0.75f, 0, 0);
        gotoScene = sceneName;
        gotoDoor = doorID;
        InputController.disabled = true;
        isChanging = true;
    }

    // Actually changing to scene via method below
    private void MidFade() {
        if (isChanging) {
            SceneManager.LoadScene(gotoScene);
        }
    }

    // Things to do after a scene change
    void EndFade() {
        if (isChanging) {
            InputController.disabled = false;
            isChanging = false;
        }
    }

    // Teleport player to the matching door in the scene
    static DoorScene[] doorsInScene;
    private static Transform doorTrans;
    void PlayerPosition(Scene oldScene, Scene newScene) {
        if (isChanging) {
            if (gotoDoor != -1) {
                doorsInScene = FindObjectsOfType<DoorScene>();
                for (int i = 0; i < doorsInScene.Length; i++) {
                    if (doorsInScene[i].myID == gotoDoor) {
                        doorTrans = doorsInScene[i].transform;
                        break;
                    }
                }
                Player.trans.position = doorTrans.position + doorTrans.forward * 2;
                Player.trans.rotation = doorTrans.rotation;
            }
        }
    }
    #endregion
}

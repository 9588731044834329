/*
 * Drives a camera rig that orbits the player, turned by the right stick or by holding the mouse
 * near a screen edge. Pitch is clamped, and the child camera's local depth is recomputed from that
 * pitch. LateUpdate then moves the rig onto the player and copies its yaw to a direction child.
 * SnapToDefault and SnapToInteract both run through Snap, guarded by the shared snapping flag, and
 * both disable free rotation. Only the default snap re-enables it. Interact stores the Talkable
 * whose dialogue Snap opens once the player model has been hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCamera : MonoBehaviour {
    public static bool MOUSE = true;

    public bool INVERSE_H = true;
    public bool INVERSE_V = true;
    bool             canFreeRotate = true;
    public TextBox[] textBox;
    GameObject       playerModel;
    Transform        player, myCamera, playerDir;
    InputController  input;
    /// <summary>
    /// clampRotX holds the pitch range in x and z. clampCamZ holds the camera depth offset at each
    /// pitch limit in x and z, and the depth at zero pitch in y.
    /// </summary>
    Vector3          rotMove,
                     clampRotX = new Vector3(-40f,    0f,     60f), 
                     clampCamZ = new Vector3( 6f,   -13f,     -7f),
                     camPosDefault = new Vector3(0f, 0f, -13f);
    Quaternion       camRotDefault = Quaternion.Euler(5f, 0f, 0f);
    Vector2          rotSpeedMouse = new Vector2(600f, 400f), 
                     rotSpeedGamepad = new Vector2(200f, 150f);
    Transform        focusPoint, camPosFocus;
    float            snapSpeed = 0.002f, rotSpeedSlow = 0.25f;
    bool             snapping = false;
    Talkable         myInteraction;

    public static Renderer hitWall;
    LayerMask              wallLayer;

    void Start() {
        player      = GameObject.Find("Player").transform;
        playerModel = player.Find("Model").gameObject;
        myCamera    = Camera.main.transform;
        playerDir   = transform.Find("Player Direction");
        input       = GetComponent<InputController>();

        // Starts facing the player's yaw with roll removed, and seeds rotMove so the first frame
        // does not jump.
        transform.rotation = player.rotation;
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0f);
        rotMove = transform.eulerAngles;

        wallLayer = 1 << LayerMask.NameToLayer("WallCast");
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.F6)) MOUSE = !MOUSE;

        if (canFreeRotate && !InputController.disabled) {
            float   rotX = Input.GetAxis("Horizontal2") * rotSpeedGamepad.x, 
                    rotY = Input.GetAxis("Vertical2"  ) * rotSpeedGamepad.y,
                    moveX, moveY;
            Vector3 mp = Input.mousePosition;
            // Maps the cursor to -1..1 from the centre, takes its magnitude and subtracts 0.5, so
            // only the outer quarter on each side is positive. For x = 0.9 × width: 0.8 - 0.5 =
            // 0.3, times 600 gives 180.
            moveX = (Mathf.Abs(mp.x / Screen.width  * 2f - 1f) - 0.5f) * rotSpeedMouse.x;
            moveY = (Mathf.Abs(mp.y / Screen.height * 2f - 1f) - 0.5f) * rotSpeedMouse.y;

            if (MOUSE) {
                // Skips cursor positions outside the window, so the camera does not turn while the
                // mouse is off the game.
                Rect r = new Rect(1, 1, Screen.width - 1, Screen.height - 1);
                if (r.Contains(mp) && (moveX > 0f || moveY > 0f)) {
                    // Mouse input replaces stick input only on the axis whose edge band the cursor
                    // is in. The band side sets the sign.
                    if (mp.x < Screen.width / 4)                        rotX = -moveX;
                    if (mp.x > Screen.width - Screen.width / 4)         rotX =  moveX;
                    if (mp.y < Screen.height / 4)                       rotY =  moveY;
                    if (mp.y > Screen.height - Screen.height / 4)       rotY = -moveY;
                }
            }

            if ( INVERSE_H) rotX = -rotX;
            if ( INVERSE_V) rotY = -rotY;

            if (input.Etc(0)) {
                rotX *= rotSpeedSlow;
                rotY *= rotSpeedSlow;
            }

            Vector3 camPos  = myCamera.localPosition;
            // Depth is linear in pitch on each side of zero. At 60 it is -7 / 60 × 60 - 13 = -20,
            // and at -40 it is 6 / -40 × -40 - 13 = -7.
            if (rotMove.x  > 0f) camPos.z = clampCamZ.z / clampRotX.z * rotMove.x + clampCamZ.y;
            if (rotMove.x  <0f) camPos.z = clampCamZ.x / clampRotX.x * rotMove.x + clampCamZ.y;
            myCamera.localPosition = camPos;

            // Vertical input changes pitch (x) and horizontal input changes yaw (y). Only pitch is
            // clamped, so yaw wraps freely.
            rotMove += new Vector3(rotY * Time.deltaTime, rotX * Time.deltaTime, 0f);
            rotMove.x = Mathf.Clamp(rotMove.x, clampRotX.x, clampRotX.z);
            transform.eulerAngles = rotMove;

            if (Input.GetButtonDown("Camera Snap")) StartCoroutine(SnapToDefault());
        }

        RaycastHit hit;
        // Casts from the camera to a point 3 units above the player and hides the first WallCast
        // renderer that blocks the line. The static hitWall exposes that renderer to other code.
        if (Physics.Linecast(myCamera.position, (Player.trans.position + Vector3.up * 3f), out hit, wallLayer)) {
            hitWall = hit.transform.GetComponent<Renderer>();
            hitWall.enabled = false;
        }
    }

    void LateUpdate () {
        // Runs after movement so the rig follows the player's final position for the frame, 7
        // units up.
        transform.position      = new Vector3(player.position.x, player.position.y + 7f, player.position.z);
        playerDir.eulerAngles   = new Vector3(0f, transform.eulerAngles.y, 0f);
    }

    public void Interact(Talkable tk) {
        myInteraction = tk;
        // Ignored while free rotation is off, so a snap or conversation already in progress is not
        // restarted.
        if (canFreeRotate) StartCoroutine(SnapToInteract(myInteraction.focusPoint));
    }

    IEnumerator SnapToDefault() {
        if (snapping) yield break;
        snapping = true;
        canFreeRotate = false;
        // The rig turns back to the player's heading while the camera returns to its default local
        // pose. After a short pause, control is handed back.
        yield return StartCoroutine(Snap(camPosDefault, camRotDefault, snapSpeed, true));
        yield return new WaitForSeconds(0.1f);
        canFreeRotate = true;
        snapping = false;
    }

    IEnumerator SnapToInteract(Transform fPoint) {
        if (snapping) yield break;
        snapping = true;
        camPosFocus = player.Find("LookPoint");
        focusPoint = fPoint;
        canFreeRotate = false;
        // First returns to the default pose so the rig matches the player. The camera then flies
        // in world space to LookPoint, aimed at the Talkable's focus point.
        yield return StartCoroutine(Snap(camPosDefault, camRotDefault, snapSpeed, true));
        Quaternion camRotFocus = Quaternion.LookRotation(focusPoint.position - camPosFocus.position);
        yield return StartCoroutine(Snap(camPosFocus.position, camRotFocus, snapSpeed, false));
        snapping = false;
    }

    IEnumerator Snap(Vector3 camEndPos, Quaternion camEndRot, float sp, bool isLocal) {
        float       elapsedTime = 0f;
        Quaternion  rotStart    = transform.rotation,
                    rotEnd      = player.rotation;
        Vector3     camStartPos = isLocal ? myCamera.localPosition : myCamera.position;
        Quaternion  camStartRot = isLocal ? myCamera.localRotation : myCamera.rotation;
        // Duration is sp times the rig-to-player angle in degrees, for example 90° × 0.002 = 0.18
        // s. When the rig is already aligned, as in the second interaction snap, sp is multiplied
        // by ten times the camera travel distance instead.
        sp *= Quaternion.Angle(rotStart, rotEnd) > 0f ? Quaternion.Angle(rotStart, rotEnd) : Vector3.Distance(camStartPos, camEndPos) * 10;

        while (elapsedTime < sp) {
            elapsedTime += Time.deltaTime;
            transform.rotation = Quaternion.Slerp(rotStart, rotEnd, elapsedTime / sp);
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0f);
            if (isLocal) {
                myCamera.localPosition = Vector3.Lerp(camStartPos, camEndPos, elapsedTime / sp);
                myCamera.localRotation = Quaternion.Slerp(camStartRot, camEndRot, elapsedTime / sp);
                // The model reappears once 20% of a return snap is done, and is hidden after 80%
                // of a world-space snap.
                if (elapsedTime / sp > 0.2f) playerModel.SetActive(true);
            } else {
                myCamera.position = Vector3.Lerp(camStartPos, camEndPos, elapsedTime / sp);
                myCamera.rotation = Quaternion.Slerp(camStartRot, camEndRot, elapsedTime / sp);
                if (elapsedTime / sp > 0.8f) playerModel.SetActive(false);
            }
            yield return null;
        }
        // Resyncs rotMove so free rotation continues from the snapped orientation.
        rotMove = transform.eulerAngles;
        // The model is inactive only after a focus snap, so dialogue opens only for interactions.
        if (!playerModel.activeSelf) {
            textBox[0].Talk(myInteraction.dialogue.text);
        }
    }
}

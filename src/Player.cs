/*
 * Drives the player character as a five-state machine built on SuperStateMachine, with per-state
 * methods named after PlayerStates values. Update fires SuperUpdate each frame. The active state's
 * update writes moveDirection, and LateGlobalSuperUpdate moves the CharacterController by
 * moveDirection times moveSpeed, pushing it down by -1 when clamped. attack counts ground combo
 * hits 1 to 3; 4 marks a walking attack and 5 an airborne one, and timers reset it. TakeDamage
 * lowers the shared HUDEnergy.energy and enters Hurt, which either flinches briefly or launches a
 * knockback with invincibility and renderer flashing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : SuperStateMachine {
    // Player states
    private enum PlayerStates {
        Idle,
        Walk,
        Airborne,
        Land,
        Hurt
    }

    // Find these objects
    // Private
    private Animator animator;
    private GameObject model;
    private CharacterController charCtrl;
    private InputController input;
    private AudioSource audioSource;

    // Public
    public static Transform trans;
    /// <summary>
    /// Input axes are turned into world directions through this transform, so movement is relative
    /// to it rather than to the player.
    /// </summary>
    public Transform playerDir;
    public PlayerCamera playerCam;
    public AudioClip[] sfx;
    /// <summary>
    /// Indexed by FootstepSound with the cast TerrainType value, so its order must match that enum.
    /// </summary>
    public AudioClip[] sfxFootstep;
    public CapsuleCollider caneCollider;
    public PlayerCaneCollider playerCaneCollider;

    // Playing with...
    // Movement
    private float moveSpeed = 28;
    /// <summary>
    /// moveDirection is later multiplied by moveSpeed, so slow walking moves 0.16 * 28 = 4.48 units
    /// per second.
    /// </summary>
    private float slowSpeed = 0.16f;
    // Move direction
    private Vector3 moveDirection;
    public Vector3 MoveDirection { get { return moveDirection; } }
    /// <summary>
    /// Horizontal input strength while walking and 1 while airborne; FootstepSound clamps it into a
    /// volume.
    /// </summary>
    public float FootPressure { get; private set; }
    // Jumping
    private float jumpSpeed = 1.8f;
    /// <summary>
    /// Starting vertical value for a fall without a jump, and the cap on rising once jump is
    /// released.
    /// </summary>
    private float jumpShort = 0.5f;
    // Air movement
    private float airSpeed;
    private float airSpeedMulti = 1.2f;
    // Gravity
    private float gravity = 4f;
    /// <summary>
    /// In moveDirection units, so the fastest fall is -4 * 28 = -112 units per second.
    /// </summary>
    private float maxFallSpeed = -4f;
    private bool firstGrounded;
    private float landTime; // time between falling and landing
    // Stopping from hurt or landing
    private bool clamped = true;
    // Animation slow index
    private float animDamp;
    private float animDampMove = 0.03f;
    // Idle timing
    private float idleWait = 10;
    private float idleTime;
    // Attacking
    private int attack;
    private bool canAttack = true;
    /// <summary>
    /// Duration of each ground combo hit, indexed by attack before it is incremented.
    /// </summary>
    private float[] attackWait = { 0.52f, 0.67f, 0.92f };
    /// <summary>
    /// The next combo press is accepted this long before the current hit ends, e.g. 0.52 - 0.3 =
    /// 0.22 seconds after the first hit.
    /// </summary>
    private float attackWaitCombo = 0.3f;
    private float attackTimeTilFinish;
    private float attackTimeTilCombo;
    // Taking damage
    private bool invincible;
    /// <summary>
    /// Accumulated knock; any total above hurtKnockLimit launches a knockback instead of a flinch,
    /// so with limit 0 any knock of 1 or more launches.
    /// </summary>
    private int hurtKnock = 0;
    private int hurtKnockLimit = 0;
    private float hurtKnockLaunch = 1;
    private float hurtStun = 1;
    private float hurtStunKnock = 1.3f;
    private float hurtTime;
    /// <summary>
    /// Stage marker (0, 1, 2) so the one-time steps of Hurt run once each; Hurt_ExitState resets
    /// it.
    /// </summary>
    private int hurtMidCheck = 0;
    private Vector3 hurtDir;
    /// <summary>
    /// One-frame request, consumed and cleared in LateGlobalSuperUpdate.
    /// </summary>
    private bool backOff;

    // Render flash
    public Renderer[] rend = new Renderer[0];

    void Awake() {
        // Static so other classes, such as SceneHandler placing the player at a door, can reach
        // the player's transform without a reference.
        trans = transform;

        // Requires a child named "Model" carrying the Animator.
        animator = transform.Find("Model").GetComponent<Animator>();
        model = transform.Find("Model").gameObject;
        charCtrl = GetComponent<CharacterController>();
        input = GetComponent<InputController>();
        audioSource = GetComponent<AudioSource>();

        currentState = PlayerStates.Idle;
    }

    void Update() {
        // Because we're using an older version of Unity, we need to SendMessage to make SuperUpdate work
        gameObject.SendMessage("SuperUpdate", SendMessageOptions.DontRequireReceiver);

        // Debug
        if (transform.position.y < -200) {
            // Falling below -200 puts the player back at the world origin.
            transform.position = Vector3.zero;
        }
    }

    #region Player Movement

    // Checks for ground collision since SuperCharacterController doesn't have buttery smooth ground checks
    bool MaintainingGround() {
        // The first call after Awake reports grounded and sets the flag, so the opening frame
        // isn't taken as airborne before any Move has updated isGrounded.
        if (!firstGrounded) {
            return firstGrounded = true;
        }
        else {
            return charCtrl.isGrounded;
        }
    }
    #endregion
    #region Taking Damage

    // Damage method
    public void TakeDamage(int damage, Vector3 dir, int knock = 0) {
        // Set during knockback until FlashDamage ends, so hits in that span are ignored entirely.
        if (invincible) {
            return;
        }
        hurtKnock += knock;

        // Directional damage
        dir.y = 0;
        // Flattened so the push back is horizontal only.
        hurtDir = dir.normalized;

        // Actual take damage
        float last = HUDEnergy.energy;
        HUDEnergy.energy -= damage;
        // A hit that would kill from above 1 energy leaves 1 instead and forces a knockback, e.g.
        // energy 3, damage 5 gives 1; from 1 or less the hit can kill.
        if (last > 1 && HUDEnergy.energy <= 0) {
            HUDEnergy.energy = 1;
            hurtKnock = hurtKnockLimit + 1;
        }

        // Knock back if mid-air or not alive
        if (!MaintainingGround()) {
            hurtKnock = hurtKnockLimit + 1;
        }
        if (HUDEnergy.energy <= 0) {
            hurtKnock = hurtKnockLimit + 1;
            if (model.activeSelf) {
                animator.SetBool("dead", true);
            }
        }
        currentState = PlayerStates.Hurt;
    }
    #endregion
    #region Super State Methods

    protected override void EarlyGlobalSuperUpdate() {

    }

    /// <summary>
    /// A cane-swing back-off only applies during ground combo hits 1 to 3, not during walking (4)
    /// or airborne (5) attacks; other callers always back off.
    /// </summary>
    public void BackOff(bool caneSwing) {
        if (caneSwing) {
            if (attack > 0 && attack < 4) {
                backOff = true;
            }
        }
        else {
            backOff = true;
        }
    }

    protected override void LateGlobalSuperUpdate() {

        if (backOff) {
            // Backward and downward at full moveSpeed, replacing the state's movement for this
            // frame.
            Vector3 deploy = -transform.forward;
            deploy.y = -1;
            charCtrl.Move(deploy * moveSpeed * Time.deltaTime);
        }
        else {
            if (clamped) {
                // The vertical part is pinned to -1 whatever the state wrote, keeping grounded
                // movement stuck to slopes.
                if (moveDirection.y != -1) {
                    moveDirection.y = -1;
                }
            }
            charCtrl.Move(moveDirection * moveSpeed * Time.deltaTime);
        }
        backOff = false;

        // Attacking resetting
        if (!canAttack && attackTimeTilCombo < Time.time) {
            canAttack = true;
        }
        // Ends the attack once its full duration has passed, so Idle can switch states again.
        if (attack > 0 && attackTimeTilFinish < Time.time) {
            if (model.activeSelf) {
                animator.SetInteger("attack", attack = 0);
            }
        }
    }
    #endregion
    #region Idle

    void Idle_EnterState() {
        clamped = true;
        // Idle animation starts if the player stays idle for 10 seconds.
        idleTime = Time.time + idleWait;
    }

    void Idle_SuperUpdate() {

        // Change states if not grounded
        if (!MaintainingGround()) {
            currentState = PlayerStates.Airborne;
            return;
        }

        // Switch states
        if (attack == 0 || attack > 3) {
            if (animator.GetCurrentAnimatorStateInfo(1).IsName("New State")) {
                if (input.Axis1() != Vector3.zero) {
                    currentState = PlayerStates.Walk;
                    return;
                }
                else if (input.Jump(1)) {
                    currentState = PlayerStates.Airborne;
                    return;
                }
            }
        }
        // Only the pinned -1 downward push is left when LateGlobalSuperUpdate moves the
        // controller.
        moveDirection = Vector3.zero;
        if (model.activeSelf) {
            animator.SetFloat("moveSpeed", moveDirection.magnitude, animDamp, Time.deltaTime);
        }

        #region Animations

        // Animation ticking
        if (idleTime < Time.time) {
            if (model.activeSelf) {
                animator.SetInteger("idle", 1);
            }
        }
        #endregion
        #region Attack Input

        // Attacking
        if (input.Attack(1)) {
            if (canAttack) {
                if (attack < 3) {
                    // Presses during a layer 1 transition are dropped.
                    if (animator.IsInTransition(1)) {

                    }
                    else {
                        canAttack = false;
                        idleTime = Time.time + idleWait;
                        if (model.activeSelf) {
                            animator.SetInteger("idle", 0);
                        }
                        // E.g. at attack 0 the combo window opens 0.22 s and the hit ends 0.52 s
                        // from now, then attack becomes 1; no press after the third hit is taken.
                        attackTimeTilCombo = Time.time + attackWait[attack] - attackWaitCombo;
                        attackTimeTilFinish = Time.time + attackWait[attack];
                        if (model.activeSelf) {
                            animator.SetInteger("attack", ++attack);
                        }
                    }
                }
            }
        }
        #endregion
        #region Interaction Check

        // Interaction raycast
        if (input.Etc(1)) {
            if (attack == 0) {
                // Casts 3 units forward from 2 units above the feet, hitting only the
                // "Interactable" layer.
                Vector3 rayStart = transform.position + Vector3.up * 2;
                Vector3 rayDir = transform.forward;
                RaycastHit hit;
                // LayerMask
                if (Physics.Raycast(new Ray(rayStart, rayDir), out hit, 3, 1 << LayerMask.NameToLayer("Interactable"))) {
                    try {
                        // A missing component makes this throw, which the catch turns into a
                        // logged error.
                        hit.transform.GetComponent<IInteractable>().Interact();
                    }
                    catch {
                        Debug.LogError("No IInteractable attached to Interactable layer object?");
                    }
                }
            }
        }
        #endregion
    }

    void Idle_ExitState() {
        if (model.activeSelf) {
            animator.SetInteger("idle", 0); // Resets idle if player skips it
        }
    }
    #endregion
    #region Walking

    void Walk_EnterState() {
        clamped = true;
        // Walking smooths the moveSpeed animator value over 0.03 seconds.
        animDamp = animDampMove;
    }
    void Walk_SuperUpdate() {

        // Airborne check
        if (!MaintainingGround()) {
            currentState = PlayerStates.Airborne;
            return;
        }

        // Jumping input
        if (input.Jump(1)) {
            currentState = PlayerStates.Airborne;
            return;
        }

        // Idle input
        if (input.Axis1() == Vector3.zero) {
            currentState = PlayerStates.Idle;
            return;
        }
        moveDirection = Vector3.zero;

        #region Movement

        moveDirection = playerDir.TransformDirection(input.Axis1());
        // Slow movement
        if (input.Etc(0)) {
            // Slow walk ignores input strength and uses a fixed 0.16 length.
            moveDirection = moveDirection.normalized * slowSpeed;
        }
        // Animation
        if (model.activeSelf) {
            animator.SetFloat("moveSpeed", moveDirection.magnitude, animDamp, Time.deltaTime);
        }
        FootPressure = moveDirection.magnitude;
        // Player rotation
        Vector3 faceAngle = transform.eulerAngles;
        // Atan2(x, z) gives a yaw with 0 along +z, e.g. x = 1, z = 0 faces 90 degrees.
        faceAngle.y = Mathf.Atan2(moveDirection.x, moveDirection.z) * Mathf.Rad2Deg;
        transform.eulerAngles = faceAngle;
        #endregion
        #region Attack

        // Attacking
        if (input.Attack(1)) {
            if (attack == 0) {
                // The walking attack always lasts attackWait[0] and skips the canAttack combo
                // gate.
                attackTimeTilFinish = Time.time + attackWait[attack];
                if (model.activeSelf) {
                    animator.SetInteger("attack", attack = 4);
                }
            }
        }
        #endregion
    }
    #endregion
    #region Airborne (Jumping)

    void Airborne_EnterState() {
        clamped = false;
        // Per-second step for air steering in MoveTowards, taken from the full incoming
        // moveDirection, including its vertical part, times airSpeedMulti.
        airSpeed = moveDirection.sqrMagnitude * airSpeedMulti;
        moveDirection.x *= airSpeedMulti;
        // Stepping off a ledge starts at 0.5; a jump press overrides it with 1.8 and plays sfx[0].
        moveDirection.y = jumpShort;
        moveDirection.z *= airSpeedMulti;

        if (input.Jump(1)) {
            moveDirection.y = jumpSpeed;
            audioSource.clip = sfx[0];
            audioSource.Play();
        }

        // Animation
        if (model.activeSelf) {
            animator.SetFloat("moveSpeed", new Vector3(moveDirection.x, 0, moveDirection.z).magnitude);
        }
        if (model.activeSelf) {
            animator.SetBool("isGrounded", false);
        }
        // Landing steps play at full volume.
        FootPressure = 1;
    }
    void Airborne_SuperUpdate() {
        // Landing input
        if (MaintainingGround()) {
            currentState = PlayerStates.Land;
            return;
        }

        // Interact jump
        if (!input.Jump(0)) {
            if (moveDirection.y > jumpShort) {
                moveDirection.y = jumpShort;
            }
        }

        #region Air Movement
        if (input.Axis1() != Vector3.zero) {
            // The target keeps the current vertical speed, so steering changes only the horizontal
            // part.
            Vector3 target = new Vector3(playerDir.TransformDirection(input.Axis1()).x * airSpeedMulti, moveDirection.y, playerDir.TransformDirection(input.Axis1()).z * airSpeedMulti);
            moveDirection = Vector3.MoveTowards(moveDirection, target, airSpeed * Time.deltaTime);
        }

        #endregion
        #region Gravity

        ApplyGravity();
        #endregion
        #region Attack

        // Attacking
        if (model.activeSelf) {
            animator.SetFloat("vertSpeed", moveDirection.y);
        }
        if (input.Attack(1)) {
            if (attack == 0) {
                attackTimeTilFinish = Time.time + attackWait[attack];
                if (model.activeSelf) {
                    // Air attack, marked 5, lasting attackWait[0].
                    animator.SetInteger("attack", attack = 5);
                }
            }
        }
        #endregion
    }

    void Airborne_ExitState() {
        if (model.activeSelf) {
            animator.SetBool("isGrounded", true);
        }
    }
    #endregion
    #region Landing

    void Land_EnterState() {
        clamped = true;
        animDamp = 0;
        // Landing lag grows with fall speed squared: at the -4 cap it is 16/30 ≈ 0.53 s, while
        // falls slower than about 1.69 (0.095 * 30 = 2.85) land at once.
        landTime = Time.time + Mathf.Abs(moveDirection.y) * Mathf.Abs(moveDirection.y) / 30f;
        if (landTime - Time.time <= 0.095f) {
            landTime = 0; // Instantly land
        }
        moveDirection.y = 0;
    }

    void Land_SuperUpdate() {

        // Airborne backtrack
        if (!MaintainingGround()) {
            currentState = PlayerStates.Airborne;
            return;
        }

        // Waiting to land
        if (Time.time < landTime) {
            // The player stays frozen until the landing lag ends.
            moveDirection = Vector3.zero;
            return;
        }
        if (model.activeSelf) {
            animator.SetTrigger("landed");
        }

        // Actual landing
        if (MaintainingGround()) {
            currentState = PlayerStates.Idle;
            return;
        }
    }
    void Land_ExitState() {
        if (model.activeSelf) {
            animator.SetBool("isGrounded", true);
        }
    }
    #endregion
    #region Being Hurt

    void Hurt_EnterState() {
        moveDirection = Vector3.zero;

        // Reset animator
        if (model.activeSelf) {
            animator.SetFloat("moveSpeed", moveDirection.magnitude);
        }
        if (model.activeSelf) {
            animator.SetInteger("idle", 0);
        }
        if (model.activeSelf) {
            animator.SetInteger("attack", attack = 0);
        }
        // Cuts animator layers 1 to 3 back to their empty state so attacks and idles stop
        // instantly.
        animator.Play("New State", 1);
        animator.Play("New State", 2);
        animator.Play("New State", 3);

        playerCaneCollider.StopAll();
        playerCaneCollider.OffsetMouth(2);
        playerCaneCollider.OffsetEyes(3);

        // Pushed opposite the hit direction given to TakeDamage.
        moveDirection = -hurtDir;
        hurtTime = Time.time + hurtStun;
        if (hurtKnock > hurtKnockLimit) {
            if (model.activeSelf) {
                animator.SetTrigger("hurtKnock");
            }
            if (model.activeSelf) {
                animator.SetBool("isGrounded", false);
            }
            // Knockback launches upward at 1, then ApplyGravity pulls it down while clamped stays
            // off.
            moveDirection.y = hurtKnockLaunch;

            clamped = false;
            invincible = true;
            audioSource.clip = sfx[2];
            audioSource.Play();
        }
        else {
            if (model.activeSelf) {
                animator.SetTrigger("hurt");
            }
            moveDirection.y = -1;
            audioSource.clip = sfx[1];
            audioSource.Play();
        }
        // Cleared so the next hit starts counting knock from zero.
        hurtKnock = 0;
    }

    void Hurt_SuperUpdate() {

        #region Mid-air hurt

        if (invincible) {

            // Check if mid-knockback
            if (MaintainingGround()) {
                // The check runs before gravity, so on the first update y still equals the launch
                // value and a still-grounded player isn't treated as landed.
                if (moveDirection.y < hurtKnockLaunch) {
                    if (hurtMidCheck == 0) {
                        hurtMidCheck = 1;

                        clamped = true;
                        if (model.activeSelf) {
                            animator.SetBool("isGrounded", true);
                        }
                        moveDirection = Vector3.zero;
                        playerCaneCollider.OffsetMouth(0);
                        // invincibility stuff
                        hurtTime = Time.time + hurtStunKnock;
                        audioSource.clip = sfx[3];
                        audioSource.Play();
                        // If player is dead
                        if (HUDEnergy.energy <= 0) {
                            // A dead player never reaches the idle exit before the scene change.
                            hurtTime = Time.time + 500;
                            Fader.Fade(3, 1, 0, 0);
                            SceneHandler.ChangeScene("sceneGameOver");
                        }
                    }
                }
            }

            ApplyGravity(); // No clamping in knock-out
            if (hurtTime < Time.time) {
                // clamped only turns back on at touchdown, so the player can't leave Hurt mid-air.
                if (clamped) {
                    currentState = PlayerStates.Idle;
                    return;
                }
            }
            // Flashing starts halfway through the post-touchdown stun (0.65 s); invincibility ends
            // with the 120-frame flash, which can outlast the Hurt state.
            if (hurtTime - hurtStunKnock * 0.5f < Time.time) {
                if (hurtMidCheck == 1) {
                    hurtMidCheck = 2;

                    StartCoroutine(FlashDamage());
                    playerCaneCollider.OffsetEyes(0);
                }
            }
        }
        #endregion
        #region Single frame hurt

        else {
            if (!MaintainingGround()) {
                currentState = PlayerStates.Airborne;
                return;
            }

            if (hurtTime < Time.time) {
                currentState = PlayerStates.Idle;
                return;
            }
            else if (hurtTime - hurtStun * 0.8f < Time.time) {
                if (hurtMidCheck == 0) {
                    hurtMidCheck = 1;

                    moveDirection = Vector3.zero;
                    playerCaneCollider.OffsetMouth(0);
                }
            }
        }
        #endregion
    }

    void Hurt_ExitState() {
        playerCaneCollider.OffsetMouth(0);
        playerCaneCollider.OffsetEyes(0);
        hurtMidCheck = 0;
    }
    #endregion
    #region Gravity

    void ApplyGravity() {
        // Actual gravity
        if ((charCtrl.collisionFlags & CollisionFlags.CollidedAbove) != 0 && moveDirection.y > 0) {
            moveDirection.y = 0;
        }
        // Loses 4 per second, so a 1.8 jump stops rising after 0.45 s and reaches the -4 cap about
        // 1 s later.
        moveDirection.y -= gravity * Time.deltaTime;
        if (moveDirection.y < maxFallSpeed) {
            moveDirection.y = maxFallSpeed;
        }
    }
    #endregion
    #region Flashing Renderer (for getting hurt)

    void FlashRenderers(bool tf) {
        for (int i = 0; i < rend.Length; i++) {
            rend[i].enabled = tf;
        }
    }
    IEnumerator FlashDamage() {
        for (int i = 0; i < 120; i++) {
            // Toggles visibility every frame for 120 frames.
            FlashRenderers(!rend[0].enabled);
            yield return null;
        }
        FlashRenderers(true);
        invincible = false;
        hurtKnock = 0;
    }
    #endregion

}

/*
 * Moves the one persistent player character. Input System callbacks store horizontal input and
 * start jumps, dashes, abilities, shots and pause; Update then runs ground check, gravity, wall
 * slide, wall-jump timing, animation and dash in that order and writes walking velocity only when
 * no wall jump, dash, attack, movement lock or knockback owns the Rigidbody2D. FixedUpdate turns
 * the sprite and sets the walking flag. PlayerStatus supplies stamina, death, stealth and
 * knockback state and disables this component on death; the Enable/Disable methods let other code
 * gate single actions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMovement : MonoBehaviour
{
    private static PlayerMovement instance;
    private PlayerStatus playerStatus;
    private PlayerSound playerSound;
    public Rigidbody2D rb;
    public Animator anim;
    public bool isFacingRight = true;

    [Header("Movement")]
    public bool isWalking;
    /// <summary>
    /// Action gates set by the Enable/Disable methods and by the dash; canMove also gates the
    /// walking velocity in Update.
    /// </summary>
    private bool canFlip = true, canMove = true, canJump = true;
    public bool lockedByCutscene = false;
    public bool lockedByTutorial = false;
    public bool canAttack = true;
    private bool canCastSpell = true;
    /// <summary>
    /// 1 for right and -1 for left; every flip path changes it together with isFacingRight and the
    /// sign of localScale.x.
    /// </summary>
    public int facingDirection = 1;
    public float moveSpeed = 5f;
    private float horizontalMovement;

    [Header("Jumping")]
    public float jumpPower = 10f;
    /// <summary>
    /// Refilled to maxJumps on each frame the ground box overlaps ground; each performed jump
    /// spends one.
    /// </summary>
    private int jumpsRemaining;
    public int maxJumps = 2;

    [Header("Dashing")]
    private bool canDash = true;
    public bool isDashing;
    public float dashTime, dashSpeed, distanceBetweenImages;
    public float dashCoolDown = 0.5f;
    private float dashTimeLeft;
    private float lastImageXPos;
    /// <summary>
    /// Starts far in the past so the cooldown check in Dash passes for the very first dash.
    /// </summary>
    private float lastDash = -100;
    public float dashStaminaCost = 50f;


    [Header("Attack")]
    public PlayerCombatController combatController;

    [Header("Abilities")]
    public AbilityWheel abilityWheel;
    public AbilityController abilityController;
    public GameObject iceSpikePrefab;
    public GameObject summerBurstPrefab;
    public GameObject hurricanePrefab;
    public Transform firePoint;
    public Transform summerBurstPoint;
    public Transform hurricanePoint;

    [Header("Ground Check")]
    public Transform groundCheckPos;
    public Vector2 groundCheckSize = new Vector2(0.5f, 0.05f);
    public LayerMask groundLayer;
    public bool isGrounded;

    [Header("Gravity")]
    public float baseGravity = 2f;
    public float maxFallSpeed = 18f;
    public float fallSpeedMultiplier = 2f;

    [Header("WallCheck")]
    public Transform wallCheckPos;
    public Vector2 wallCheckSize = new Vector2(0.5f, 0.05f);
    public LayerMask wallLayer;
    private bool isWallSliding;

    [Header("Wall Movement")]
    public float wallSlideSpeed = 2f;
    public float wallJumpForce = 5f;
    private bool isWallJumping;
    /// <summary>
    /// Set to the negated localScale.x while sliding, so the wall jump pushes away from the wall
    /// the player faces.
    /// </summary>
    private float wallJumpDirection;
    public Vector2 wallJumpDirectionV2;
    /// <summary>
    /// Grace timer held at wallJumpTime while sliding, then counted down, so a press up to 0.5 s
    /// after leaving the wall still wall-jumps.
    /// </summary>
    private float wallJumpTimer;
    private float wallJumpTime = 0.5f;
    public Vector2 wallJumpPower = new Vector2(5f, 10f);

    [Header("Hole Check")]
    public float holeDamage = 20f;
    /// <summary>
    /// Last grounded position off moving platforms; ReturnToSafeZone moves the player back here
    /// after a hole.
    /// </summary>
    private Vector2 lastSafePosition;
    public float respawnDelay = 0.5f;
    public bool isHole = false;

    private void Awake()
    {
        // A duplicate loaded with a later scene destroys itself; the survivor lives on across
        // loads and registers its PlayerStatus with PlayerManager.
        if (FindObjectsOfType<PlayerMovement>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            if (PlayerManager.Instance != null)
            {
                PlayerStatus status = GetComponent<PlayerStatus>();
                PlayerManager.Instance.RegisterPlayer(status);
            }
        }
    }

    void Start()
    {
        wallJumpDirectionV2.Normalize();
        playerStatus = GetComponent<PlayerStatus>();
        playerSound = GetComponent<PlayerSound>();
        // Seeds the safe position with the spawn point, so a hole hit before touching ground
        // returns here.
        lastSafePosition = transform.position;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            Debug.Log("Estou apertando K");
            rb.velocity = new Vector2(-10f, 0f);
        }

        // Order matters: GroundCheck sets isGrounded for the wall slide, and ProcessWallSlide sets
        // isWallSliding before ProcessWallJump reads it in the same frame.
        GroundCheck();
        ProcessGravity();
        ProcessWallSlide();
        ProcessWallJump();
        UpdateAnimations();
        CheckDash();
        // Only horizontal speed is written and vertical speed is kept; the guard stops input from
        // overwriting dash, wall-jump, attack or knockback velocity each frame.
        if (!isWallJumping && !isDashing && !combatController.isAttacking && canMove && !playerStatus.isKnockedBack)
        {
            rb.velocity = new Vector2(horizontalMovement * moveSpeed, rb.velocity.y);
        }
    }


    private void FixedUpdate()
    {
        // Facing and the walking flag run in the physics step from the stored input and the body's
        // velocity.
        CheckMovementDirection();
    }

    private void UpdateAnimations()
    {
        anim.SetBool("isWalking", isWalking);
        anim.SetBool("isGrounded", isGrounded);
        anim.SetFloat("yVelocity", rb.velocity.y);
        anim.SetBool("isWallSliding", isWallSliding);
        anim.SetBool("isDashing", isDashing);
    }

    private void CheckMovementDirection()
    {
        // Flip rechecks canFlip, so a dash or a disabled flip suppresses turning even when this
        // calls it.
        if (isFacingRight && horizontalMovement < 0 && !isWallJumping)
        {
            Flip();
        }
        else if (!isFacingRight && horizontalMovement > 0 & !isWallJumping)
        {
            Flip();
        }

        // Any horizontal speed of 0.01 or more counts as walking, including a dash or knockback,
        // unless a cutscene or tutorial lock is set.
        if (Mathf.Abs(rb.velocity.x) >= 0.01f && !lockedByCutscene && !lockedByTutorial)
        {
            isWalking = true;
        }
        else
        {
            isWalking = false;
        }


    }


    public int GetFacingDirection()
    {
        return facingDirection;
    }


    public void OnPausePressed(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // Reacting only to the started phase makes one key press toggle pause once.
        if (!context.started || lockedByCutscene || lockedByTutorial) return;

        if (PauseMenu.GameIsPaused) PauseMenu.Instance.Resume();
        else PauseMenu.Instance.Pause();
    }
    public void Move(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // Only the x axis is kept; Update applies it as velocity and the flip logic reads its
        // sign.
        horizontalMovement = context.ReadValue<Vector2>().x;
    }

    /// <summary>
    /// Handles both normal and wall jumps from one input; a jump is spent on press only.
    /// </summary>
    public void Jump(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        // A press within the wall jump's grace time is a wall jump, not also a normal jump.
        bool wallJump = context.performed && wallJumpTimer > 0;
        // The release branch also needs a jump left, so after the last jump is spent, letting go
        // no longer shortens the arc; e.g. jumpPower 10 sets upward speed to 10.
        if (jumpsRemaining > 0 && canJump && !playerStatus.dead && !wallJump)
        {
            if (context.performed)
            {
                playerSound.PlaySound(playerSound.jumpSound);
                anim.SetTrigger("Jump");
                rb.velocity = new Vector2(rb.velocity.x, jumpPower);
                jumpsRemaining--;
            }
            else if (context.canceled)
            {
                // Releasing early halves upward speed for a shorter hop.
                rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y * 0.5f);
            }
        }
        // Wall jump needs the grace timer still running: while sliding or shortly after leaving.
        if (wallJump)
        {
            playerSound.PlaySound(playerSound.jumpSound);
            anim.SetTrigger("Jump");
            isWallJumping = true;
            // E.g. wallJumpDirection -1 with wallJumpPower (5, 10) gives velocity (-5, 10);
            // zeroing the timer prevents a second wall jump from the same grace window.
            rb.velocity = new Vector2(wallJumpDirection * wallJumpPower.x, wallJumpPower.y);
            wallJumpTimer = 0;

            // Turns the player to face the jump direction by writing the facing fields directly,
            // because Flip only acts on held input.
            if (transform.localScale.x != wallJumpDirection)
            {
                facingDirection *= -1;
                isFacingRight = !isFacingRight;
                Vector3 localScale = transform.localScale;
                localScale.x *= -1f;
                transform.localScale = localScale;
            }
            // isWallJumping blocks input velocity and flipping until CancelWallJump runs 0.6 s
            // later by default; sliding on a wall again cancels this pending call.
            Invoke("CancelWallJump", wallJumpTime + 0.1f);
        }
    }
    public void CastAbility(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (!context.performed) return;

        //Verifica se há habilidades disponiveis e se foi selecionado
        if (abilityWheel.abilities == null || abilityWheel.abilities.Length == 0) return;
        if (!abilityWheel.abilitySelected)
        {
            return;
        }

        //Verifica se o jogador pode atacar, se não está no ar
        if (!isGrounded) return;
        if (combatController.isAttacking) return;
        if (!canCastSpell) return;

        Ability selectedAbility = abilityWheel.abilities[abilityWheel.selectedAbilityIndex];
        // The chosen wheel entry is handed to AbilityController, which carries out the ability.
        abilityController.UseAbility(selectedAbility);
    }

    public void Shoot(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (!context.performed || !canCastSpell) return;
        // Each press spawns a hurricane at hurricanePoint; the prefab needs a LeafHurricane
        // component, whose Initialize runs at once.
        GameObject hurricaneInstance = Instantiate(hurricanePrefab, hurricanePoint.position, hurricanePoint.rotation);
        hurricaneInstance.GetComponent<LeafHurricane>().Initialize();
    }

    private void ProcessGravity()
    {
        // Falling uses baseGravity times fallSpeedMultiplier, e.g. 2 × 2 = 4, and caps downward
        // speed at maxFallSpeed; rising or resting uses baseGravity alone.
        if (rb.velocity.y < 0)
        {
            rb.gravityScale = baseGravity * fallSpeedMultiplier;
            rb.velocity = new Vector2(rb.velocity.x, Mathf.Max(rb.velocity.y, -maxFallSpeed));
        }
        else
        {
            rb.gravityScale = baseGravity;
        }
    }

    private void ProcessWallSlide()
    {
        // Slides only in the air, touching a wall and moving down; downward speed is then capped
        // at wallSlideSpeed, e.g. -7 becomes -2.
        if (!isGrounded && WallCheck() && rb.velocity.y < 0)
        {
            if (horizontalMovement == 0 || horizontalMovement != 0)
            {
                isWallSliding = true;
                rb.velocity = new Vector2(rb.velocity.x, Mathf.Max(rb.velocity.y, -wallSlideSpeed));
            }
        }
        else
        {
            isWallSliding = false;
        }
    }

    private void ProcessWallJump()
    {
        if (isWallSliding)
        {
            // The slide has ended any earlier wall jump, so its pending CancelWallJump is dropped
            // and the grace timer is held full.
            isWallJumping = false;
            wallJumpDirection = -transform.localScale.x;
            wallJumpTimer = wallJumpTime;
            CancelInvoke(nameof(CancelWallJump));
        }
        else if (wallJumpTimer > 0)
        {
            wallJumpTimer -= Time.deltaTime;
        }
    }

    private void CancelWallJump()
    {
        isWallJumping = false;
    }

    public void Dash(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        // No dash can start during another dash, a wall jump, a wall slide, or a ground or air
        // attack.
        if (isDashing || isWallJumping || combatController.isAttacking || isWallSliding || combatController.isAirAttacking) return;
        // Dash needs stamina of at least the full cost, e.g. 50 of 100 stamina, dash enabled and
        // dashCoolDown passed since the last dash.
        if (playerStatus.currentStamina >= dashStaminaCost && canDash && Time.time >= lastDash + dashCoolDown)
        {
            AttemptToDash();
        }
    }

    private void AttemptToDash()
    {
        // lastDash is stamped at the start, so the cooldown counts from when the dash begins, not
        // when it ends.
        playerSound.PlaySound(playerSound.dashSound);
        playerStatus.UseStamina(dashStaminaCost);
        isDashing = true;
        dashTimeLeft = dashTime;
        lastDash = Time.time;

        PlayerAfterImagePool.Instance.GetFromPool();
        // The first after-image appears at once, and this x anchors the spacing check in
        // CheckDash.
        lastImageXPos = transform.position.x;
    }

    private void CheckDash()
    {
        if (isDashing)
        {
            // The player stays on the PlayerUntargetable layer for the whole dash and returns to
            // PlayerStealth or Player once it ends.
            gameObject.layer = LayerMask.NameToLayer("PlayerUntargetable");
            if (dashTimeLeft > 0)
            {
                canMove = false;
                canFlip = false;
                // Vertical speed is zeroed so the player does not fall during a dash; e.g.
                // dashSpeed 20 facing left gives (-20, 0).
                rb.velocity = new Vector2(dashSpeed * facingDirection, 0);
                dashTimeLeft -= Time.deltaTime;


                // Another after-image appears each time the player has moved more than
                // distanceBetweenImages since the last one.
                if (Mathf.Abs(transform.position.x - lastImageXPos) > distanceBetweenImages)
                {
                    PlayerAfterImagePool.Instance.GetFromPool();
                    lastImageXPos = transform.position.x;
                }
            }
            // Ends once the dash time is used up or on touching a wall, giving control and
            // flipping back.
            if (dashTimeLeft < 0 || WallCheck())
            {
                if (playerStatus.isStealthed)
                {
                    gameObject.layer = LayerMask.NameToLayer("PlayerStealth");
                }
                else
                {
                    gameObject.layer = LayerMask.NameToLayer("Player");
                }
                isDashing = false;
                canMove = true;
                canFlip = true;
            }
        }
    }

    private void GroundCheck()
    {
        // A single box overlap against groundLayer; any hit counts as grounded and refills jumps.
        Collider2D groundCollider = Physics2D.OverlapBox(groundCheckPos.position, groundCheckSize, 0, groundLayer);

        if (groundCollider)
        {
            jumpsRemaining = maxJumps;
            isGrounded = true;

            // Moving platforms are left out so a respawn after a hole does not land where a
            // platform used to be.
            if (!groundCollider.CompareTag("MovingPlatform"))
            {
                lastSafePosition = transform.position;
            }
        }
        else
        {
            isGrounded = false;
        }
    }

    private bool WallCheck()
    {
        return Physics2D.OverlapBox(wallCheckPos.position, wallCheckSize, 0, wallLayer);
    }

    public void DisableFlip()
    {
        canFlip = false;
    }
    public void EnableFlip()
    {
        // The Enable methods refuse while a cutscene or tutorial lock is set, so gameplay code
        // cannot reopen an action during a lock; the Disable methods always work.
        if (lockedByCutscene || lockedByTutorial) return;
        canFlip = true;
    }

    public void DisableMove()
    {
        // Freezing X stops horizontal motion in the physics engine itself, including pushes, not
        // only input; EnableMove goes back to freezing rotation only.
        rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        canMove = false;
        isWalking = false;
        anim.SetBool("isWalking", isWalking);
    }
    public void EnableMove()
    {
        if (lockedByCutscene || lockedByTutorial) return;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        canMove = true;
    }
    public void DisableDash()
    {
        canDash = false;
    }
    public void EnableDash()
    {
        if (lockedByCutscene || lockedByTutorial) return;
        canDash = true;
    }

    public void DisableJump()
    {
        canJump = false;
    }
    public void EnableJump()
    {
        if (lockedByCutscene || lockedByTutorial) return;
        canJump = true;
    }

    public void DisableAttack()
    {
        canAttack = false;
    }
    public void EnableAttack()
    {
        if (lockedByCutscene || lockedByTutorial) return;
        canAttack = true;
    }

    public void DisableSpellCast()
    {
        canCastSpell = false;
    }
    public void EnableSpellCast()
    {
        if (lockedByCutscene || lockedByTutorial) return;
        canCastSpell = true;
    }

    /// <summary>
    /// Turns off every action gate but leaves the body constraints as they are; TakeDamage calls
    /// this on death.
    /// </summary>
    public void DisableAllActions()
    {
        anim.SetBool("isWalking", false);
        canMove = false;
        canFlip = false;
        canJump = false;
        canDash = false;
        canAttack = false;
        canCastSpell = false;
    }

    public void Flip()
    {
        // && binds tighter than ||, so each half needs canFlip and input pointing away from the
        // current facing.
        if (canFlip && isFacingRight && horizontalMovement < 0 || canFlip && !isFacingRight && horizontalMovement > 0)
        {
            facingDirection *= -1;
            isFacingRight = !isFacingRight;
            Vector3 localScale = transform.localScale;
            localScale.x *= -1f;
            transform.localScale = localScale;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(groundCheckPos.position, groundCheckSize);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(wallCheckPos.position, wallCheckSize);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Hole"))
        {
            isHole = true;
            // Clearing invulnerability first keeps a running invulnerability window from
            // swallowing the hole damage.
            playerStatus.isInvulnerable = false;
            StartCoroutine(ReturnToSafeZone());
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Hole"))
        {
            isHole = false;
        }
    }

    private System.Collections.IEnumerator ReturnToSafeZone()
    {
        if (playerStatus != null)
        {
            // Damage is dealt before the delay, and TakeDamage skips knockback while isHole is
            // set.
            playerStatus.TakeDamage(holeDamage, transform.position);
        }

        yield return new WaitForSeconds(respawnDelay);
        // After respawnDelay the player is put back on the last safe ground and then stopped.
        transform.position = lastSafePosition;

        if (playerStatus.currentHealth <= 0)
        {
            anim.SetTrigger("Hurt");
        }

        Rigidbody2D playerRb = GetComponent<Rigidbody2D>();
        if (playerRb != null)
        {
            playerRb.velocity = Vector2.zero;
        }
        isHole = false;
    }
}

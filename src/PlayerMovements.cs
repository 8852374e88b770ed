/*
 * Drives the locally owned networked player in a 2D platformer. Each frame it reads input and
 * checks the ground, then applies walking, buffered and coyote-timed jumps, wall sliding, wall
 * jumps, mana-paid dashes, mana regeneration and animation parameters, in that order. Copies not
 * owned by this client are only retagged and recolored on the minimap, and they never run the
 * update. The handlers share frame state through fields: HandleInputs writes _inputs and the jump
 * and dash flags for the later steps, and HandleManaRegen refreshes playerPosition just before
 * HandleAnimations uses it to place effects.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovements : NetworkBehaviour
{
    public Rigidbody2D _rigidbody;

    private PlayerActionsControls _playerActionsControls;

    /// <summary>
    /// While this is false, Update skips every handler, so movement, mana regeneration and
    /// animation parameters all freeze, not only input.
    /// </summary>
    public bool _canReceiveInputs = true;

    /// <summary>
    /// RawX and RawY hold the sign-only axis readings cast to int (-1, 0 or 1); X and Y hold the
    /// smoothed axes used for walking speed and dash direction.
    /// </summary>
    private struct FrameInputs
    {
        public float X, Y;
        public int RawX, RawY;
    }
    private FrameInputs _inputs;
    public Animator _animator;
    public bool facingLeft;
    public GameObject JumpFx;
    public GameObject LandFx;
    public GameObject MiniMapSprite;

    private bool jumpinput = false;
    private bool jumpInputRealeased = false;
    private bool dashInput = false;
    public bool _canAttack = true;

    //AUDIO
    [SerializeField] private AudioSource _movementAudioSource;
    [SerializeField] private AudioSource _footstepAudioSource;
    public AudioClip jumpSound;
    public AudioClip dashSound;
    public AudioClip footStepsSound;

    [Header("GroundCheck")]
    [SerializeField] private Transform groundCheck;
    [SerializeField] private float groundCheckRadius = 0.05f;
    [SerializeField] private LayerMask collisionMask;
    [SerializeField] private Transform wallCheck;
    [SerializeField] private LayerMask wallLayer;
    private bool _isGrounded = false;
    private bool prevGroundedState = false;

    //WALKING
    private bool isWallSliding = false;
    [Header("Walking")]
    private float _speed = 10f;
    Vector2 playerPosition;

    //JUMPING
    [Header("Jumping")]
    private float jumpforce = 15f;
    private float coyoteTime = 0.2f;
    private float coyoteTimeCounter;
    private float jumpBufferTime = 0.2f;
    private float jumpBufferCounter;
    private bool hasJumped = false;

    [Header("WallJumping")]
    private float _wallSlidingSpeed = 2f;
    private bool isWallJumping = false;
    private float wallJumpTime = 0.1f;
    public Vector2 wallJumpForce;

    [Header("Mana")]
    public static int MANA_MAX = 100;
    [Header("Dashing")]
    public float _manaDashCost = 50;
    private float _dashingVelocity = 30f; private float _dashingTime = 0.22f; private Vector3 _dashingDir;
    public bool _isDashing = false; private bool _canDash = true;
    public float manaAmount = MANA_MAX; private float manaRegen = 2;

    [Header("Upgrades")]
    public Dictionary<UpgradeType, bool> Upgrades = new Dictionary<UpgradeType, bool>()
    {
        {UpgradeType.DashAttack, false }, {UpgradeType.Projectile, false },
        {UpgradeType.DoubleJump, false }, {UpgradeType.Uppercut, false },
        {UpgradeType.ManaRegen, false }, {UpgradeType.ManaMax, false }
    };
    void Awake()
    {
        _playerActionsControls = new PlayerActionsControls();
    }

    void OnEnable()
    {
        _playerActionsControls.Enable();
    }

    void OnDisable()
    {
        _playerActionsControls.Disable();
    }



    //Si le joueur est online
    private void Start()
    {
        // Remote copies return here, so their rigidbody reference, effect objects and
        // prevGroundedState keep their inspector or default values.
        if (!IsOwner)
        {
            gameObject.tag = "OnlinePlayer";
            MiniMapSprite.GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.green);
            return;
        }
        Cursor.visible = false;
        _rigidbody = GetComponent<Rigidbody2D>();
        playerPosition = _rigidbody.position;
        // Starting as grounded keeps HandleAnimations from spawning a landing effect on the first
        // grounded frame.
        prevGroundedState = true;
        // The effect fields are replaced by scene objects found by name, overriding any inspector
        // assignment; GameObject.Find returns null when no active object has that name.
        JumpFx = GameObject.Find("JumpFX");
        LandFx = GameObject.Find("LandFx");
    }

    void Update()
    {
        if (!IsOwner) { return; }
        if (_canReceiveInputs)
        {
            HandleInputs();
            HandleGrounding();
            HandleWalking();
            HandleJumping();
            HandleWallSliding();
            HandleWallJumping();
            HandleDashing();
            HandleManaRegen();
            HandleAnimations();
        }
    }

    void HandleAnimations()
    {
        _animator.SetBool("IsGrounded", _isGrounded);

        // jumpinput is true only on the frame of the press, so one jump effect spawns per press
        // made while grounded.
        if (jumpinput && _isGrounded)
        {
            GameObject JumpEffect = Instantiate(JumpFx);
            var playerpos = new Vector3(playerPosition.x, playerPosition.y);
            JumpEffect.transform.position = playerpos;
            Destroy(JumpEffect, 0.3f);
        }

        // The landing effect fires once per landing: HandleGrounding clears prevGroundedState
        // whenever the player is airborne, and this block sets it back.
        if (_isGrounded && !prevGroundedState)
        {
            prevGroundedState = true;
            GameObject LandEffect = Instantiate(LandFx);
            var playerpos = new Vector3(playerPosition.x, playerPosition.y);
            LandEffect.transform.position = playerpos;
            Destroy(LandEffect, 0.15f);
        }
    }
    void HandleInputs()
    {
        _inputs.RawX = (int) Input.GetAxisRaw("Horizontal");
        _inputs.RawY = (int) Input.GetAxisRaw("Vertical");
        _inputs.X = Input.GetAxis("Horizontal");
        _inputs.Y = Input.GetAxis("Vertical");
        // Facing follows the last nonzero raw horizontal input: 1 faces right, -1 faces left, and
        // 0 keeps the previous facing.
        facingLeft = ((_inputs.RawX == 1)) ? false : ((_inputs.RawX == -1) ? true : facingLeft);
        jumpinput = _playerActionsControls.Land.Jump.WasPressedThisFrame();
        jumpInputRealeased = _playerActionsControls.Land.Jump.WasReleasedThisFrame();
        dashInput = _playerActionsControls.Land.Dash.WasPressedThisFrame();
    }

    public void DisableInputs()
    {
        _canReceiveInputs = false;
    }

    public void EnableInputs()
    {
        _canReceiveInputs = true;
    }

    void HandleGrounding()
    {
        _isGrounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, collisionMask);
        // Dashing becomes available again whenever mana covers the cost, whether or not the player
        // is grounded; HandleDashing clears the flag on each dash.
        if (manaAmount >= _manaDashCost) { _canDash = true; }
        if (!_isGrounded) { prevGroundedState = false; }

    }

    void HandleWalking()
    {

        if (!isWallJumping)
        {
            if (_inputs.X != 0)
            {
                // The sign of the x scale mirrors the sprite toward the input; this is skipped
                // during a wall jump so the push away from the wall is not flipped back.
                transform.localScale = new Vector3(Mathf.Sign(_inputs.X) * 1.2225f, 1.2135f, 1);
            }
        }
        if (!isWallJumping)
        {
            // Horizontal speed is the smoothed axis times 10, so X = 0.5 gives 5 units per second;
            // vertical speed is left to gravity and the jump code.
            _rigidbody.velocity = new Vector2(_inputs.X * _speed, _rigidbody.velocity.y);
        }
        float Xspeed = Mathf.Abs(_rigidbody.velocity.x);
        _animator.SetFloat("PlayerSpeed", Xspeed);
    }


    //JUMPING
    void HandleJumping()
    {
        // Coyote time: after leaving the ground, a jump is still accepted until the counter,
        // refilled to 0.2 s on each grounded frame, runs out.
        if (_isGrounded) { coyoteTimeCounter = coyoteTime; }
        else { coyoteTimeCounter -= Time.deltaTime; }
        // Jump buffer: a press is remembered for 0.2 s, so pressing just before landing still
        // jumps once contact refills the coyote counter.
        if (jumpinput) { _movementAudioSource.clip = jumpSound; _animator.SetBool("HasJumped", true); jumpBufferCounter = jumpBufferTime; }
        else { jumpBufferCounter -= Time.deltaTime; }
        if (jumpInputRealeased) { _animator.SetBool("HasJumped", false); }
        // A jump needs both windows open; clearing the buffer afterwards makes one press yield one
        // jump.
        if ((coyoteTimeCounter > 0) && (jumpBufferCounter > 0))
        {
            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, jumpforce);
            _movementAudioSource.Play();
            jumpBufferCounter = 0;
        }
        // Releasing the button while rising halves upward speed, so 15 becomes 7.5, which gives
        // variable jump height; zeroing the coyote counter closes the grace window so it cannot
        // launch another jump.
        if ((jumpInputRealeased) && _rigidbody.velocity.y > 0)
        {
            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, math.abs(_rigidbody.velocity.y) * 0.5f);
            coyoteTimeCounter = 0;
        }
        float playerVelocityY = _rigidbody.velocity.y;
        _animator.SetFloat("PlayerVelocity.Y", playerVelocityY);
    }
    void HandleWallSliding()
    {

        // Sliding requires touching the wall box, being airborne and holding a horizontal
        // direction; the clamp then caps falling speed at 2 units per second and leaves upward
        // speed untouched.
        if (IsWalled() && ! _isGrounded && _inputs.RawX != 0)
        {
            isWallSliding = true;
            _animator.SetBool("IsWallSliding", true);
            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, Mathf.Clamp(_rigidbody.velocity.y, -_wallSlidingSpeed, float.MaxValue));
        }
        else { isWallSliding = false; _animator.SetBool("IsWallSliding", false); }
    }
    private bool IsWalled()
    {
        return Physics2D.OverlapBox(wallCheck.position, new Vector2(0.2660801f, 1.04939270019531f), 0, wallLayer);
    }
    void HandleWallJumping()
    {
        // This runs after HandleWallSliding, so this frame's slide flag decides it; the Invoke
        // ends the wall jump after 0.1 s.
        if (isWallSliding && jumpinput)
        {
            isWallJumping = true;
            Invoke("StopWallJumping", wallJumpTime);
        }
        if (isWallJumping)
        {
            // For the whole 0.1 s, velocity is overwritten each frame to push against the held
            // direction: holding right (RawX 1) gives x = -wallJumpForce.x, and with RawX 0 the
            // push is purely vertical.
            _rigidbody.velocity = new Vector2(-_inputs.RawX * wallJumpForce.x, wallJumpForce.y);
        }
    }

    void StopWallJumping()
    {
        isWallJumping = false;
    }
    void HandleDashing()
    {
        // Paying 50 mana and clearing _canDash lets a press start only one dash; attacking stays
        // blocked until StopDash runs.
        if ((dashInput) && _canDash && manaAmount >= _manaDashCost)
        {
            _isDashing = true; _canAttack = false;
            _canDash = false; manaAmount -= _manaDashCost;
            _dashingDir = new Vector3(_inputs.X, _inputs.Y);
            _movementAudioSource.clip = dashSound;
            _movementAudioSource.Play();
            // With no directional input, the dash goes the way the player faces.
            if (_dashingDir == Vector3.zero) { _dashingDir = facingLeft ? Vector3.left : Vector3.right; }
            Debug.Log(_dashingDir.normalized);
            DashAnimation(_dashingDir.normalized);
            StartCoroutine(StopDash());
        }
        if (_isDashing)
        {
            // With t = 0.22 / 4 = 0.055, velocity is 94.5% of direction × 30 plus 5.5% of
            // normalized direction × 10; for a right dash that is 28.35 + 0.55 = 28.9 units per
            // second, reapplied each frame until StopDash.
            _rigidbody.velocity = Vector3.Lerp(_dashingDir * _dashingVelocity, _dashingDir.normalized * _speed, (_dashingTime / 4));
            return;
        }

    }

    /// <summary>
    /// The diagonal triggers need both x and y nonzero. The horizontal and vertical flags need an
    /// axis value of exactly 1 (or -1 for horizontal), which the normalized direction gives only
    /// when the other component is zero. A straight-down dash matches no case.
    /// </summary>
    void DashAnimation(Vector3 dashingdir)
    {
        if (dashingdir.y > 0)
        {
            if (dashingdir.x > 0 || dashingdir.x < 0)
            {
                _animator.SetTrigger("DashDiagonalUp");
            }
        }
        if (dashingdir.y < 0)
        {
            if (dashingdir.x > 0 || dashingdir.x < 0)
            {
                _animator.SetTrigger("DashDiagonalDown");
            }
        }
        if (dashingdir.y == 0)
        {
            if (dashingdir.x == -1 | dashingdir.x == 1)
            {
                _animator.SetBool("HorizontalDash", true);
            }
        }
        if ((dashingdir.x == 0) && (dashingdir.y == 1))
        {
            _animator.SetBool("VerticalDash", true);
        }
    }

    IEnumerator StopDash()
    {
        // This runs 0.22 s after the dash starts; capping upward speed at 3 means an upward dash
        // does not keep its dash speed once dash control ends.
        yield return new WaitForSeconds(_dashingTime);
        _isDashing = false;
        _animator.SetBool("HorizontalDash", false);
        _animator.SetBool("VerticalDash", false);
        _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, (_rigidbody.velocity.y > 3) ? 3 : _rigidbody.velocity.y);
        _canAttack = true;
    }


    public void ManaMax()
    {
        // This restores the base 100 even when the ManaMax upgrade allows 150.
        manaAmount = MANA_MAX;
    }

    public float GetManaNormalized()
    {
        // This divides by the base cap of 100, so with the ManaMax upgrade and 150 mana it returns
        // 1.5.
        return manaAmount / MANA_MAX;

    }

    void HandleManaRegen()
    {
        if (manaAmount < 0) { manaAmount = 0; }
        // Once mana goes past the cap, 100, or 150 with the ManaMax upgrade, it is set to the cap.
        float manaCap = MANA_MAX * (Upgrades[UpgradeType.ManaMax] ? 1.5f : 1);
        if (manaAmount > manaCap) { manaAmount = manaCap; }
        // Mana regenerates only while the rigidbody has moved since the last frame and no dash is
        // active: 2 × 40 = 80 mana per second, or 120 with the ManaRegen upgrade, so 50 mana for a
        // dash comes back in about 0.6 s.
        if (playerPosition != _rigidbody.position && !_isDashing)
        {
            manaAmount += manaRegen * Time.deltaTime * 40 * (Upgrades[UpgradeType.ManaRegen] ? 1.5f : 1);
        }
        // The position is stored after the comparison; HandleAnimations runs next and uses it as
        // the current position for effects.
        playerPosition = _rigidbody.position;
    }

    public void EnableProjectile()
    {
        Upgrades[UpgradeType.Projectile] = true;
    }
}

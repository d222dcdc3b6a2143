/*
 * Drives one enemy character frame by frame. Update reads the generic input of a BaseInput, turns
 * it into an ENEMY_STATE and an X/Y velocity, and moves the CharacterController by that velocity.
 * The state is shared by movement, attack, collider switching and the animator, which reads it
 * each frame to pick a clip. Animator callbacks end attacks, arm the attack collider and spawn
 * bullets. Start must run first: it subscribes to the collider and animator events, records the
 * spawn position that Reset returns to, and registers with the GameController.
 */
using UnityEngine;

public class Enemy : DynamicObject
{
    [Header("Generic Setup")]
    public CharacterController charController_controller;
    public BaseInput baseIn_input;
    public EnemyAnimatorController animController_animator;
    public ENEMY_TYPE enum_enemyType;
    /// <summary>
    /// When true, JumpProcessor sets InAir every frame and turns any state but ATTACK into IDLE, so
    /// a flying enemy never shows the JUMP state.
    /// </summary>
    public bool b_typeFly;

    [Header("Velocitys")]    
    public float f_runVelocity;
    public float f_jumpVelocity;

    
    [Header("Jump Setup")]
    public float f_airResistence;
    public float f_jumpPower;
    public float f_jumpTime;
    /// <summary>
    /// Lower clamp on Y velocity when gravity applies, so it must be negative for the enemy to fall
    /// at all.
    /// </summary>
    public float f_fallenVelocityLimit;


    [Header("Damage")]
    public float f_hitJumpPower;
    public float f_hitVelocity;
    public float f_invulnerabilityTime;
    /// <summary>
    /// Margin passed to GameController.CheckPlayerDie; when that returns true, Update kills the
    /// enemy.
    /// </summary>
    public float f_outOfScreenDieMargin;
    /// <summary>
    /// Deactivated by Die and reactivated by Reset.
    /// </summary>
    public GameObject go_deathDisable;
    
    [Header("Colliders")]    
    public EnemyCollider col_body;
    public EnemyCollider col_bodyHit;
    public EnemyCollider col_hitAttack;
    public EnemyCollider col_other;
    
    [Header("Trigger Colliders")]    
    public TriggerCollider tCol_frontHit;

    [Header("Attack Shoot")]
    public Bullet bullet_shoot;



    private ENEMY_STATE enum_state;

    private Vector3 v3_startPosition;

    private GameController gameCont_controller;

    /// <summary>
    /// While set, CalcX keeps the existing X velocity and no new jump can start; JumpProcessor
    /// clears it once f_currentTimeToEnableControlInJump runs out.
    /// </summary>
    private bool b_forcedJump;
    /// <summary>
    /// Current and max jump values: CalcY decays the current ones linearly from the max ones set by
    /// SetJumpPower.
    /// </summary>
    private float f_currentJumpPower;
    private float f_currentJumpTimeAction;
    private float f_jumpMaxPower;
    private float f_jumpMaxTime;
    private float f_currentTimeToEnableControlInJump;

    private bool b_frontHit;
    public bool FrontHit
    {
        get { return b_frontHit; }
        protected set { b_frontHit = value; }
    }

    private Vector2 v2_frontHitContactPoint;
    public Vector2 FrontHitContactPoint 
    { 
        get { return v2_frontHitContactPoint; } 
        set { v2_frontHitContactPoint = value; }
    }

    private Vector2 v2_groundContactPoint;
    public Vector2 GroundContactPoint 
    {
        get { return v2_groundContactPoint; }
        set { v2_groundContactPoint = value; }
    }

    /// <summary>
    /// Set by the "Attack" animation event and cleared whenever the state is not ATTACK; only while
    /// it is true does AdjustColliders turn on col_hitAttack.
    /// </summary>
    private bool b_enableAttack;

    /// <summary>
    /// NONE follows a finished attack and Reset: the animator plays nothing new for it, and the
    /// next grounded CalcX replaces it with IDLE or RUN.
    /// </summary>
    public enum ENEMY_STATE
    {
        NONE,
        IDLE,
        RUN,
        JUMP,
        ATTACK,
        HIT,
        DEATH
    }

    /// <summary>
    /// Selects the animation name prefix and, together with GameController.IsPositive, whether
    /// EnemyCollider accepts hits.
    /// </summary>
    public enum ENEMY_TYPE
    {
        NEUTRAL,
        POSITIVE,
        NEGATIVE
    }

    public ENEMY_STATE GetEnemyState()
    {
        return enum_state;
    }

    public void SetEnemyState(ENEMY_STATE state)
    {
        enum_state = state;
    }

    public CharacterController GetCharacterController()
    {
        return charController_controller;
    }

    public EnemyAnimatorController GetAnimatorController()
    {
        return animController_animator;
    }

    public BaseInput GetInput()
    {
        return baseIn_input;
    }

    public ENEMY_TYPE GetEnemyType()
    {
        return enum_enemyType;
    }

    /// <summary>
    /// Turns collision between the given collider and both the front trigger and the
    /// CharacterController on or off; a null collider does nothing.
    /// </summary>
    public void DisableEnableAllCollision(bool disable, Collider collider)
    {
        if (collider == null)
            return;

        tCol_frontHit.DisableEnableCollision(disable, collider);
        Physics.IgnoreCollision(GetCharacterController(), collider, disable);
    }

    /// <summary>
    /// Sets the current and max values together so that CalcY's decay starts at full power; (0, 0)
    /// ends a jump.
    /// </summary>
    public void SetJumpPower(float power, float time)
    {
        f_currentJumpPower = power;
        f_jumpMaxPower = power;

        f_currentJumpTimeAction = time;
        f_jumpMaxTime = time;
    }

    public float GetJumpPower()
    {
        return f_currentJumpPower;
    }

    /// <summary>
    /// False on the ground even though CalcY gives a grounded enemy a small negative Y, because
    /// InAir must also be set.
    /// </summary>
    public bool Falling
    {
        get
        {
            if (GetCurrentVelocity().y < 0 && InAir)
                return true;

            return false;
        }
    }

    private void Start()
    {
        GetAnimatorController().ANIMATION_COMPLETED += AnimationCompleted;
        GetAnimatorController().ANIMATION_TRIGGER += AnimationEventTrigger;

        v3_startPosition = GetPosition();

        col_body.RECEIVE_HIT += ReceiveHit;        
        col_bodyHit.CONFIRM_HIT += ConfirmHit;        
        col_hitAttack.CONFIRM_HIT += ConfirmHit;

        if (col_other != null)
            col_other.CONFIRM_HIT += ConfirmHit;

        // Without a GameController, off-screen freezing, out-of-screen death and the camera check
        // in animation events are all skipped.
        gameCont_controller = FindObjectOfType<GameController>();
        if(gameCont_controller != null)
        {
            gameCont_controller.AddEnemyInList(this);
        }
    }

    private void Update()
    {
        // PAUSE
        if (GameController.IsPaused())
            return;

        
        // Enemies more than the 5-unit margin outside the camera are frozen, including their
        // animation.
        if(gameCont_controller != null && gameCont_controller.GetCamera() != null && !gameCont_controller.GetCamera().CheckObjecInside(transform.position, -5f, 5f))
        {
            return;
        }

        // Runs before this frame's state changes, so the colliders follow the state left by the
        // previous frame.
        AdjustColliders();

        if (GetEnemyState() != ENEMY_STATE.DEATH)
        {
            // These flags are cleared each frame before any movement code runs.
            TouchedInGround = false;
            LeaveTheGround = false;

            if(gameCont_controller != null 
                &&
                gameCont_controller.CheckPlayerDie(GetPosition(), f_outOfScreenDieMargin))
            {
                Die();
            }

            // Read from the previous Move, before this frame's movement; ProcessFrontHit also runs
            // before MovementProcessor so that CalcX sees this frame's contact.
            IsGrounded = GetCharacterController().isGrounded;
            ProcessFrontHit();
            AttackProcessor();
            MovementProcessor();
        }

        // Runs even in DEATH, so the death clip still plays after movement stops.
        GetAnimatorController().UpdateAnimations();
    }

    protected override void MovementProcessor()
    {
        if (GetCharacterController() == null || GetInput() == null)
            return;

        // Runs first so that a jump press sets InAir, IsGrounded and the JUMP state before CalcX
        // and CalcY pick their branches.
        JumpProcessor();
        CalcX();
        CalcY();
       
        // Velocity is scaled by frame time and GlobalInfo.C_f_worldScale (25), so velocities are
        // per-frame units at 25 fps.
        GetCharacterController().Move(GetCurrentVelocity() * GetFrameTime() * GlobalInfo.C_f_worldScale); 
        
        // Facing follows the sign of X except during HIT, DEATH and ATTACK; zero X keeps the
        // current facing.
        if(GetEnemyState() != ENEMY_STATE.HIT && GetEnemyState() != ENEMY_STATE.DEATH && GetEnemyState() != ENEMY_STATE.ATTACK)
        {
            if (GetCurrentVelocity().x > 0)
            {
                OrientationIsRight = true;
            }
            else if (GetCurrentVelocity().x < 0)
            {
                OrientationIsRight = false;
            }
        }
    }

    public void CalcX()
    {        
        float newX = 0;
        float dir = 1f;

        GamePlayInputs generic = GetInput().GenericInput;
        
        // A held key sets the direction; if both are held, the key matching the current facing
        // wins (facing right with both held gives 1); if neither is held, the current facing is
        // kept.
        if(OrientationIsRight)
        {
            if (generic.RightHolding)
            {
                dir = 1f;
            }
            else if(generic.LeftHolding)
            {
                dir = -1f;
            }
            else
            {
                dir = OrientationIsRight ? 1 : -1;
            }            
        }
        else
        {
            if(generic.LeftHolding)
            {
                dir = -1;
            }
            else if(generic.RightHolding)
            {
                dir = 1;
            }
            else
            {
                dir = OrientationIsRight ? 1 : -1;
            }
        }
                
        // Checked in order: DEATH, a forced jump (keeps the ForceJump velocity), ATTACK, then
        // grounded or airborne speed. The grounded branch replaces any other state, including
        // JUMP, HIT and NONE, with IDLE or RUN.
        if (GetEnemyState() == ENEMY_STATE.DEATH)
        {
            newX = 0;
        }
        else if(b_forcedJump)
        {
            newX = GetCurrentVelocity().x;
        }
        else if(GetEnemyState() == ENEMY_STATE.ATTACK)
        {
            newX = 0;
        }
        else if(IsGrounded)
        {
            newX = f_runVelocity * dir;
            if (generic.LeftHolding == false && generic.RightHolding == false)
            {
                newX = 0;
            }

            if(newX == 0)
            {
                SetEnemyState(ENEMY_STATE.IDLE);
            }
            else
            {
                SetEnemyState(ENEMY_STATE.RUN);
            }
        }
        else 
        {           
            newX = f_jumpVelocity * dir;
            if(generic.LeftHolding == false && generic.RightHolding == false)
            {
                newX = 0;
            }           
        }

        // Only velocity toward the blocked front is zeroed, so the enemy can still back away.
        if (FrontHit)
        {
            if (OrientationIsRight && newX > 0
                 ||
                !OrientationIsRight && newX < 0)
                newX = 0;
        }

        SetCurrentXVelocity(newX);
    }

    public void CalcY()
    {
        float newValue = 0;
        GamePlayInputs generic = GetInput().GenericInput;

        // ATTACK
        if(GetEnemyState() == ENEMY_STATE.ATTACK)
        {
            SetJumpPower(0, 0);
            newValue = 0.0f;
        }
        // ON GROUND
        else if(IsGrounded)
        {
            // A small downward push each grounded frame keeps the next Move in contact with the
            // ground, so isGrounded stays true.
            newValue = -GlobalInfo.C_f_gravity * f_weight * GetFrameTime();
            SetJumpPower(0, 0);
        }
        // IN AIR
        else 
        {
            // GET JUMP POWER
            InAir = true;            
            if (GetJumpPower() > 0)
            {
                f_currentJumpTimeAction -= GetFrameTime();
                // Power falls linearly with remaining time, minus air resistance. Example:
                // jumpPower 10, jumpTime 0.5, a 0.1 frame and resistance 1 give 0.4 * 10 / 0.5 - 1
                // = 7.
                f_currentJumpPower = f_currentJumpTimeAction * f_jumpMaxPower / f_jumpMaxTime;
                f_currentJumpPower -= f_airResistence;               
                newValue = f_currentJumpPower;

                // Once the decayed power drops below zero, the jump ends and gravity takes over on
                // the same frame.
                if(GetJumpPower() < 0)
                {
                    SetJumpPower(0, 0);
                    float value = GetCurrentVelocity().y - Mathf.Abs(GlobalInfo.C_f_gravity * f_weight) * GetFrameTime();
                    value = Mathf.Clamp(value, f_fallenVelocityLimit, float.PositiveInfinity);
                    newValue = value;
                }               
            }
            // JUMP FINISHED
            else
            {
                // Gravity lowers Y each frame down to the limit. Example: y -2, gravity*weight 20,
                // frame 0.05 gives -3; with a limit of -2.5 it stays at -2.5.
                float value = GetCurrentVelocity().y - Mathf.Abs(GlobalInfo.C_f_gravity * f_weight) * GetFrameTime();
                value = Mathf.Clamp(value, f_fallenVelocityLimit, float.PositiveInfinity);
                newValue = value;
            }
        }

        SetCurrentYVelocity(newValue);
    }

    public void JumpProcessor()
    {
        // FIRST PRESS
        if (GetInput().GenericInput.JumpPressed 
            && GetEnemyState() != ENEMY_STATE.ATTACK 
            && GetEnemyState() != ENEMY_STATE.HIT 
            && GetEnemyState() != ENEMY_STATE.DEATH 
            && !b_forcedJump 
            && !InAir)
        {
            InAir = true;
            IsGrounded = false;
            SetJumpPower(f_jumpPower, f_jumpTime);
            SetCurrentYVelocity(0);
            SetEnemyState(ENEMY_STATE.JUMP);
        }

        // FLY
        if (b_typeFly)
        {
            InAir = true;
            if (GetEnemyState() != ENEMY_STATE.ATTACK)
            {
                SetEnemyState(ENEMY_STATE.IDLE);
            }
        }
        else if (IsGrounded)
        {
            InAir = false;
        }
        else if (InAir
                && GetEnemyState() != ENEMY_STATE.HIT 
                && GetEnemyState() != ENEMY_STATE.ATTACK)
        {
            SetEnemyState(ENEMY_STATE.JUMP);
        }
        
        // Counts down the forced-jump lock. A timer already at zero clears the lock at once, so a
        // ForceJump with zero time never blocks input.
        if(f_currentTimeToEnableControlInJump > 0)
        {
            f_currentTimeToEnableControlInJump -= GetFrameTime();
            if(f_currentTimeToEnableControlInJump <= 0)
            {
                f_currentTimeToEnableControlInJump = 0;
                b_forcedJump = false;
            }
        }
        else
        {
            b_forcedJump = false;
        }
    }

    private void AttackProcessor()
    {
        if (GetInput() == null)
            return;

        if (GetEnemyState() != ENEMY_STATE.ATTACK)
        {
            b_enableAttack = false;
        }

        // JUMP passes this gate, but an attack is only accepted from IDLE or RUN.
        if (GetEnemyState() != ENEMY_STATE.JUMP && GetEnemyState() != ENEMY_STATE.IDLE && GetEnemyState() != ENEMY_STATE.RUN)
            return;

        if (GetInput().GenericInput.AttackPressed)
        {
            if (GetEnemyState() == ENEMY_STATE.IDLE || GetEnemyState() == ENEMY_STATE.RUN)
            {
                SetEnemyState(ENEMY_STATE.ATTACK);

                if (SoundController.Instance != null)
                {
                    SoundController.Instance.PlaySFX(SoundController.SFX.ENEMY_SLASH);
                }
            }            
        }
    }

    /// <summary>
    /// Starts a jump with a fixed X velocity that CalcX keeps until the forcedJumpTimeToEnableInput
    /// countdown ends.
    /// </summary>
    private void ForceJump(float xForce, float yForce, float jumpTime, float forcedJumpTimeToEnableInput, bool disableInGroundTouch)
    {
        SetEnemyState(ENEMY_STATE.JUMP);
        InAir = true;
        IsGrounded = false;
        b_forcedJump = true;
        SetCurrentXVelocity(xForce);
        SetJumpPower(yForce, jumpTime);
        f_currentTimeToEnableControlInJump = forcedJumpTimeToEnableInput;        
    }

    private void ProcessFrontHit()
    {
        // Reset every frame, so a contact lasts only as long as the trigger reports it.
        FrontHitContactPoint = Vector2.zero;
        FrontHit = false;
        if (tCol_frontHit == null)
            return;

        FrontHit = tCol_frontHit.GetValidContact();
        if (FrontHit)
        {
            Bounds bounds = tCol_frontHit.GetLastCollider().bounds;            
            FrontHitContactPoint = GetContactPoint(GetPosition(), bounds);
        }
    }

    /// <summary>
    /// Moves each coordinate of origin to the face of the bounds nearest the enemy; an equal centre
    /// leaves it unchanged. Example: enemy x 0, bounds centre 3, extent 1 gives x 2.
    /// </summary>
    private Vector2 GetContactPoint(Vector2 origin, Bounds bounds)
    {
        Vector2 contact = origin;
        if (bounds.center.x < GetPosition().x)
        {
            contact.x = bounds.center.x + bounds.extents.x;
        }
        else if (bounds.center.x > GetPosition().x)
        {
            contact.x = bounds.center.x - bounds.extents.x;
        }
        if (bounds.center.y < GetPosition().y)
        {
            contact.y = bounds.center.y + bounds.extents.y;
        }
        else if (bounds.center.y > GetPosition().y)
        {
            contact.y = bounds.center.y - bounds.extents.y;
        }
        return contact;
    }

    private void AdjustColliders()
    {
        if (col_body == null || col_hitAttack == null)
            return;

        // ATTACK keeps the body on and the attack collider waits for the "Attack" frame; HIT and
        // DEATH turn everything off, so a dead enemy can neither hit nor be hit; other states keep
        // the attack collider off.
        switch (GetEnemyState())
        {
            case ENEMY_STATE.ATTACK:                
                col_body.gameObject.SetActive(true);
                col_bodyHit.gameObject.SetActive(true);
                if(b_enableAttack)
                    col_hitAttack.gameObject.SetActive(true);
                else
                    col_hitAttack.gameObject.SetActive(false);

                if (col_other != null)
                    col_other.gameObject.SetActive(true);
                break;
            case ENEMY_STATE.HIT:
            case ENEMY_STATE.DEATH:
                col_body.gameObject.SetActive(false);
                col_bodyHit.gameObject.SetActive(false);
                col_hitAttack.gameObject.SetActive(false);
                if (col_other != null)
                    col_other.gameObject.SetActive(false);
                break;
            default:
                col_body.gameObject.SetActive(true);
                col_bodyHit.gameObject.SetActive(true);
                col_hitAttack.gameObject.SetActive(false);
                if (col_other != null)
                    col_other.gameObject.SetActive(true);
                break;
        }
    }

    private void ConfirmHit(GameObject other)
    {

    }

    /// <summary>
    /// Any hit reported by col_body is fatal.
    /// </summary>
    private void ReceiveHit(GameObject other)
    {
        Die();
    }
    
    /// <summary>
    /// Returns to the spawn position and clears jump data. NONE lets the next grounded frame choose
    /// IDLE or RUN. A BasicEnemyIA input gets its input back.
    /// </summary>
    public void Reset()
    {
        transform.position = v3_startPosition;

        b_forcedJump = false;
        f_currentJumpPower = 0;
        f_currentJumpTimeAction = 0;
        f_jumpMaxPower = 0;
        f_jumpMaxTime = 0;
        f_currentTimeToEnableControlInJump = 0;

        GetCharacterController().detectCollisions = true;
        SetEnemyState(ENEMY_STATE.NONE);

        b_enableAttack = false;

        if(GetInput() is BasicEnemyIA)
        {
            BasicEnemyIA ia = (BasicEnemyIA)GetInput();
            ia.EnableInput();
            ia.ResetCheck();
        }
        if(go_deathDisable != null)
        {
            go_deathDisable.SetActive(true);
        }
    }

    /// <summary>
    /// Stops AI input so no further commands arrive; Update then skips all movement while in DEATH.
    /// </summary>
    public void Die()
    {        
        SetEnemyState(ENEMY_STATE.DEATH);        
        GetAnimatorController().PlayDeathParticles();

        GetCharacterController().detectCollisions = true;

        if (GetInput() is BasicEnemyIA)
        {
            BasicEnemyIA ia = (BasicEnemyIA)GetInput();
            ia.DisableInput();
            ia.ResetCheck();
        }

        if (go_deathDisable != null)
        {
            go_deathDisable.SetActive(false);
        }
    }

    private void AnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        // Ending the attack with NONE hands control back to CalcX, which picks IDLE or RUN on the
        // next grounded frame.
        if(GetEnemyState() == ENEMY_STATE.ATTACK)
        {
            SetEnemyState(ENEMY_STATE.NONE);
        }
    }

    private void AnimationEventTrigger(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameid)
    {
        tk2dSpriteAnimationFrame currentFrame = clip.GetFrame(frameid);

        // Events are ignored unless the enemy is fully on screen (zero margins) and the game is
        // not OUT_GAME.
        if (gameCont_controller != null && gameCont_controller.GetCamera() != null && !gameCont_controller.GetCamera().CheckObjecInside(transform.position, 0, 0))
        {
            return;
        }
        if(GameController.Instance != null && GameController.Instance.GetGameState() == GameController.GAME_STATE.OUT_GAME)
        {
            return;
        }

        if (currentFrame.eventInfo == "Shoot")
        {
            if(bullet_shoot != null)
            {
                foreach (var colliderDefinition in GetAnimatorController().GetSprite().CurrentSprite.customColliders)
                {
                    switch (colliderDefinition.name)
                    {
                        case "Bullet":
                            {
                                Bullet bullet = Instantiate(bullet_shoot);
                                // The spawn point is the collider origin relative to the enemy,
                                // mirrored in X when facing left. Example: enemy x 10, origin x 2
                                // gives 12 facing right and 8 facing left.
                                Vector3 pos = transform.position + colliderDefinition.origin;
                                if (!OrientationIsRight)
                                {
                                    pos.x = transform.position.x - colliderDefinition.origin.x;
                                }
                                bullet.transform.position = pos;
                                bullet.ForceOrientation(OrientationIsRight);
                                bullet.gameObject.SetActive(true);

                                if(SoundController.Instance != null)
                                {
                                    SoundController.Instance.PlaySFX(SoundController.SFX.ENEMY_BAZUKA);
                                }
                            }break;
                    }
                }
            }
        }
        else if(currentFrame.eventInfo == "Attack")
        {
            b_enableAttack = true;
        }
    }
}

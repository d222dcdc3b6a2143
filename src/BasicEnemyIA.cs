/*
 * Drives an enemy by filling the shared GenericInput each frame in place of a human player.
 * CustomUpdate first clears every held button, then stays idle until StartIA runs, either forced
 * or once the camera reports the enemy inside its margins. After that, the chosen movement type
 * sets left or right, trigger colliders and a timer decide attack and jump, and the held buttons
 * are finally turned into the X and Y axes. b_authorizeUpdate gates all of this,
 * b_fixedOrientation carries the run direction between frames, and ResetCheck returns the enemy to
 * the waiting state.
 */
using UnityEngine;

public class BasicEnemyIA : BaseInput
{

    [Header("Setup")]
    public Enemy enemy_myMaster;
    public Player player_target;
    public GameplayCamera cam_camera;


    [Header("Attack")]
    public bool b_checkAttack;
    public bool b_attackTimeEnabled;
    public float f_attackInterval;
    float f_currentAttackInterval;

    [Header("Walk")]
    public SOLDIER_MOVEMENT_TYPE enum_iaMoveType;
    public bool b_checkJump;
    public bool b_checkVoidGround;
    public bool b_flipOnVoidGround;
    public bool b_wallFlipStartOrientation;

    /// <summary>
    /// Horizontal gap to the player below which the enemy neither turns nor walks toward the
    /// player, which stops jitter when both share nearly the same x.
    /// </summary>
    public float f_minSearchDistance = 0.5f;
    /// <summary>
    /// Run direction used by FIXED_PLAYER_RUN and WALL_FLIP: true moves right, false moves left.
    /// </summary>
    bool b_fixedOrientation;
    /// <summary>
    /// False until StartIA runs; while false, CustomUpdate holds no buttons apart from waiting for
    /// the start condition.
    /// </summary>
    bool b_authorizeUpdate;

    public GameObject go_rightPoint;
    public GameObject go_leftPoint;
    public MoveObjectWithLerp move_moveObject;

    /// <summary>
    /// Starts false, so a GO_TO_POINTS enemy first heads to the left point.
    /// </summary>
    bool b_goToRightPoint;

    [Header("Colliders")]
    public TriggerCollider tCol_checkFront;
    public TriggerCollider tCol_checkGround;

    public TriggerCollider tCol_jumpCheckFront;
    public TriggerCollider tCol_jumpCheckGround;

    public TriggerCollider tCol_attackCheck;


    /// <summary>
    /// Frame countdown before the front wall check is read again. It starts at 5 frames, and after
    /// each flip it is set to 10 frames, so a wall still touching on the next frames cannot flip
    /// the enemy straight back.
    /// </summary>
    int i_authorizeNextWallCheck = 5;

    [Header("Start Ia Check")]
    public bool b_forceStart;
    /// <summary>
    /// Margins passed to the camera's inside check that decide how close to the view the enemy must
    /// be before it starts.
    /// </summary>
    public float f_leftMarginToStart;
    public float f_rightMarginToStart;

    public enum SOLDIER_MOVEMENT_TYPE
    {
        STAY,
        SEARCH_PLAYER,
        FIXED_PLAYER_RUN,
        WALL_FLIP,
        GO_TO_POINTS
    }

	/// <summary>
	/// Fills the camera and player from the scene when they are not assigned in the inspector, so
	/// StartIA and CustomUpdate can read their positions.
	/// </summary>
	public void Start ()
    {

        if (cam_camera == null)
        {
            cam_camera = FindObjectOfType<GameplayCamera>();
        }

        if (player_target == null)
        {
            player_target = FindObjectOfType<Player>();
        }
    }

    /// <summary>
    /// Does nothing while the game is out of play. The run direction faces the player only when the
    /// horizontal gap exceeds f_minSearchDistance; otherwise it keeps its previous value. WALL_FLIP
    /// then overrides it with the configured start orientation. Clearing b_forceStart means that
    /// after ResetCheck the enemy waits for the camera again instead of restarting at once.
    /// </summary>
    public void StartIA()
    {

        if (GameController.Instance != null)
        {
            if (GameController.Instance.GetGameState() == GameController.GAME_STATE.OUT_GAME)
            {
                return;
            }
        }

        if (Mathf.Abs(player_target.GetPosition().x - enemy_myMaster.GetPosition().x) >  f_minSearchDistance)
        {
            if (player_target.GetPosition().x > enemy_myMaster.GetPosition().x)
            {
                b_fixedOrientation = true;
            }

            else if (player_target.GetPosition().x < enemy_myMaster.GetPosition().x)
            {
                b_fixedOrientation = false;
            }
        }

        if (enum_iaMoveType == SOLDIER_MOVEMENT_TYPE.WALL_FLIP)
        {
            b_fixedOrientation = b_wallFlipStartOrientation;
        }

        f_currentAttackInterval = f_attackInterval;
        b_authorizeUpdate = true;
        b_forceStart = false;

        if (move_moveObject != null)
        {
            move_moveObject.EnableMoveObject();
        }
    }
    /// <summary>
    /// Returns early before any clearing when input is disabled or the game is out of play, so
    /// GenericInput keeps whatever it last held in those cases.
    /// </summary>
    public override void CustomUpdate()
    {
        if(GetDisabledInput())
        {
            return;
        }

        if (GameController.Instance != null)
        {
            if (GameController.Instance.GetGameState() == GameController.GAME_STATE.OUT_GAME)
            {
                return;
            }
        }

        if (GenericInput == null || player_target == null || enemy_myMaster == null)
        {
            return;
        }



        // Every button is released at the start of the frame, so each one below is held only if
        // this frame's logic sets it.
        GenericInput.LeftHolding = false;
        GenericInput.RightHolding = false;

        GenericInput.UpHolding = false;
        GenericInput.DownHolding = false;

        GenericInput.JumpHolding = false;
        GenericInput.AttackHolding = false;
        GenericInput.DragonPunchHolding = false;
        GenericInput.StompHolding = false;
        GenericInput.DashHolding = false;


       
        //StartIACHeck
        if (!b_authorizeUpdate)
        {
            if(b_forceStart)
            {
                StartIA();
            }

           else  if (cam_camera != null)
            {

                if (cam_camera.CheckObjecInside(enemy_myMaster.GetPosition(), f_leftMarginToStart, f_rightMarginToStart))
                {
                    StartIA();
                }
            }
        }

        // Runs again after the start check, so an enemy started in this frame already moves in
        // this same frame.
        if (!b_authorizeUpdate || player_target.GetPlayerState() == Player.PLAYER_STATE.DEATH  || enemy_myMaster.GetEnemyState() == Enemy.ENEMY_STATE.DEATH)
        {
            return;
        }



        switch (enum_iaMoveType)
        {


            case (SOLDIER_MOVEMENT_TYPE.SEARCH_PLAYER):

                // Direction the enemy wants to move this frame; it starts as its current facing
                // and is used only by the edge check below.
                bool b_enemyOrientation = enemy_myMaster.OrientationIsRight;
                if (Mathf.Abs(player_target.GetPosition().x - enemy_myMaster.GetPosition().x) > f_minSearchDistance)
                {
                    
                    if (player_target.GetPosition().x > enemy_myMaster.GetPosition().x)
                    {
                        GenericInput.RightHolding = true;
                        b_enemyOrientation = true;
                    }

                    else if (player_target.GetPosition().x < enemy_myMaster.GetPosition().x)
                    {
                        GenericInput.LeftHolding = true;
                        b_enemyOrientation = false;
                    }


                }

                // At an edge, walking stops only when the wanted direction matches the current
                // facing. Example: facing right at a right edge with the player further right,
                // both buttons are released; if the player is to the left, LeftHolding stays set
                // and the enemy walks away from the edge.
                if(b_checkVoidGround && tCol_checkGround != null && !tCol_checkGround.GetValidContact())
                {
                    if((enemy_myMaster.OrientationIsRight && b_enemyOrientation) || (!enemy_myMaster.OrientationIsRight && !b_enemyOrientation))
                    {
                        GenericInput.RightHolding = false;
                        GenericInput.LeftHolding = false;
                    }
                }


                break;

            case (SOLDIER_MOVEMENT_TYPE.FIXED_PLAYER_RUN):

                GenericInput.RightHolding = b_fixedOrientation;
                GenericInput.LeftHolding = !b_fixedOrientation;


                // Runs every frame the ground check has no contact. With flipping on, the
                // direction reverses and is applied in this same frame; otherwise the enemy stands
                // still at the edge.
                if (b_checkVoidGround && tCol_checkGround != null && !tCol_checkGround.GetValidContact())
                {
                    if (b_flipOnVoidGround)
                    {
                        b_fixedOrientation = !b_fixedOrientation;
                        GenericInput.RightHolding = b_fixedOrientation;
                        GenericInput.LeftHolding = !b_fixedOrientation;
                    }

                    else
                    {
                        GenericInput.RightHolding = false;
                        GenericInput.LeftHolding = false;
                    }
                }

                break;

            case (SOLDIER_MOVEMENT_TYPE.STAY):

                // STAY never holds a move button; it only turns the enemy to face the player when
                // the gap exceeds f_minSearchDistance.
                if (Mathf.Abs(player_target.GetPosition().x - enemy_myMaster.GetPosition().x) > f_minSearchDistance)
                {
                    if (player_target.GetPosition().x > enemy_myMaster.GetPosition().x)
                    {
                        enemy_myMaster.ForceOrientation(true);
                    }

                    else if (player_target.GetPosition().x < enemy_myMaster.GetPosition().x)
                    {
                        enemy_myMaster.ForceOrientation(false);
                    }
                }

                break;

            case (SOLDIER_MOVEMENT_TYPE.GO_TO_POINTS):

                if(go_rightPoint != null && go_leftPoint != null)
                {
                    // The enemy turns at each point. On the frame the target switches, neither
                    // direction is held.
                    if (b_goToRightPoint)
                    {
                        if (enemy_myMaster.GetPosition().x < go_rightPoint.transform.position.x)
                        {
                            GenericInput.RightHolding = true;
                            GenericInput.LeftHolding = false;
                        }
                        else
                        {
                            b_goToRightPoint = false;
                        }
                    }
                    else
                    {
                        if (enemy_myMaster.GetPosition().x > go_leftPoint.transform.position.x)
                        {
                            GenericInput.RightHolding = false;
                            GenericInput.LeftHolding = true;
                        }
                        else
                        {
                            b_goToRightPoint = true;
                        }
                    }
                }


                break;

            case (SOLDIER_MOVEMENT_TYPE.WALL_FLIP):


                if(tCol_checkFront != null)
                {
                    // Counts down every frame and may go below zero; the front contact is only
                    // read once it reaches zero.
                    i_authorizeNextWallCheck--;
                    if(i_authorizeNextWallCheck <= 0)
                    {
                        if(tCol_checkFront.GetValidContact())
                        {
                            i_authorizeNextWallCheck = 10;
                            // The front trigger is reset so that the contact that caused this flip
                            // is not read again at the next check.
                            tCol_checkFront.Reset();
                            b_fixedOrientation = !b_fixedOrientation;
                        }
                    }
                }


                GenericInput.RightHolding = b_fixedOrientation;
                GenericInput.LeftHolding = !b_fixedOrientation;


                if (b_checkVoidGround && tCol_checkGround != null && !tCol_checkGround.GetValidContact())
                {
                    if (b_flipOnVoidGround)
                    {
                        b_fixedOrientation = !b_fixedOrientation;
                        GenericInput.RightHolding = b_fixedOrientation;
                        GenericInput.LeftHolding = !b_fixedOrientation;
                    }

                    else
                    {
                        GenericInput.RightHolding = false;
                        GenericInput.LeftHolding = false;
                    }
                }





                break;

            default:


                break;
        }

        if(b_checkAttack && tCol_attackCheck != null)
        {
            // Holds attack for exactly the frames in which the attack trigger reports contact.
            GenericInput.AttackHolding = tCol_attackCheck.GetValidContact();
        }

        // The timer runs after the trigger check and can only add an attack. Example: with an
        // interval of 1.5, attack is held for the single frame in which about 1.5 s of frame time
        // has passed since StartIA, and then the count starts again. With an interval of 0 it
        // fires every frame; with a negative interval the check below is never true, so it never
        // fires.
        if (b_attackTimeEnabled)
        {
            if (f_currentAttackInterval >= 0)
            {
                f_currentAttackInterval -= Time.deltaTime;
                if (f_currentAttackInterval < 0)
                {
                    f_currentAttackInterval = f_attackInterval;
                    GenericInput.AttackHolding = true;
                }
            }
        }




        if(b_checkJump && tCol_jumpCheckFront != null && tCol_jumpCheckGround != null)
        {
            // Jumps when something blocks the front jump check or when the ground ahead has no
            // contact, so the enemy hops over obstacles and across gaps.
            if (tCol_jumpCheckFront.GetValidContact() || !tCol_jumpCheckGround.GetValidContact())
            {
                GenericInput.JumpHolding = true;
            }
        }




        // Right wins over left if both are held, and with no direction held the axis is 0.
        if (GenericInput.RightHolding)
        {
            GenericInput.XAxis = 1f;
        }

        else if(GenericInput.LeftHolding)
        {
            GenericInput.XAxis = -1f;
        }

        else
        {
            GenericInput.XAxis = 0f;
        }

        // Up and Down are never set after being cleared above, so this method always writes a
        // YAxis of 0.
        if (GenericInput.UpHolding)
        {
            GenericInput.YAxis = 1f;
        }

        else if (GenericInput.DownHolding)
        {
            GenericInput.YAxis = -1f;
        }

        else 
        {
            GenericInput.YAxis = 0f;
        }

    }

    /// <summary>
    /// Makes the enemy wait for the start condition again. StartIA must run before it moves, and
    /// the move object is reset alongside it.
    /// </summary>
    public void ResetCheck()
    {
        b_authorizeUpdate = false;

        if (move_moveObject != null)
        {
            move_moveObject.Reset();
        }
    }
}

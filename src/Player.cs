/*
 * Drives a 2D platformer character as a per-frame state machine in which one PLAYER_STATE value,
 * plus a set of jump, dash and wall-grab timers and flags, decides what input does. Each live
 * frame Update reads ground contact and then runs the life, wall-sensor, front-sensor, attack and
 * movement steps in that order, so the later steps see the contacts and state changes of the
 * earlier ones. MovementProcessor settles wall grab, jump and dash transitions, then CalcX and
 * CalcY turn state and input into a velocity that the CharacterController moves by. Hit and kill
 * callbacks from the colliders and animation-complete events, registered in Start, change state
 * between frames through ForceJump, Die and the authorization flags. Death, win, pause and the
 * out-of-game state stop most or all of this processing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : DynamicObject {
	/// <summary>
	/// NONE is a one-frame hand-off state: AttackProcessor ignores it, JumpProcessor turns it into
	/// JUMP when airborne, and CalcX turns it into IDLE or RUN when grounded.
	/// </summary>
	public enum PLAYER_STATE {
		NONE,
		IDLE,
		RUN,
		JUMP,
		ATTACK_DASH,
		WALL_GRAB,
		ATTACK_SLASH,
		ATTACK_AIR_SLASH,
		ATTACK_STOMP,
		ATTACK_DP,
		HIT,
		DEATH,
		WIN
	}

	/// <summary>
	/// Raised once for every confirmed hit in ConfirmHit; GET_ITEM is raised once for every GetItem
	/// call.
	/// </summary>
	public System.Action KILL_ENEMY;
	public System.Action GET_ITEM;

	[Header("References")]
	public CharacterController charController_myController;
	public PlayerAnimatorController animController_animator;
	public ShadowTrail shadowTrail_myTrail;
	public BaseInput baseIn_input;

	[Header("Speed")]
	public float f_runXSpeed;
	public float f_jumpXSpeed;
	public float f_stompXSpeed;
	public float f_airSlashXSpeed;
	public float f_dashXSpeed;
	/// <summary>
	/// x is the horizontal speed during ATTACK_DP, mirrored when facing left; y is the starting
	/// jump power handed to SetJumpPower when the DP begins.
	/// </summary>
	public Vector2 v2_dpVelocity;

	[Header("Jump Setup")]
	public float f_airResistence;
	public float f_jumpPower;
	public float f_jumpTime;
	/// <summary>
	/// Lower bound of the Clamp applied to y velocity while falling; the fall accelerates until it
	/// reaches this value.
	/// </summary>
	public float f_fallenSpeedLimit;
	/// <summary>
	/// On jump release, an upward y velocity above this value is cut down to it before gravity is
	/// applied, giving a short hop.
	/// </summary>
	public float f_cancelSpeed;

	[Header("Multi Jump Setup")]
	public int i_multJumpCount;
	public float f_multJumpPower;
	public float f_multJumpTime;

	[Header("Wall Jump Setup")]
	public float f_wallJumpPower;
	public float f_wallJumpTime;
	/// <summary>
	/// Cooldown written to f_currentTimeToAuthorizeNextWallGrab after leaving a wall;
	/// WallGrabProcessor does nothing until it runs out, which keeps the player from re-grabbing
	/// the wall just left.
	/// </summary>
	public float f_timeToAuthorizeWallGrabAfterJump;

	[Header("Wall Setup")]
	public GameObject go_wallRef;
	public float f_wallGrabYSpeed;
	public float f_wallGrabFinishJumpTime;
	public Vector2 v2_wallGrabFinishJumpPower;

	[Header("Dash Setup")]
	public float f_dashTime;

	[Header("Stomp Setup")]
	public float f_stompStartSmothMargin;
	public float f_stompStartSmoth;
	public float f_stompMaxFallingVelocity;
	public float f_stompJumpPowerOnGround;
	public float f_stompJumpPowerOnHit;
	public float f_stompJumpTimeOnHit;

	[Header("DP Setup")]
	public float f_dpDrag;
	public float f_dpTime;
	public float f_dpEndJumpPower;

	[Header("Damage")]
	public float f_damageJumpPower;
	public float f_damageXSpeed;
	public float f_damageTime;
	public float f_invulnerabilityTime;
	/// <summary>
	/// Passed to GameController.CheckPlayerDie each frame; a true result kills the player.
	/// </summary>
	public float f_outOfScreenDieMargin;

	[Header("Colliders")]
	public PlayerCollider col_body;
	public PlayerCollider col_hitSlash;
	public PlayerCollider col_hitDash;
	public PlayerCollider col_hitDP;
	public PlayerCollider col_hitStomp;

	[Header("Trigger Colliders")]
	public TriggerCollider tCol_frontHit;
	public TriggerCollider tCol_wallGrab;

	[Header("Hit Sparks")]
	public List<tk2dSpriteAnimator> list_sparks = new List<tk2dSpriteAnimator> ();
	public GameObject go_normalSpark;
	public GameObject go_jumpSpark;
	public GameObject go_dashSpark;
	public GameObject go_upperSpark;
	public GameObject go_stompSpark;

	private PLAYER_STATE enum_state;
	private int i_currentLives;
	private int i_comboCount;
	private int i_maxComboCount;
	private float f_currentInvulnerabilityTime;
	private Vector3 v3_startPosition;

	private GameController gameCont_controller;

	/// <summary>
	/// While true, CalcX keeps the current x velocity instead of reading input and JumpProcessor
	/// ignores jump presses.
	/// </summary>
	private bool b_forcedJump;
	private float f_currentJumpPower;
	/// <summary>
	/// Remaining time of the current jump; CalcY decays power linearly as remaining *
	/// f_jumpMaxPower / f_jumpMaxTime, so power 20 over 0.5 s is 16 after 0.1 s, before air
	/// resistance.
	/// </summary>
	private float f_currentJumpTimeAction;
	private float f_jumpMaxPower;
	private float f_jumpMaxTime;
	/// <summary>
	/// Seconds until a forced jump gives control back; 0 means control returns on the next
	/// JumpProcessor pass unless ground release is set.
	/// </summary>
	private float f_currentTimeToEnableControlInJump;
	private int i_currentJumpCount;
	/// <summary>
	/// When true, a forced jump ends only on landing and the timer above is not counted down.
	/// </summary>
	private bool b_disableForcedJumpInGroundTouch;
	private float f_currentTimeToAuthorizeNextWallGrab;
	/// <summary>
	/// True when the wall sensor's collider centre lies to the right of the player; it becomes the
	/// facing when a wall grab starts.
	/// </summary>
	private bool b_wallSide;
	private bool b_authorizeDP;
	private float f_currentDashTime;
	private bool b_authorizeDash;
	public bool b_authorizeJumpCancel = true;

	private bool b_frontHit;
	private Vector2 v2_frontHitContactPoint;

	private bool b_wallGrabHit;
	private Vector2 v2_wallGrabHitContactPoint;

	private Vector2 v2_groundContactPoint;

	/// <summary>
	/// Set by ForceJump and DropJump so the next Update keeps IsGrounded false; otherwise
	/// CharacterController.isGrounded, still true from the previous Move, would cancel the launch.
	/// </summary>
	private bool b_ignoreNextGroundTouch;

	public PLAYER_STATE GetPlayerState() {
		return enum_state;
	}

	/// <summary>
	/// Assigns without any transition checks, so callers are responsible for leaving timers and
	/// jump power consistent.
	/// </summary>
	public void SetPlayerState(PLAYER_STATE state) {
		enum_state = state;
	}

	public PlayerAnimatorController GetAnimatorController() {
		return animController_animator;
	}

	public BaseInput GetInput() {
		return baseIn_input;
	}

	public CharacterController GetCharacterController() {
		return charController_myController;
	}

	/// <summary>
	/// Recomputed from scratch every frame by ProcessFrontHit, so it only reflects the current
	/// frame's sensor contact.
	/// </summary>
	public bool FrontHit {
		get {
			return b_frontHit;
		}
		protected set {
			b_frontHit = value;
		}
	}

	public Vector2 FrontHitContactPoint {
		get {
			return v2_frontHitContactPoint;
		}
		set {
			v2_frontHitContactPoint = value;
		}
	}

	public bool WallGrabHit {
		get {
			return b_wallGrabHit;
		}
		protected set {
			b_wallGrabHit = value;
		} 
	}

	public Vector2 WallGrabHitContactPoint {
		get {
			return v2_wallGrabHitContactPoint;
		}
		set {
			v2_wallGrabHitContactPoint = value;
		}
	}

	public Vector2 GroundContactPoint {
		get {
			return v2_groundContactPoint;
		}
		set {
			v2_groundContactPoint = value;
		}
	}

	/// <summary>
	/// HABILITA/DESABILITA TODAS AS COLISOES COM UM COLLIDER
	/// </summary>
	/// <param name="disable"></param> HABILITA/DESABILITA A COLISAO DO COLLIDER DO PLAYER COM O OUTRO OBJETO
	/// <param name="collider"></param> COLLIDER QUE VAI HABILITAR/DESABILITAR COMA O PLAYER
	public void DisableEnableAllCollision(bool disable, Collider collider) {

		// A null collider is ignored; otherwise both trigger sensors and the CharacterController
		// get the same ignore setting, so front, wall and body contact stay in step.
		if(collider == null) {
			return;
		}

		this.tCol_frontHit.DisableEnableCollision(disable, collider);
		this.tCol_wallGrab.DisableEnableCollision(disable, collider);

		Physics.IgnoreCollision(this.GetCharacterController(), collider, disable);
	}

	/// <summary>
	/// SETA O PODER DO PULO E SEU TEMPO MAXIMO DE EFEITO
	/// </summary>
	/// <param name="power"></param>
	/// <param name="time"></param>
	public void SetJumpPower(float power, float time) {
		// Sets current and maximum together so the linear decay restarts from full;
		// SetJumpPower(0,0) clears any jump, and the airborne branch of CalcY then skips the decay
		// because power is not positive.
		this.f_currentJumpPower = power;
		this.f_jumpMaxPower = power;

		this.f_currentJumpTimeAction = time;
		this.f_jumpMaxTime = time;
	}

	/// <summary>
	/// RETORNA O PODER DE PULO ATUAL
	/// </summary>
	/// <returns></returns>
	public float GetJumpPower() {
		return this.f_currentJumpPower;
	}

	/// <summary>
	/// ESTA CAINDO?
	/// </summary>
	public bool Falling {
		get {
			// Requires InAir as well, so a downward push on the ground, as CalcY applies each
			// grounded frame, does not count as falling.
			if(this.GetCurrentVelocity().y < 0 && InAir) {
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Starting lives, copied into i_currentLives in Start and in ResetPlayer.
	/// </summary>
	private int i_lives = 3;
	/// <summary>
	/// RETORNA A QUANTIDADE DE VIDAS ATUAL
	/// </summary>
	/// <returns></returns>
	public int GetLives() {
		// Reports 0 in DEATH even if the counter is still positive, as after an off-screen death.
		if(this.GetPlayerState() == PLAYER_STATE.DEATH) {
			return 0;
		}
		return this.i_currentLives;
	}

	/// <summary>
	/// RETORNA SE ESTA INVENCIVEL
	/// </summary>
	/// <returns></returns>
	public bool GetInInvulnerabilityTime() {
		return this.f_currentInvulnerabilityTime > 0 ? true : false;
	}

	/// <summary>
	/// RETORNA SE ESTA ATACANDO
	/// </summary>
	/// <returns></returns>
	public bool InAttack() {
		return this.GetPlayerState() == PLAYER_STATE.ATTACK_SLASH
			|| this.GetPlayerState() == PLAYER_STATE.ATTACK_AIR_SLASH
			|| this.GetPlayerState() == PLAYER_STATE.ATTACK_STOMP
			|| this.GetPlayerState() == PLAYER_STATE.ATTACK_DP
			|| this.GetPlayerState() == PLAYER_STATE.ATTACK_DASH;
	}

	public int GetComboCount() {
		return this.i_comboCount;
	}

	public int GetMaxComboCount() {
		return this.i_maxComboCount;
	}

	void Awake() {
		// Captured in Awake so ResetPlayer can return here.
		this.v3_startPosition = this.GetPosition();
	}

	// Use this for initialization
	void Start () {
		// Animation and collider events are the only way ConfirmHit, ReceiveHit and
		// AnimationCompleted are reached in this class.
		this.GetAnimatorController().ANIMATION_COMPLETED += this.AnimationCompleted;
		this.GetAnimatorController().ANIMATION_TRIGGER += this.AnimationEventTrigger;

		this.col_body.RECEIVE_HIT += this.ReceiveHit;
		this.col_hitDash.CONFIRM_HIT += this.ConfirmHit;
		this.col_hitDP.CONFIRM_HIT += this.ConfirmHit;
		this.col_hitSlash.CONFIRM_HIT += this.ConfirmHit;
		this.col_hitStomp.CONFIRM_HIT += this.ConfirmHit;

		// May return null; every use of gameCont_controller in this class checks for null first.
		this.gameCont_controller = FindObjectOfType<GameController>();
		this.i_currentLives = this.i_lives;
	}
	
	// Update is called once per frame
	void Update () {
		// Pausing skips everything, animation updates included, so timers based on GetFrameTime do
		// not advance.
		if(GameController.IsPaused()) {
			return;
		}

		if(this.gameCont_controller != null && this.gameCont_controller.GetGameState() == GameController.GAME_STATE.OUT_GAME) {
			return;
		}

		// Runs before the state processors, so collider visibility follows the state left by the
		// previous frame and the callbacks between frames.
		this.AdjustColliders();

		if(this.GetPlayerState() != PLAYER_STATE.DEATH) {
			// Cleared at the start of each live frame, so a true value read by MovementProcessor
			// belongs to this frame only.
			this.TouchedInGround = false;
			this.LeaveTheGround = false;

			// A one-frame skip: after a forced launch the stale grounded reading is dropped once,
			// then the flag is cleared.
			if(!this.b_ignoreNextGroundTouch) {
				this.IsGrounded = this.GetCharacterController().isGrounded;
			}
			this.b_ignoreNextGroundTouch = false;

			// Sensors are processed before attacks and movement so wall and front contacts are
			// current when those steps decide transitions.
			this.LifeProcessor();
			this.ProcessWallGrabHit();
			this.ProcessFrontHit();
			this.AttackProcessor();
			this.MovementProcessor();
		}

		// The trail runs only during dash, stomp and DP; every other state, DEATH included, turns
		// it off.
		if(this.GetPlayerState() == PLAYER_STATE.ATTACK_DASH
			|| this.GetPlayerState() == PLAYER_STATE.ATTACK_STOMP
			|| this.GetPlayerState() == PLAYER_STATE.ATTACK_DP) {
			this.shadowTrail_myTrail.TurnOnOffTrail(true);
		} else {
			this.shadowTrail_myTrail.TurnOnOffTrail(false);
		}

		this.GetAnimatorController().UpdateAnimations();
	}

	/// <summary>
	/// PROCESSA OS PARAMETROS DE VIDA DO JOGADOR
	/// </summary>
	public void LifeProcessor() {
		// Counts down by frame time and is clamped at 0, so GetInInvulnerabilityTime turns false
		// once it runs out.
		this.f_currentInvulnerabilityTime -= this.GetFrameTime();
		if(this.f_currentInvulnerabilityTime < 0) {
			this.f_currentInvulnerabilityTime = 0;
		}

		if(this.gameCont_controller != null && this.gameCont_controller.CheckPlayerDie(this.GetPosition(), f_outOfScreenDieMargin)) {
			this.Die();
		}
	}

	/// <summary>
	/// PROCESSA MOVIMENTACAO
	/// </summary>
	protected override void MovementProcessor() {
		// Without a controller or input no movement is done, but the rest of Update still runs.
		if(this.GetCharacterController() == null || this.GetInput() == null) {
			return;
		}

		//checa se caiu no chao
		if(this.TouchedInGround) {
			//se libero do pulo, desabilita na queda
			if(this.b_forcedJump && this.b_disableForcedJumpInGroundTouch) {

				// Landing ends a forced jump that waits for ground contact, such as hit knockback.
				this.b_forcedJump = false;

			//se estiver fazendo pulo seguidor de ataque no ar
			} else if(this.GetPlayerState() == PLAYER_STATE.ATTACK_STOMP) {

				if(this.gameCont_controller != null) {
					this.gameCont_controller.ShakeCam();
				}
				// A stomp that lands bounces straight up; with a 0 control delay, JumpProcessor
				// later in this frame clears b_forcedJump, so input steers the bounce right away.
				this.ForceJump(0, this.f_stompJumpPowerOnGround, this.f_stompJumpTimeOnHit, 0, false);

				this.PlaySound(SoundController.SFX.PLAYER_STOMP);
			} else if(this.GetPlayerState() == PLAYER_STATE.ATTACK_AIR_SLASH) {

				this.SetPlayerState(PLAYER_STATE.IDLE);
			}

			// Every landing recharges the DP.
			this.b_authorizeDP = true;
		}

		//processa wall jump
		this.WallGrabProcessor();
		//processa pulo
		this.JumpProcessor();
		//processa dash
		this.DashProcessor();

		//calcula as movimentacoes
		this.CalcX();
		// CalcY runs after CalcX, and both read the velocity left by the previous frame's Move.
		this.CalcY();

		//efetua a movimentacao
		this.GetCharacterController().Move(this.GetCurrentVelocity() * this.GetFrameTime() * GlobalInfo.C_f_worldScale);

		//coloca o personagem no plano do jogo
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0);

		//wall jump
		if(GetPlayerState() == PLAYER_STATE.WALL_GRAB) {
			// Pins x while on the wall, offset by the gap between go_wallRef and the player: with
			// contact x 5, player x 2 and go_wallRef x 2.5, diff is 0.5 and the player is placed
			// at x 4.5.
			float diff = this.go_wallRef.transform.position.x - this.transform.position.x;
			this.transform.position = new Vector3(WallGrabHitContactPoint.x - diff, this.transform.position.y, this.transform.position.z);
		}

		// Facing follows velocity only in free-moving states; a zero x velocity keeps the current
		// facing, and attacks, hit and wall grab keep the facing they started with.
		if(this.GetPlayerState() != PLAYER_STATE.WALL_GRAB
			&& this.GetPlayerState() != PLAYER_STATE.HIT
			&& this.GetPlayerState() != PLAYER_STATE.DEATH
			&& this.GetPlayerState() != PLAYER_STATE.ATTACK_SLASH
			&& this.GetPlayerState() != PLAYER_STATE.ATTACK_AIR_SLASH
			&& this.GetPlayerState() != PLAYER_STATE.ATTACK_DP
			&& this.GetPlayerState() != PLAYER_STATE.ATTACK_DASH) {

			if(this.GetCurrentVelocity().x > 0) {
				this.OrientationIsRight = true;
			} else if(this.GetCurrentVelocity().x < 0) {
				this.OrientationIsRight = false;
			}
		}
	}

	/// <summary>
	/// CALCULA OS VALORES DE X
	/// </summary>
	public void CalcX() {
		float x_force = 0;
		float f_inputDirection = 1;

		GamePlayInputs input = this.GetInput().GenericInput;

		//checa direcao do player
		if(this.OrientationIsRight) {
			if(input.RightHolding) {

				f_inputDirection = 1;

			} else if(input.LeftHolding) {

				f_inputDirection = -1;

			} else {

				f_inputDirection = (this.OrientationIsRight) ? 1 : -1;
			}
		} else {
			if(input.LeftHolding) {

				f_inputDirection = -1;

			} else if(input.RightHolding) {

				f_inputDirection = 1;

			} else {

				f_inputDirection = (this.OrientationIsRight) ? 1 : -1;
			}
		}

		//checa os estado de ataques e hit
		if(GetPlayerState() == PLAYER_STATE.DEATH) {

			x_force = 0;

		} else if(b_forcedJump) {

			// Keeps the x velocity set by ForceJump, so knockback and wall-finish jumps carry
			// their own horizontal speed for as long as the forced jump lasts.
			x_force = this.GetCurrentVelocity().x;

		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_DASH) {

			// Dash speed is fixed and follows facing only, ignoring input.
			x_force = this.f_dashXSpeed;
			if(!this.OrientationIsRight) {
				x_force = -this.f_dashXSpeed;
			}
			//movimentacao no ar
		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_SLASH) {

			x_force = 0;

		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_AIR_SLASH) {

			x_force = this.f_airSlashXSpeed * f_inputDirection;
			//se nao correr, velocidade 0
			if(!input.LeftHolding && !input.RightHolding) {
				x_force = 0;
			}

		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_DP) {

			x_force = v2_dpVelocity.x;
			if(!this.OrientationIsRight) {
				x_force *= -1;
			}

		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_STOMP) {

			x_force = this.f_stompXSpeed * f_inputDirection;

			//se nao correr, velocidade 0
			if(!input.LeftHolding && !input.RightHolding) {
				x_force = 0;
			}

		} else if(GetPlayerState() == PLAYER_STATE.WALL_GRAB) {

			x_force = 0;
			//condicao quando no chao
		} else if(this.IsGrounded) {

			// This branch is also how NONE, and HIT after its forced jump ends, return to IDLE or
			// RUN once grounded.
			x_force = this.f_runXSpeed * f_inputDirection;
			//seta estados IDLE/RUN
			if(!input.LeftHolding && !input.RightHolding) {

				x_force = 0;
			}

			if(x_force == 0) {
				SetPlayerState(PLAYER_STATE.IDLE);
			} else {
				SetPlayerState(PLAYER_STATE.RUN);
			}

			//condicao quando esta no ar
		} else {
			x_force = this.f_jumpXSpeed * f_inputDirection;

			//se nao correr, velocidade 0
			if(!input.LeftHolding && !input.RightHolding) {
				x_force = 0;
			}
		}

		//calcula colisao de parede
		if(FrontHit) {
			if(GetPlayerState() == PLAYER_STATE.WALL_GRAB) {
				x_force = 0;
			}

			if((this.OrientationIsRight && x_force > 0) || (!this.OrientationIsRight && x_force < 0)) {
				x_force = 0;
				if(IsGrounded && GetPlayerState() == PLAYER_STATE.RUN) {
					SetPlayerState(PLAYER_STATE.IDLE);
				}
			}
		}

		//seta o valor em X
		this.SetCurrentXVelocity(x_force);
	}

	/// <summary>
	/// CALCULA OS VALORES DE Y
	/// </summary>
	public void CalcY() {
		float f_yVel = 0;

		GamePlayInputs input = this.GetInput().GenericInput;

		//dash
		if(GetPlayerState() == PLAYER_STATE.ATTACK_DASH) {

			// Dash clears any jump and holds y at 0, so the dash is flat with no gravity.
			this.SetJumpPower(0,0);
			f_yVel = 0;
			//wall grab
		} else if(GetPlayerState() == PLAYER_STATE.WALL_GRAB) {
			// Wall grab clears jump power and lets the player climb or slide at f_wallGrabYSpeed;
			// with no vertical input y is 0 and the player hangs.
			this.SetJumpPower(0,0);
			float ySpeed = 0;
			if(this.GetInput().GenericInput.UpHolding) {
				ySpeed = f_wallGrabYSpeed;
			} else if(this.GetInput().GenericInput.DownHolding) {
				ySpeed = -f_wallGrabYSpeed;
			}
			f_yVel = ySpeed;
			//stomp
		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_STOMP) {

			float sVel = this.GetCurrentVelocity().y;
			// Gravity takes C_f_gravity (10) * |weight| per second off the y velocity: a weight of 2
			// on a 0.02 s frame removes 0.4. The fall is clamped below by f_stompMaxFallingVelocity
			// and has no upper bound.
			sVel -= Mathf.Abs(GlobalInfo.C_f_gravity * f_weight) * GetFrameTime();
			f_yVel = Mathf.Clamp(sVel, f_stompMaxFallingVelocity, Mathf.Infinity);
			//dp
		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_DP) {

			// Same linear decay as a normal jump, with f_dpDrag subtracted; once the result goes
			// negative the DP turns into a JUMP with f_dpEndJumpPower, though this frame still
			// uses the negative value.
			this.f_currentJumpTimeAction -= this.GetFrameTime();
			this.f_currentJumpPower = this.f_currentJumpTimeAction * this.f_jumpMaxPower / f_jumpMaxTime;
			this.f_currentJumpPower -= this.f_dpDrag;

			f_yVel = this.f_currentJumpPower;

			if(this.GetJumpPower() < 0) {
				this.SetPlayerState(PLAYER_STATE.JUMP);
				this.SetJumpPower(this.f_dpEndJumpPower, this.f_jumpTime);
			}

		} else if(this.IsGrounded) {
			//movimentacao no chao
			f_yVel = -GlobalInfo.C_f_gravity * f_weight * this.GetFrameTime();
			this.SetJumpPower(0,0);
		} else {
			this.InAir = true;

			// Rising phase: power decays each frame; when it drops below 0 or jump is released
			// while b_authorizeJumpCancel is true, power is zeroed so later frames take the
			// gravity branch.
			if(this.GetJumpPower() > 0) {
				this.f_currentJumpTimeAction -= this.GetFrameTime();
				this.f_currentJumpPower = this.f_currentJumpTimeAction * this.f_jumpMaxPower / f_jumpMaxTime;
				this.f_currentJumpPower -= this.f_airResistence;

				f_yVel = this.f_currentJumpPower;

				if(this.GetJumpPower() < 0 || (input.JumpReleased && b_authorizeJumpCancel)) {
					this.f_currentJumpPower = 0;

					// Only a release cuts speed: at a y velocity of 8 with f_cancelSpeed 3, y
					// becomes 3 before gravity is applied; natural decay keeps its speed.
					if(this.GetCurrentVelocity().y > this.f_cancelSpeed && input.JumpReleased) {
						this.SetCurrentYVelocity(this.f_cancelSpeed);
					}

					float sVel = this.GetCurrentVelocity().y;
					sVel -= Mathf.Abs(GlobalInfo.C_f_gravity * f_weight) * GetFrameTime();
					sVel = Mathf.Clamp(sVel, this.f_fallenSpeedLimit, Mathf.Infinity);
					f_yVel = sVel;
				}
			} else {
				float sVel = this.GetCurrentVelocity().y;
				sVel -= Mathf.Abs(GlobalInfo.C_f_gravity * f_weight) * GetFrameTime();
				sVel = Mathf.Clamp(sVel, this.f_fallenSpeedLimit, Mathf.Infinity);
				f_yVel = sVel;
			}
		}

		this.SetCurrentYVelocity(f_yVel);
	}

	/// <summary>
	/// PROCESSA O PULO
	/// </summary>
	public void JumpProcessor() {
		// No jumping or jump bookkeeping happens after winning or dying.
		if(GetPlayerState() == PLAYER_STATE.WIN || GetPlayerState() == PLAYER_STATE.DEATH) {
			return;
		}

		//verifica se o pulo acabou de ser apertado
		if(this.GetInput().GenericInput.JumpPressed && GetPlayerState() != PLAYER_STATE.ATTACK_SLASH
			&& GetPlayerState() != PLAYER_STATE.ATTACK_AIR_SLASH
			&& GetPlayerState() != PLAYER_STATE.ATTACK_STOMP
			&& GetPlayerState() != PLAYER_STATE.ATTACK_DP
			&& GetPlayerState() != PLAYER_STATE.ATTACK_DASH
			&& GetPlayerState() != PLAYER_STATE.HIT && !b_forcedJump) {
			//pulo normal
			if(this.i_currentJumpCount == 0 || i_currentJumpCount - 1 < i_multJumpCount) {
				//se estiver grudado a parede, checa a direcao
				bool jump = false;

				// From a wall, a jump needs the direction away from the wall held alone; holding
				// toward the wall or both directions does nothing.
				if(GetPlayerState() == PLAYER_STATE.WALL_GRAB) {

					if(OrientationIsRight && GetInput().GenericInput.LeftHolding && !GetInput().GenericInput.RightHolding) {
						jump = true;
					} else if(!OrientationIsRight && GetInput().GenericInput.RightHolding && !GetInput().GenericInput.LeftHolding) {
						jump = true;
					}
				} else {
					jump = true;
				}

				//ok para pular
				if(jump) {
					this.i_currentJumpCount++;
					this.InAir = true;
					this.IsGrounded = false;
					// The normal jump is the default; a jump count above 1 switches to the
					// multi-jump values, and a jump from the wall, always count 1 because the wall
					// resets the count, switches to the wall-jump values.
					this.SetJumpPower(this.f_jumpPower, this.f_jumpTime);

					if(this.i_currentJumpCount > 1) {
						this.SetJumpPower(this.f_multJumpPower, this.f_multJumpTime);

					//Se acabou de pular da parede, forca os estados de pulo
					} else if(GetPlayerState() == PLAYER_STATE.WALL_GRAB) {
						SetJumpPower(f_wallJumpPower, f_wallJumpTime);
						f_currentTimeToAuthorizeNextWallGrab = f_timeToAuthorizeWallGrabAfterJump;
					}

					// Clearing y velocity makes every jump start from rest, whatever the fall
					// speed was.
					this.SetCurrentYVelocity(0);

					this.SetPlayerState(PLAYER_STATE.JUMP);
				}
			}
		}

		//checa se esta pisando no chao para resetar variaveis de pulo
		if(this.IsGrounded || this.GetPlayerState() == PLAYER_STATE.WALL_GRAB) {
			this.InAir = false;
			this.i_currentJumpCount = 0;

			//caso chegue em um lugar que nao tenha pulado mas nao esta no chao
			//seta para o personagem com o estado de jump
		} else if(this.InAir) {
			if(GetPlayerState() != PLAYER_STATE.HIT && GetPlayerState() != PLAYER_STATE.ATTACK_AIR_SLASH && GetPlayerState() != PLAYER_STATE.ATTACK_STOMP && GetPlayerState() != PLAYER_STATE.ATTACK_DP && GetPlayerState() != PLAYER_STATE.ATTACK_DASH) {
				SetPlayerState(PLAYER_STATE.JUMP);
			}
		}

		//caso chegue em um lugar que nao tenha pulado mas nao esta no chao, resta-se como
		//pulo 1x, ou seja, caso chegando em um local que nao pulou,
		//nao dropa o personagem de uma lugar elevado lugar
		if(this.InAir  && i_currentJumpCount < 1) {
			this.i_currentJumpCount = 1;
		}

		//checa se o pulo esta forcado
		if(this.f_currentTimeToEnableControlInJump > 0 && !b_disableForcedJumpInGroundTouch) {
			this.f_currentTimeToEnableControlInJump -= this.GetFrameTime();

			//quando o tempo para destravar o pulo acaba, destrava-o neste momento
			if(this.f_currentTimeToEnableControlInJump <= 0) {
				this.f_currentTimeToEnableControlInJump = 0;
				this.b_forcedJump = false;
			}

		//caso o pulo precise deixar forcado ate o jogador tocar o chao,
		//checa se o personagem tocou o chao para liberar descontroladamente
		} else if(b_disableForcedJumpInGroundTouch) {
			if(this.IsGrounded) {

				this.f_currentTimeToEnableControlInJump = 0;
				this.b_forcedJump = false;
			}

		//se nao estiver forcado, libera o pulo
		} else {
			this.b_forcedJump = false;
		}
	}

	/// <summary>
	/// PROCESSA DASH
	/// </summary>
	public void DashProcessor() {
		if(GetPlayerState() == PLAYER_STATE.WIN || GetPlayerState() == PLAYER_STATE.DEATH) {
			return;
		}

		//checa quando o dash esta acabando e retorna para o estado normal
		if(GetPlayerState() == PLAYER_STATE.ATTACK_DASH) {
			// When the dash timer passes 0 the state goes to NONE, and the next frames settle it
			// into JUMP, IDLE or RUN.
			this.f_currentDashTime -= this.GetFrameTime();
			if(this.f_currentDashTime < 0) {
				this.f_currentDashTime = 0;
				SetPlayerState(PLAYER_STATE.NONE);
			}
		}

		//checa se o personagem tocou no chao reabilitando o dash no ar
		if(this.GetPlayerState() != PLAYER_STATE.ATTACK_DASH) {
			if(this.IsGrounded || this.GetPlayerState() == PLAYER_STATE.WALL_GRAB) {
				this.b_authorizeDash = true;
				this.f_currentDashTime = 0;
			}
		}
	}

	/// <summary>
	/// PROCESSA A VERIFICACAO DO WALL GRAB
	/// </summary>
	private void WallGrabProcessor() {
		if(GetPlayerState() == PLAYER_STATE.WIN || GetPlayerState() == PLAYER_STATE.DEATH) {
			return;
		}

		// During the cooldown nothing here runs, including leaving the wall on landing and
		// starting a new grab.
		if(f_currentTimeToAuthorizeNextWallGrab > 0) {
			f_currentTimeToAuthorizeNextWallGrab -= GetFrameTime();
			return;
		}

		//se tocar no chao sai do estado se WALL GRAB
		if(IsGrounded && GetPlayerState() == PLAYER_STATE.WALL_GRAB) {
			SetPlayerState(PLAYER_STATE.NONE);
		}

		if(GetPlayerState() == PLAYER_STATE.WALL_GRAB) {
			// Losing the wall while grabbing: holding up vaults over the top with a forced jump,
			// otherwise the player drops and falls under gravity.
			if(!WallGrabHit) {

				if(GetInput().GenericInput.UpHolding) {
					ForceJump(v2_wallGrabFinishJumpPower.x, v2_wallGrabFinishJumpPower.y, f_wallGrabFinishJumpTime, 0, false);
				} else {
					DropJump();
				}

				f_currentTimeToAuthorizeNextWallGrab = f_timeToAuthorizeWallGrabAfterJump;
			}
		} else {
			// A grab needs airborne contact with the wall sensor while holding toward the facing
			// side; HIT and DP cannot grab.
			if(this.WallGrabHit && GetPlayerState() != PLAYER_STATE.WALL_GRAB
				&& GetPlayerState() != PLAYER_STATE.HIT && GetPlayerState() != PLAYER_STATE.ATTACK_DP && this.InAir) {

				bool wallGrab = false;

				if(this.OrientationIsRight && this.GetInput().GenericInput.RightHolding) {

					wallGrab = true;

				} else if(!this.OrientationIsRight && this.GetInput().GenericInput.LeftHolding) {

					wallGrab = true;
				}

				if(wallGrab) {
					// Clearing InAir and velocity stops the fall at once; JumpProcessor then
					// resets the jump count for WALL_GRAB.
					this.InAir = false;
					SetJumpPower(0, 0);
					SetCurrentVelocity(0, 0);
					SetPlayerState(PLAYER_STATE.WALL_GRAB);

					this.OrientationIsRight = b_wallSide;
				}
			}
		}
	}

	/// <summary>
	/// PROCESSA OS ATAQUES
	/// </summary>
	private void AttackProcessor() {
		if(GetPlayerState() == PLAYER_STATE.WIN || GetPlayerState() == PLAYER_STATE.DEATH) {
			return;
		}

		if(GetInput() == null) {
			return;
		}

		// DP recharges on ground or wall unless a DP is running, in addition to the landing
		// recharge in MovementProcessor.
		if(GetPlayerState() != PLAYER_STATE.ATTACK_DP) {
			if(IsGrounded || GetPlayerState() == PLAYER_STATE.WALL_GRAB)  {
				b_authorizeDP = true;
			}
		}

		// New attacks start only from JUMP, IDLE, RUN or WALL_GRAB, so an attack cannot be
		// cancelled into another by input.
		if(GetPlayerState() != PLAYER_STATE.JUMP
			&& GetPlayerState() != PLAYER_STATE.IDLE
			&& GetPlayerState() != PLAYER_STATE.RUN
			&& GetPlayerState() != PLAYER_STATE.WALL_GRAB) {
			return;
		}

		// Priority is dash, then DP, then stomp or air slash in the air, then ground slash; each
		// press starts at most one attack.
		if(GetInput().GenericInput.DashPressed && b_authorizeDash && GetPlayerState() != PLAYER_STATE.WALL_GRAB) {
			SetPlayerState(PLAYER_STATE.ATTACK_DASH);
			this.PlaySound(SoundController.SFX.PLAYER_DASH);
			b_authorizeDash = false;
			f_currentDashTime = f_dashTime;
		} else if(GetInput().GenericInput.DragonPunchPressed && b_authorizeDP) {
			SetPlayerState(PLAYER_STATE.ATTACK_DP);

			// DP reuses the jump power decay, starting at v2_dpVelocity.y over f_dpTime.
			SetJumpPower(v2_dpVelocity.y, f_dpTime);

			b_authorizeDP = false;
			this.PlaySound(SoundController.SFX.PLAYER_UPPER);
		} else if(GetPlayerState() == PLAYER_STATE.JUMP && GetPlayerState() != PLAYER_STATE.WALL_GRAB) {
			if(GetInput().GenericInput.StompPressed) {
				if(GetCurrentVelocity().y > f_stompStartSmothMargin) {
					SetCurrentYVelocity(f_stompStartSmoth);
				}

				SetPlayerState(PLAYER_STATE.ATTACK_STOMP);
			} else if(GetInput().GenericInput.AttackPressed) {
				SetPlayerState(PLAYER_STATE.ATTACK_AIR_SLASH);
			}
		} else { 
			if(GetInput().GenericInput.AttackPressed) {

				// WALL_GRAB reaches this branch but cannot slash; only IDLE and RUN can.
				if(GetPlayerState() == PLAYER_STATE.IDLE || GetPlayerState() == PLAYER_STATE.RUN) {
					SetPlayerState(PLAYER_STATE.ATTACK_SLASH);
				}
			}
		}
	}

	/// <summary>
	/// FORCA O PLAYER A PULAR COM PARAMETROS CUSTOMIZADOS
	/// </summary>
	/// <param name="xForce"></param>
	/// <param name="yForce"></param>
	/// <param name="jumpTime"></param>
	/// <param name="forcedJumpTimeToEnableInput"></param>
	/// <param name="disableInGroundTouch"></param>
	private void ForceJump(float xForce, float yForce, float jumpTime, float forcedJumpTimeToEnableInput, bool disableInGroundTouch) {
		// Every forced launch passes through here: it sets JUMP, marks the player airborne and
		// skips the next ground reading so the launch is not cancelled on the frame it starts.
		if(GetPlayerState() == PLAYER_STATE.WIN || GetPlayerState() == PLAYER_STATE.DEATH) {
			return;
		}

		SetPlayerState(PLAYER_STATE.JUMP);
		this.InAir = true;
		this.IsGrounded = false;
		this.b_forcedJump = true;
		this.b_ignoreNextGroundTouch = true;

		// The x velocity survives only while b_forcedJump stays true; CalcX reads input again once
		// it is cleared.
		SetCurrentXVelocity(xForce);
		SetJumpPower(yForce, jumpTime);

		this.f_currentTimeToEnableControlInJump = forcedJumpTimeToEnableInput;
		this.b_disableForcedJumpInGroundTouch = disableInGroundTouch;
	}

	/// <summary>
	/// FORCA O JUMP NORMAL APOS O PLAYER ESTAR NA PAREDE
	/// </summary>
	private void DropJump() {
		// Leaves the wall without an impulse: jump power was cleared during the grab, so CalcY
		// applies gravity from the next frame.
		if(GetPlayerState() == PLAYER_STATE.WIN || GetPlayerState() == PLAYER_STATE.DEATH) {
			return;
		}

		SetPlayerState(PLAYER_STATE.JUMP);
		this.InAir = true;
		this.IsGrounded = false;
		b_forcedJump = false;
		this.b_ignoreNextGroundTouch = true;
	}

	/// <summary>
	/// PROCESSA COLISAO DE PAREDE
	/// </summary>
	private void ProcessWallGrabHit() {
		// Cleared every frame so a contact from an earlier frame never persists.
		this.WallGrabHitContactPoint = Vector2.zero;
		this.WallGrabHit = false;

		if(this.tCol_wallGrab == null) {
			return;
		}

		this.WallGrabHit = this.tCol_wallGrab.GetValidContact();
		if(WallGrabHit) {
			Bounds hitBound = this.tCol_wallGrab.GetLastCollider().bounds;

			this.WallGrabHitContactPoint = this.GetContactPoint(this.GetPosition(), hitBound);
			// true means the wall is to the right, which becomes OrientationIsRight on grab so the
			// player faces the wall.
			this.b_wallSide = this.GetPosition().x < hitBound.center.x ? true : false;
		}
	}

	/// <summary>
	/// PROCESSA COLISAO FRONTAL
	/// </summary>
	private void ProcessFrontHit() {
		this.FrontHitContactPoint = Vector2.zero;
		this.FrontHit = false;

		if(this.tCol_frontHit == null) {
			return;
		}

		this.FrontHit = this.tCol_frontHit.GetValidContact();
		if(FrontHit) {
			Bounds hitBound = this.tCol_frontHit.GetLastCollider().bounds;

			this.FrontHitContactPoint = this.GetContactPoint(this.GetPosition(), hitBound);
		}
	}

	/// <summary>
	/// RETORNA A POSICAO PROXIMA ENTRE BOUNDS COM UMA ORIGEM
	/// </summary>
	/// <param name="origin"></param>
	/// <param name="bounds"></param>
	/// <returns></returns>
	private Vector2 GetContactPoint(Vector2 origin, Bounds bounds) {
		// Takes the nearest face of the bounds on each axis: with player x 2, centre x 5 and
		// extents 1 the result x is 4; if a centre matches the player's coordinate, the origin's
		// value is kept.
		Vector2 pointContact = origin;

		if(bounds.center.x < this.GetPosition().x) {
			pointContact.x = bounds.center.x + bounds.extents.x;
		} else if(bounds.center.x > GetPosition().x) {
			pointContact.x = bounds.center.x - bounds.extents.x;
		}

		if(bounds.center.y < this.GetPosition().y) {
			pointContact.y = bounds.center.y + bounds.extents.y;
		} else if(bounds.center.y > GetPosition().y) {
			pointContact.y = bounds.center.y - bounds.extents.y;
		}

		return pointContact;
	}

	/// <summary>
	/// AJUSTA VISIBILIDADE, POSICIAO E TAMANHO DOS COLLIDERS
	/// </summary>
	private void AdjustColliders() {
		// If any collider reference is missing, nothing is toggled and the previous setup stays.
		if(this.col_body == null
			|| this.col_hitDash == null
			|| this.col_hitDP == null
			|| this.col_hitSlash == null
			|| this.col_hitStomp == null) {
			return;
		}
		// Each attack state enables exactly one hitbox next to the body; HIT and DEATH disable the
		// body too, so no further hits land while hurt or dead.
		switch(GetPlayerState()) {
			case PLAYER_STATE.ATTACK_SLASH:
			case PLAYER_STATE.ATTACK_AIR_SLASH:
				col_body.gameObject.SetActive(true);
				col_hitSlash.gameObject.SetActive(true);
				col_hitDash.gameObject.SetActive(false);
				col_hitDP.gameObject.SetActive(false);
				col_hitStomp.gameObject.SetActive(false);
				break;
			case PLAYER_STATE.ATTACK_DASH:
				col_body.gameObject.SetActive(true);
				col_hitSlash.gameObject.SetActive(false);
				col_hitDash.gameObject.SetActive(true);
				col_hitDP.gameObject.SetActive(false);
				col_hitStomp.gameObject.SetActive(false);
				break;
			case PLAYER_STATE.ATTACK_DP:
				col_body.gameObject.SetActive(true);
				col_hitSlash.gameObject.SetActive(false);
				col_hitDash.gameObject.SetActive(false);
				col_hitDP.gameObject.SetActive(true);
				col_hitStomp.gameObject.SetActive(false);
				break;
			case PLAYER_STATE.ATTACK_STOMP:
				col_body.gameObject.SetActive(true);
				col_hitSlash.gameObject.SetActive(false);
				col_hitDash.gameObject.SetActive(false);
				col_hitDP.gameObject.SetActive(false);
				col_hitStomp.gameObject.SetActive(true);
				break;

			case PLAYER_STATE.HIT:
			case PLAYER_STATE.DEATH:
				col_body.gameObject.SetActive(false);
				col_hitSlash.gameObject.SetActive(false);
				col_hitDash.gameObject.SetActive(false);
				col_hitDP.gameObject.SetActive(false);
				col_hitStomp.gameObject.SetActive(false);
				break;
			default:
				col_body.gameObject.SetActive(true);
				col_hitSlash.gameObject.SetActive(false);
				col_hitDash.gameObject.SetActive(false);
				col_hitDP.gameObject.SetActive(false);
				col_hitStomp.gameObject.SetActive(false);
				break;

		}
	}

	/// <summary>
	/// TRATA A CONFIRMACAO DO ATAQUE
	/// </summary>
	/// <param name="other"></param>
	private void ConfirmHit(GameObject other) {

		//soma no combo
		this.i_comboCount++;

		this.PlaySound(SoundController.SFX.ENEMY_DEATH);

		if(this.KILL_ENEMY != null) {
			this.KILL_ENEMY.Invoke();
		}

		if(this.GetComboCount() > this.GetMaxComboCount()) {
			this.i_maxComboCount = this.GetComboCount();
		}

		// Rewards depend on the attack that landed: a stomp bounce restores dash, DP and jumps, a
		// dash restores the DP, and a DP restores the dash.
		switch(this.GetPlayerState()) {

			//stomp
			case PLAYER_STATE.ATTACK_STOMP:
				this.b_authorizeDP = true;
				this.b_authorizeDash = true;
				
				if(this.gameCont_controller != null) {
					this.gameCont_controller.ShakeCam();
				}
				// Zeroing the count lets JumpProcessor set it back to 1 while airborne, so every
				// multi jump is available after the bounce.
				this.i_currentJumpCount = 0;
				this.ForceJump(0, this.f_stompJumpPowerOnHit, this.f_stompJumpTimeOnHit, 0, false);

				this.PlaySound(SoundController.SFX.PLAYER_STOMP);
				break;

			//dash
			case PLAYER_STATE.ATTACK_DASH:
				this.b_authorizeDP = true;
				break;

			//dp
			case PLAYER_STATE.ATTACK_DP:
				this.b_authorizeDash = true;
				break;
		}
	}

	/// <summary>
	/// TRATA O EVENTO DE HIT
	/// </summary>
	/// <param name="other"></param>
	private void ReceiveHit(GameObject other) {
		// Hits during invulnerability are ignored entirely, with no combo reset, damage or sound.
		if(this.GetInInvulnerabilityTime()) {
			return;
		}

		this.i_comboCount = 0;

		this.i_currentLives--;

		if(this.gameCont_controller != null) {
			this.gameCont_controller.ReceiveHit();
		}

		// At zero lives the player dies; otherwise invulnerability starts and the hit sound plays.
		if(this.i_currentLives <= 0) {

			this.Die();

		} else {
			this.f_currentInvulnerabilityTime = f_invulnerabilityTime;

			// While grabbing a wall the player takes damage but keeps the grab and gets no
			// knockback.
			if(GetPlayerState() != PLAYER_STATE.WALL_GRAB) {

				// Knockback pushes away from the other object and turns the player to face it: an
				// enemy to the right gives a negative speed and a right facing.
				float dir = this.f_damageXSpeed;
				this.OrientationIsRight = false;

				if(other.transform.position.x > this.GetPosition().x) {
					dir *= -1;
					this.OrientationIsRight = true;
				}

				// With ground release set, JumpProcessor skips the 0.5 s timer, so control comes
				// back only on landing; HIT is set after ForceJump because ForceJump itself sets
				// JUMP.
				this.ForceJump(dir, this.f_damageJumpPower, this.f_damageTime, 0.5f, true);
				SetPlayerState(PLAYER_STATE.HIT);
			}

			this.PlaySound(SoundController.SFX.PLAYER_HIT);
		}
	}

	/// <summary>
	/// TRATA O FIM DA FASE
	/// </summary>
	public void ReachEnd() {
		// Only signals GameController; the player state is not changed here.
		if(this.gameCont_controller != null) {
			this.gameCont_controller.PlayerWin();
		}
	}

	/// <summary>
	/// RESETA O PLAYER
	/// </summary>
	public void ResetPlayer() {
		// Dash and DP start unauthorized but recharge on the first grounded frame.
		this.transform.position = this.v3_startPosition;
		this.b_forcedJump = false;
		this.f_currentJumpPower = 0;
		this.f_currentJumpTimeAction = 0;
		this.f_jumpMaxPower = 0;
		this.f_jumpMaxTime = 0;
		this.f_currentTimeToEnableControlInJump = 0;
		this.i_currentJumpCount = 0;
		this.f_currentTimeToAuthorizeNextWallGrab = 0;
		this.f_currentDashTime = 0;
		this.b_authorizeDash = false;
		this.b_authorizeDP = false;
		this.b_disableForcedJumpInGroundTouch = false;
		this.i_currentLives = this.i_lives;
		this.i_comboCount = 0;
		this.i_maxComboCount = 0;
		this.f_currentInvulnerabilityTime = 0;
		// Restores the collision detection that Die turned off.
		this.GetCharacterController().detectCollisions = true;
		SetCurrentVelocity(Vector2.zero);
		SetPlayerState(PLAYER_STATE.IDLE);
		// Refreshes animation at once, since Update may be skipped while paused or out of game.
		GetAnimatorController().UpdateAnimations();
	}

	/// <summary>
	/// MATA O JOGADOR
	/// </summary>
	public void Die() {
		// Dying again is a no-op, so off-screen checks and hits cannot repeat the sound or the
		// GameController call.
		if(this.GetPlayerState() == PLAYER_STATE.DEATH) {
			return;
		}

		PlaySound(SoundController.SFX.PLAYER_DEATH);
		SetPlayerState(PLAYER_STATE.DEATH);
		GetAnimatorController().PlayDeathParticles();
		// Turning off collision detection keeps the corpse from interacting further until
		// ResetPlayer.
		GetCharacterController().detectCollisions = false;
		GetAnimatorController().UpdateAnimations();

		if(this.gameCont_controller != null) {
			this.gameCont_controller.PlayerDie();
		}
	}

	/// <summary>
	/// TRATA COLETA DE ITEM
	/// </summary>
	/// <param name="item"></param>
	public void GetItem(Item item) {
		PlaySound(SoundController.SFX.COIN);

		if(this.GET_ITEM != null) {
			this.GET_ITEM.Invoke();
		}
	}

	/// <summary>
	/// ANIMACAO COMPLETADA
	/// </summary>
	/// <param name="anim"></param>
	/// <param name="clip"></param>
	private void AnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
		
		//quando finaliza a animacao de slash, retorna para idle
		if(GetPlayerState() == PLAYER_STATE.ATTACK_SLASH) {

			// A ground slash ends in IDLE; an air slash ends in NONE and is settled on the next
			// frames; a DP ends the same way as CalcY's early exit, whichever comes first.
			SetPlayerState(PLAYER_STATE.IDLE);

		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_AIR_SLASH) {

			SetPlayerState(PLAYER_STATE.NONE);

		} else if(GetPlayerState() == PLAYER_STATE.ATTACK_DP) {

			this.SetPlayerState(PLAYER_STATE.JUMP);
			this.SetJumpPower(f_dpEndJumpPower, f_jumpTime);

		}
	}

	/// <summary>
	/// EVENTO DA ANIMACAO TRIGGADA
	/// </summary>
	/// <param name="anim"></param>
	/// <param name="clip"></param>
	/// <param name="frameid"></param>
	private void AnimationEventTrigger(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frameid) {
	}

	/// <summary>
	/// TOCA EFEITO SPARK DE HIT
	/// </summary>
	private void ShowSpark() {
		// The prefab only supplies the position where the pooled effect is played.
		GameObject prefab = null;

		switch(this.GetPlayerState()) {

			case PLAYER_STATE.ATTACK_SLASH:
				prefab = this.go_normalSpark;
				break;

			case PLAYER_STATE.ATTACK_AIR_SLASH:
				prefab = this.go_jumpSpark;
				break;

			case PLAYER_STATE.ATTACK_DASH:
				prefab = this.go_dashSpark;
				break;

			case PLAYER_STATE.ATTACK_DP:
				prefab = this.go_upperSpark;
				break;

			case PLAYER_STATE.ATTACK_STOMP:
				prefab = this.go_stompSpark;
				break;
		}

		if(prefab == null) {
			return;
		}

		tk2dSpriteAnimator anim = null;

		// Only the first pool entry is looked at: if it is null or still playing no spark is
		// shown, otherwise it is used.
		for(int i = 0; i < this.list_sparks.Count; i++) {
			if(this.list_sparks[i] == null) {
				return;
			}
			if(this.list_sparks[i].Playing) {
				return;
			}

			anim = this.list_sparks[i];
			break;
		}

		if(anim == null && this.list_sparks.Count >= 1) {
			anim = this.list_sparks[0];
		}

		if(anim == null) {
			return;
		}

		// Detaching from the parent leaves the spark in place while the player moves on.
		anim.transform.parent = null;
		anim.gameObject.SetActive(true);
		anim.Play();
		anim.transform.position = prefab.transform.position;
	}

	/// <summary>
	/// TOCA EFEITO SONOPLASTICO
	/// </summary>
	/// <param name="sfx"></param>
	private void PlaySound(SoundController.SFX sfx) {
		// Sounds are skipped when no SoundController instance exists.
		if(SoundController.Instance == null) {
			return;
		}

		SoundController.Instance.PlaySFX(sfx);
	}
}

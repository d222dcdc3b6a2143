/*
 * Chooses the player's sprite animation each update from the Player's state and handles facing
 * direction and the invulnerability blink. UpdateAnimations first reports a finished clip to
 * AnimationCompleted, then applies orientation, then plays the clip for the current state. During
 * invulnerability it toggles the sprite's alpha on a countdown; otherwise it forces the sprite
 * fully visible.
 */
using UnityEngine;

public class PlayerAnimatorController : GenericAnimatorController {

	/*
	//------------------------------------
	// CONSTANTS/////////////////////////////////
	//------------------------------------*/

	/*
	//------------------------------------
	// PUBLIC VARIABLES /////////////////////////
	//------------------------------------*/
	[Header("Setup")]
	public Player player_myPlayer;
	public float f_blinkTime;
	
	[Header("Animations")]
	public string str_idle;
	public string str_run;
	public string str_jump;
	public string str_dash;
	public string str_wall;
	public string str_wallIdle;
	public string str_attack;
	public string str_airAttack;
	public string str_stomp;
	public string str_dp;
	public string str_hit;
	public string str_death;

	/*
	//------------------------------------
	// PRIVATE VARIABLES ////////////////////////
	//------------------------------------*/
	private float f_currentBlinkTime;
	private bool b_show;
	
	/*
	//------------------------------------
	// FUNCTIONS ////////////////////////////////
	//------------------------------------*/

	/* CALL ==================================*/
	public override void UpdateAnimations(){
		if(GetPlayerController() == null || anim_animator == null) {
			return;
		}

		if(anim_animator.DidLastAnimationCompleted){
			AnimationCompleted (null, null);
		}
		
		ChangePlayerOrientation();
		
		// Dash, ground slash, air slash and DP pass true as the second PlayAnimation argument; all
		// other states pass false.
		switch(GetPlayerController().GetPlayerState()){
		case Player.PLAYER_STATE.IDLE:
			PlayAnimation(str_idle, false, false);
			break;
		case Player.PLAYER_STATE.RUN:
			PlayAnimation(str_run, false, false);
			break;
		case Player.PLAYER_STATE.JUMP:
			PlayAnimation(str_jump, false, false);
			break;
		case Player.PLAYER_STATE.WALL_GRAB:
			// A wall grab with no vertical movement uses the idle wall clip; any vertical speed
			// uses the sliding clip.
			if(GetPlayerController().GetCurrentVelocity().y == 0){
				PlayAnimation(str_wallIdle, false, false);
			}else {
				PlayAnimation(str_wall, false, false);
			}
			break;
		case Player.PLAYER_STATE.ATTACK_DASH:
			PlayAnimation(str_dash, true, false);
			break;
		case Player.PLAYER_STATE.ATTACK_SLASH:
			PlayAnimation(str_attack, true, false);
			break;
		case Player.PLAYER_STATE.ATTACK_AIR_SLASH:
			PlayAnimation(str_airAttack, true, false);
			break;
		case Player.PLAYER_STATE.ATTACK_STOMP:
			PlayAnimation(str_stomp, false, false);
			break;
		case Player.PLAYER_STATE.ATTACK_DP:
			PlayAnimation(str_dp, true, false);
			break;
		case Player.PLAYER_STATE.HIT:
			PlayAnimation(str_hit, false, false);
			break;
		case Player.PLAYER_STATE.DEATH:
			PlayAnimation(str_death, false, false);
			break;
		}

		if(GetPlayerController().GetInInvulnerabilityTime()){
			f_currentBlinkTime -= GetPlayerController().GetFrameTime();

			// Each time the countdown reaches zero it restarts from f_blinkTime and flips
			// visibility. With f_blinkTime 0.1, the sprite alternates between alpha 1 and 0 every
			// 0.1 seconds.
			if(f_currentBlinkTime <= 0){
				f_currentBlinkTime = f_blinkTime;
				
				Color c = anim_animator.Sprite.color;
				
				b_show = !b_show;
				
				if(b_show) {
					c.a = 1;
					anim_animator.Sprite.color = c;
				}else {
					c.a = 0;
					anim_animator.Sprite.color = c;
				}
			}
		}else {
			// Leaving b_show true makes the first toggle of the next invulnerability period hide
			// the sprite.
			b_show = true;
			Color c = anim_animator.Sprite.color;
			c.a = 1;
			anim_animator.Sprite.color = c;
		}
	}

	/* CALL ==================================*/
	protected override void ChangePlayerOrientation(){
		if(anim_animator == null || GetPlayerController() == null) {
			return;
		}
		
		if(GetPlayerController().OrientationIsRight){
			anim_animator.transform.localRotation = q_right;
		}else {
			anim_animator.transform.localRotation = q_left;
		}
		
		if(go_flipWithSprite != null){
			// Any linked object gets the same rotation, so it turns together with the sprite.
			go_flipWithSprite.transform.localRotation = anim_animator.transform.localRotation;
		}
	}

	/* INFO ==================================*/
	public Player GetPlayerController(){
		return player_myPlayer;
	}
}

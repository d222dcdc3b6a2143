/*
 * Drives the example level through a GameHost frame by frame and checks the player's running,
 * jumping, attacks, wall grab, damage and death, and the enemies' behaviour, from the outside.
 * Each test starts a fresh level with Play.Level and finds components with the Play helpers. It
 * feeds input as host commands ("tap", swipes, button presses or raw touches), advances whole
 * frames, then asserts on states, positions, sprites, the audio history and the error log.
 * Play.RunUntil bounds every wait by a frame count, so a state that never comes fails the test
 * instead of hanging.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MovementAndCombatTests
	{
		/// <summary>
		/// The object must exist: Play.Named returns null when no object has that exact name, and
		/// GetComponent would then be called on null and throw.
		/// </summary>
		static Enemy Enemy(string name)
		{
			return Play.Named(name).GetComponent<Enemy>();
		}

		/// <summary>
		/// Of the player's four hit colliders, only the given one may have its object active;
		/// passing null asserts that all four are off. The failure message names the box and its
		/// state.
		/// </summary>
		static void AssertOnlyHitBox(Player player, PlayerCollider active)
		{
			foreach( PlayerCollider box in new PlayerCollider[] { player.col_hitSlash, player.col_hitDash, player.col_hitDP, player.col_hitStomp } )
				Assert.True(box.gameObject.activeSelf == (box == active), box.name + " active " + box.gameObject.activeSelf);
		}

		[Fact]
		public void Job01_RunAndJump()
		{
			// The default level is LEVEL_01 with swipe control, and its start fade has already
			// played, so the player is in game from the first frame here.
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			float f_startX = player.transform.position.x;
			// With no input the player runs on its own; Xunit rounds both values to one decimal,
			// so the 50-frame gain must round to 5.0.
			host.Frames(50);
			Assert.Equal(Player.PLAYER_STATE.RUN, player.GetPlayerState());
			Assert.Equal(5f, player.transform.position.x - f_startX, 1);

			// "tap" is the jump input; eight frames later the player must be in JUMP and above y
			// 2.
			host.Run("tap");
			host.Frames(8);
			Assert.Equal(Player.PLAYER_STATE.JUMP, player.GetPlayerState());
			Assert.True(player.transform.position.y > 2f);

			// A second tap in the air is a double jump: the highest y seen over the next 30 frames
			// must pass 4.
			host.Run("tap");
			float f_peak = 0f;
			for( int i = 0; i < 30; i++ )
			{
				host.Frames(1);
				f_peak = Mathf.Max(f_peak, player.transform.position.y);
			}
			Assert.True(f_peak > 4f, "double jump peak " + f_peak);

			float f_falling = player.transform.position.y;
			// A third tap must not lift the player: three frames later y is below its value at the
			// tap.
			host.Run("tap");
			host.Frames(3);
			Assert.True(player.transform.position.y < f_falling, "a third jump in the air");

			// Landing ends JUMP and the player goes back to RUN, on ground where y rounds to 1.0.
			Play.RunUntil(host, () => player.GetPlayerState() != Player.PLAYER_STATE.JUMP, 60);
			Assert.Equal(Player.PLAYER_STATE.RUN, player.GetPlayerState());
			Assert.Equal(1f, player.transform.position.y, 1);
			// Every test ends by requiring that nothing was logged as an error during the run.
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job02_TouchButtons()
		{
			// The "button" control type makes the on-screen TouchInput the player's input, which
			// is checked by reference.
			GameHost host = Play.Level("LEVEL_01", "button");
			Player player = Play.Find<Player>();
			TouchInput touch = Play.Find<TouchInput>();
			Assert.Same(touch, player.GetInput());
			Assert.True(touch.gameObject.activeInHierarchy);

			tk2dBaseSprite spr_jump = touch.btn_jump.GetComponent<tk2dSprite>();
			// The jump button's sprite is white at alpha 0.8, turns half grey while pressed and
			// returns to white on release; after that cycle the player is jumping.
			Assert.Equal(new Color(1f, 1f, 1f, 0.8f), spr_jump.color);
			touch.btn_jump.Press();
			host.Frames(1);
			Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.8f), spr_jump.color);
			touch.btn_jump.Release();
			host.Frames(1);
			Assert.Equal(new Color(1f, 1f, 1f, 0.8f), spr_jump.color);
			Assert.Equal(Player.PLAYER_STATE.JUMP, player.GetPlayerState());
			Assert.True(player.transform.position.y > 1.1f);

			host.Frames(8);
			// The state is asserted with no frame run after Press, so the change must be visible
			// as soon as Press returns.
			host.Press("stomp");
			Assert.Equal(Player.PLAYER_STATE.ATTACK_STOMP, player.GetPlayerState());

			// Each attack must finish back in RUN, within 100 frames, before the next button is
			// pressed.
			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.RUN, 100);
			host.Press("dp");
			Assert.Equal(Player.PLAYER_STATE.ATTACK_DP, player.GetPlayerState());

			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.RUN, 100);
			host.Press("dash");
			Assert.Equal(Player.PLAYER_STATE.ATTACK_DASH, player.GetPlayerState());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job03_Attacks()
		{
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			Transform cam = Play.Find<GameplayCamera>().transform;

			// A 200-unit horizontal swipe starts a dash, an upward one a DP and a downward one a
			// stomp; during each attack only the matching hit box is active.
			host.Swipe(200f, 0f);
			host.Frames(2);
			Assert.Equal(Player.PLAYER_STATE.ATTACK_DASH, player.GetPlayerState());
			AssertOnlyHitBox(player, player.col_hitDash);
			host.Frames(1);
			// One frame into the dash, at least one shadow of the trail is showing.
			Assert.Contains(player.shadowTrail_myTrail.list_shadowns, shadow => shadow.spr_sprite.gameObject.activeSelf);

			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.RUN, 60);
			host.Frames(1);
			AssertOnlyHitBox(player, null);
			host.Swipe(0f, 200f);
			host.Frames(2);
			Assert.Equal(Player.PLAYER_STATE.ATTACK_DP, player.GetPlayerState());
			AssertOnlyHitBox(player, player.col_hitDP);
			Assert.True(player.transform.position.y > 1.2f);

			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.RUN, 100);
			// A zero-length swipe and eight frames come before the downward swipe, just as the
			// stomp in Job02 is pressed eight frames after a jump.
			host.Swipe(0f, 0f);
			host.Frames(8);
			host.Swipe(0f, -200f);
			host.Frames(2);
			Assert.Equal(Player.PLAYER_STATE.ATTACK_STOMP, player.GetPlayerState());
			AssertOnlyHitBox(player, player.col_hitStomp);

			// Clearing the history makes Contains see only the sounds played from here to the end
			// of the stomp.
			AudioSource.History.Clear();
			Play.RunUntil(host, () => player.GetPlayerState() != Player.PLAYER_STATE.ATTACK_STOMP, 60);
			host.Frames(1);
			Assert.Contains("audioS_player:audioC_playerStomp", AudioSource.History);
			// The stomp ends in a bounce back into JUMP above y 1.05, and the camera's y moves
			// more than 0.05 away from 3.
			Assert.Equal(Player.PLAYER_STATE.JUMP, player.GetPlayerState());
			Assert.True(player.transform.position.y > 1.05f, "the stomp bounces");
			Assert.True(Mathf.Abs(cam.position.y - 3f) > 0.05f, "camera shake " + cam.position.y);

			// A swipe drawn over several frames counts from where the finger went down.
			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.RUN, 100);
			// The finger goes to x 100, 200, 300, 300 (Mathf.Min caps i at 2) across Began, Moved,
			// Moved, Ended. Each step is only 100, but the total from the down point is 200,
			// enough for a dash.
			TouchPhase[] phases = { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended };
			for( int i = 0; i < phases.Length; i++ )
			{
				Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100f + Mathf.Min(i, 2) * 100f, 100f), phase = phases[i] });
				host.Frames(1);
			}
			// Setting an empty touch list leaves no touch on the frames that follow.
			Input.SetTouches();
			host.Frames(1);
			Assert.Equal(Player.PLAYER_STATE.ATTACK_DASH, player.GetPlayerState());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job04_WallGrabAndWallJump()
		{
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			// From x 58.6, a tap must lead to WALL_GRAB within 15 frames, with x settled at 59.6
			// to two decimals.
			Play.Teleport(player, 58.6f, 1f);
			host.Run("tap");

			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.WALL_GRAB, 15);
			Assert.Equal(59.6f, player.transform.position.x, 2);
			float f_grabY = player.transform.position.y;
			// While grabbing, y must rise by more than 0.2 in five frames.
			host.Frames(5);
			Assert.Equal(Player.PLAYER_STATE.WALL_GRAB, player.GetPlayerState());
			Assert.True(player.transform.position.y > f_grabY + 0.2f, "climbs while holding up");

			// The grab ends in a JUMP that carries the player past x 61 while above y 3.9, with no
			// life lost.
			Play.RunUntil(host, () => player.GetPlayerState() != Player.PLAYER_STATE.WALL_GRAB, 30);
			Assert.Equal(Player.PLAYER_STATE.JUMP, player.GetPlayerState());
			Play.RunUntil(host, () => player.transform.position.x > 61f, 40);
			Assert.True(player.transform.position.y > 3.9f, "over the top " + player.transform.position.y);
			Assert.Equal(3, player.GetLives());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job05_KillEnemies()
		{
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			GameController controller = Play.Find<GameController>();
			// From x 15, a dash swipe must kill EnemyStay within 10 frames.
			Enemy stay = Enemy("EnemyStay");
			Play.Teleport(player, 15f, 1f);
			host.Frames(2);
			AudioSource.History.Clear();
			host.Swipe(200f, 0f);

			Play.RunUntil(host, () => stay.GetEnemyState() == global::Enemy.ENEMY_STATE.DEATH, 10);
			host.Frames(1);
			// A kill plays the "death" clip, the death particles and the enemy death sound, sets
			// the combo to 1 and raises the bar above zero, while lives stay at 3.
			tk2dSpriteAnimator anim = stay.GetAnimatorController().anim_animator;
			Assert.Equal("death", anim.CurrentClip.name);
			Assert.True(anim.Playing);
			Assert.True(stay.GetAnimatorController().particle_death.isPlaying);
			Assert.Contains("audioS_enemy:audioC_enemyDeath", AudioSource.History);
			Assert.Equal(1, player.GetComboCount());
			Assert.True(controller.GetCurrentBarValue() > 0f);
			Assert.Equal(3, player.GetLives());

			Enemy shooter = Enemy("EnemyShooter");
			// A dash at the shooter from x 65 must not kill it within 15 frames, and the combo
			// stays at 1. GameController.IsPositive must hold during the dash.
			host.Frames(20);
			Play.Teleport(player, 65f, 1f);
			host.Frames(2);
			host.Swipe(200f, 0f);
			host.Frames(1);
			Assert.Equal(Player.PLAYER_STATE.ATTACK_DASH, player.GetPlayerState());
			Assert.True(GameController.IsPositive());
			host.Frames(15);
			Assert.NotEqual(global::Enemy.ENEMY_STATE.DEATH, shooter.GetEnemyState());
			Assert.Equal(1, player.GetComboCount());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job06_TakeDamageAndDie()
		{
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			InGameHUD hud = Play.Find<InGameHUD>();
			// The sprite is taken once; its alpha shows the blink while the player is
			// invulnerable.
			tk2dBaseSprite spr_player = player.GetAnimatorController().anim_animator.Sprite;
			// An empty BaseInput holds the player still, so each teleport puts it in a fixed spot.
			Play.StandStill(player);

			// i_lives counts 2 then 1: each teleport to x 17.3 must cost exactly one life within
			// 30 frames and put the player in HIT and invulnerable.
			for( int i_lives = 2; i_lives >= 1; i_lives-- )
			{
				Play.Teleport(player, 17.3f, 1f);
				Play.RunUntil(host, () => player.GetLives() == i_lives, 30);
				Assert.Equal(Player.PLAYER_STATE.HIT, player.GetPlayerState());
				Assert.True(player.GetInInvulnerabilityTime());
				float f_hitX = player.transform.position.x;
				// Over 20 frames, alpha must be seen at exactly 0 and at exactly 1 at least once
				// each, and x must drop by more than 1 from the hit point.
				bool b_hidden = false, b_shown = false;
				for( int i = 0; i < 20; i++ )
				{
					host.Frames(1);
					b_hidden |= spr_player.color.a == 0f;
					b_shown |= spr_player.color.a == 1f;
				}
				Assert.True(b_hidden && b_shown, "the sprite blinks");
				Assert.True(player.transform.position.x < f_hitX - 1f, "knockback away from the enemy");
				// Once invulnerability ends, the sprite must be fully opaque again.
				Play.RunUntil(host, () => !player.GetInInvulnerabilityTime(), 80);
				Assert.Equal(1f, spr_player.color.a);
			}

			// The third hit at one life gives DEATH with the death sound; the lose HUD is still
			// off 45 frames later and shows as "hud LOSE" in the status 45 frames after that.
			AudioSource.History.Clear();
			Play.Teleport(player, 17.3f, 1f);
			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.DEATH, 30);
			Assert.Equal(0, player.GetLives());
			Assert.Contains("audioS_player:audioC_playerDeath", AudioSource.History);
			host.Frames(45);
			Assert.False(hud.go_loseHud.activeSelf);
			host.Frames(45);
			Assert.Contains("hud LOSE", host.Run("status"));
			Assert.Empty(UnityEngine.Debug.Errors);

			// On a fresh level, standing at x 41.25 drops the player below y -2 and into DEATH,
			// with all three lives gone at once.
			host = Play.Level();
			player = Play.Find<Player>();
			Play.StandStill(player);
			Play.Teleport(player, 41.25f, 1f);
			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.DEATH, 60);
			Assert.True(player.transform.position.y < -2f);
			Assert.Equal(0, player.GetLives());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job07_EnemyAI()
		{
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			Play.StandStill(player);
			Enemy stay = Enemy("EnemyStay"), search = Enemy("EnemySearch"), shooter = Enemy("EnemyShooter");
			Enemy flip = Enemy("EnemyWallFlip"), runner = Enemy("EnemyRunner"), patrol = Enemy("EnemyPatrol");

			// Placed at y 6 while the player is far off, the patrol enemy is still at y 6 after 20
			// frames, and EnemyStay still faces right.
			Play.Teleport(patrol, 125f, 6f);
			host.Frames(20);
			Assert.Equal(6f, patrol.transform.position.y);
			Assert.True(stay.OrientationIsRight, "waits until on camera");

			// EnemyStay turns toward the player: it faces left with the player at x 10 and right
			// with the player at x 21.
			Play.Teleport(player, 10f, 1f);
			host.Frames(2);
			Assert.False(stay.OrientationIsRight);
			Play.Teleport(player, 21f, 1f);
			host.Frames(2);
			Assert.True(stay.OrientationIsRight);

			// EnemySearch must reach ATTACK within 250 frames, at an x between 22 and 24.
			Play.RunUntil(host, () => search.GetEnemyState() == global::Enemy.ENEMY_STATE.ATTACK, 250);
			Assert.InRange(search.transform.position.x, 22f, 24f);

			Play.Teleport(player, 38f, 1f);
			Play.Teleport(search, 44f, 1f);
			Play.RunUntil(host, () => search.GetEnemyState() == global::Enemy.ENEMY_STATE.JUMP, 60);
			Assert.True(search.transform.position.x > 43f, "jumps at the gap");

			Play.Teleport(player, 57.5f, 1f);
			Play.Teleport(search, 63.5f, 1f);
			// A shot counts once on each frame where the shooter enters ATTACK, however long it
			// stays there; exactly two shots must occur in 130 frames. The loop also records
			// EnemySearch's highest y, which must pass 2.
			int i_shots = 0;
			bool b_attacking = false;
			float f_searchTop = 0f;
			for( int i = 0; i < 130; i++ )
			{
				host.Frames(1);
				bool b_now = shooter.GetEnemyState() == global::Enemy.ENEMY_STATE.ATTACK;
				if( b_now && !b_attacking )
					i_shots++;
				b_attacking = b_now;
				f_searchTop = Mathf.Max(f_searchTop, search.transform.position.y);
			}
			Assert.Equal(2, i_shots);
			Assert.True(f_searchTop > 2f, "jumps at the wall");

			Play.Teleport(player, 78f, 1f);
			// EnemyWallFlip must turn left within 200 frames at an x from 84 to 85.1, then move
			// below 84.5 over the next 20 frames.
			Play.RunUntil(host, () => !flip.OrientationIsRight, 200);
			Assert.InRange(flip.transform.position.x, 84f, 85.1f);
			host.Frames(20);
			Assert.True(flip.transform.position.x < 84.5f);

			// EnemyRunner must face left, turn right and then left again, ending at an x from 103
			// to 104 with y rounding to 7.0.
			Play.Teleport(player, 92f, 1f);
			host.Frames(5);
			Assert.False(runner.OrientationIsRight);
			Play.RunUntil(host, () => runner.OrientationIsRight, 100);
			Play.RunUntil(host, () => !runner.OrientationIsRight, 300);
			Assert.InRange(runner.transform.position.x, 103f, 104f);
			Assert.Equal(7f, runner.transform.position.y, 1);

			Play.Teleport(player, 118f, 1f);
			// The min starts at 200 and the max at 0, so the first sample replaces both. Over 500
			// frames the patrol must stay strictly between 120 and 130 at y 1, and it must not end
			// at its maximum x.
			float f_min = 200f, f_max = 0f;
			for( int i = 0; i < 500; i++ )
			{
				host.Frames(1);
				f_min = Mathf.Min(f_min, patrol.transform.position.x);
				f_max = Mathf.Max(f_max, patrol.transform.position.x);
			}
			Assert.Equal(1f, patrol.transform.position.y, 1);
			Assert.True(f_min > 120f && f_max < 130f, "patrols between 121 and 129: " + f_min + ".." + f_max);
			Assert.NotEqual(f_max, patrol.transform.position.x);
			Assert.Empty(UnityEngine.Debug.Errors);
		}
	}
}

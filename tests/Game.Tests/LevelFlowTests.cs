/*
 * Each test drives whole levels through a GameHost: it loads a scene, advances frames, sends host
 * commands such as "click PauseGame" or "shake", and then asserts on objects found with Play.Find
 * and Play.All, on the reports that Run returns, and on AudioSource.History, PlayerPrefs and
 * Debug.Errors. The helpers wrap repeated steps. Hold pins the player in place frame by frame.
 * Shot builds on Hold and waits for a new bullet. Count tallies exact sound entries. Within each
 * test the order of steps matters, because every assertion depends on how many frames have run
 * since the scene loaded or since the last command.
 */
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class LevelFlowTests
	{
		/// <summary>
		/// The player is teleported before every single frame, not once, so game logic cannot move
		/// them off (x, y) during the span; frames = 0 does nothing.
		/// </summary>
		static void Hold(GameHost host, Player player, float x, float y, int frames)
		{
			for( int i = 0; i < frames; i++ )
			{
				Play.Teleport(player, x, y);
				host.Frames(1);
			}
		}

		/// <summary>
		/// Keeps the player at (x, y) until the shooter fires a new bullet.
		/// </summary>
		static Bullet Shot(GameHost host, Player player, float x, float y)
		{
			// The snapshot is taken before any frame runs, so a bullet counts as new only when
			// this list does not contain that same reference.
			List<Bullet> list_before = Play.All<Bullet>();
			// Returns null after 150 held frames without a new bullet; when several appear in one
			// frame, the first in Play.All's order wins.
			for( int i = 0; i < 150; i++ )
			{
				Hold(host, player, x, y, 1);
				foreach( Bullet bullet in Play.All<Bullet>() )
				{
					if( !list_before.Contains(bullet) )
						return bullet;
				}
			}
			return null;
		}

		static int Count(string sound)
		{
			// Matches whole entries in the "gameObject name:clip name" form that AudioSource.Play
			// and PlayOneShot record; History is static, so tests clear it before counting.
			return AudioSource.History.FindAll(s => s == sound).Count;
		}

		[Fact]
		public void Job08_Shooting()
		{
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			Play.StandStill(player);
			AudioSource.History.Clear();

			// With the player at x 66 the bullet appears at (69, 1.3); one frame later its flip
			// object is turned 180° about y and its x is below 69, so it travels toward lower x.
			Bullet left = Shot(host, player, 66f, 1f);
			Assert.Equal("Bullet(Clone)", left.name);
			Assert.Equal(69f, left.transform.position.x, 3);
			Assert.Equal(1.3f, left.transform.position.y, 3);
			Assert.Equal(1, Count("audioS_enemy:audioC_enemyBazuka"));
			host.Frames(1);
			Assert.Equal(180f, left.go_flipObj.transform.localRotation.eulerAngles.y, 1);
			Assert.True(left.transform.position.x < 69f);
			// Waits up to 40 frames for the hit collider to switch off; the hit costs a life (2
			// left), starts the hit particles and hides the animated sprite.
			Play.RunUntil(host, () => !left.col_hit.gameObject.activeSelf, 40);
			Assert.Equal(2, player.GetLives());
			Assert.True(left.particle_hit.isPlaying);
			Assert.False(left.anim_animator.gameObject.activeSelf);
			// left == null relies on the engine's Object equality, which treats a destroyed object
			// as null, so the bullet is gone 16 frames after the hit.
			host.Frames(16);
			Assert.True(left == null);

			// From (72, 9) the bullet spawns at x 71 with its flip at 0°, so it travels toward
			// higher x. Traced: its collider is still on after 1 + 98 = 99 held frames and off
			// after 101, at x ≈ 86 (checked to 0 decimals), with lives unchanged.
			Bullet right = Shot(host, player, 72f, 9f);
			Assert.Equal(71f, right.transform.position.x, 3);
			Hold(host, player, 72f, 9f, 1);
			Assert.Equal(0f, right.go_flipObj.transform.localRotation.eulerAngles.y, 1);
			Hold(host, player, 72f, 9f, 98);
			Assert.True(right.col_hit.gameObject.activeSelf);
			Hold(host, player, 72f, 9f, 2);
			Assert.False(right.col_hit.gameObject.activeSelf);
			Assert.Equal(86f, right.transform.position.x, 0);
			Assert.Equal(2, player.GetLives());

			// A bullet still flying when the level restarts must be destroyed within 33 frames,
			// leaving no active Bullet.
			Bullet live = Shot(host, player, 72f, 9f);
			host.Run("click PauseGame");
			host.Run("click RestartLevel");
			host.Frames(33);
			Assert.True(live == null);
			Assert.DoesNotContain(Play.All<Bullet>(), b => b.gameObject.activeSelf);

			// A scene with no game controller still runs: the stomp bounces and the shooter fires.
			host = new GameHost();
			host.Run("scene LEVEL_01");
			// The controller is switched off right after the load, before any frame runs, so
			// everything below runs without it.
			Play.Find<GameController>().gameObject.SetActive(false);
			host.Frames(56);
			player = Play.Find<Player>();
			host.Swipe(0f, 0f);
			host.Frames(8);
			host.Swipe(0f, -200f);
			host.Frames(2);
			// Waits up to 60 frames for the stomp to end; one frame later the player must be in
			// JUMP, the bounce.
			Play.RunUntil(host, () => player.GetPlayerState() != Player.PLAYER_STATE.ATTACK_STOMP, 60);
			host.Frames(1);
			Assert.Equal(Player.PLAYER_STATE.JUMP, player.GetPlayerState());
			Play.StandStill(player);
			Assert.NotNull(Shot(host, player, 66f, 1f));
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job09_PolarityByShake()
		{
			GameHost host = new GameHost();
			host.Run("scene LEVEL_01");
			host.Frames(5);
			// This shake comes 5 frames in, before the state reaches IN_GAME, and the report still
			// says polarity +; the first in-game shake below is what turns it negative.
			Assert.Contains("polarity +", host.Run("shake"));
			host.Frames(50);
			Assert.Equal(GameController.GAME_STATE.IN_GAME, Play.Find<GameController>().GetGameState());
			tk2dSpriteAnimator orb = Play.Find<InGameHUD>().sprAnim_orb;

			string str_status = host.Run("shake");
			Assert.False(GameController.IsPositive());
			Assert.Contains("played [audioS_other:audioC_ice]", str_status);
			Assert.Equal("pn", orb.CurrentClip.name);

			// An immediate second shake changes nothing and plays no sound; only after 15 more
			// frames does the next shake switch back and play the fire clip.
			str_status = host.Run("shake");
			Assert.False(GameController.IsPositive());
			Assert.Contains("played []", str_status);

			host.Frames(15);
			str_status = host.Run("shake");
			Assert.True(GameController.IsPositive());
			Assert.Contains("played [audioS_other:audioC_fire]", str_status);
			Assert.Equal("np", orb.CurrentClip.name);

			host.Frames(15);
			// While paused a shake plays nothing and keeps the polarity; after ReturnToGame a
			// shake switches it again.
			host.Run("click PauseGame");
			Assert.Contains("played []", host.Run("shake"));
			Assert.True(GameController.IsPositive());
			host.Run("click ReturnToGame");
			host.Run("shake");
			Assert.False(GameController.IsPositive());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job10_Items()
		{
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			GameController controller = Play.Find<GameController>();
			// The items left of x 13 are recorded before any frame runs, so they can be checked
			// after collection and again after the restart.
			List<Item> list_first = Play.All<Item>().FindAll(i => i.transform.position.x < 13f);
			AudioSource.History.Clear();

			host.Frames(140);
			Assert.Equal(5, Count("audioS_itens:audioC_coin"));
			// Five coin sounds give a bar value of 5/65 ≈ 0.0769; the first clipped bar shows that
			// value divided by 0.33, ≈ 0.233.
			Assert.Equal(5f / 65f, controller.GetCurrentBarValue(), 4);
			Assert.Equal(5f / 65f / 0.33f, Play.Find<InGameHUD>().cliped_bar1.clipTopRight.x, 3);
			Assert.All(list_first, i => Assert.Equal("get", i.sprAnim_animator.CurrentClip.name));
			Assert.All(list_first, i => Assert.True(i.particle_getItem.isPlaying));

			// Sending the player back over the collected items for 30 frames adds no coin sound
			// and no bar value.
			Play.Teleport(player, 10.5f, 1f);
			host.Frames(30);
			Assert.True(player.transform.position.x > 12.5f);
			Assert.Equal(5, Count("audioS_itens:audioC_coin"));
			Assert.Equal(5f / 65f, controller.GetCurrentBarValue(), 4);

			host.Run("click PauseGame");
			host.Run("click RestartLevel");
			host.Frames(35);
			// Thirty-five frames after the restart the same items spin again and the bar is back
			// at 0; after 180 more frames it reads 5/65 again, while Count still gives 5.
			Assert.All(list_first, i => Assert.Equal("spin", i.sprAnim_animator.CurrentClip.name));
			Assert.Equal(0f, controller.GetCurrentBarValue());
			host.Frames(180);
			Assert.Equal(5, Count("audioS_itens:audioC_coin"));
			Assert.Equal(5f / 65f, controller.GetCurrentBarValue(), 4);
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job11_LevelStartHudAndPause()
		{
			GameHost host = new GameHost();
			host.Run("scene LEVEL_01");
			host.Frames(10);
			InGameHUD hud = Play.Find<InGameHUD>();
			Player player = Play.Find<Player>();
			GameController controller = Play.Find<GameController>();
			Assert.Equal(GameController.GAME_STATE.OUT_GAME, controller.GetGameState());
			Assert.True(hud.spr_inGameFade.gameObject.activeSelf);
			// Ten frames in, the game is still OUT_GAME, the fade is partly transparent and the
			// player has not moved from x 0; by frame 55 the fade is hidden and the game is
			// IN_GAME.
			Assert.InRange(hud.spr_inGameFade.color.a, 0.1f, 0.9f);
			Assert.Equal(0f, player.transform.position.x);
			host.Frames(45);
			Assert.Equal(GameController.GAME_STATE.IN_GAME, controller.GetGameState());
			Assert.False(hud.spr_inGameFade.gameObject.activeSelf);
			Assert.True(hud.go_live3.activeSelf);

			// Standing at (16, 1) for 20 frames costs one life, and the HUD swaps the third life
			// icon for the second.
			Play.Teleport(player, 16f, 1f);
			host.Frames(20);
			Assert.Equal(2, player.GetLives());
			Assert.True(hud.go_live2.activeSelf);
			Assert.False(hud.go_live3.activeSelf);

			Assert.Contains("paused yes", host.Run("click PauseGame"));
			Assert.True(hud.go_pauseHud.activeSelf);
			// While paused, the player's x stays the same over 20 frames; within 5 frames of
			// ReturnToGame it moves again. Losing focus pauses as well.
			float f_x = player.transform.position.x;
			host.Frames(20);
			Assert.Equal(f_x, player.transform.position.x);
			Assert.Contains("hud GAMEPLAY", host.Run("click ReturnToGame"));
			Assert.False(GameController.IsPaused());
			host.Frames(5);
			Assert.NotEqual(f_x, player.transform.position.x);
			Assert.Contains("hud PAUSE", host.Run("focus off"));
			Assert.True(GameController.IsPaused());

			foreach( string str_control in new[] { "swipe", "button" } )
			{
				// The second argument of Play.Level picks the control scheme. The tutorial pauses
				// the game by itself and shows the jump hint that matches it: go_jumpSwp for
				// swipe, go_jumpBtn for button.
				host = Play.Level("TUTORIAL_01", str_control);
				hud = Play.Find<InGameHUD>();
				player = Play.Find<Player>();
				Play.RunUntil(host, GameController.IsPaused, 100);
				TutorialContent tutorial = hud.tutorial_tutorialContent;
				Assert.Contains("hud TUTORIAL", host.Run("status"));
				Assert.True(tutorial.go_jump.activeSelf);
				Assert.Equal(str_control == "swipe", tutorial.go_jumpSwp.activeSelf);
				Assert.Equal(str_control == "button", tutorial.go_jumpBtn.activeSelf);
				f_x = player.transform.position.x;
				host.Frames(20);
				Assert.Equal(f_x, player.transform.position.x);
				Assert.Contains("hud GAMEPLAY", host.Run("click CloseTutorial"));
				Assert.False(tutorial.go_jump.activeSelf);
				host.Frames(5);
				Assert.False(GameController.IsPaused());
				Assert.True(player.transform.position.x > f_x);
			}
			// Runs on the HUD from the last loop pass (button control), calling ShowTutorial
			// directly rather than waiting for the game to reach that step.
			hud.ShowTutorial(TutorialContent.TUTORIAL_STEP.SHAKE_KILL);
			Assert.True(hud.tutorial_tutorialContent.go_shakeKill.activeSelf);
			host.Run("click CloseTutorial");
			Assert.False(hud.tutorial_tutorialContent.go_shakeKill.activeSelf);
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job12_Win()
		{
			GameHost host = Play.Level("LEVEL_21");
			Player player = Play.Find<Player>();
			InGameHUD hud = Play.Find<InGameHUD>();
			Play.StandStill(player);
			// Teleporting onto each Item for one frame collects every item before the level is
			// won.
			foreach( Item item in Play.All<Item>() )
			{
				Play.Teleport(player, item.transform.position.x, item.transform.position.y);
				host.Frames(1);
			}
			host.Run("status");
			string str_status = Play.Win(host);
			Assert.Contains("WIN (buttons)", str_status);
			Assert.Contains("rating S", str_status);
			// With all items taken, the win reports rating S, plays the three notes in this order
			// and shows music volume 0.00.
			Assert.Contains("audioS_other:audioC_bNote, audioS_other:audioC_aNote, audioS_other:audioC_sNote", str_status);
			Assert.Contains("volume 0.00", str_status);
			Assert.Equal(Player.PLAYER_STATE.WIN, player.GetPlayerState());
			Assert.True(hud.go_s.activeSelf);
			Assert.False(hud.go_c.activeSelf);
			Assert.Equal(1f, hud.cliped_bar3W.clipTopRight.x);
			Assert.Equal("24*4*1|25*0*1", PlayerPrefs.GetString("Levels"));

			// Winning again without collecting gives rating C and no note sounds, and the saved
			// "Levels" string stays exactly as after the S win.
			host.Run("click RestartLevelFromWin");
			host.Frames(90);
			str_status = Play.Win(host);
			Assert.Contains("rating C", str_status);
			Assert.DoesNotContain("Note", str_status);
			Assert.True(hud.go_c.activeSelf);
			Assert.Equal("24*4*1|25*0*1", PlayerPrefs.GetString("Levels"));

			host.Run("click GoToNext");
			// GoToNext passes through the "Loading" scene; two frames after it becomes active,
			// LEVEL_22 is loaded and its controller carries the matching level id.
			Play.RunUntil(host, () => SceneManager.ActiveSceneName == "Loading", 60);
			host.Frames(2);
			Assert.Equal("LEVEL_22", SceneManager.ActiveSceneName);
			Assert.Equal(Level.LEVEL_ID.LEVEL_22, Play.Find<GameController>().enum_levelId);

			host = Play.Level("LEVEL_24");
			Play.Win(host);
			Assert.Equal("27*1*1", PlayerPrefs.GetString("Levels"));
			host.Run("click GoToNext");
			// After the last level tested here, GoToNext leads to the "Ending" scene, which holds
			// an EndingController.
			Play.RunUntil(host, () => SceneManager.ActiveSceneName == "Ending", 60);
			Assert.NotNull(Play.Find<EndingController>());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		/// <summary>
		/// Forty frames after a restart, checks that the level is as it began: OUT_GAME, 3 lives,
		/// IDLE, every recorded transform back to within 2 decimals, no dead enemy, spinning items,
		/// no invulnerability. It then closes the tutorial pause so the caller can keep playing.
		/// </summary>
		static void AssertAtStart(GameHost host, Dictionary<Transform, Vector3> start)
		{
			host.Frames(40);
			Assert.Equal(GameController.GAME_STATE.OUT_GAME, Play.Find<GameController>().GetGameState());
			Player player = Play.Find<Player>();
			Assert.Equal(3, player.GetLives());
			Assert.Equal(Player.PLAYER_STATE.IDLE, player.GetPlayerState());
			foreach( KeyValuePair<Transform, Vector3> pair in start )
			{
				Assert.Equal(pair.Value.x, pair.Key.position.x, 2);
				Assert.Equal(pair.Value.y, pair.Key.position.y, 2);
				Assert.Equal(pair.Value.z, pair.Key.position.z, 2);
			}
			Assert.All(Play.All<Enemy>(), e => Assert.NotEqual(Enemy.ENEMY_STATE.DEATH, e.GetEnemyState()));
			Assert.All(Play.All<Item>(), i => Assert.Equal("spin", i.sprAnim_animator.CurrentClip.name));
			Assert.False(player.GetInInvulnerabilityTime());
			Play.RunUntil(host, GameController.IsPaused, 150);
			Assert.True(Play.Find<InGameHUD>().tutorial_tutorialContent.go_jump.activeSelf);
			host.Run("click CloseTutorial");
		}

		[Fact]
		public void Job13_RestartAndLevelSelect()
		{
			GameHost host = new GameHost();
			host.Run("scene TUTORIAL_01");
			Dictionary<Transform, Vector3> start = new Dictionary<Transform, Vector3>();
			// Start positions are recorded before any frame runs, for enemies, parallax elements
			// and the objects named Player and Camera.
			foreach( GameObject go in EngineLoop.AllObjects() )
			{
				if( go.GetComponent<Enemy>() != null || go.GetComponent<ParallaxElement>() != null || go.name == "Player" || go.name == "Camera" )
					start[go.transform] = go.transform.position;
			}

			Play.RunUntil(host, GameController.IsPaused, 150);
			host.Run("click CloseTutorial");
			host.Frames(100);
			host.Run("swipe 200 0");
			host.Frames(10);
			Assert.Contains("enemies 6/7", host.Run("status"));
			Player player = Play.Find<Player>();
			Hold(host, player, 115f, 1f, 150);
			Play.RunUntil(host, () => player.GetLives() == 2, 200);
			host.Run("click PauseGame");
			host.Run("click RestartLevel");
			AssertAtStart(host, start);

			// This spot leads to the DEATH state; this RunUntil passes no frame limit, so Play's
			// default applies.
			Play.Teleport(player, 41.25f, -2.5f);
			Play.RunUntil(host, () => player.GetPlayerState() == Player.PLAYER_STATE.DEATH);
			Play.RunUntil(host, () => Play.Find<InGameHUD>().go_loseHud.activeSelf, 200);
			host.Frames(40);
			host.Run("click RestartLevelFromDeath");
			AssertAtStart(host, start);

			Play.Win(host);
			host.Run("click RestartLevelFromWin");
			AssertAtStart(host, start);

			host.Run("click PauseGame");
			host.Run("click LevelSelect");
			Play.RunUntil(host, () => SceneManager.ActiveSceneName == "LevelSelect", 60);
			// The scene load to LevelSelect destroys the level's root objects, so no
			// GameController is left.
			Assert.Null(Play.Find<GameController>());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job14_Settings()
		{
			// GetTempFileName creates the file; deleting it means the first host starts with no
			// stored prefs, while the same path lets the second host read what the first one
			// saved.
			string str_prefs = Path.GetTempFileName();
			File.Delete(str_prefs);
			GameHost host = new GameHost(str_prefs);
			host.Run("control button");
			host.Run("scene LEVEL_01");
			host.Frames(55);
			InGameHUD hud = Play.Find<InGameHUD>();
			Player player = Play.Find<Player>();

			Play.Teleport(player, 16f, 1f);
			host.Frames(20);
			Assert.Equal(1, Handheld.VibrateCount);
			Assert.Contains("audioS_player:audioC_playerHit", host.Run("click TurnVibration"));
			Assert.True(hud.go_vibrationOnOff.activeSelf);
			Play.RunUntil(host, () => player.GetLives() == 1, 200);
			// After TurnVibration, the hit that brings lives to 1 leaves the vibration count at 1.
			Assert.Equal(1, Handheld.VibrateCount);

			host.Run("status");
			Assert.Contains("played []", host.Run("click TurnSound"));
			Assert.True(hud.go_sfxOnOff.activeSelf);
			string str_status = host.Run("shake");
			Assert.Contains("polarity - | bar", str_status);
			Assert.Contains("played []", str_status);
			Assert.Contains("volume 0.00", host.Run("click TurnBGM"));
			Assert.True(hud.go_bgmOnOff.activeSelf);

			host = new GameHost(str_prefs);
			host.Run("scene LEVEL_02");
			host.Run("frames 55");
			hud = Play.Find<InGameHUD>();
			// The second host reads SFX, BGM and Vibration as 0 from the file and shows all three
			// off markers; the button control chosen earlier also carries over, with TouchInput
			// active as the player's input.
			Assert.Equal(0, PlayerPrefs.GetInt("SFX"));
			Assert.Equal(0, PlayerPrefs.GetInt("BGM"));
			Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
			Assert.True(hud.go_sfxOnOff.activeSelf && hud.go_bgmOnOff.activeSelf && hud.go_vibrationOnOff.activeSelf);
			Assert.True(Play.Find<TouchInput>().gameObject.activeSelf);
			Assert.Same(Play.Find<TouchInput>(), Play.Find<Player>().baseIn_input);
			str_status = host.Run("shake");
			Assert.Contains("polarity - | bar", str_status);
			Assert.Contains("played []", str_status);
			Assert.Contains("music audioC_level02 volume 0.00", str_status);

			// Turning sound back on plays the button click, and turning BGM back on reports volume
			// 0.80 and hides both off markers.
			Assert.Contains("played [audioS_btn:audioC_btn]", host.Run("click TurnSound"));
			Assert.Contains("volume 0.80", host.Run("click TurnBGM"));
			Assert.False(hud.go_sfxOnOff.activeSelf || hud.go_bgmOnOff.activeSelf);
			File.Delete(str_prefs);
			Assert.Empty(UnityEngine.Debug.Errors);
		}
	}
}

/*
 * Checks level progress saving, music and sound effects, interstitial ads, the Ending scene,
 * moving scenery, tile rules and level loading by driving GameHost scenes frame by frame. The
 * helpers wrap shared steps: Win sends the player to the goal through Play.Win and requires the
 * win panel's buttons, Restart clicks a named button method and requires IN_GAME 90 frames later,
 * and Die drops the player below the level and requires the lose HUD. Saved data and ad counts
 * carry across restarts within one host, and the progress and ad tests rely on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class ProgressAndServicesTests
	{
		static void Win(GameHost host)
		{
			Assert.Contains("hud WIN (buttons)", Play.Win(host));
		}

		static void Restart(GameHost host, string method)
		{
			// Click calls the button method with the given name; the state is checked only after
			// 90 frames.
			host.Click(method);
			host.Frames(90);
			Assert.Equal(GameController.GAME_STATE.IN_GAME, Play.Find<GameController>().GetGameState());
		}

		static void Die(GameHost host, Player player)
		{
			// The player keeps its x but moves to y -10, and the status must show "hud LOSE" 130
			// frames later.
			Play.Teleport(player, player.transform.position.x, -10f);
			host.Frames(130);
			Assert.Contains("hud LOSE", host.Status());
		}

		[Fact]
		public void Job15_ProgressSave()
		{
			GameHost host = Play.Level("LEVEL_21");
			Player player = Play.Find<Player>();
			Win(host);
			// The first win on LEVEL_21 with nothing picked up saves rating C.
			Assert.Equal(Level.RATING.C, Save.GetSavedLevel(Level.LEVEL_ID.LEVEL_21).enum_rating);

			Restart(host, "RestartLevelFromWin");
			// The second run visits x 7.5 and x 45.5 with frames in between, so the bar reaches
			// 9/25 = 0.36, checked to three decimals.
			Play.Teleport(player, 7.5f, 1f);
			host.Frames(45);
			Play.Teleport(player, 45.5f, 1f);
			host.Frames(40);
			Assert.Equal(9f / 25f, Play.Find<GameController>().GetCurrentBarValue(), 3);
			Win(host);
			Restart(host, "RestartLevelFromWin");
			Win(host);

			List<Level> list = Save.GetSavedLevels();
			// Exactly two levels are saved, in this order: LEVEL_21 rated B and LEVEL_22 unlocked
			// with no rating. LEVEL_23 stays locked, and LEVEL_21 is recorded as the last level
			// played.
			Assert.Equal(new[] { "LEVEL_21 B True", "LEVEL_22 NONE True" }, list.Select(l => l.enum_id + " " + l.enum_rating + " " + l.b_unlocked));
			Level next = Save.GetSavedLevel(Level.LEVEL_ID.LEVEL_22);
			Assert.True(next.b_unlocked);
			Assert.Equal(Level.RATING.NONE, next.enum_rating);
			Assert.False(Save.GetSavedLevel(Level.LEVEL_ID.LEVEL_23).b_unlocked);
			Assert.Equal(Level.LEVEL_ID.LEVEL_21, Save.GetLastPlayedLevel());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job16_Sound()
		{
			// The scene is loaded without Play.Level so that the music's volume is sampled from
			// its first frame.
			GameHost host = new GameHost();
			host.Run("scene LEVEL_01");
			SoundController sound = Play.Find<SoundController>();
			List<float> fadeIn = new List<float>();
			for( int i = 0; i < 30; i++ )
			{
				host.Frames(1);
				fadeIn.Add(sound.audioS_bgm.volume);
			}
			Assert.Contains("audioS_bgm:audioC_level01", AudioSource.History);
			Assert.True(sound.audioS_bgm.isPlaying && sound.audioS_bgm.loop);
			Assert.True(fadeIn[2] < 0.2f);
			// Sorting the 30 samples must give the same list, so the volume never drops while it
			// fades in; it is below 0.2 at the third sample and 0.8 at the last.
			Assert.Equal(fadeIn.OrderBy(v => v), fadeIn);
			Assert.Equal(0.8f, fadeIn[29], 3);

			host.Frames(30);
			AudioSource.History.Clear();
			// Enum.GetValues returns the values in order of their numeric value, and the history
			// must match the expected "source:clip" list one for one, so any new SFX value needs
			// its entry here.
			foreach( SoundController.SFX sfx in Enum.GetValues(typeof(SoundController.SFX)) )
				sound.PlaySFX(sfx);
			string[] expected =
			{
				"audioS_player:audioC_playerHit", "audioS_player:audioC_playerDeath", "audioS_player:audioC_playerDash",
				"audioS_player:audioC_playerStomp", "audioS_player:audioC_playerUpper", "audioS_enemy:audioC_enemyDeath",
				"audioS_itens:audioC_coin", "audioS_btn:audioC_btn", "audioS_enemy:audioC_enemySlash",
				"audioS_enemy:audioC_enemyBazuka", "audioS_other:audioC_fire", "audioS_other:audioC_ice",
				"audioS_other:audioC_bNote", "audioS_other:audioC_aNote", "audioS_other:audioC_sNote",
				"audioS_other:audioC_tutorialShow"
			};
			Assert.Equal(expected, AudioSource.History);

			// At x 132, near the goal that Play.Win uses, the music fades out: the 60 samples
			// never rise, sample 25 lies strictly between 0 and 0.8, and the last one is 0.
			Play.Teleport(Play.Find<Player>(), 132f, 1f);
			List<float> fadeOut = new List<float>();
			for( int i = 0; i < 60; i++ )
			{
				host.Frames(1);
				fadeOut.Add(sound.audioS_bgm.volume);
			}
			Assert.Equal(fadeOut.OrderByDescending(v => v), fadeOut);
			Assert.True(fadeOut[25] < 0.8f && fadeOut[25] > 0f);
			Assert.Equal(0f, fadeOut[59]);

			// A later scene's own sound player takes over, and the old one goes.
			GameObject go_sound = Scenes.New("SoundController", null, 0f, 0f);
			// Scenes.Fill fills the new component from its transform; one frame later it is the
			// only SoundController left and is Instance.
			SoundController later = Scenes.Fill(go_sound.AddComponent<SoundController>(), go_sound.transform);
			host.Frames(1);
			Assert.Equal(new[] { later }, Play.All<SoundController>());
			Assert.Same(later, SoundController.Instance);
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job17_Ads()
		{
			GameHost host = new GameHost();
			host.Run("scene LEVEL_01");
			host.Frames(20);
			// The ad is not yet valid after 20 frames but is valid after 60.
			Assert.False(AdController.Instance.ValidAd());
			host.Frames(40);
			Assert.True(AdController.Instance.ValidAd());

			Player player = Play.Find<Player>();
			Win(host);
			Assert.Equal(1, InterstitialAd.ShowCount);
			// The private ad_interstitial field is read by reflection; that ad must still report
			// not loaded straight after a fresh LoadAd.
			InterstitialAd shown = (InterstitialAd)typeof(AdController).GetField("ad_interstitial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdController.Instance);
			shown.LoadAd(new AdRequest.Builder().Build());
			Assert.False(shown.IsLoaded());

			// The ending events run win, die, win, die, win, die. After them ShowCount reads 1, 1,
			// 2, 2, 2, 3, and pause and plain restarts leave it unchanged.
			Restart(host, "RestartLevelFromWin");
			host.Click("PauseGame");
			Restart(host, "RestartLevel");
			Die(host, player);
			Assert.Equal(1, InterstitialAd.ShowCount);
			Restart(host, "RestartLevelFromDeath");
			Win(host);
			Assert.Equal(2, InterstitialAd.ShowCount);

			Restart(host, "RestartLevelFromWin");
			Die(host, player);
			Restart(host, "RestartLevelFromDeath");
			Win(host);
			Assert.Equal(2, InterstitialAd.ShowCount);
			Restart(host, "RestartLevelFromWin");
			Die(host, player);
			Assert.Equal(3, InterstitialAd.ShowCount);

			// A later scene's own ad controller takes over, and the old one goes.
			GameObject go_ads = Scenes.New("AdController", null, 0f, 0f);
			AdController later = Scenes.Fill(go_ads.AddComponent<AdController>(), go_ads.transform);
			host.Frames(1);
			Assert.Equal(new[] { later }, Play.All<AdController>());
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job18_Ending()
		{
			GameHost host = new GameHost();
			host.Run("scene Ending");
			EndingController ending = Play.Find<EndingController>();
			// After 70 frames the ninja plays "run" between x -6 and 0. Sixty frames later it is
			// idle at x 0 or beyond with the sword partly faded, and sixty more leave the sword
			// hidden at alpha 0.
			host.Frames(70);
			Assert.Equal("run", ending.sprAnim_ninja.CurrentClip?.name);
			float runX = ending.go_ninja.transform.position.x;
			Assert.True(runX > -6f && runX < 0f);

			host.Frames(60);
			Assert.Equal("idle", ending.sprAnim_ninja.CurrentClip.name);
			Assert.True(ending.go_ninja.transform.position.x >= 0f);
			float swordAlpha = ending.spr_sword.color.a;
			Assert.True(swordAlpha > 0f && swordAlpha < 1f);
			host.Frames(60);
			Assert.False(ending.spr_sword.gameObject.activeSelf);
			Assert.Equal(0f, ending.spr_sword.color.a);

			host.Frames(50);
			// After 50 frames the text is only partly typed and the rating button is hidden.
			// CompleteText shows the full text, which starts with the typed part, is over 100
			// characters longer, and brings up both buttons.
			string typed = ending.txt_text.text;
			Assert.False(ending.go_rating.activeSelf);
			host.Click("CompleteText");
			string full = ending.txt_text.text;
			Assert.True(typed.Length > 5 && full.Length > typed.Length + 100);
			Assert.StartsWith(typed, full);
			Assert.EndsWith("Soon the fight will continue!", full);
			Assert.True(ending.go_rating.activeSelf && ending.go_goToMain.activeSelf);

			// Rating opens a store page recorded in Application.lastOpenedURL. Finish hides both
			// buttons, and the scene is still Ending 45 frames later with the fade above 0.8, then
			// Main 10 frames after that.
			host.Click("Rating");
			Assert.Equal("market://details?id=com.example.ShakeNinja", Application.lastOpenedURL);
			host.Click("Finish");
			Assert.False(ending.go_rating.activeSelf || ending.go_goToMain.activeSelf);
			host.Frames(45);
			Assert.Equal("Ending", SceneManager.ActiveSceneName);
			Assert.True(ending.spr_fade.color.a > 0.8f);
			host.Frames(10);
			Assert.Equal("Main", SceneManager.ActiveSceneName);
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job19_MovingThings()
		{
			GameHost host = Play.Level();
			Player player = Play.Find<Player>();
			Play.StandStill(player);
			Transform far1 = Play.Named("FarLayer1").transform;
			Transform far2 = Play.Named("FarLayer2").transform;
			Transform cam = Play.Named("Camera").transform;
			// The player moves 0.1 to the right per frame at y 9. At i 200 (x 20) the camera is at
			// 26 and the far layers at -10 and 10; at x 40 they end near 20 and 0.
			for( int i = 1; i <= 400; i++ )
			{
				Play.Teleport(player, i * 0.1f, 9f);
				host.Frames(1);
				if( i == 200 )
				{
					Assert.Equal(26f, cam.position.x, 1);
					Assert.Equal(-10f, far1.localPosition.x, 1);
					Assert.Equal(10f, far2.localPosition.x, 1);
				}
			}
			Assert.InRange(far1.localPosition.x, 19.9f, 20.1f);
			Assert.Equal(0f, far2.localPosition.x, 1);

			Play.Teleport(player, 104f, 1f);
			Transform flyer = Play.Named("EnemyFlyer").transform;
			// The flyer's x is sampled for 400 frames. It must speed up at the start, slow to
			// under half its top speed two frames before its peak of 114 to 114.6, reach a later
			// low of 105.4 to 106, and move back up before the end.
			List<float> xs = new List<float>();
			for( int i = 0; i < 400; i++ )
			{
				host.Frames(1);
				xs.Add(flyer.position.x);
			}
			Assert.Equal(4.5f, flyer.position.y, 2);
			int peak = xs.IndexOf(xs.Max());
			Assert.InRange(xs[peak], 114f, 114.6f);
			float[] speeds = xs.Zip(xs.Skip(1), (a, b) => Math.Abs(b - a)).ToArray();
			Assert.True(speeds[10] > speeds[2]);
			Assert.True(speeds[peak - 2] < speeds.Take(peak).Max() / 2f);
			// The low is searched only after the peak, and its index is offset by peak to index
			// the full list.
			int trough = peak + xs.Skip(peak).ToList().IndexOf(xs.Skip(peak).Min());
			Assert.InRange(xs[trough], 105.4f, 106f);
			Assert.True(trough < 399 && xs[399] > xs[trough]);

			tk2dSpriteAnimator orb = Play.Named("Orb").GetComponent<tk2dSpriteAnimator>();
			// Pausing must pause every active sprite animator and stop the flyer for 20 frames;
			// ReturnToGame unpauses them all.
			host.Click("PauseGame");
			host.Frames(1);
			float pausedX = flyer.position.x;
			tk2dSpriteAnimator[] animators = EngineLoop.AllObjects().Select(go => go.GetComponent<tk2dSpriteAnimator>()).Where(a => a != null && a.gameObject.activeInHierarchy).ToArray();
			Assert.All(animators, a => Assert.True(a.Paused));
			host.Frames(20);
			Assert.Equal(pausedX, flyer.position.x);
			host.Click("ReturnToGame");
			host.Frames(1);
			Assert.All(animators, a => Assert.False(a.Paused));
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Job20_ToolsAndData()
		{
			GameHost host = Play.Level();
			string gizmos = host.Run("gizmos");
			// The gizmos command lists the shapes drawn, here a translucent green box at x 135
			// crossed by two green lines.
			Assert.Contains("Cube center=(135.00, 5.00, 0.00) size=(2.00, 20.00, 1.00) color=RGBA(0.000, 1.000, 0.000, 0.300)", gizmos);
			Assert.Contains("Line from=(134.00, 5.00, 0.00) to=(136.00, 5.00, 0.00) color=RGBA(0.000, 1.000, 0.000, 1.000)", gizmos);
			Assert.Contains("Line from=(135.00, 4.00, 0.00) to=(135.00, 6.00, 0.00) color=RGBA(0.000, 1.000, 0.000, 1.000)", gizmos);

			List<TileConfig> tiles = Play.Find<JsonTiledMapGenerator>().list_tiles;
			TileConfig ground = tiles.First(t => t.name == "GroundA");
			TileConfig positive = tiles.First(t => t.name == "PlatformFlip");
			TileConfig negative = tiles.First(t => t.name == "PlatformRun");
			// Each tile accepts only a range of ids: GroundA takes 25 but not 26 or 0,
			// PlatformFlip takes 26 but not 33, and PlatformRun takes 39 but not 40.
			Assert.True(ground.CheckValidTile(25) && !ground.CheckValidTile(26) && !ground.CheckValidTile(0));
			Assert.True(positive.CheckValidTile(26) && !positive.CheckValidTile(33));
			Assert.True(negative.CheckValidTile(39) && !negative.CheckValidTile(40));
			// UpdateSpriteById(2) sets the id to 2 and the sprite to "tile_fill", and id 2 then
			// passes CheckValidTile.
			ground.UpdateSpriteById(2);
			Assert.Equal("tile_fill", ground.spr_sprite.CurrentSprite.name);
			Assert.Equal(2, ground.i_id);
			Assert.True(ground.CheckValidTile(2));

			host.Frames(120);
			int coins = AudioSource.History.Count(s => s == "audioS_itens:audioC_coin");
			Assert.True(coins >= 3);
			// The bar equals the number of coin sounds divided by 65, to four decimals; for
			// example, 3 coins give about 0.0462.
			Assert.Equal(coins / 65f, Play.Find<GameController>().GetCurrentBarValue(), 4);

			// The Loading scene reads the static S_str_level and switches to that level one frame
			// later.
			LoadLevel.S_str_level = "LEVEL_07";
			host.Run("scene Loading");
			Assert.Equal("Loading", SceneManager.ActiveSceneName);
			host.Frames(1);
			Assert.Equal("LEVEL_07", SceneManager.ActiveSceneName);
			Assert.Equal(Level.LEVEL_ID.LEVEL_07, Play.Find<GameController>().enum_levelId);
			Assert.Empty(UnityEngine.Debug.Errors);
		}
	}
}

/*
 * Exercises game rules through a stub engine. Each test builds its objects, advances time with
 * EngineLoop.Step where frame edges matter, and asserts on observable results. The covered rules
 * are the saved-level string in PlayerPrefs, per-frame input edges, the points-to-rating bar,
 * camera bounds and margins, animation permission, tile ID ranges, ad pacing, and collider hit
 * filtering. Most tests end by requiring that UnityEngine.Debug.Errors stayed empty.
 */
using System.Collections.Generic;
using Example;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RuleTests
	{
		/// <summary>
		/// Builds an unsaved Level with only ID, rating and unlocked flag set, so each save call
		/// below controls exactly those three fields.
		/// </summary>
		static Level Entry(Level.LEVEL_ID id, Level.RATING rating, bool unlocked)
		{
			Level l_level = new Level();
			l_level.enum_id = id;
			l_level.enum_rating = rating;
			l_level.b_unlocked = unlocked;
			return l_level;
		}

		static void SaveLevel(Level.LEVEL_ID id, Level.RATING rating, bool unlocked)
		{
			Save.SaveLevel(Entry(id, rating, unlocked));
		}

		[Fact]
		public void Save_LevelString()
		{
			// A fresh GameHost is built before any reads; the asserts right after expect no saved
			// levels.
			new GameHost();
			Assert.Empty(Save.GetSavedLevels());
			// Asking for a level that was never saved still returns a Level carrying that ID, with
			// rating NONE and locked, rather than null.
			Level l_missing = Save.GetSavedLevel(Level.LEVEL_ID.LEVEL_03);
			Assert.Equal(Level.LEVEL_ID.LEVEL_03, l_missing.enum_id);
			Assert.Equal(Level.RATING.NONE, l_missing.enum_rating);
			Assert.False(l_missing.b_unlocked);

			// Entries are three '*'-separated fields joined by '|'. Saving LEVEL_01 at B,
			// unlocked, stores "4*2*1", and a new ID is appended after it.
			SaveLevel(Level.LEVEL_ID.LEVEL_01, Level.RATING.B, true);
			Assert.Equal("4*2*1", PlayerPrefs.GetString("Levels"));
			SaveLevel(Level.LEVEL_ID.LEVEL_02, Level.RATING.NONE, true);
			Assert.Equal("4*2*1|5*0*1", PlayerPrefs.GetString("Levels"));
			// Re-saving LEVEL_01 raises the rating from B to A but keeps it unlocked even though
			// false is passed. The later C save changes nothing, so a stored rating is never
			// lowered.
			SaveLevel(Level.LEVEL_ID.LEVEL_01, Level.RATING.A, false);
			Assert.Equal("4*3*1|5*0*1", PlayerPrefs.GetString("Levels"));
			SaveLevel(Level.LEVEL_ID.LEVEL_01, Level.RATING.C, true);
			Assert.Equal("4*3*1|5*0*1", PlayerPrefs.GetString("Levels"));

			Level l_found = Save.GetSavedLevel(Level.LEVEL_ID.LEVEL_02);
			Assert.Equal(Level.RATING.NONE, l_found.enum_rating);
			Assert.True(l_found.b_unlocked);
			Assert.Equal(Level.RATING.NONE, Save.GetSavedLevel(Level.LEVEL_ID.LEVEL_03).enum_rating);

			// Entries that are not three numeric fields ("junk", "7*1", "9*1*1*1") are skipped on
			// read, and the next save rewrites the string without them.
			PlayerPrefs.SetString("Levels", "4*3*1|junk|7*1|5*0*1|9*1*1*1");
			List<Level> list = Save.GetSavedLevels();
			Assert.Equal(new[] { Level.LEVEL_ID.LEVEL_01, Level.LEVEL_ID.LEVEL_02 }, list.ConvertAll(l => l.enum_id));
			Assert.Equal(Level.RATING.A, list[0].enum_rating);
			Assert.True(list[1].b_unlocked);
			SaveLevel(Level.LEVEL_ID.LEVEL_02, Level.RATING.S, true);
			Assert.Equal("4*3*1|5*4*1", PlayerPrefs.GetString("Levels"));

			// A string holding only an unparseable entry still accepts a new save, after which
			// exactly one level reads back.
			PlayerPrefs.SetString("Levels", "junk");
			SaveLevel(Level.LEVEL_ID.LEVEL_03, Level.RATING.C, true);
			Assert.Equal("|6*1*1", PlayerPrefs.GetString("Levels"));
			Assert.Single(Save.GetSavedLevels());
			Assert.Equal(Level.RATING.C, Save.GetSavedLevel(Level.LEVEL_ID.LEVEL_03).enum_rating);
		}

		[Fact]
		public void GamePlayInputs_EdgesThroughFrames()
		{
			EngineLoop.Reset();
			BaseInput input = new GameObject("Input").AddComponent<BaseInput>();
			GamePlayInputs g = input.GenericInput;
			// Parallel arrays: setting hold[i] should raise only pressed[i]. Each loop pass steps
			// one frame, sets one flag, then checks that no other Pressed is true in the same
			// frame.
			System.Action[] hold = { () => g.JumpHolding = true, () => g.AttackHolding = true, () => g.DashHolding = true, () => g.DragonPunchHolding = true, () => g.StompHolding = true };
			System.Func<bool>[] pressed = { () => g.JumpPressed, () => g.AttackPressed, () => g.DashPressed, () => g.DragonPunchPressed, () => g.StompPressed };
			for( int i = 0; i < hold.Length; i++ )
			{
				EngineLoop.Step(0.02f);
				hold[i]();
				for( int j = 0; j < pressed.Length; j++ )
					Assert.Equal(i == j, pressed[j]());
			}
			// One more frame clears every Pressed edge while the Holding flags stay set.
			EngineLoop.Step(0.02f);
			Assert.All(pressed, p => Assert.False(p()));
			Assert.True(g.JumpHolding);
			Assert.False(g.JumpReleased);

			// Released reads true as soon as Holding goes false, before any step, and clears after
			// the next frame.
			g.JumpHolding = false;
			Assert.True(g.JumpReleased);
			EngineLoop.Step(0.02f);
			Assert.False(g.JumpReleased);

			g.JumpHolding = true;
			EngineLoop.Step(0.02f);
			// DisableInput takes effect on the following step, which drops Holding and raises
			// Released for one frame.
			input.DisableInput();
			EngineLoop.Step(0.02f);
			Assert.False(g.JumpHolding);
			Assert.True(g.JumpReleased);
			EngineLoop.Step(0.02f);
			Assert.False(g.JumpReleased);
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void GameController_RatingAndPlayerDie()
		{
			Play.Level("LEVEL_09");
			GameController gc = Play.Find<GameController>();
			Player player = Play.Find<Player>();
			// The rating is C at zero points. Each KILL_ENEMY or GET_ITEM call moves the bar by
			// one hundredth, alternating between the two.
			Assert.Equal(Level.RATING.C, gc.GetRating());
			// Threshold pairs: 33 and 34 separate C from B, 66 and 67 separate B from A, and 99
			// and 100 separate A from S. For example, 34 calls give a bar of 0.34 and a rating of
			// B.
			int[] targets = { 33, 34, 66, 67, 99, 100 };
			Level.RATING[] ratings = { Level.RATING.C, Level.RATING.B, Level.RATING.B, Level.RATING.A, Level.RATING.A, Level.RATING.S };
			int i_points = 0;
			for( int i = 0; i < targets.Length; i++ )
			{
				// i_points is not reset between targets, so each inner loop only adds the points
				// still missing to reach the next target.
				for( ; i_points < targets[i]; i_points++ )
				{
					if( i_points % 2 == 0 )
						player.KILL_ENEMY();
					else
						player.GET_ITEM();
				}
				Assert.Equal(targets[i] / 100f, gc.GetCurrentBarValue());
				Assert.Equal(ratings[i], gc.GetRating());
			}

			GameplayCamera cam = gc.GetCamera();
			float f_bottom = cam.GetBottomEdge();
			float f_left = cam.GetLeftEdge();
			float f_x = f_left + 5f;
			// With a margin of 1, a point exactly 1 below the bottom edge survives and 1.1 below
			// dies; 0.9 past the left edge survives and 1.1 past it dies.
			Assert.False(gc.CheckPlayerDie(new Vector3(f_x, f_bottom - 0.9f, 0f), 1f));
			Assert.False(gc.CheckPlayerDie(new Vector3(f_x, f_bottom - 1f, 0f), 1f));
			Assert.True(gc.CheckPlayerDie(new Vector3(f_x, f_bottom - 1.1f, 0f), 1f));
			Assert.False(gc.CheckPlayerDie(new Vector3(f_left - 0.9f, f_bottom + 1f, 0f), 1f));
			Assert.True(gc.CheckPlayerDie(new Vector3(f_left - 1.1f, f_bottom + 1f, 0f), 1f));
			// With a margin of 0, even 0.1 past the left edge is fatal.
			Assert.True(gc.CheckPlayerDie(new Vector3(f_left - 0.1f, f_bottom + 1f, 0f), 0f));
			// A point far right of and high above the view is not a death.
			Assert.False(gc.CheckPlayerDie(new Vector3(cam.GetRightEdge() + 3f, f_bottom + 20f, 0f), 1f));
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void GameplayCamera_CheckObjecInsideMargins()
		{
			EngineLoop.Reset();
			GameObject go = new GameObject("Camera");
			// The orthographic size of 5 with aspect 2 gives a half-width of 10, so the edges
			// around x = 20 are 10 and 30. Only x is tested: y of ±500 still counts as inside.
			go.transform.position = new Vector3(20f, 3f, -10f);
			Camera camera = go.AddComponent<Camera>();
			camera.orthographicSize = 5f;
			camera.aspect = 2f;
			GameplayCamera cam = go.AddComponent<GameplayCamera>();
			// One step lets the camera initialize before its bounds are queried.
			EngineLoop.Step(0.02f);

			Assert.True(cam.CheckObjecInside(new Vector3(10f, 500f, 0f), 0f, 0f));
			Assert.True(cam.CheckObjecInside(new Vector3(30f, -500f, 0f), 0f, 0f));
			Assert.False(cam.CheckObjecInside(new Vector3(9.9f, 3f, 0f), 0f, 0f));
			Assert.False(cam.CheckObjecInside(new Vector3(30.1f, 3f, 0f), 0f, 0f));
			// The second argument shifts the left edge and the third the right edge, with
			// inclusive bounds. For example, a left margin of 1 moves the edge to 11, so 10.5 is
			// out and 11 is in; −5 moves it to 5; a right margin of 5 gives 35; −1 gives 29, so
			// 29.5 is out.
			Assert.False(cam.CheckObjecInside(new Vector3(10.5f, 3f, 0f), 1f, 0f));
			Assert.True(cam.CheckObjecInside(new Vector3(11f, 3f, 0f), 1f, 0f));
			Assert.True(cam.CheckObjecInside(new Vector3(5f, 3f, 0f), -5f, 5f));
			Assert.False(cam.CheckObjecInside(new Vector3(4.9f, 3f, 0f), -5f, 5f));
			Assert.True(cam.CheckObjecInside(new Vector3(35f, 3f, 0f), -5f, 5f));
			Assert.False(cam.CheckObjecInside(new Vector3(29.5f, 3f, 0f), 0f, -1f));
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void AuthorizeAnimation_Cases()
		{
			EngineLoop.Reset();
			tk2dSpriteAnimator anim = new GameObject("Sprite").AddComponent<tk2dSpriteAnimator>();
			anim.Library = new tk2dSpriteAnimation();
			anim.Library.clips = new[] { Scenes.Clip("a", 10f, false, 2), Scenes.Clip("b", 10f, false, 2) };

			// A null animator or an unknown clip name is never authorized.
			Assert.False(AuthorizeAnimation.AuthorizePlayAnimation(null, "a", false));
			Assert.True(AuthorizeAnimation.AuthorizePlayAnimation(anim, "a", true));
			Assert.False(AuthorizeAnimation.AuthorizePlayAnimation(anim, "zz", false));

			// After one 0.1 step, clip "a" is still playing. Replaying it is refused whatever the
			// flag, while switching to "b" with the flag set is allowed.
			anim.Play("a");
			EngineLoop.Step(0.1f);
			Assert.True(anim.Playing);
			Assert.False(AuthorizeAnimation.AuthorizePlayAnimation(anim, "a", false));
			Assert.False(AuthorizeAnimation.AuthorizePlayAnimation(anim, "a", true));
			Assert.True(AuthorizeAnimation.AuthorizePlayAnimation(anim, "b", true));
			Assert.False(AuthorizeAnimation.AuthorizePlayAnimation(anim, "zz", false));

			// The second 0.1 step ends the clip. Then "a" is allowed only with the flag false.
			EngineLoop.Step(0.1f);
			Assert.False(anim.Playing);
			Assert.True(AuthorizeAnimation.AuthorizePlayAnimation(anim, "a", false));
			Assert.False(AuthorizeAnimation.AuthorizePlayAnimation(anim, "a", true));
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void TileConfig_CheckValidTileRanges()
		{
			EngineLoop.Reset();
			GameObject go = new GameObject("Tile");
			TileConfig.TILE_TYPE[] types = { TileConfig.TILE_TYPE.GROUND, TileConfig.TILE_TYPE.POSITIVE_PLATFORM, TileConfig.TILE_TYPE.NEGATIVE_PLATFORM, TileConfig.TILE_TYPE.ITEM };
			// Rows line up with types; each row lists which probe IDs must be accepted. Every tile
			// has i_id 45, and the probes sit on range boundaries, so ground accepts 1 and 25,
			// platforms 26–32 or 33–39, item accepts only its own ID, and 0, 40, 44 and 46 are
			// rejected by all four.
			int[][] valid = { new[] { 1, 25, 45 }, new[] { 26, 32, 45 }, new[] { 33, 39, 45 }, new[] { 45 } };
			int[] probes = { -1, 0, 1, 25, 26, 32, 33, 39, 40, 44, 45, 46 };
			for( int i = 0; i < types.Length; i++ )
			{
				// Each iteration adds another TileConfig to the same GameObject; the asserts use
				// only the newly added component.
				TileConfig tile = go.AddComponent<TileConfig>();
				tile.enum_tileType = types[i];
				tile.i_id = 45;
				foreach( int id in probes )
					Assert.True(System.Array.IndexOf(valid[i], id) >= 0 == tile.CheckValidTile(id), types[i] + " id " + id);
			}

			TileConfig low = go.AddComponent<TileConfig>();
			low.enum_tileType = TileConfig.TILE_TYPE.ENEMY;
			low.i_id = 10;
			// An ENEMY tile rejects even its own ID, both 10 and 0.
			Assert.False(low.CheckValidTile(10));
			low.i_id = 0;
			Assert.False(low.CheckValidTile(0));
		}

		[Fact]
		public void AdController_EveryThirdCallAndDebit()
		{
			EngineLoop.Reset();
			InterstitialAd.ShowCount = 0;
			AdController ads = new GameObject("Ads").AddComponent<AdController>();
			EngineLoop.Step(0.02f);
			// After the first step, the component is registered as AdController.Instance.
			Assert.Same(ads, AdController.Instance);
			Assert.False(ads.ValidAd());

			// A request makes the first ad showable, and showing it clears that state.
			ads.RequestInterstitialAd();
			Assert.True(ads.ValidAd());
			ads.ShowAd();
			Assert.Equal(1, InterstitialAd.ShowCount);
			Assert.False(ads.ValidAd());

			// Later requests stay invalid until ShowAd has been called twice without showing, so
			// only every third ShowAd call actually shows.
			ads.RequestInterstitialAd();
			Assert.False(ads.ValidAd());
			ads.ShowAd();
			ads.ShowAd();
			Assert.Equal(1, InterstitialAd.ShowCount);
			Assert.True(ads.ValidAd());
			ads.ShowAd();
			Assert.Equal(2, InterstitialAd.ShowCount);

			ads.RequestInterstitialAd();
			// DebitCalls advances the same counter as an unshown ShowAd call: two debits make the
			// ad valid, and a third leaves it valid.
			ads.DebitCalls();
			Assert.False(ads.ValidAd());
			ads.DebitCalls();
			Assert.True(ads.ValidAd());
			ads.DebitCalls();
			Assert.True(ads.ValidAd());
			ads.ShowAd();
			Assert.Equal(3, InterstitialAd.ShowCount);

			ads.ShowAd();
			ads.ShowAd();
			ads.ShowAd();
			ads.RequestInterstitialAd();
			Assert.False(ads.ValidAd());
			// ResetCalls makes the next ShowAd show, even right after a request that read as
			// invalid.
			ads.ResetCalls();
			ads.ShowAd();
			Assert.Equal(4, InterstitialAd.ShowCount);
			Assert.Empty(UnityEngine.Debug.Errors);
		}

		[Fact]
		public void Colliders_PolarityResistanceMastersAndBulletBody()
		{
			Play.Level();
			Player player = Play.Find<Player>();
			Enemy stay = Play.Named("EnemyStay").GetComponent<Enemy>();
			Enemy search = Play.Named("EnemySearch").GetComponent<Enemy>();
			Enemy shooter = Play.Named("EnemyShooter").GetComponent<Enemy>();
			PlayerCollider slash = player.col_hitSlash;

			// Under the starting polarity, the slash hits EnemySearch and EnemyStay but not
			// EnemyShooter, and one enemy's attack never hits another enemy's body.
			Assert.True(search.col_body.CheckValidHit(slash));
			Assert.True(stay.col_body.CheckValidHit(slash));
			Assert.False(shooter.col_body.CheckValidHit(slash));
			Assert.False(stay.col_body.CheckValidHit(search.col_hitAttack));
			// After SwithPolarity, the slash stops hitting EnemySearch and starts hitting
			// EnemyShooter, while EnemyStay stays hittable either way.
			Play.Find<GameController>().SwithPolarity();
			Assert.False(GameController.IsPositive());
			Assert.False(search.col_body.CheckValidHit(slash));
			Assert.True(stay.col_body.CheckValidHit(slash));
			Assert.True(shooter.col_body.CheckValidHit(slash));

			// Normal resistance blocks the slash but not the dash hit.
			stay.col_body.b_normalResistence = true;
			Assert.False(stay.col_body.CheckValidHit(slash));
			Assert.True(stay.col_body.CheckValidHit(player.col_hitDash));

			int i_enemyHits = 0;
			int i_playerHits = 0;
			stay.col_body.RECEIVE_HIT += go => i_enemyHits++;
			player.col_body.RECEIVE_HIT += go => i_playerHits++;
			Collider playerBody = player.col_body.GetComponent<Collider>();
			GameObject go_target = new GameObject("Target");
			GameplayCollider target = go_target.AddComponent<GameplayCollider>();
			// A target whose go_master is the attacker itself receives no hit; once it is its own
			// master, the same trigger lands.
			target.go_master = stay.gameObject;
			int i_targetHits = 0;
			target.RECEIVE_HIT += go => i_targetHits++;
			stay.col_hitAttack.OnTriggerEnter(go_target.AddComponent<BoxCollider>());
			Assert.Equal(0, i_targetHits);
			target.go_master = go_target;
			stay.col_hitAttack.OnTriggerEnter(go_target.GetComponent<Collider>());
			Assert.Equal(1, i_targetHits);
			stay.col_hitAttack.OnTriggerEnter(playerBody);
			Assert.Equal(1, i_playerHits);

			Bullet bullet = Play.Find<Bullet>();
			int i_bulletHits = 0;
			bullet.col_body.CONFIRM_HIT += go => i_bulletHits++;
			bullet.col_hit.CONFIRM_HIT += go => i_bulletHits++;
			// The bullet's body trigger confirms nothing on the player; only col_hit does, which
			// also counts as the player's second received hit. col_hit touching an enemy body
			// gives that enemy no hit.
			bullet.col_body.OnTriggerEnter(playerBody);
			Assert.Equal(0, i_bulletHits);
			bullet.col_hit.OnTriggerEnter(playerBody);
			Assert.Equal(1, i_bulletHits);
			Assert.Equal(2, i_playerHits);
			bullet.col_hit.OnTriggerEnter(stay.col_body.GetComponent<Collider>());
			Assert.Equal(0, i_enemyHits);
			Assert.Empty(UnityEngine.Debug.Errors);
		}
	}
}

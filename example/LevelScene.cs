// The level scene: ground with a pit, a wall and two platforms, the player, an enemy of each kind
// and colour, coins, the goal, a tutorial step in the tutorial levels, the camera with two parallax
// layers, the inputs, the controller, the HUD, sound, ads and the shake detector.
using UnityEngine;
using static Example.Scenes;

namespace Example
{
	/// <summary>
	/// Scenes.Register uses Build for every level id, under the level's name. Each level gets the
	/// same layout; the id changes only the controller's level id, the music, and whether the
	/// tutorial trigger is added.
	/// </summary>
	public static class LevelScene
	{
		/// <summary>
		/// Order matters: the player is made before the enemies, which take it as their target. The
		/// controller is made after the camera and both inputs it is given. The HUD is set on the
		/// controller before the tutorial trigger reads it from there.
		/// </summary>
		public static void Build(Level.LEVEL_ID id)
		{
			GameObject go_map = New("Map", null, 0f, 0f);
			JsonTiledMapGenerator map = go_map.AddComponent<JsonTiledMapGenerator>();
			map.go_mapStartPoint = New("MapStart", go_map.transform, 0f, 0f);
			// The map spans x -10 to 140 and y -2 to 12, and everything below is placed inside it.
			map.go_lowerLeftLimit = New("LowerLeft", go_map.transform, -10f, -2f);
			map.go_upperRightLimit = New("UpperRight", go_map.transform, 140f, 12f);
			Tile(map, "GroundA", TileConfig.TILE_TYPE.GROUND, -10f, 40f, -2f, 0f);
			// The first ground piece ends at x 40 and this one starts at 42.5, which leaves a pit
			// 2.5 units wide with its floor top at y 0.
			Tile(map, "GroundB", TileConfig.TILE_TYPE.GROUND, 42.5f, 140f, -2f, 0f);
			// A wall one unit wide stands on the ground from y 0 to 3.
			Tile(map, "Wall", TileConfig.TILE_TYPE.GROUND, 60f, 61f, 0f, 3f);
			Tile(map, "PlatformFlip", TileConfig.TILE_TYPE.POSITIVE_PLATFORM, 76f, 86f, 5.5f, 6f);
			// These two short walls rise from y 6 to 7.5 at the ends of the platform below them.
			// This boxes in the wall-flip enemy that is placed at x 80, y 7.
			Tile(map, "FlipWallLeft", TileConfig.TILE_TYPE.GROUND, 76f, 76.5f, 6f, 7.5f);
			Tile(map, "FlipWallRight", TileConfig.TILE_TYPE.GROUND, 85.5f, 86f, 6f, 7.5f);
			Tile(map, "PlatformRun", TileConfig.TILE_TYPE.NEGATIVE_PLATFORM, 96f, 104f, 5.5f, 6f);

			// Coins at x 8 to 12 at y 1. The next row, x 40 to 42 at y 3.5, hangs over the pit.
			// Then x 46 to 49, and x 88 to 101 under the run platform: 26 coins in all.
			for( int i = 0; i < 5; i++ )
				MakeItem(8f + i, 1f);
			for( int i = 0; i < 3; i++ )
				MakeItem(40f + i, 3.5f);
			for( int i = 0; i < 4; i++ )
				MakeItem(46f + i, 1f);
			for( int i = 0; i < 14; i++ )
				MakeItem(88f + i, 1f);

			Player player = MakePlayer();

			Enemy stay = MakeEnemy("EnemyStay", 18f, 1f, Enemy.ENEMY_TYPE.NEUTRAL, BasicEnemyIA.SOLDIER_MOVEMENT_TYPE.STAY, player);
			Enemy search = MakeEnemy("EnemySearch", 30f, 1f, Enemy.ENEMY_TYPE.POSITIVE, BasicEnemyIA.SOLDIER_MOVEMENT_TYPE.SEARCH_PLAYER, player);
			// MakeEnemy sets baseIn_input to the BasicEnemyIA it adds, so this cast holds for
			// every enemy built here.
			BasicEnemyIA ia = (BasicEnemyIA)search.baseIn_input;
			ia.b_checkJump = true;
			// The searching enemy checks both for a jump and for empty ground ahead, since its
			// path toward the player crosses the pit at x 40.
			ia.b_checkVoidGround = true;

			Enemy shooter = MakeEnemy("EnemyShooter", 70f, 1f, Enemy.ENEMY_TYPE.NEGATIVE, BasicEnemyIA.SOLDIER_MOVEMENT_TYPE.STAY, player);
			ia = (BasicEnemyIA)shooter.baseIn_input;
			// The shooter, a STAY enemy, attacks on a 1.2 s timer. Because of its name, MakeEnemy
			// gives its attack clip the "Shoot" event.
			ia.b_attackTimeEnabled = true;
			ia.f_attackInterval = 1.2f;
			// The bullet is a single inactive object. It is made here and handed to the shooter
			// alone.
			shooter.bullet_shoot = MakeBullet();

			// y 7 puts this enemy just above the flip platform, whose top is at y 6.
			Enemy flip = MakeEnemy("EnemyWallFlip", 80f, 7f, Enemy.ENEMY_TYPE.NEUTRAL, BasicEnemyIA.SOLDIER_MOVEMENT_TYPE.WALL_FLIP, player);
			ia = (BasicEnemyIA)flip.baseIn_input;
			ia.b_wallFlipStartOrientation = true;

			Enemy runner = MakeEnemy("EnemyRunner", 97f, 7f, Enemy.ENEMY_TYPE.NEGATIVE, BasicEnemyIA.SOLDIER_MOVEMENT_TYPE.FIXED_PLAYER_RUN, player);
			ia = (BasicEnemyIA)runner.baseIn_input;
			ia.b_checkVoidGround = true;
			// The runner starts on the run platform (x 96 to 104) and is set to flip where the
			// ground ends, instead of falling off.
			ia.b_flipOnVoidGround = true;

			Enemy flyer = MakeEnemy("EnemyFlyer", 110f, 4.5f, Enemy.ENEMY_TYPE.NEUTRAL, BasicEnemyIA.SOLDIER_MOVEMENT_TYPE.STAY, player);
			flyer.b_typeFly = true;
			// A flying enemy with zero weight takes its movement from the mover, not from gravity.
			// The mover swings it between x 106 and 114 at y 4.5, starting toward point 2.
			flyer.f_weight = 0f;
			MoveObjectWithLerp mover = flyer.gameObject.AddComponent<MoveObjectWithLerp>();
			mover.go_target = flyer.gameObject;
			mover.go_point1 = New("FlyerPoint1", null, 106f, 4.5f);
			mover.go_point2 = New("FlyerPoint2", null, 114f, 4.5f);
			mover.b_goTo2First = true;
			mover.f_maxSpeed = 0.2f;
			mover.f_accel = 0.4f;
			mover.f_desAccel = 0.4f;
			mover.f_invertPowerMargin = 1f;
			((BasicEnemyIA)flyer.baseIn_input).move_moveObject = mover;

			Enemy patrol = MakeEnemy("EnemyPatrol", 125f, 1f, Enemy.ENEMY_TYPE.POSITIVE, BasicEnemyIA.SOLDIER_MOVEMENT_TYPE.GO_TO_POINTS, player);
			ia = (BasicEnemyIA)patrol.baseIn_input;
			ia.go_leftPoint = New("PatrolLeft", null, 121f, 1f);
			ia.go_rightPoint = New("PatrolRight", null, 129f, 1f);

			GameObject go_win = New("WinArea", null, 135f, 5f);
			// The win area is a 2 by 20 trigger at x 135, tall enough to cover the level's full
			// height around the goal.
			BoxCollider box_win = Box(go_win, 0f, 0f, 2f, 20f, true);
			go_win.AddComponent<WinArea>().player_player = player;
			DrawCollider drawCollider = go_win.AddComponent<DrawCollider>();
			drawCollider.collider_myCollider = box_win;
			drawCollider.color_gizmo = new Color(0f, 1f, 0f, 0.3f);
			// The collider shape and the cross drawn here are what the host's "gizmos" command
			// collects.
			DrawGizmos drawGizmos = go_win.AddComponent<DrawGizmos>();
			drawGizmos.go_target = go_win;
			drawGizmos.enum_type = DrawGizmos.GIZMO_TYPE.CROSS;
			drawGizmos.f_size = 1f;
			drawGizmos.color_color = Color.green;

			GameplayCamera cam = MakeCamera(player);

			SwipeInput swipe = New("SwipeInput", null, 0f, 0f).AddComponent<SwipeInput>();
			// Swipes from the host start at screen point (640, 360) and are judged by the swipe
			// input with this factor.
			swipe.f_minFactorToAction = 20f;
			TouchInput touch = MakeTouchInput();

			GameController controller = New("GameController", null, 0f, 0f).AddComponent<GameController>();
			controller.enum_levelId = id;
			// The level id's value modulo 4 picks one of four tracks counted from LEVEL_01. For
			// example, an id of value 6 gives 6 % 4 = 2, so LEVEL_01 + 2.
			controller.enum_bgm = (SoundController.BGM)((int)SoundController.BGM.LEVEL_01 + (int)id % 4);
			controller.player_player = player;
			controller.cam_camera = cam;
			controller.input_swipe = swipe;
			controller.input_touch = touch;
			// The player starts on swipe input. The controller holds both the swipe and the touch
			// inputs.
			player.baseIn_input = swipe;

			BuildSound();
			// The ad controller is made only when no instance exists, so a second level load does
			// not add another. Fill gives it child objects for its unset object fields.
			if( AdController.Instance == null )
			{
				GameObject go_ads = New("AdController", null, 0f, 0f);
				Fill(go_ads.AddComponent<AdController>(), go_ads.transform);
			}
			New("DetectShake", null, 0f, 0f).AddComponent<DetectShake>().controller_gameController = controller;

			controller.gameHud_hud = MakeHud(controller);
			// This check relies on the enum order: only ids up to TUTORIAL_04 get the tutorial
			// trigger, and every later level ends here.
			if( id > Level.LEVEL_ID.TUTORIAL_04 )
				return;

			// At x 4 the jump step comes before the first coin row at x 8.
			TutorialTrigger tutorial = New("TutorialJump", null, 4f, 1f).AddComponent<TutorialTrigger>();
			tutorial.enum_step = TutorialContent.TUTORIAL_STEP.JUMP;
			tutorial.player_target = player;
			tutorial.hud_inGame = controller.gameHud_hud;
		}

		/// <summary>
		/// The box is built from edges. For example, GroundA (-10 to 40, -2 to 0) gets centre (15,
		/// -1) and size 50 by 2. Ground tiles take id 1 and platforms 26, and ids 1 and 2 are
		/// mapped to the two sprite names defined on the tile's sprite.
		/// </summary>
		static void Tile(JsonTiledMapGenerator map, string name, TileConfig.TILE_TYPE type, float left, float right, float bottom, float top)
		{
			GameObject go = New(name, map.transform, (left + right) / 2f, (bottom + top) / 2f);
			go.layer = C_i_groundLayer;
			Box(go, 0f, 0f, right - left, top - bottom, false);
			TileConfig tile = go.AddComponent<TileConfig>();
			tile.enum_tileType = type;
			tile.spr_sprite = go.AddComponent<tk2dSprite>();
			tile.spr_sprite.Collection = new tk2dSpriteCollectionData();
			tile.spr_sprite.Collection.spriteDefinitions = new tk2dSpriteDefinition[] { new tk2dSpriteDefinition(), new tk2dSpriteDefinition() };
			tile.spr_sprite.Collection.spriteDefinitions[0].name = "tile_top";
			tile.spr_sprite.Collection.spriteDefinitions[1].name = "tile_fill";
			tile.i_id = type == TileConfig.TILE_TYPE.GROUND ? 1 : 26;
			tile.list_idsToSprite.Add(new TileIDToSpriteName { i_id = 1, str_name = "tile_top" });
			tile.list_idsToSprite.Add(new TileIDToSpriteName { i_id = 2, str_name = "tile_fill" });
			map.list_tiles.Add(tile);
		}

		/// <summary>
		/// Each coin is a 0.6 square trigger with a looping 4-frame "spin" clip and a 3-frame "get"
		/// clip that plays once. The names match the item's anim fields.
		/// </summary>
		static void MakeItem(float x, float y)
		{
			GameObject go = New("Coin", null, x, y);
			Box(go, 0f, 0f, 0.6f, 0.6f, true);
			Item item = go.AddComponent<Item>();
			item.str_inActionAnim = "spin";
			item.str_getItemAnim = "get";
			item.sprAnim_animator = Animator(New("Sprite", go.transform, 0f, 0f), Clip("spin", 8, true, 4), Clip("get", 10, false, 3));
			item.particle_getItem = New("Particles", go.transform, 0f, 0f).AddComponent<ParticleSystem>();
		}

		static TriggerCollider Trigger(GameObject parent, string name, float x, float y, float sx, float sy, int layer)
		{
			GameObject go = New(name, parent.transform, x, y);
			TriggerCollider trigger = go.AddComponent<TriggerCollider>();
			trigger.boxCollider_myColllider = Box(go, 0f, 0f, sx, sy, true);
			// The layer becomes a one-bit mask; the ground layer 8 gives 256.
			trigger.layer_validLayer = 1 << layer;
			return trigger;
		}

		static T HitBox<T>(GameObject parent, string name, GameplayCollider.COLLIDER_TYPE type, float x, float y, float sx, float sy, GameObject master, bool enemy) where T : GameplayCollider
		{
			GameObject go = New(name, parent.transform, x, y);
			Box(go, 0f, 0f, sx, sy, true);
			T col = go.AddComponent<T>();
			col.enum_type = type;
			col.go_master = master;
			col.b_isEnemy = enemy;
			// Only NONE-type boxes start active, so hit boxes begin switched off. EnemyBox and
			// MakeBullet switch some back on afterwards.
			go.SetActive(type == GameplayCollider.COLLIDER_TYPE.NONE);
			return col;
		}

		static Player MakePlayer()
		{
			// The player starts at (0, 1) on the player layer. Its CharacterController is 2 high,
			// so it rests on ground whose top is at y 0.
			GameObject go = New("Player", null, 0f, 1f);
			go.layer = C_i_playerLayer;
			CharacterController cc = go.AddComponent<CharacterController>();
			cc.radius = 0.4f;
			cc.height = 2f;
			GameplayCollider root = go.AddComponent<GameplayCollider>();
			root.enum_type = GameplayCollider.COLLIDER_TYPE.PLAYER;
			root.go_master = go;

			Player player = go.AddComponent<Player>();
			player.charController_myController = cc;
			player.f_weight = 0.12f;
			player.f_runXSpeed = 0.2f;
			player.f_jumpXSpeed = 0.2f;
			player.f_stompXSpeed = 0.1f;
			player.f_airSlashXSpeed = 0.15f;
			player.f_dashXSpeed = 0.5f;
			player.v2_dpVelocity = new Vector2(0.1f, 0.6f);
			player.f_jumpPower = 0.45f;
			player.f_jumpTime = 0.4f;
			player.f_fallenSpeedLimit = -0.6f;
			player.f_cancelSpeed = 0.2f;
			player.b_authorizeJumpCancel = false;
			player.i_multJumpCount = 1;
			player.f_multJumpPower = 0.4f;
			player.f_multJumpTime = 0.35f;
			player.f_wallJumpPower = 0.45f;
			player.f_wallJumpTime = 0.4f;
			player.f_timeToAuthorizeWallGrabAfterJump = 0.3f;
			player.f_wallGrabYSpeed = 0.12f;
			player.f_wallGrabFinishJumpTime = 0.3f;
			player.v2_wallGrabFinishJumpPower = new Vector2(0.2f, 0.5f);
			player.f_dashTime = 0.3f;
			player.f_stompStartSmothMargin = 0.1f;
			player.f_stompStartSmoth = 0f;
			player.f_stompMaxFallingVelocity = -0.8f;
			player.f_stompJumpPowerOnGround = 0.35f;
			player.f_stompJumpPowerOnHit = 0.45f;
			player.f_stompJumpTimeOnHit = 0.3f;
			player.f_dpTime = 0.35f;
			player.f_dpEndJumpPower = 0.1f;
			player.f_damageJumpPower = 0.3f;
			player.f_damageXSpeed = 0.15f;
			player.f_damageTime = 0.3f;
			player.f_invulnerabilityTime = 1.5f;
			player.f_outOfScreenDieMargin = 1f;

			PlayerAnimatorController anim = go.AddComponent<PlayerAnimatorController>();
			player.animController_animator = anim;
			anim.player_myPlayer = player;
			anim.f_blinkTime = 0.1f;
			anim.str_idle = "idle";
			anim.str_run = "run";
			anim.str_jump = "jump";
			anim.str_dash = "dash";
			anim.str_wall = "wall";
			anim.str_wallIdle = "wallIdle";
			anim.str_attack = "attack";
			anim.str_airAttack = "airAttack";
			anim.str_stomp = "stomp";
			anim.str_dp = "dp";
			anim.str_hit = "hit";
			anim.str_death = "death";
			// The clip names must match the str_ fields set above, since the animator controller
			// plays clips by those names.
			anim.anim_animator = Animator(New("Sprite", go.transform, 0f, 0f),
				Clip("idle", 8, true, 2), Clip("run", 12, true, 4), Clip("jump", 8, true, 2), Clip("dash", 10, false, 3),
				Clip("wall", 8, true, 2), Clip("wallIdle", 8, true, 1), Clip("attack", 12, false, 4), Clip("airAttack", 12, false, 4),
				Clip("stomp", 8, true, 2), Clip("dp", 10, false, 4), Clip("hit", 8, true, 2), Clip("death", 8, false, 4));
			anim.particle_death = New("DeathParticles", go.transform, 0f, 0f).AddComponent<ParticleSystem>();

			// Every hit box and trigger sits under Flip, the object given to the animator
			// controller as go_flipWithSprite. Their positive x offsets are in front of the
			// player.
			GameObject go_flip = New("Flip", go.transform, 0f, 0f);
			anim.go_flipWithSprite = go_flip;
			player.col_body = PlayerBox(go_flip, "Body", GameplayCollider.COLLIDER_TYPE.NONE, 0f, 0f, 0.8f, 1.8f, player);
			player.col_hitSlash = PlayerBox(go_flip, "Slash", GameplayCollider.COLLIDER_TYPE.HIT_NORMAL, 0.9f, 0f, 1f, 1.6f, player);
			player.col_hitDash = PlayerBox(go_flip, "Dash", GameplayCollider.COLLIDER_TYPE.HIT_STRONG, 0.9f, 0f, 1.4f, 1.6f, player);
			player.col_hitDP = PlayerBox(go_flip, "Uppercut", GameplayCollider.COLLIDER_TYPE.HIT_STRONG, 0.5f, 0.8f, 1.2f, 1.6f, player);
			player.col_hitStomp = PlayerBox(go_flip, "Stomp", GameplayCollider.COLLIDER_TYPE.HIT_STRONG, 0f, -0.9f, 1.2f, 0.6f, player);
			// Both triggers react only to the ground layer. The front one covers the body's
			// height, and the wall-grab one sits higher, at y 0.6.
			player.tCol_frontHit = Trigger(go_flip, "FrontHit", 0.45f, 0f, 0.15f, 1.4f, C_i_groundLayer);
			player.tCol_wallGrab = Trigger(go_flip, "WallGrab", 0.45f, 0.6f, 0.15f, 0.6f, C_i_groundLayer);
			player.go_wallRef = New("WallRef", go_flip.transform, 0.4f, 0f);

			ShadowTrail trail = go.AddComponent<ShadowTrail>();
			// The trail copies the sprite that Animator added to the player's "Sprite" child.
			trail.spr_target = anim.anim_animator.GetComponent<tk2dSprite>();
			trail.f_timeBetweenShadowns = 0.06f;
			// Three shadow sprites, each starting inactive, are the trail's pool.
			for( int i = 0; i < 3; i++ )
			{
				ShadowTrailSprite shadow = New("Shadow" + i, go.transform, 0f, 0f).AddComponent<ShadowTrailSprite>();
				shadow.spr_sprite = New("Sprite", shadow.transform, 0f, 0f).AddComponent<tk2dSprite>();
				shadow.spr_sprite.gameObject.SetActive(false);
				trail.list_shadowns.Add(shadow);
			}
			player.shadowTrail_myTrail = trail;
			return player;
		}

		static PlayerCollider PlayerBox(GameObject parent, string name, GameplayCollider.COLLIDER_TYPE type, float x, float y, float sx, float sy, Player player)
		{
			// Player boxes are marked not enemy and their master is the player object.
			PlayerCollider col = HitBox<PlayerCollider>(parent, name, type, x, y, sx, sy, player.gameObject, false);
			col.player_myPlayer = player;
			return col;
		}

		static Enemy MakeEnemy(string name, float x, float y, Enemy.ENEMY_TYPE type, BasicEnemyIA.SOLDIER_MOVEMENT_TYPE move, Player player)
		{
			GameObject go = New(name, null, x, y);
			CharacterController cc = go.AddComponent<CharacterController>();
			cc.radius = 0.4f;
			cc.height = 2f;

			// The enemy's input thinks before the enemy moves, as the contact checks it reads are a
			// frame old.
			BasicEnemyIA ia = go.AddComponent<BasicEnemyIA>();
			Enemy enemy = go.AddComponent<Enemy>();
			enemy.charController_controller = cc;
			enemy.enum_enemyType = type;
			enemy.f_weight = 0.12f;
			enemy.f_runVelocity = 0.08f;
			enemy.f_jumpVelocity = 0.08f;
			enemy.f_jumpPower = 0.4f;
			enemy.f_jumpTime = 0.35f;
			enemy.f_fallenVelocityLimit = -0.6f;
			enemy.f_outOfScreenDieMargin = 1f;
			enemy.go_deathDisable = New("Alive", go.transform, 0f, 0f);

			EnemyAnimatorController anim = go.AddComponent<EnemyAnimatorController>();
			enemy.animController_animator = anim;
			anim.enemy_myEnemy = enemy;
			anim.str_idle = "idle";
			anim.str_run = "run";
			anim.str_jump = "jump";
			anim.str_attack = "attack";
			anim.str_hit = "hit";
			anim.str_death = "death";
			// Coloured enemies use prefixed clips: R_ for positive, B_ for negative and S_ for
			// neutral. The death clip has no prefix, so every enemy shares its name.
			string str_pre = type == Enemy.ENEMY_TYPE.POSITIVE ? "R_" : type == Enemy.ENEMY_TYPE.NEGATIVE ? "B_" : "S_";
			// The shooter's attack fires on its third frame, the others' arm their blade there.
			string str_event = move == BasicEnemyIA.SOLDIER_MOVEMENT_TYPE.STAY && name == "EnemyShooter" ? "Shoot" : "Attack";
			// The event is on frame index 2 of 5. At 10 fps it fires 0.2 s into the attack.
			tk2dSpriteAnimationClip clip_attack = Clip(str_pre + "attack", 10, false, 5, 2, str_event);
			anim.anim_animator = Animator(New("Sprite", go.transform, 0f, 0f),
				Clip(str_pre + "idle", 8, true, 2), Clip(str_pre + "run", 10, true, 4), Clip(str_pre + "jump", 8, true, 2),
				clip_attack, Clip(str_pre + "hit", 8, true, 2), Clip("death", 8, false, 4));
			// This must follow the Animator call, because spriteId is only set there. The "Bullet"
			// point at (1, 0.3) is attached to the definition of the attack clip's event frame.
			tk2dSpriteDefinition.ColliderData point = new tk2dSpriteDefinition.ColliderData();
			point.name = "Bullet";
			point.origin = new Vector3(1f, 0.3f, 0f);
			anim.anim_animator.Sprite.Collection.spriteDefinitions[clip_attack.frames[2].spriteId].customColliders = new tk2dSpriteDefinition.ColliderData[] { point };
			anim.particle_death = New("DeathParticles", go.transform, 0f, 0f).AddComponent<ParticleSystem>();

			GameObject go_flip = New("Flip", go.transform, 0f, 0f);
			anim.go_flipWithSprite = go_flip;
			// EnemyBox reactivates each box, so all enemy boxes start active, unlike the player's.
			enemy.col_body = EnemyBox(go_flip, "Body", GameplayCollider.COLLIDER_TYPE.NONE, 0f, 0f, 0.8f, 1.8f, enemy);
			enemy.col_bodyHit = EnemyBox(go_flip, "BodyHit", GameplayCollider.COLLIDER_TYPE.HIT_NORMAL, 0f, 0f, 0.7f, 1.6f, enemy);
			enemy.col_hitAttack = EnemyBox(go_flip, "Attack", GameplayCollider.COLLIDER_TYPE.HIT_NORMAL, 0.9f, 0f, 1f, 1.4f, enemy);
			enemy.tCol_frontHit = Trigger(go_flip, "FrontHit", 0.45f, 0f, 0.15f, 1.4f, C_i_groundLayer);

			enemy.baseIn_input = ia;
			ia.enemy_myMaster = enemy;
			ia.player_target = player;
			ia.enum_iaMoveType = move;
			ia.b_checkAttack = true;
			// The attack check looks for the player layer one unit ahead. The other four checks
			// look at the ground layer, in front of the enemy and below its feet. The jump checks
			// sit further out.
			ia.tCol_attackCheck = Trigger(go_flip, "AttackCheck", 1f, 0f, 1.2f, 1.4f, C_i_playerLayer);
			ia.tCol_checkFront = Trigger(go_flip, "CheckFront", 0.5f, 0f, 0.2f, 1.2f, C_i_groundLayer);
			ia.tCol_checkGround = Trigger(go_flip, "CheckGround", 0.6f, -1.1f, 0.2f, 0.4f, C_i_groundLayer);
			ia.tCol_jumpCheckFront = Trigger(go_flip, "JumpFront", 0.9f, 0f, 0.3f, 1.2f, C_i_groundLayer);
			ia.tCol_jumpCheckGround = Trigger(go_flip, "JumpGround", 1.2f, -1.1f, 0.2f, 0.4f, C_i_groundLayer);
			ia.f_rightMarginToStart = -1f;
			return enemy;
		}

		/// <summary>
		/// Enemy boxes are marked as enemy, with the enemy object as master, and are always active
		/// whatever their type.
		/// </summary>
		static EnemyCollider EnemyBox(GameObject parent, string name, GameplayCollider.COLLIDER_TYPE type, float x, float y, float sx, float sy, Enemy enemy)
		{
			EnemyCollider col = HitBox<EnemyCollider>(parent, name, type, x, y, sx, sy, enemy.gameObject, true);
			col.enemy_myEnemy = enemy;
			col.gameObject.SetActive(true);
			return col;
		}

		/// <summary>
		/// The bullet the shooter copies: kept inactive, out of the way.
		/// </summary>
		static Bullet MakeBullet()
		{
			// The bullet sits at y -50, below the map's lower limit of -2, and is deactivated at
			// the end. The shooter only copies it.
			GameObject go = New("Bullet", null, 0f, -50f);
			Bullet bullet = go.AddComponent<Bullet>();
			bullet.f_xSpeed = 0.3f;
			bullet.f_lifeTime = 2f;
			bullet.f_timeToDestroyAfterHit = 0.3f;
			bullet.col_body = HitBox<BulletCollider>(go, "Body", GameplayCollider.COLLIDER_TYPE.BODY, 0f, 0f, 0.3f, 0.3f, go, true);
			bullet.col_hit = HitBox<BulletCollider>(go, "Hit", GameplayCollider.COLLIDER_TYPE.HIT_NORMAL, 0f, 0f, 0.4f, 0.3f, go, true);
			// The hit box is turned back on after HitBox left it off. The body box, of type BODY,
			// stays off.
			bullet.col_hit.gameObject.SetActive(true);
			bullet.col_body.bullet_myBullet = bullet;
			bullet.col_hit.bullet_myBullet = bullet;
			// Besides its gameplay targets, the hit box reacts to the ground layer as a generic
			// hit.
			bullet.col_hit.layer_genericHit = 1 << C_i_groundLayer;
			bullet.particle_go = New("FlyParticles", go.transform, 0f, 0f).AddComponent<ParticleSystem>();
			bullet.particle_hit = New("HitParticles", go.transform, 0f, 0f).AddComponent<ParticleSystem>();
			bullet.anim_animator = Animator(New("Sprite", go.transform, 0f, 0f), Clip("fly", 10, true, 2));
			bullet.go_flipObj = New("Flip", go.transform, 0f, 0f);
			go.SetActive(false);
			return bullet;
		}

		/// <summary>
		/// The camera follows the player 6 units ahead; two far layers loop behind it at half speed.
		/// </summary>
		static GameplayCamera MakeCamera(Player player)
		{
			GameObject go = New("Camera", null, 6f, 3f);
			// New sets z to 0, so the position is set again with z -10 to place the camera in
			// front of the scene.
			go.transform.position = new Vector3(6f, 3f, -10f);
			Camera camera = go.AddComponent<Camera>();
			camera.orthographicSize = 5f;
			// Orthographic size 5 gives a view 10 high and 10 × 16/9 ≈ 17.8 wide. The half width,
			// about 8.9, is where the ParallaxLimit sits, at the view's left edge.
			camera.aspect = 16f / 9f;
			GameplayCamera cam = go.AddComponent<GameplayCamera>();
			cam.player_target = player;
			cam.cam_camera = camera;

			GameObject go_target = New("ParallaxLimit", go.transform, -8.9f, 0f);
			ParallaxElement far1 = Layer(go, "FarLayer1", 0f, go_target);
			ParallaxElement far2 = Layer(go, "FarLayer2", 20f, go_target);
			// Each layer is 20 wide with its follow reference at its far end. The two layers point
			// at each other, one at x 0 and one at x 20.
			far1.pe_follow = far2;
			far2.pe_follow = far1;
			cam.list_parallax.Add(far1);
			cam.list_parallax.Add(far2);
			return cam;
		}

		static ParallaxElement Layer(GameObject cam, string name, float x, GameObject target)
		{
			GameObject go = New(name, cam.transform, x, 0f);
			ParallaxElement layer = go.AddComponent<ParallaxElement>();
			// Layers move at half the camera's x speed and not at all in y.
			layer.f_speedX = 0.5f;
			layer.f_speedY = 0f;
			layer.go_myLimit = New("Limit", go.transform, 10f, 0f);
			layer.go_targetLimit = target;
			layer.go_followRef = New("FollowRef", go.transform, 20f, 0f);
			go.AddComponent<tk2dSprite>();
			return layer;
		}

		/// <summary>
		/// The host's "press" command reaches these four buttons through these fields.
		/// </summary>
		static TouchInput MakeTouchInput()
		{
			GameObject go = New("TouchInput", null, 0f, 0f);
			TouchInput touch = go.AddComponent<TouchInput>();
			touch.btn_jump = Button(go, "BtnJump");
			touch.btn_dash = Button(go, "BtnDash");
			touch.btn_dp = Button(go, "BtnDP");
			touch.btn_stomp = Button(go, "BtnStomp");
			return touch;
		}

		static tk2dUIItem Button(GameObject parent, string name)
		{
			GameObject go = New(name, parent.transform, 0f, 0f);
			tk2dUIItem item = go.AddComponent<tk2dUIItem>();
			// ButtonChangeColor watches this button and tints the one sprite added here, at alpha
			// 0.8.
			ButtonChangeColor change = go.AddComponent<ButtonChangeColor>();
			change.ui_button = item;
			change.list_sprite.Add(go.AddComponent<tk2dSprite>());
			change.f_alpha = 0.8f;
			return item;
		}

		static InGameHUD MakeHud(GameController controller)
		{
			GameObject go = New("HUD", null, 0f, 0f);
			InGameHUD hud = go.AddComponent<InGameHUD>();
			hud.controller_gameController = controller;
			hud.f_barTime = 0.02f;
			hud.str_pn = "pn";
			hud.str_np = "np";
			// The orb is set before Fill, so Fill leaves it alone. Its "np" and "pn" clips match
			// str_np and str_pn.
			hud.sprAnim_orb = Animator(New("Orb", go.transform, 0f, 0f), Clip("np", 10, false, 4), Clip("pn", 10, false, 4));
			GameObject go_tutorial = New("Tutorial", go.transform, 0f, 0f);
			// The tutorial content is filled and assigned first, so Fill(hud) skips this field
			// instead of making a bare child for it.
			hud.tutorial_tutorialContent = Fill(go_tutorial.AddComponent<TutorialContent>(), go_tutorial.transform);
			Fill(hud, go.transform);
			// These lines run after Fill because they set up objects that Fill created. The menu
			// fade and the win buttons start hidden. The host's status shows "WIN (buttons)" only
			// once go_buttons is active.
			hud.spr_inGameFade.color = Color.black;
			hud.spr_menuFade.color = Color.black;
			hud.spr_menuFade.gameObject.SetActive(false);
			hud.go_buttons.SetActive(false);
			// All three bar clips start with their top-right x at 0.
			hud.cliped_bar1W.clipTopRight = hud.cliped_bar2W.clipTopRight = hud.cliped_bar3W.clipTopRight = new Vector2(0f, 1f);
			return hud;
		}
	}
}

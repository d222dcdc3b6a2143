using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one level: the game state, pause, polarity, the points behind the bar and rating, the
/// player's input, the level's reset, its win and its death.
/// </summary>
public class GameController : MonoBehaviour
{
	public enum GAME_STATE
	{
		IN_GAME,
		OUT_GAME
	}

	public enum CONTROL_TYPE
	{
		BUTTON = 0,
		SWIPE = 1
	}

	public static GameController Instance;

	[Header("Level")]
	public Level.LEVEL_ID enum_levelId;
	public SoundController.BGM enum_bgm;
	public bool b_blockAdsInVictory;
	public bool b_blockAdsInDeath;

	[Header("References")]
	public Player player_player;
	public GameplayCamera cam_camera;
	public InGameHUD gameHud_hud;

	[Header("Inputs")]
	public SwipeInput input_swipe;
	public TouchInput input_touch;

	private static bool b_paused;
	private static bool b_positive = true;
	// The frame of the last reset: MakeReset holds in that frame and the next one.
	private static int i_resetFrame = int.MinValue;

	private GAME_STATE enum_state = GAME_STATE.OUT_GAME;
	private int i_points;
	private List<Enemy> list_enemies = new List<Enemy>();

	public static bool IsPaused()
	{
		return b_paused;
	}

	public static void PauseGame(bool pause)
	{
		b_paused = pause;
	}

	public static bool IsPositive()
	{
		return b_positive;
	}

	public static bool MakeReset()
	{
		return i_resetFrame != int.MinValue && Time.frameCount >= i_resetFrame && Time.frameCount <= i_resetFrame + 1;
	}

	void Awake()
	{
		Instance = this;
		b_paused = false;
		b_positive = true;
		i_resetFrame = int.MinValue;
	}

	void Start()
	{
		if( player_player == null )
			player_player = FindObjectOfType<Player>();
		if( cam_camera == null )
			cam_camera = FindObjectOfType<GameplayCamera>();
		if( gameHud_hud == null )
			gameHud_hud = FindObjectOfType<InGameHUD>();

		player_player.KILL_ENEMY += AddPoint;
		player_player.GET_ITEM += AddPoint;

		// The touch buttons show only when the saved control type is BUTTON.
		bool b_buttons = Save.GetControllerType() == CONTROL_TYPE.BUTTON;
		if( input_touch != null )
			input_touch.gameObject.SetActive(b_buttons);
		player_player.baseIn_input = b_buttons ? (BaseInput)input_touch : input_swipe;

		Save.SetLastLevel(enum_levelId);
	}

	private void AddPoint()
	{
		i_points++;
	}

	/// <summary>
	/// Everything back to its start: out of game, unpaused, positive, no points, the player, the
	/// enemies and the camera; items, bullets and tutorial triggers follow through MakeReset.
	/// </summary>
	public void ResetAllElements()
	{
		enum_state = GAME_STATE.OUT_GAME;
		b_paused = false;
		b_positive = true;
		i_points = 0;

		if( player_player != null )
			player_player.ResetPlayer();

		for( int i = 0; i < list_enemies.Count; i++ )
		{
			if( list_enemies[i] != null )
				list_enemies[i].Reset();
		}

		if( cam_camera != null )
			cam_camera.ResetCamera();

		i_resetFrame = Time.frameCount;
	}

	public void StarGame()
	{
		enum_state = GAME_STATE.IN_GAME;

		if( AdController.Instance != null )
			AdController.Instance.RequestInterstitialAd();
	}

	public void PlayBgm()
	{
		if( SoundController.Instance != null )
			SoundController.Instance.PlayBgm(enum_bgm);
	}

	public float GetCurrentBarValue()
	{
		return i_points / (float)Balance.GetMaxPointBalance(enum_levelId);
	}

	public Level.RATING GetRating()
	{
		float f_value = GetCurrentBarValue();

		if( f_value >= 1f )
			return Level.RATING.S;
		if( f_value > 0.66f )
			return Level.RATING.A;
		if( f_value > 0.33f )
			return Level.RATING.B;
		return Level.RATING.C;
	}

	public int GetPlayerLives()
	{
		return player_player.GetLives();
	}

	public GameplayCamera GetCamera()
	{
		return cam_camera;
	}

	public GAME_STATE GetGameState()
	{
		return enum_state;
	}

	public void AddEnemyInList(Enemy enemy)
	{
		if( !list_enemies.Contains(enemy) )
			list_enemies.Add(enemy);
	}

	/// <summary>
	/// True when pos is more than margin below the camera's bottom edge or left of its left edge.
	/// </summary>
	public bool CheckPlayerDie(Vector3 pos, float margin)
	{
		if( cam_camera == null )
			return false;

		return pos.y < cam_camera.GetBottomEdge() - margin || pos.x < cam_camera.GetLeftEdge() - margin;
	}

	public void ShakeCam()
	{
		if( cam_camera != null )
			cam_camera.Shake();
	}

	/// <summary>
	/// The player was hit: the phone vibrates when vibration is on.
	/// </summary>
	public void ReceiveHit()
	{
		if( Save.GetVibrationEnable() )
			Handheld.Vibrate();
	}

	public void SwithPolarity()
	{
		if( enum_state != GAME_STATE.IN_GAME )
			return;

		b_positive = !b_positive;

		if( SoundController.Instance != null )
			SoundController.Instance.PlaySFX(b_positive ? SoundController.SFX.TURN_FIRE : SoundController.SFX.TURN_ICE);

		gameHud_hud.SwithOrb();
	}

	/// <summary>
	/// Ends the level won: this level is saved with its rating and the next one unlocked.
	/// </summary>
	public void PlayerWin()
	{
		if( enum_state != GAME_STATE.IN_GAME )
			return;

		enum_state = GAME_STATE.OUT_GAME;
		player_player.SetPlayerState(Player.PLAYER_STATE.WIN);

		Level l_level = new Level();
		l_level.enum_id = enum_levelId;
		l_level.enum_rating = GetRating();
		l_level.b_unlocked = true;
		Save.SaveLevel(l_level);

		if( enum_levelId != Level.LEVEL_ID.LEVEL_24 )
		{
			Level l_next = new Level();
			l_next.enum_id = enum_levelId + 1;
			l_next.enum_rating = Level.RATING.NONE;
			l_next.b_unlocked = true;
			Save.SaveLevel(l_next);
		}

		gameHud_hud.WinMenu();
	}

	public void PlayerDie()
	{
		enum_state = GAME_STATE.OUT_GAME;
		gameHud_hud.DeathMenu();
	}

	/// <summary>
	/// After the last level the ending plays; otherwise the Loading scene loads the next level.
	/// </summary>
	public void NextLevel()
	{
		if( enum_levelId == Level.LEVEL_ID.LEVEL_24 )
		{
			SceneManager.LoadSceneAsync("Ending");
			return;
		}

		LoadLevel.S_str_level = (enum_levelId + 1).ToString();
		SceneManager.LoadSceneAsync("Loading");
	}
}

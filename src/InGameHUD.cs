/*
 * Drives the in-level interface: the gameplay HUD with lives and a three-part progress bar, plus
 * pause, win, lose and tutorial panels, and ShowHud keeps exactly one of these visible. Unless the
 * game is paused, Update reads lives and the bar value from the GameController each frame.
 * StartGame resets the level, may start music, fades the screen in and only then tells the
 * controller to start. The win and death routines fade through spr_inGameFade and spr_menuFade,
 * and the win routine then animates the grade bars and letters. Most button handlers do nothing
 * while a fade is running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class InGameHUD : MonoBehaviour {

	/*
	//------------------------------------
	// CONSTANTS/////////////////////////////////
	//------------------------------------*/
	public enum IN_GAME_HUD { GAMEPLAY, PAUSE, WIN, LOSE, TUTORIAL }

	/*
	//------------------------------------
	// PUBLIC VARIABLES /////////////////////////
	//------------------------------------*/
	[Header("References")]
	public GameController controller_gameController;
	public TutorialContent tutorial_tutorialContent;
	public tk2dSprite spr_inGameFade;
	public tk2dSprite spr_menuFade;
	public GameObject go_inGameHud;
	public GameObject go_pauseHud;
	public GameObject go_winHud;
	public GameObject go_loseHud;

	[Header("Lives")]
	public GameObject go_live1;
	public GameObject go_live2;
	public GameObject go_live3;

	[Header("Bars")]
	public tk2dClippedSprite cliped_bar1;
	public tk2dClippedSprite cliped_bar2;
	public tk2dClippedSprite cliped_bar3;

	[Header("Orb")]
	public tk2dSpriteAnimator sprAnim_orb;
	/// <summary>
	/// Orb clip played when GameController.IsPositive is false; str_np is played when it is true.
	/// </summary>
	public string str_pn;
	public string str_np;

	[Header("Pause Elements")]
	public GameObject go_bgmOnOff;
	public GameObject go_sfxOnOff;
	public GameObject go_vibrationOnOff;

	public GameObject go_buttons;
	/// <summary>
	/// Grade letters on the win panel. RatingCoroutine and RestartGame keep only one of them active
	/// at a time.
	/// </summary>
	public GameObject go_a, go_b, go_c, go_s;
	/// <summary>
	/// Win-panel copies of the three bars, filled by RatingCoroutine instead of UpdateBars.
	/// </summary>
	public tk2dClippedSprite cliped_bar1W;
	public tk2dClippedSprite cliped_bar2W;
	public tk2dClippedSprite cliped_bar3W;
	[Header("Win Elements")]
	public float f_barTime = 0.5f;
	/// <summary>
	/// True at start so the first StartGame plays music, then cleared. The win paths set it again,
	/// because WinMenuCoroutine already faded the music. RestartLevelFromWin then replays it, and
	/// GoToLevelSelectCoroutine skips a second fade-out.
	/// </summary>
	private bool b_playBgm = true;

	[Header("Death Delay")]
	public float f_deathDelay = 1.0f;

	/*
	//------------------------------------
	// PRIVATE VARIABLES ////////////////////////
	//------------------------------------*/
	
	/*
	//------------------------------------
	// FUNCTIONS ////////////////////////////////
	//------------------------------------*/
	
	/* CALL ==================================*/
	public void Awake(){
		// Falls back to searching the scene when no controller was assigned in the inspector.
		if(controller_gameController == null) {
			controller_gameController = FindObjectOfType<GameController>();
		}
	}

	/* CALL ==================================*/
	public void Start(){
		ShowHud(IN_GAME_HUD.GAMEPLAY);

		StartCoroutine(StartGame());



		// Each indicator is active when its setting is disabled, so it shows the off state.
		go_bgmOnOff.SetActive(!Save.GetBGMEnable());
		go_sfxOnOff.SetActive(!Save.GetSFXEnable());
		go_vibrationOnOff.SetActive(!Save.GetVibrationEnable());
	}

	/* CALL ==================================*/
	public void Update(){

		// ANY PROCESS IF GAME IS PAUSED
		if(GameController.IsPaused()){
			// While paused, the bars and life icons keep their last state.
			return;
		}

		// UPDATE BARS
		UpdateBars();

		// UPDATE LIVES
		switch(controller_gameController.GetPlayerLives()){
		case 0:
			go_live1.gameObject.SetActive(false);
			go_live2.gameObject.SetActive(false);
			go_live3.gameObject.SetActive(false);
			break;
		case 1:
			go_live1.gameObject.SetActive(true);
			go_live2.gameObject.SetActive(false);
			go_live3.gameObject.SetActive(false);
			break;
		case 2:
			go_live1.gameObject.SetActive(true);
			go_live2.gameObject.SetActive(true);
			go_live3.gameObject.SetActive(false);
			break;
		case 3:
			go_live1.gameObject.SetActive(true);
			go_live2.gameObject.SetActive(true);
			go_live3.gameObject.SetActive(true);
			break;
		// Any count other than 0 to 3, negative values included, shows all three icons.
		default:
			go_live1.gameObject.SetActive(true);
			go_live2.gameObject.SetActive(true);
			go_live3.gameObject.SetActive(true);
			break;
		}
	}

	/* CALL ==================================*/
	private void UpdateBars(){
		// Each bar covers one third of the value, and clipTopRight.x sets how much of it is shown.
		// For example, 0.5 fills bar1, shows bar2 at (0.5-0.33)/0.33 ≈ 0.52 and leaves bar3 empty.
		float barValue = controller_gameController.GetCurrentBarValue();

		Vector2 topRight = Vector2.zero;

		// Values at or above 1 fill every bar, and values at or below 0 empty them. This keeps
		// clip widths within 0 to 1.
		if(barValue >= 1.0f){
			topRight.x = 1.0f;
			topRight.y = 1.0f;
			cliped_bar1.clipTopRight = topRight;
			cliped_bar2.clipTopRight = topRight;
			cliped_bar3.clipTopRight = topRight;
		}else if(barValue <= 0.0f){
			topRight.x = 0.0f;
			topRight.y = 1.0f;
			cliped_bar1.clipTopRight = topRight;
			cliped_bar2.clipTopRight = topRight;
			cliped_bar3.clipTopRight = topRight;
		}else if(barValue <= 0.33f){
			topRight.x = barValue / 0.33f;
			topRight.y = 1.0f;
			cliped_bar1.clipTopRight = topRight;

			topRight.x = 0.0f;
			cliped_bar2.clipTopRight = topRight;
			cliped_bar3.clipTopRight = topRight;
		}else if(barValue <= 0.66f){
			topRight.x = 1.0f;
			topRight.y = 1.0f;
			cliped_bar1.clipTopRight = topRight;

			topRight.x = (barValue - 0.33f) / 0.33f;
			cliped_bar2.clipTopRight = topRight;

			topRight.x = 0.0f;
			cliped_bar3.clipTopRight = topRight;
		}else{
			topRight.x = 1.0f;
			topRight.y = 1.0f;
			cliped_bar1.clipTopRight = topRight;
			cliped_bar2.clipTopRight = topRight;

			topRight.x = (barValue - 0.66f) / 0.33f;
			cliped_bar3.clipTopRight = topRight;
		}
	}

	/* ROUTINE ===============================*/
	private IEnumerator StartGame(){
		// Resets the level and picks the orb clip while the screen is still covered, so the
		// fade-in reveals a ready scene.
		controller_gameController.ResetAllElements();

		if(b_playBgm){
			controller_gameController.PlayBgm();
		}

		b_playBgm = false;

		SwithOrb();
	
		ShowHud(IN_GAME_HUD.GAMEPLAY);

		yield return StartCoroutine(StaticMethods.QuickFadeOutScreen(spr_inGameFade, 1, 1, 0));

		// The controller starts only after the fade-in completes, so play never begins behind the
		// fade sprite.
		controller_gameController.StarGame();  
	}

	/* ROUTINE ===============================*/
	public void PauseGame(){
		// Pausing is refused during fades and while the controller reports OUT_GAME.
		if(StaticMethods.InFade() || controller_gameController.GetGameState() == GameController.GAME_STATE.OUT_GAME){
			return;
		}

		GameController.PauseGame(true);
		ShowHud(IN_GAME_HUD.PAUSE);

		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}		
	}

	/* ROUTINE ===============================*/
	public void ReturnToGame(){
		if(StaticMethods.InFade()){
			return;
		}

		GameController.PauseGame(false);
		ShowHud(IN_GAME_HUD.GAMEPLAY);

		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* ROUTINE ===============================*/
	public void WinMenu(){
		if(StaticMethods.InFade()){
			return;
		}

		StartCoroutine(WinMenuCoroutine());
	}

	/* CALL ==================================*/
	private IEnumerator WinMenuCoroutine(){
		if(SoundController.Instance != null){
			SoundController.Instance.FadeOutBgm();
		}

		// The music fades out, the screen fades to black, and the win panel is swapped in behind
		// the black. The menu fade then reveals it before the grade animation runs.
		yield return StartCoroutine(StaticMethods.QuickFadeInScreen(spr_inGameFade, 0.6f, 0, 1));
		ShowHud(IN_GAME_HUD.WIN);
		yield return StartCoroutine(StaticMethods.QuickFadeOutScreen(spr_menuFade, 0.6f, 1, 0));
		yield return StartCoroutine(RatingCoroutine());

		// The ad is shown only after the grade animation and its delay finish, and only when the
		// controller does not block ads on victory.
		if(AdController.Instance != null && !controller_gameController.b_blockAdsInVictory){
			AdController.Instance.ShowAd();
		}
	}

	/* ROUTINE ===============================*/
	private IEnumerator RatingCoroutine(){
		// Each flag makes its letter swap and sound happen once, even though the bar value stays
		// in that range for many steps.
		bool showB = false;
		bool showA = false, showS = false;

		go_s.SetActive(false);
		go_a.SetActive(false);
		go_b.SetActive(false);
		go_c.SetActive(true);

		// The animation target is the level's final bar value. When it is 0 or less the loop never
		// runs and grade C stays shown.
		float maxBarValue = controller_gameController.GetCurrentBarValue();
		
		float barValue = 0;

		// UPDATE BARS
		while(barValue < maxBarValue){
			// Each step adds 0.015 and waits f_barTime. With the default 0.5, filling to 1.0 takes
			// about 67 steps, roughly 33 seconds. The last step is clamped so it never overshoots
			// the target.
			barValue += 0.015f;

			if(barValue > maxBarValue){
				barValue = maxBarValue;
			}

			Vector2 topRight = Vector2.zero;
			
			if(barValue >= 1.0f){
				topRight.x = 1.0f;
				topRight.y = 1.0f;
				cliped_bar1W.clipTopRight = topRight;
				cliped_bar2W.clipTopRight = topRight;
				cliped_bar3W.clipTopRight = topRight;

				// A full bar shows S. B appears above 0.33 up to 0.66, A above 0.66 and below 1,
				// and C stays shown at 0.33 or below.
				if(!showS){
					showS = true;
					go_c.SetActive(false);
					go_b.SetActive(false);
					go_a.SetActive(false);
					go_s.SetActive(true);

					if(SoundController.Instance != null){
						SoundController.Instance.PlaySFX(SoundController.SFX.S_NOTE);
					}
				}
			}else if(barValue <= 0.0f){
				topRight.x = 0.0f;
				topRight.y = 1.0f;
				cliped_bar1W.clipTopRight = topRight;
				cliped_bar2W.clipTopRight = topRight;
				cliped_bar3W.clipTopRight = topRight;
			}else if(barValue <= 0.33f){
				topRight.x = barValue / 0.33f;
				topRight.y = 1.0f;
				cliped_bar1W.clipTopRight = topRight;

				topRight.x = 0.0f;
				cliped_bar2W.clipTopRight = topRight;
				cliped_bar3W.clipTopRight = topRight;
			}else if(barValue <= 0.66f){
				topRight.x = 1.0f;
				topRight.y = 1.0f;
				cliped_bar1W.clipTopRight = topRight;
				
				topRight.x = (barValue - 0.33f) / 0.33f;
				cliped_bar2W.clipTopRight = topRight;
				
				topRight.x = 0.0f;
				cliped_bar3W.clipTopRight = topRight;

				if(!showB){
					showB = true;
					go_c.SetActive(false);
					go_b.SetActive(true);
					go_a.SetActive(false);
					go_s.SetActive(false);

					if(SoundController.Instance != null){
						SoundController.Instance.PlaySFX(SoundController.SFX.B_NOTE);
					}
				}
			}else{
				topRight.x = 1.0f;
				topRight.y = 1.0f;
				cliped_bar1W.clipTopRight = topRight;
				cliped_bar2W.clipTopRight = topRight;
				
				topRight.x = (barValue - 0.66f) / 0.33f;
				cliped_bar3W.clipTopRight = topRight;

				if(!showA){
					showA = true;
					go_c.SetActive(false);
					go_b.SetActive(false);
					go_a.SetActive(true);
					go_s.SetActive(false);

					if(SoundController.Instance != null){
						SoundController.Instance.PlaySFX(SoundController.SFX.A_NOTE);
					}
				}
			}
			
			yield return new WaitForSeconds(f_barTime);
		}

		// With an ad available, the pause before the buttons appear depends on the rating: 0.25 s
		// for C, 0.75 s for B or A, 2.5 s for S. Otherwise only S waits, for 2.5 s.
		float winDelay = 0;

		if(AdController.Instance != null){
			if(AdController.Instance.ValidAd()){
				switch(controller_gameController.GetRating()){
				case Level.RATING.C:
					winDelay = 0.25f;
					break;
				case Level.RATING.B:
					winDelay = 0.75f;
					break;
				case Level.RATING.A:
					winDelay = 0.75f;
					break;
				case Level.RATING.S:
					winDelay = 2.5f;
					break;
				}
			}else{
				if(controller_gameController.GetRating() == Level.RATING.S){
					winDelay = 2.5f;
				}
			}
		}else{
			if(controller_gameController.GetRating() == Level.RATING.S){
				winDelay = 2.5f;
			}
		}

		yield return new WaitForSeconds(winDelay);

		// Buttons appear only after the delay, so they cannot be pressed while the grade animation
		// is still playing.
		go_buttons.SetActive(true);

		yield return null;
	}

	/* ROUTINE ===============================*/
	public void DeathMenu(){
		if(StaticMethods.InFade()){
			return;
		}

		StartCoroutine(DeathMenuCoroutine());
	}

	/* ROUTINE ===============================*/
	private IEnumerator DeathMenuCoroutine(){
		// The delay lets the death play out on screen before the lose menu fades in.
		yield return new WaitForSeconds(f_deathDelay);
		yield return StartCoroutine(StaticMethods.QuickFadeInScreen(spr_inGameFade, 0.6f, 0, 1));
		ShowHud(IN_GAME_HUD.LOSE);
		yield return StartCoroutine(StaticMethods.QuickFadeOutScreen(spr_menuFade, 0.6f, 1, 0));

		if(AdController.Instance != null && !controller_gameController.b_blockAdsInDeath){
			AdController.Instance.ShowAd();
		}
	}

	/* ROUTINE ===============================*/
	public void GoToNext(){
		if(StaticMethods.InFade()){
			return;
		}

		StartCoroutine(LoadNextLevel());

		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* ROUTINE ===============================*/
	private IEnumerator LoadNextLevel(){
		yield return StartCoroutine(StaticMethods.QuickFadeInScreen(spr_menuFade, 0.6f, 0, 1));
		// NextLevel is called only after the menu fade has fully covered the screen.
		controller_gameController.NextLevel();
	}

	/* ROUTINE ===============================*/
	private IEnumerator GoToLevelSelectCoroutine(){
		// Music is faded only when b_playBgm is false. On the win path the flag is already set,
		// because the win sequence has already faded the music.
		if(SoundController.Instance != null && !b_playBgm){
			SoundController.Instance.FadeOutBgm();
		}

		yield return StartCoroutine(StaticMethods.QuickFadeInScreen(spr_menuFade, 0.6f, 0, 1));

		AsyncOperation async = SceneManager.LoadSceneAsync("LevelSelect");

		yield return async;
	}

	/* CALL ==================================*/
	public void RestartLevel(){
		if(StaticMethods.InFade()){
			return;
		}

		// Of the three restart handlers, only this one calls DebitCalls.
		if(AdController.Instance != null){
			AdController.Instance.DebitCalls();
		}

		StartCoroutine(RestartGame());
		
		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* CALL ==================================*/
	public void RestartLevelFromWin(){
		if(StaticMethods.InFade()){
			return;
		}

		// Setting the flag makes the restarted StartGame play music again, after the win sequence
		// faded it out.
		b_playBgm = true;
		StartCoroutine(RestartGame());
		
		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* CALL ==================================*/
	public void RestartLevelFromDeath(){
		if(StaticMethods.InFade()){
			return;
		}

		StartCoroutine(RestartGame());
		
		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* CALL ==================================*/
	public void LevelSelect(){
		if(StaticMethods.InFade()){
			return;
		}
		
		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
		
		StartCoroutine(GoToLevelSelectCoroutine());
	}

	/* CALL ==================================*/
	public void LevelSelectFromWin(){
		if(StaticMethods.InFade()){
			return;
		}

		b_playBgm = true;

		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}

		StartCoroutine(GoToLevelSelectCoroutine());
	}

	/* CALL ==================================*/
	public void TurnSound(){
		if(StaticMethods.InFade()){
			return;
		}

		// The stored setting is flipped and read back, so the icon always matches what Save holds.
		Save.SetSFXEnable(!Save.GetSFXEnable());
		go_sfxOnOff.SetActive(!Save.GetSFXEnable());

		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* CALL ==================================*/
	public void TurnBGM(){
		if(StaticMethods.InFade()){
			return;
		}

		Save.SetBGMEnable(!Save.GetBGMEnable());
		go_bgmOnOff.SetActive(!Save.GetBGMEnable());

		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* CALL ==================================*/
	public void TurnVibration(){
		if(StaticMethods.InFade()){
			return;
		}

		Save.SetVibrationEnable(!Save.GetVibrationEnable());
		go_vibrationOnOff.SetActive(!Save.GetVibrationEnable());
		
		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* CALL ==================================*/
	public void ShowHud(IN_GAME_HUD hud){
		// Each case activates one panel and deactivates the other four, so panels never overlap.
		switch(hud){
		case IN_GAME_HUD.GAMEPLAY:
			go_inGameHud.SetActive(true);
			go_pauseHud.SetActive(false);
			go_winHud.SetActive(false);
			go_loseHud.SetActive(false);
			tutorial_tutorialContent.gameObject.SetActive(false);
			break;
			
		case IN_GAME_HUD.PAUSE:
			go_inGameHud.SetActive(false);
			go_pauseHud.SetActive(true);
			go_winHud.SetActive(false);
			go_loseHud.SetActive(false);
			tutorial_tutorialContent.gameObject.SetActive(false);
			break;

		case IN_GAME_HUD.WIN:
			go_inGameHud.SetActive(false);
			go_pauseHud.SetActive(false);
			go_winHud.SetActive(true);
			go_loseHud.SetActive(false);
			tutorial_tutorialContent.gameObject.SetActive(false);
			break;

		case IN_GAME_HUD.LOSE:
			go_inGameHud.SetActive(false);
			go_pauseHud.SetActive(false);
			go_winHud.SetActive(false);
			go_loseHud.SetActive(true);
			tutorial_tutorialContent.gameObject.SetActive(false);
			break;

		case IN_GAME_HUD.TUTORIAL:
			go_inGameHud.SetActive(false);
			go_pauseHud.SetActive(false);
			go_winHud.SetActive(false);
			go_loseHud.SetActive(false);
			tutorial_tutorialContent.gameObject.SetActive(true);
			break;
		}
	}

	/* ROUTINE ===============================*/
	private IEnumerator RestartGame(){
		// The win-panel bars are emptied and the grade reset to C, with the buttons hidden.
		// RatingCoroutine then starts from a clean state on the next win.
		yield return StaticMethods.QuickFadeInScreen(spr_menuFade, 0.6f, 0, 1);
		
		spr_menuFade.gameObject.SetActive(false);
		
		Vector2 topRight = new Vector2(0.0f, 1.0f);

		cliped_bar1W.clipTopRight = topRight;
		cliped_bar2W.clipTopRight = topRight;
		cliped_bar3W.clipTopRight = topRight;

		go_s.SetActive(false);
		go_a.SetActive(false);
		go_b.SetActive(false);
		go_c.SetActive(true);
		go_buttons.SetActive(false);

		yield return StartCoroutine(StartGame());
	}

	/* CALL ==================================*/
	public void SwithOrb(){
		// When IsPositive is true the str_np clip plays, otherwise str_pn. Both play from frame 0,
		// and only when AuthorizeAnimation allows it.
		if(GameController.IsPositive()){
			if(AuthorizeAnimation.AuthorizePlayAnimation(sprAnim_orb, str_np, true)){
				sprAnim_orb.PlayFromFrame(sprAnim_orb.GetClipByName(str_np), 0);
			}
		}else{
			if(AuthorizeAnimation.AuthorizePlayAnimation(sprAnim_orb, str_pn, true)){
				sprAnim_orb.PlayFromFrame(sprAnim_orb.GetClipByName(str_pn), 0);
			}
		}
	}

	/* CALL ==================================*/
	public void ShowTutorial(TutorialContent.TUTORIAL_STEP step){
		ShowHud(InGameHUD.IN_GAME_HUD.TUTORIAL);
		// The flag is true when the saved control type is swipe. Pausing afterwards freezes Update
		// until CloseTutorial unpauses.
		tutorial_tutorialContent.ShowTutorial(step, (Save.GetControllerType() == GameController.CONTROL_TYPE.SWIPE ? true : false));
		GameController.PauseGame(true);

		if(SoundController.Instance != null) {
			SoundController.Instance.PlaySFX(SoundController.SFX.TUTORIAL_SHOW);
		}
	}

	/* CALL ==================================*/
	public void CloseTutorial(){
		tutorial_tutorialContent.CloseTutorial();
		ShowHud(InGameHUD.IN_GAME_HUD.GAMEPLAY);
		GameController.PauseGame(false);
		
		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}	
}

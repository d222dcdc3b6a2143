/*
 * Plays the ending sequence, then returns to a title scene. Start sets the closing message and
 * calls StartMain. Its coroutine fades the screen in, runs the ninja sprite to a marker, reveals
 * the sword and a dimmed backdrop, then types the message out before showing the rating and return
 * buttons. CompleteText can cut the typing short, Finish fades to black and loads str_titleScene,
 * and Rating opens a store page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class EndingController : MonoBehaviour {

	/*
	//------------------------------------
	// CONSTANTS/////////////////////////////////
	//------------------------------------*/
	private string str_text;

	/*
	//------------------------------------
	// PUBLIC VARIABLES /////////////////////////
	//------------------------------------*/
	[Header("Text")]
	public float f_textSpeed = 0.05f;
	[Header("Setup")]
	public tk2dSprite spr_fade;
	public GameObject go_goToMain;
	public GameObject go_rating;
	public tk2dSprite spr_sword;
	public tk2dTextMesh txt_text;
	public tk2dSprite spr_alphaBg;
	[Header("Animation")]
	public GameObject go_ninja;
	public GameObject go_runLimit;
	public float f_runSpeed;
	public tk2dSpriteAnimator sprAnim_ninja;
	public string str_run;
	public string str_idle;

	/*
	//------------------------------------
	// PRIVATE VARIABLES ////////////////////////
	//------------------------------------*/
	private bool b_authorizeCompletText;
	public string str_titleScene = "Main";
	
	/*
	//------------------------------------
	// FUNCTIONS ////////////////////////////////
	//------------------------------------*/

	/* CALL ==================================*/
	void Start(){
		if(SoundController.Instance != null){
			SoundController.Instance.PlayBgm(SoundController.BGM.TITLE);
		}

		str_text = "Congratulations, Senshu! You have proven to be the legendary\n\"Sword Shaker\" overcoming various obstacles and defeating\n" +
			"many enemies. But it was all a trick of the mighty Daimyo! The\nsword was an illusion and it is elsewhere.\n\n" +
				"You will need to wait a little longer to prepare and continue the\nbattle against the samurai!\n\n" +
				"In that time, click on the scroll below and evaluate your adventure!\nSoon the fight will continue!";

		StartMain();
	}

	/* CALL ==================================*/
	public void StartMain(){
		if(StaticMethods.InFade()){
			return;
		}

		StartCoroutine(StartMainCoroutine());

		// The buttons stay hidden until the typing ends or CompleteText skips it.
		go_rating.SetActive(false);
		go_goToMain.SetActive(false);
	}

	/* ROUTINE ===============================*/
	private IEnumerator StartMainCoroutine(){
		yield return StartCoroutine(StaticMethods.QuickFadeOutScreen(spr_fade, 1, 1, 0));

		sprAnim_ninja.PlayFromFrame(str_run, 0);

		// Each frame moves the ninja right by f_runSpeed times the frame time, so its speed does
		// not depend on frame rate. If it already starts at or past the marker's x, it goes
		// straight to idle.
		while(go_ninja.transform.position.x < go_runLimit.transform.position.x){
			go_ninja.transform.position = go_ninja.transform.position + new Vector3(f_runSpeed * Time.deltaTime, 0, 0);
			yield return null;
		}

		sprAnim_ninja.PlayFromFrame(str_idle, 0);

		yield return StartCoroutine(StaticMethods.QuickFadeOutScreen(spr_sword, 1, 1, 0));

		yield return StartCoroutine(StaticMethods.QuickFadeInScreen(spr_alphaBg, 1, 0, 0.3f));

		// CompleteText acts only while this flag is true. It is cleared when typing ends, so a
		// later call does nothing.
		b_authorizeCompletText = true;
		int i = 0;
		string currentText = string.Empty;
		while(i < str_text.Length){
			currentText += str_text[i++];
			txt_text.text = currentText;
			// Each character waits f_textSpeed seconds, so at the default 0.05 a 100-character
			// stretch takes about 5 seconds.
			yield return new WaitForSeconds(f_textSpeed);
		}

		b_authorizeCompletText = false;
		go_rating.SetActive(true);
		go_goToMain.SetActive(true);
	}

	/* CALL ==================================*/
	public void CompleteText(){
		if(!b_authorizeCompletText){
			return;
		}

		// Stopping every coroutine ends the typing loop first, so it cannot write a partial string
		// over the full text set next.
		StopAllCoroutines();
		txt_text.text = str_text;
		b_authorizeCompletText = false;
		go_rating.SetActive(true);
		go_goToMain.SetActive(true);
	}

	/* CALL ==================================*/
	public void Finish(){
		if(StaticMethods.InFade()){
			return;
		}

		go_rating.SetActive(false);
		go_goToMain.SetActive(false);

		// Stops anything still running from the ending sequence before the exit fade starts.
		StopAllCoroutines();
		StartCoroutine(FinishCoroutine());

		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}

	/* ROUTINE ===============================*/
	private IEnumerator FinishCoroutine(){
		yield return StartCoroutine(StaticMethods.QuickFadeInScreen(spr_fade, 1, 0, 1));

		if(SoundController.Instance != null){
			SoundController.Instance.FadeOutBgm();
		}
		
		AsyncOperation async = SceneManager.LoadSceneAsync(str_titleScene);
		
		yield return async;
	}

	/* CALL ==================================*/
	public void Rating(){
		// This is the only button here without a fade guard.
		Application.OpenURL ("market://details?id=com.example.ShakeNinja");

		if(SoundController.Instance != null){
			SoundController.Instance.PlayBtn();
		}
	}
}

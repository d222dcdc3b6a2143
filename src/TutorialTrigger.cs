/*
 * Shows a tutorial step on the HUD once the player passes this object's x position, and re-arms
 * when the game controller requests a reset.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	[Header("Setup")]
	public TutorialContent.TUTORIAL_STEP enum_step;
	public Player player_target;
	public InGameHUD hud_inGame;

	private bool b_triggered;
	/// <summary>
	/// Set only after the trigger fires, so resets re-arm only triggers that have already fired.
	/// </summary>
	private bool b_makeReset;

	// Use this for initialization
	void Start () {
		if( hud_inGame == null )
			hud_inGame = FindObjectOfType<InGameHUD>();
		if( player_target == null )
			player_target = FindObjectOfType<Player>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Runs in LateUpdate, before the trigger test, so a reset can re-arm it in the same frame.
		if( GameController.MakeReset() && b_makeReset )
		{
			Reset();
		}

		if( hud_inGame == null || player_target == null || b_triggered )
			return;

		// Fires once, when the player's x is greater than this object's x.
		if( player_target.transform.position.x > transform.position.x )
		{
			b_triggered = true;
			b_makeReset = true;
			hud_inGame.ShowTutorial(enum_step);
		}
	}

	public void Reset()
	{
		b_triggered = false;
		b_makeReset = false;
	}
}

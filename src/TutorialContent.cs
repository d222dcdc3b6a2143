/*
 * Shows the hint for one tutorial step. Each step has a pose object plus a control hint, picked
 * from a button set or a swipe set depending on the control scheme, and every group is hidden
 * before the chosen one is shown.
 */
using UnityEngine;

public class TutorialContent : MonoBehaviour
{
	/// <summary>
	/// Step values are passed in from triggers placed in the level.
	/// </summary>
	public enum TUTORIAL_STEP
	{
		JUMP = 0,
		JUMP_X2,
		DASH,
		STOMP,
		UPPER,
		SHAKE,
		SHAKE_KILL
	}

	/// <summary>
	/// Pose shown for each step, one per enum value.
	/// </summary>
	[Header("MAIN")]
	public GameObject go_jump;
	public GameObject go_jumpx2;
	public GameObject go_dash;
	public GameObject go_stomp;
	public GameObject go_upper;
	public GameObject go_shake;
	public GameObject go_shakeKill;

	/// <summary>
	/// Control hints shown when swipe control is off; SHAKE_KILL has none.
	/// </summary>
	[Header("BTN")]
	public GameObject go_jumpBtn;
	public GameObject go_jumpx2Btn;
	public GameObject go_dashBtn;
	public GameObject go_stompBtn;
	public GameObject go_upperBtn;
	public GameObject go_shakeBtn;

	/// <summary>
	/// Control hints shown when swipe control is on; SHAKE_KILL has none.
	/// </summary>
	[Header("SWIPE")]
	public GameObject go_jumpSwp;
	public GameObject go_jumpx2Swp;
	public GameObject go_dashSwp;
	public GameObject go_stompSwp;
	public GameObject go_upperSwp;
	public GameObject go_shakeSwp;

	public void ShowTutorial(TUTORIAL_STEP step, bool swpOn)
	{
		// Clears every group first so only the requested step remains visible.
		HideAllNinja();
		HideAllButtons();
		HideAllSwipe();

		switch( step )
		{
			case TUTORIAL_STEP.JUMP:
				go_jump.gameObject.SetActive(true);
				// swpOn picks the swipe hint, otherwise the button hint.
				if( swpOn )
					go_jumpSwp.gameObject.SetActive(true);
				else
					go_jumpBtn.gameObject.SetActive(true);
				break;
			case TUTORIAL_STEP.JUMP_X2:
				go_jumpx2.gameObject.SetActive(true);
				if( swpOn )
					go_jumpx2Swp.gameObject.SetActive(true);
				else
					go_jumpx2Btn.gameObject.SetActive(true);
				break;
			case TUTORIAL_STEP.DASH:
				go_dash.gameObject.SetActive(true);
				if( swpOn )
					go_dashSwp.gameObject.SetActive(true);
				else
					go_dashBtn.gameObject.SetActive(true);
				break;
			case TUTORIAL_STEP.STOMP:
				go_stomp.gameObject.SetActive(true);
				if( swpOn )
					go_stompSwp.gameObject.SetActive(true);
				else
					go_stompBtn.gameObject.SetActive(true);
				break;
			case TUTORIAL_STEP.UPPER:
				go_upper.gameObject.SetActive(true);
				if( swpOn )
					go_upperSwp.gameObject.SetActive(true);
				else
					go_upperBtn.gameObject.SetActive(true);
				break;
			case TUTORIAL_STEP.SHAKE:
				go_shake.gameObject.SetActive(true);
				if( swpOn )
					go_shakeSwp.gameObject.SetActive(true);
				else
					go_shakeBtn.gameObject.SetActive(true);
				break;
			// This step shows only its pose and no control hint.
			case TUTORIAL_STEP.SHAKE_KILL:
				go_shakeKill.gameObject.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Hides every hint object.
	/// </summary>
	public void CloseTutorial()
	{
		HideAllNinja();
		HideAllButtons();
		HideAllSwipe();
	}

	/// <summary>
	/// Hides the button-style control hints.
	/// </summary>
	public void HideAllButtons()
	{
		go_jumpBtn.SetActive(false);
		go_jumpx2Btn.SetActive(false);
		go_dashBtn.SetActive(false);
		go_stompBtn.SetActive(false);
		go_upperBtn.SetActive(false);
		go_shakeBtn.SetActive(false);
	}

	/// <summary>
	/// Hides the swipe-style control hints.
	/// </summary>
	public void HideAllSwipe()
	{
		go_jumpSwp.SetActive(false);
		go_jumpx2Swp.SetActive(false);
		go_dashSwp.SetActive(false);
		go_stompSwp.SetActive(false);
		go_upperSwp.SetActive(false);
		go_shakeSwp.SetActive(false);
	}

	/// <summary>
	/// Hides the main pose objects.
	/// </summary>
	public void HideAllNinja()
	{
		go_jump.SetActive(false);
		go_jumpx2.SetActive(false);
		go_dash.SetActive(false);
		go_stomp.SetActive(false);
		go_upper.SetActive(false);
		go_shake.SetActive(false);
		go_shakeKill.SetActive(false);
	}
}

/*
 * Turns a one-finger swipe into a single frame of action flags on GenericInput, while holding
 * right and up every frame. UpdateTouch follows one finger and records where it began or last
 * rested and where it lifted. On the frame the touch ends, CustomUpdate classifies the movement: a
 * short tap jumps, a mostly upward swipe is a dragon punch, a mostly downward swipe is a stomp and
 * a mostly rightward swipe is a dash. Fades and pauses drop any touch in progress.
 */
using UnityEngine;

public class SwipeInput : BaseInput {

	private Vector2 v2_originTouchPosition;	
	private Vector2 v2_finalTouchPosition;
	private bool b_touchStart;
	private bool b_touchFinish;
	private Vector3 v3_lastMousePosition;


	/// <summary>
	/// Minimum swipe length in screen pixels; anything shorter counts as a tap and triggers a jump.
	/// </summary>
	public float f_minFactorToAction = 5.0f;

	private Touch touch_currentTouch = new Touch();

	void Start(){
		// A fingerId of -1 marks that no finger is being tracked.
		touch_currentTouch.fingerId = -1;
	}

	public override void CustomUpdate ()
	{
		base.CustomUpdate ();
		if(GenericInput == null)
			return;
		
		if(StaticMethods.InFade() || GameController.IsPaused())
		{
			b_touchStart = false;
			b_touchFinish = false;
			return;
		}
		// UpdateTouch sets this only on the frame the touch ends, so the action flags below last
		// one frame.
		b_touchFinish = false;

		UpdateTouch ();


		GenericInput.LeftHolding = false;
		GenericInput.RightHolding = true;
		GenericInput.UpHolding = true;
		GenericInput.AttackHolding = false;

		if(!b_touchFinish)
		{
			GenericInput.JumpHolding = false;
			GenericInput.DashHolding = false;
			GenericInput.DragonPunchHolding = false;
			GenericInput.StompHolding = false;
		}
		else if(b_touchFinish)
		{
			Vector2 direcction = v2_finalTouchPosition - v2_originTouchPosition;
			if(direcction.magnitude > f_minFactorToAction)
			{
				direcction.Normalize();

				// After normalizing, |x| < 0.5 keeps the swipe within 30 degrees of vertical, e.g.
				// (30, 100) becomes about (0.29, 0.96) and gives a dragon punch.
				if(direcction.y > 0 && direcction.x >- 0.5f && direcction.x < 0.5f)
				{
					GenericInput.JumpHolding = false;
					GenericInput.DashHolding = false;
					GenericInput.DragonPunchHolding = true;
					GenericInput.StompHolding = false;
				}
				else if(direcction.y < 0 && direcction.x > - 0.5f && direcction.x < 0.5f)
				{
					GenericInput.JumpHolding = false;
					GenericInput.DashHolding = false;
					GenericInput.DragonPunchHolding = false;
					GenericInput.StompHolding = true;
				}
				else if(direcction.x > 0 && direcction.y > -0.5f && direcction.y < 0.5f)
				{
					GenericInput.JumpHolding = false;
					GenericInput.DashHolding = true;
					GenericInput.DragonPunchHolding = false;
					GenericInput.StompHolding = false;
				}
			}
			else{
				GenericInput.JumpHolding = true;
				GenericInput.DashHolding = false;
				GenericInput.DragonPunchHolding = false;
				GenericInput.StompHolding = false;
			}
		}
	}



	private void UpdateTouch()
	{
		if(Input.touchCount == 0){
			touch_currentTouch.fingerId = -1;
			return;
		}


		// Keep following the same finger while it is down; if it has lifted, fall back to the
		// first touch.
		if(touch_currentTouch.fingerId != -1){
			bool found = false;
			for(int i = 0 ; i < Input.touchCount ; i++){
				if(Input.touches[i].fingerId == touch_currentTouch.fingerId){
					touch_currentTouch = Input.touches[i];
					found = true;
					break;
				}
			}
			if(!found){
				touch_currentTouch = Input.touches[0];
			}
		}
		else{
			touch_currentTouch = Input.touches[0];
		}

		if (touch_currentTouch.phase == TouchPhase.Began) {
			v2_originTouchPosition = touch_currentTouch.position;
			b_touchStart = true;
		}
		else if(touch_currentTouch.phase == TouchPhase.Stationary){
			// A resting finger moves the origin, so the swipe is measured from where it last
			// paused rather than where it landed.
			v2_originTouchPosition = touch_currentTouch.position;
		}
		else if(touch_currentTouch.phase == TouchPhase.Ended) {
			v2_finalTouchPosition = touch_currentTouch.position;
			// Only a touch whose Began was seen counts, so a finger already down when a fade or
			// pause ended fires nothing.
			if(b_touchStart)
				b_touchFinish = true;
			b_touchStart = false;
		}

	}

	private void UpdateMouse()
	{
			
		if(Input.GetMouseButtonDown(0))
		{
			v2_originTouchPosition = Input.mousePosition;
			v3_lastMousePosition = Input.mousePosition;
			b_touchStart = true;
		}
		
		else if(Input.GetMouseButton(0))
		{
			if(Input.mousePosition == v3_lastMousePosition)
				v2_originTouchPosition = Input.mousePosition;
			
				v3_lastMousePosition = Input.mousePosition;
		}
		else if(Input.GetMouseButtonUp(0))
		{	
			v2_finalTouchPosition = Input.mousePosition;
			if(b_touchStart)
				b_touchFinish = true;
			b_touchStart = false;
		}
	}
}

/*
 * Maps four on-screen tk2d buttons to the jump, dash, dragon punch and stomp flags each frame,
 * always holding right and up. Nothing is updated during a fade.
 */
using UnityEngine;

public class TouchInput : BaseInput {

	public tk2dUIItem btn_jump;
	public tk2dUIItem btn_dash;
	public tk2dUIItem btn_dp;
	public tk2dUIItem btn_stomp;

	public override void CustomUpdate ()
	{
		base.CustomUpdate ();
		if(GenericInput == null)
			return;
		
		if(StaticMethods.InFade())
			return;


		GenericInput.LeftHolding = false;
		GenericInput.RightHolding = true;
		GenericInput.UpHolding = true;
			
		GenericInput.AttackHolding = false;
		GenericInput.JumpHolding = btn_jump.IsPressed;
		GenericInput.DashHolding = btn_dash.IsPressed;
		GenericInput.DragonPunchHolding = btn_dp.IsPressed;
		GenericInput.StompHolding = btn_stomp.IsPressed;
		
		
		// Because right and up are forced true above, only the first branch of each chain runs,
		// and both axes end up at 1.
		if(GenericInput.RightHolding)
		{
			GenericInput.XAxis = 1.0f;
		}
		
		else if(GenericInput.LeftHolding)
		{
			GenericInput.XAxis = -1.0f;
		}
		else 
		{
			GenericInput.XAxis = 0.0f;
		}
		
		if(GenericInput.UpHolding)
		{
			GenericInput.YAxis = 1.0f;
		}
		else if(GenericInput.DownHolding)
		{
			GenericInput.YAxis = -1.0f;
		}
		else
		{
			GenericInput.YAxis = 0.0f;
		}
	}
}

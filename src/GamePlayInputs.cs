using UnityEngine;

/// <summary>
/// The actions an input source holds this frame, with the edges against the holdings of the last
/// frame. A Pressed edge is true only in the frame its Holding turns on, a Released edge only in the
/// frame it turns off.
/// </summary>
public class GamePlayInputs
{
	public bool LeftHolding;
	public bool RightHolding;
	public bool UpHolding;
	public bool DownHolding;
	public bool JumpHolding;
	public bool AttackHolding;
	public bool DragonPunchHolding;
	public bool StompHolding;
	public bool DashHolding;

	public float XAxis;
	public float YAxis;

	private bool b_lastJump;
	private bool b_lastAttack;
	private bool b_lastDash;
	private bool b_lastDragonPunch;
	private bool b_lastStomp;

	public bool JumpPressed { get { return JumpHolding && !b_lastJump; } }
	public bool JumpReleased { get { return !JumpHolding && b_lastJump; } }
	public bool AttackPressed { get { return AttackHolding && !b_lastAttack; } }
	public bool DashPressed { get { return DashHolding && !b_lastDash; } }
	public bool DragonPunchPressed { get { return DragonPunchHolding && !b_lastDragonPunch; } }
	public bool StompPressed { get { return StompHolding && !b_lastStomp; } }

	/// <summary>
	/// Keeps this frame's holdings as the last frame's, before the input writes the new ones.
	/// </summary>
	public void KeepLastFrame()
	{
		b_lastJump = JumpHolding;
		b_lastAttack = AttackHolding;
		b_lastDash = DashHolding;
		b_lastDragonPunch = DragonPunchHolding;
		b_lastStomp = StompHolding;
	}

	public void ReleaseAll()
	{
		LeftHolding = false;
		RightHolding = false;
		UpHolding = false;
		DownHolding = false;
		JumpHolding = false;
		AttackHolding = false;
		DragonPunchHolding = false;
		StompHolding = false;
		DashHolding = false;
		XAxis = 0f;
		YAxis = 0f;
	}
}

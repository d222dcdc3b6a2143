/*
 * Holds a 2D velocity, ground-contact flags and facing for moving objects, with setters exposed to
 * derived movement code through protected properties and a virtual movement hook.
 */
using UnityEngine;

public class DynamicObject : MonoBehaviour
{

	private Vector2 v2_currentVelocity;
	private bool b_isGrounded;
	private bool b_touchedInGround;
	private bool b_leaveTheGround;
	private bool b_inAir;
	
	public float f_weight = 1f;
	
	private bool b_right = true;
	
	
	public Vector2 GetCurrentVelocity()
	{
		return v2_currentVelocity;
	}
	
	/// <summary>
	/// The Vector3 overload copies only x and y; z is dropped.
	/// </summary>
	public void SetCurrentVelocity(Vector3 velocity)
	{
		SetCurrentXVelocity(velocity.x);
		SetCurrentYVelocity(velocity.y);
	}
	
	public void SetCurrentVelocity(Vector2 velocity)
	{
		v2_currentVelocity = velocity;
	}
	
	public void SetCurrentVelocity(float x, float y)
	{
		v2_currentVelocity.x = x;
		v2_currentVelocity.y = y;
	}
	
	public void SetCurrentXVelocity(float x)
	{
		v2_currentVelocity.x = x;
	}
	
	public void SetCurrentYVelocity(float y)
	{
		v2_currentVelocity.y = y;
	}
	
	public void SetTransformPosition(Vector2 position)
	{
		transform.position = position;
	}
	
	public Vector2 GetPosition()
	{
		// Converting to Vector2 discards the transform's z.
		return transform.position;
	}
	
	public bool InAir
	{ 
		get { return b_inAir;} 
		protected set{ b_inAir= value; }
	}
	
	public bool IsGrounded
	{ 
		get { return b_isGrounded;} 
		// Transitions raise one-shot flags: false to true sets TouchedInGround, true to false sets
		// LeaveTheGround. Nothing in this class resets them to false.
		protected set
		{ 
			if( value && !IsGrounded )
			{
				TouchedInGround = true;
			}
			else if( !value && IsGrounded )
			{
				LeaveTheGround = true;
			}
			b_isGrounded= value; 
		}
	}
	
	public bool TouchedInGround
	{ 
		get { return b_touchedInGround;} 
		protected set{ b_touchedInGround= value; }
	}
	public bool LeaveTheGround
	{ 
		get { return b_leaveTheGround;} 
		protected set{ b_leaveTheGround= value; }
	}
	
	public bool OrientationIsRight {
		get { return b_right; } 
		protected set { b_right = value; }
	}
	
	public void ForceOrientation(bool isRight)
	{
		OrientationIsRight = isRight;
	}
	
	public float GetFrameTime()
	{
		return Time.deltaTime;
	}
	
	/// <summary>
	/// Empty here; derived classes override it with their movement.
	/// </summary>
	protected virtual void MovementProcessor()
	{
		
	}
}

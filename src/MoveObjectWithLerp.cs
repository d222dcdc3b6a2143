/*
 * Moves a target object back and forth between two points, accelerating toward the next point and
 * braking once it comes within a margin.
 */
using UnityEngine;

public class MoveObjectWithLerp : MonoBehaviour
{
	[Header("Setup")]
	public GameObject go_target;
	public GameObject go_point1;
	public GameObject go_point2;
	public bool b_goTo2First;
	public float f_maxSpeed;
	public float f_accel;
	public float f_desAccel;
	public float f_invertPowerMargin;

	private bool b_authorizeTest = false;
	private bool b_debitSpeed = false;
	private float f_currentSpeed;
	private Vector3 v3_direction;
	private bool b_goToPoint1 = true;
	
	// Use this for initialization
	void Start ()
	{
		// Unparents this object at start; Reset then reads all three objects without null checks.
		transform.parent = null;
		Reset();
	}

	void Update()
	{
		if( go_target == null || go_point1 == null || go_point2 == null || !b_authorizeTest )
			return;

		if( GameController.IsPaused() )
			return;

		GameObject go_nextPoint = go_point1;

		if( !b_goToPoint1 )
		{
			go_nextPoint = go_point2;
		}

		// Check speed target
		if( !b_debitSpeed )
		{
			// Accelerating phase: speed rises by f_accel per second and is clamped to f_maxSpeed.
			if( f_currentSpeed < f_maxSpeed )
			{
				f_currentSpeed += (f_accel * Time.deltaTime);
			}

			if( f_currentSpeed > f_maxSpeed )
			{
				f_currentSpeed = f_maxSpeed;
			}
		}
		else
		{
			// Braking phase: speed keeps falling, and the object keeps moving along the same
			// direction until the speed goes negative.
			f_currentSpeed -= (f_desAccel * Time.deltaTime);
		}

		// Speed is scaled by the world scale, so f_maxSpeed 2 moves 2 * 25 = 50 world units per
		// second.
		go_target.transform.position = go_target.transform.position + (v3_direction * f_currentSpeed * GlobalInfo.C_f_worldScale * Time.deltaTime);

		// Braking starts from full speed inside the margin. For example, max 2 and desAccel 4 take
		// 0.5 s and travel 12.5 world units, which can carry the object past the point.
		if( (go_target.transform.position - go_nextPoint.transform.position).magnitude < f_invertPowerMargin && !b_debitSpeed )
		{
			b_debitSpeed = true;
			f_currentSpeed = f_maxSpeed;
		}
		else if( f_currentSpeed < 0f && b_debitSpeed )
		{
			b_debitSpeed = false;
			b_goToPoint1 = !b_goToPoint1;
			
			if( b_goToPoint1 )
			{
				v3_direction = (go_point1.transform.position - go_target.transform.position).normalized;
			}
			else
			{
				v3_direction = (go_point2.transform.position - go_target.transform.position).normalized;
			}
		}
	}

	public void EnableMoveObject()
	{
		b_authorizeTest = true;
	}

	public void DisableMoveObject()
	{
		b_authorizeTest = false;
	}

	public void Reset()
	{
		b_authorizeTest = false;
		f_currentSpeed = 0f;
		// Chooses the first destination, and Reset also blocks movement until EnableMoveObject is
		// called.
		b_goToPoint1 = !b_goTo2First;

		if( b_goToPoint1 )
		{
			v3_direction = (go_point1.transform.position - go_target.transform.position).normalized;
		}
		else
		{
			v3_direction = (go_point2.transform.position - go_target.transform.position).normalized;
		}
	}

}

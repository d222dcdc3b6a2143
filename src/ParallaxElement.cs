/*
 * Scrolls a background layer opposite to a given speed, with per-axis factors, and jumps it behind
 * another layer once it passes a limit, forming a loop.
 */
using UnityEngine;

public class ParallaxElement : MonoBehaviour
{
	[Header("Setup")]
	public float f_speedX = 1f;
	public float f_speedY = 1f;
	public GameObject go_myLimit;
	public GameObject go_targetLimit;

	[Header("Follow")]
	public ParallaxElement pe_follow;
	public GameObject go_followRef;

	private Vector3 v3_startPosition;

	// Use this for initialization
	void Start ()
	{
		v3_startPosition = transform.position;
	}
	
	public void Restart()
	{
		transform.position = v3_startPosition;
	}

	public void UpdatePosition(Vector3 speed )
	{
		// Moves opposite to the speed. With f_speedX 0.5, a speed x of 4 shifts the layer 2 units
		// left.
		transform.position = transform.position + (new Vector3(-speed.x * f_speedX, -speed.y * f_speedY,0f));
	}

	public void CheckLimits()
	{
		// When this layer's limit marker passes left of the target limit, it snaps to the followed
		// layer's reference point. All three references are required.
		if( go_myLimit.transform.position.x < go_targetLimit.transform.position.x )
		{
			transform.position = pe_follow.go_followRef.transform.position;
		}
	}
}

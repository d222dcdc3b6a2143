using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Follows the player along x with the offset the scene gave it, keeps its own height, shakes on
/// request and scrolls the parallax layers by its own x movement.
/// </summary>
public class GameplayCamera : MonoBehaviour
{
	[Header("Setup")]
	public Player player_target;
	public Camera cam_camera;
	public List<ParallaxElement> list_parallax = new List<ParallaxElement>();

	[Header("Shake")]
	public float f_shakeTime = 0.3f;
	public float f_shakePower = 0.2f;

	private Vector3 v3_startPosition;
	private float f_offsetX;
	private float f_currentShakeTime;

	void Awake()
	{
		if( cam_camera == null )
			cam_camera = GetComponent<Camera>();
		if( player_target == null )
			player_target = FindObjectOfType<Player>();

		v3_startPosition = transform.position;

		if( player_target != null )
			f_offsetX = v3_startPosition.x - player_target.transform.position.x;
	}

	void LateUpdate()
	{
		if( player_target == null || GameController.IsPaused() )
			return;

		float f_newX = player_target.transform.position.x + f_offsetX;
		float f_deltaX = f_newX - transform.position.x;

		// The shake moves the view up and down around its height, dying away over f_shakeTime.
		float f_shakeY = 0f;
		if( f_currentShakeTime > 0f )
		{
			f_currentShakeTime -= Time.deltaTime;
			f_shakeY = (Time.frameCount % 2 == 0 ? 1f : -1f) * f_shakePower * Mathf.Clamp01(f_currentShakeTime / f_shakeTime);
		}

		transform.position = new Vector3(f_newX, v3_startPosition.y + f_shakeY, v3_startPosition.z);

		if( f_deltaX == 0f )
			return;

		for( int i = 0; i < list_parallax.Count; i++ )
		{
			if( list_parallax[i] == null )
				continue;

			list_parallax[i].UpdatePosition(new Vector3(f_deltaX, 0f, 0f));
		}

		// Every layer moves before any loops, so a looping layer joins its partner where it now stands.
		for( int i = 0; i < list_parallax.Count; i++ )
		{
			if( list_parallax[i] != null )
				list_parallax[i].CheckLimits();
		}
	}

	public void Shake()
	{
		f_currentShakeTime = f_shakeTime;
	}

	/// <summary>
	/// Back to the start position, with no shake, and every parallax layer back to its start.
	/// </summary>
	public void ResetCamera()
	{
		f_currentShakeTime = 0f;
		transform.position = v3_startPosition;

		for( int i = 0; i < list_parallax.Count; i++ )
		{
			if( list_parallax[i] != null )
				list_parallax[i].Restart();
		}
	}

	/// <summary>
	/// True when pos.x lies between the left edge plus leftMargin and the right edge plus
	/// rightMargin; a negative left margin widens the view. Only x is tested.
	/// </summary>
	public bool CheckObjecInside(Vector3 pos, float leftMargin, float rightMargin)
	{
		return pos.x >= GetLeftEdge() + leftMargin && pos.x <= GetRightEdge() + rightMargin;
	}

	public float GetLeftEdge()
	{
		return transform.position.x - GetHalfWidth();
	}

	public float GetRightEdge()
	{
		return transform.position.x + GetHalfWidth();
	}

	public float GetBottomEdge()
	{
		return transform.position.y - cam_camera.orthographicSize;
	}

	private float GetHalfWidth()
	{
		return cam_camera.orthographicSize * cam_camera.aspect;
	}
}

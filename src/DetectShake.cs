/*
 * Detects a phone shake from the accelerometer and flips the game controller's polarity, then
 * ignores input for a short cooldown.
 */
using UnityEngine;

public class DetectShake : MonoBehaviour
{
	public GameController controller_gameController;
	public float f_ignoreShakeTime = 0.25f;

	private float lowPassFilterFactor;
	private Vector3 lowPassValue;
	private float accelerometerUpdateInterval = 1f / 60f;
	private float lowPassKernelWidthInSeconds = 1f;
	private float shakeDetectionThreshold = 1.25f;
	private float f_currentIgnoreShakeTime = 0f;

	// Use this for initialization
	void Start ()
	{
		// Blend weight per frame: (1/60) / 1 ≈ 0.0167, so the low-pass value drifts slowly toward
		// the current acceleration.
		lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
		// Squared once so it can be compared with sqrMagnitude: 1.25 becomes 1.5625.
		shakeDetectionThreshold *= shakeDetectionThreshold;
		lowPassValue = Input.acceleration;

		if( controller_gameController == null )
		{
			controller_gameController = FindObjectOfType<GameController>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( controller_gameController == null || GameController.IsPaused() || StaticMethods.InFade())
			return;

		if( f_currentIgnoreShakeTime > 0f )
		{
			f_currentIgnoreShakeTime -= Time.deltaTime;
			return;
		}
		else
		{
			f_currentIgnoreShakeTime = 0f;
		}


		Vector3 v_acceleration = Input.acceleration;
		lowPassValue = Vector3.Lerp(lowPassValue, v_acceleration, lowPassFilterFactor);
		// Difference from the slow average keeps only sudden changes, which is what counts as a
		// shake.
		Vector3 v_deltaAcceleration = v_acceleration - lowPassValue;

		if( v_deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold )
		{
			controller_gameController.SwithPolarity();

			// Cooldown so a single shake does not flip polarity on several consecutive frames.
			f_currentIgnoreShakeTime = f_ignoreShakeTime;
		}
	}
}

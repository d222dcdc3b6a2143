using UnityEngine;

public class PauseAnimations : MonoBehaviour
{
	private tk2dSpriteAnimator sprAnim_animator;

	// Use this for initialization
	void Start ()
	{
		sprAnim_animator = GetComponent<tk2dSpriteAnimator>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( sprAnim_animator == null )
			return;

		// Mirrors the global pause state every frame so tk2d animations freeze with the game.
		sprAnim_animator.Paused = GameController.IsPaused();
	}
}

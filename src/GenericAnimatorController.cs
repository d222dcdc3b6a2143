using UnityEngine;

/// <summary>
/// Plays a character's clips on its tk2d animator and turns it to face its way; subclasses pick
/// the clip from their character's state.
/// </summary>
public abstract class GenericAnimatorController : MonoBehaviour
{
	[Header("Generic Setup")]
	public tk2dSpriteAnimator anim_animator;
	public GameObject go_flipWithSprite;
	public ParticleSystem particle_death;

	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> ANIMATION_COMPLETED;
	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> ANIMATION_TRIGGER;

	protected Quaternion q_right = Quaternion.identity;
	protected Quaternion q_left = Quaternion.Euler(0f, 180f, 0f);

	public virtual void Start()
	{
		if( anim_animator == null )
			return;

		anim_animator.AnimationCompleted += AnimationCompleted;
		anim_animator.AnimationEventTriggered += AnimationEventTriggered;
	}

	public abstract void UpdateAnimations();

	protected abstract void ChangePlayerOrientation();

	/// <summary>
	/// Plays the clip from its first frame when AuthorizeAnimation allows it, or always when forced.
	/// </summary>
	public void PlayAnimation(string name, bool locked, bool force)
	{
		if( anim_animator == null )
			return;

		if( force || AuthorizeAnimation.AuthorizePlayAnimation(anim_animator, name, locked) )
		{
			anim_animator.PlayFromFrame(name, 0);
		}
	}

	public void AnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		if( ANIMATION_COMPLETED != null )
			ANIMATION_COMPLETED.Invoke(animator, clip);
	}

	private void AnimationEventTriggered(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
	{
		if( ANIMATION_TRIGGER != null )
			ANIMATION_TRIGGER.Invoke(animator, clip, frame);
	}

	public void PlayDeathParticles()
	{
		if( particle_death != null )
			particle_death.Play();
	}

	public tk2dSprite GetSprite()
	{
		if( anim_animator == null )
			return null;

		return anim_animator.GetComponent<tk2dSprite>();
	}
}

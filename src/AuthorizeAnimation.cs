/*
 * Decides whether a tk2d sprite animator may start a named clip, and looks up sprite definitions
 * by name in a collection.
 */
using UnityEngine;

public class AuthorizeAnimation
{
	public static bool AuthorizePlayAnimation(tk2dSpriteAnimator animator, string animationName, bool lockedAnimation)
	{
		bool b_anim = false;
		
		if( animator == null )
		{
			// Error
			return false;
		}

		// Authorize animation on animation state
		if(  animator.CurrentClip != null )
		{
			// Replaying the clip already set is allowed only once its frame index has left the
			// clip's range, and only when the request is not locked; with 8 frames, a CurrentFrame
			// of 8 or -1 counts as outside.
			bool b_sameAnimation = animator.CurrentClip.name == animationName?true:false;
			
			if( b_sameAnimation )
			{
				// Check if same animation finish to 
				b_anim = false;
				if( animator.CurrentFrame < 0 || animator.CurrentFrame >= animator.CurrentClip.frames.Length)
				{
					if( !lockedAnimation )
						b_anim = true;
					else
						b_anim = false;
				}
			}				
			else if( animator.GetClipIdByName(animationName) != -1)
			{
				b_anim = true;
			}
			
		}
		else 
		{			
			if( animator.GetClipIdByName(animationName) != -1)
			{
				b_anim = true;
			}
		}
	
		return b_anim;
	}

	public static tk2dSpriteDefinition GetSpriteDefinition(tk2dSpriteCollectionData data, string name)
	{
		// Returns null without querying the collection when either input is missing.
		if( data == null || string.IsNullOrEmpty(name))
			return null;

		tk2dSpriteDefinition sprite = data.GetSpriteDefinition(name);
		return sprite;
	}
}

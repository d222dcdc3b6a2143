/*
 * Plays one afterimage. It detaches a sprite at the source's position and frame, fades its alpha
 * to zero over a given time while pausing with the game, then hides it and reparents it to its
 * container.
 */
using UnityEngine;
using System.Collections;


public class ShadowTrailSprite : MonoBehaviour {

	public tk2dSprite spr_sprite;

	public GameObject go_container;

	private bool b_inAction = false;

	public void SetContainer(GameObject container)
	{
		go_container = container;
	}

	public void TurnOnShadow(tk2dSprite sprBase, float starAlpha, float time)
	{
		if( spr_sprite == null || sprBase == null )
			return;
		
		spr_sprite.gameObject.SetActive(true);
		// The busy flag is set inside the coroutine, on its first step.
		StartCoroutine(Shadow(sprBase, starAlpha, time));
	}

	private IEnumerator Shadow(tk2dSprite sprBase, float startAlpha, float time)
	{
		b_inAction = true;
		// Detached so the shadow stays in place in the world while the source moves on.
		spr_sprite.transform.parent = null;
		spr_sprite.transform.rotation = sprBase.transform.rotation;
		spr_sprite.transform.position = sprBase.transform.position;

		spr_sprite.gameObject.SetActive(true);
		
		// Copies the source's current sprite from its collection.
		spr_sprite.SetSprite(sprBase.Collection,sprBase.spriteId);

		// Fade rate is alpha per second: 0.3 / 0.3 = 1, so the shadow fades out in about 0.3 s. A
		// time of 0 gives an infinite rate.
		float fadeFactor = startAlpha/time;
		float alpha = startAlpha;
		while( alpha > 0f )
		{
			// Holds the current alpha while the game is paused.
			while( GameController.IsPaused() )
			{
				yield return null;
			}
			
			spr_sprite.color = new Color( spr_sprite.color.r, spr_sprite.color.g, spr_sprite.color.b, alpha );
			alpha -= fadeFactor * Time.deltaTime;
			yield return null;
		}		
		
		spr_sprite.gameObject.SetActive(false);
		// Requires the container set by SetContainer.
		spr_sprite.transform.parent = go_container.transform;
		b_inAction = false;
	}

	public void Reset()
	{
		if( spr_sprite == null )
			return;

		// Stops a running fade so it cannot later deactivate a shadow that has been reused.
		StopAllCoroutines();		
		spr_sprite.gameObject.SetActive(false);
		spr_sprite.transform.parent = go_container.transform;

		b_inAction = false;
	}

	public bool GetShadowInAction()
	{
		return b_inAction;
	}

}

/*
 * Emits fading afterimages of a target sprite at a fixed interval, taking the next idle sprite
 * from a pool of shadow sprites; if every sprite is busy, it restarts one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowTrail : MonoBehaviour
{
	[Header("Setup")]
	public tk2dSprite spr_target;
	public float f_timeBetweenShadowns;

	public List<ShadowTrailSprite> list_shadowns = new List<ShadowTrailSprite>();

	public float f_startAlpha = 0.3f;
	public float f_shadowTime = 0.3f;

	public bool b_authorizeCreation = false;
	
	private float f_currentTime;

	// Use this for initialization
	void Start ()
	{
		// The first shadow appears one full interval after start.
		f_currentTime = f_timeBetweenShadowns;

		for( int i = 0; i < list_shadowns.Count; i++ )
		{
			if( list_shadowns[i] == null )
				continue;
			
			// Gives each pool sprite a parent to return to when its fade ends.
			list_shadowns[i].SetContainer(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( !b_authorizeCreation || GameController.IsPaused() )
			return;
		
		// No shadows are emitted while the game state is OUT_GAME.
		if( GameController.Instance != null && GameController.Instance.GetGameState() == GameController.GAME_STATE.OUT_GAME)
			return;

		f_currentTime -= Time.deltaTime;

		if( f_currentTime > 0f )
			return;
		
		// The timer restarts at the full interval, so any leftover overshoot is discarded.
		f_currentTime = f_timeBetweenShadowns;

		bool b_shadow = false;

		// Uses the first pool sprite that is not fading.
		for( int i = 0; i < list_shadowns.Count; i++ )
		{
			if( list_shadowns[i] == null )
				continue;

			if( list_shadowns[i].GetShadowInAction() )
				continue;

			list_shadowns[i].TurnOnShadow(spr_target,f_startAlpha,f_shadowTime);
			b_shadow = true;
			break;
		}

		if( b_shadow )
			return;

		// All sprites are busy, so the first non-null one is cut short and reused.
		for( int i = 0; i < list_shadowns.Count; i++ )
		{
			if( list_shadowns[i] == null )
				continue;

			list_shadowns[i].Reset();
			list_shadowns[i].TurnOnShadow(spr_target,f_startAlpha,f_shadowTime);
			break;
		}
	}

	public void TurnOnOffTrail(bool turnOn)
	{
		b_authorizeCreation = turnOn;
	}
}

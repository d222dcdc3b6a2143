/*
 * Darkens a list of sprites while a tk2d UI button is held and restores them on release, with both
 * colors using the same configured alpha.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonChangeColor : MonoBehaviour
{
	[Header("Setup")]
	public tk2dUIItem ui_button;
	public List<tk2dBaseSprite> list_sprite = new List<tk2dBaseSprite>();
	public float f_alpha = 1f;

	private Color color_up = Color.white;
	/// <summary>
	/// Pressed color: half-brightness grey.
	/// </summary>
	private Color color_down = new Color(0.5f,0.5f,0.5f);

	// Use this for initialization
	void Start ()
	{
		color_up.a = f_alpha;
		color_down.a = f_alpha;

		ui_button.OnDown += OnDown;
		ui_button.OnUp += OnRelease;
		ui_button.OnRelease += OnRelease;
		
		// Sets the released color at start so the sprites begin in the up state.
		OnRelease();
	}

	private void OnDown()
	{
		if( list_sprite == null )
			return;

		for(int i = 0; i < list_sprite.Count; i++)
		{
			// A null entry ends the loop, so sprites after it keep their previous color.
			if( list_sprite[i] == null )
				return;

			list_sprite[i].color = color_down;
		}
	}

	private void OnRelease()
	{
		for(int i = 0; i < list_sprite.Count; i++)
		{
			if( list_sprite[i] == null )
				return;
			
			list_sprite[i].color = color_up;
		}
	}
}

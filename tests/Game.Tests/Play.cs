using System;
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Starts the example's scenes for a test, as the console host does.
	/// </summary>
	public static class Play
	{
		/// <summary>
		/// A new host (fresh engine and prefs), the control type saved, the scene loaded and its
		/// start fade played out: the level is IN_GAME.
		/// </summary>
		public static GameHost Level(string scene = "LEVEL_01", string control = "swipe")
		{
			GameHost host = new GameHost();
			host.Run("control " + control);
			host.Run("scene " + scene);
			host.Frames(55);
			return host;
		}

		public static T Find<T>() where T : Component
		{
			return GameHost.Find<T>();
		}

		/// <summary>
		/// Every component of that type in the scene, on an active object or not.
		/// </summary>
		public static List<T> All<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach( GameObject go in EngineLoop.AllObjects() )
			{
				T component = go.GetComponent<T>();
				if( component != null )
					list.Add(component);
			}
			return list;
		}

		/// <summary>
		/// Runs frames until done holds, and fails when it does not within max frames.
		/// </summary>
		public static void RunUntil(GameHost host, Func<bool> done, int max = 600)
		{
			for( int i = 0; i < max && !done(); i++ )
				host.Frames(1);
			Assert.True(done());
		}

		/// <summary>
		/// Puts the player at the goal and runs until the win panel's buttons show, then one frame
		/// more for the ad that follows them; returns the status.
		/// </summary>
		public static string Win(GameHost host)
		{
			Teleport(Find<Player>(), 134.5f, 1f);
			RunUntil(host, () => Find<InGameHUD>().go_buttons.activeSelf);
			host.Frames(1);
			return host.Run("status");
		}

		public static GameObject Named(string name)
		{
			foreach( GameObject go in EngineLoop.AllObjects() )
			{
				if( go.name == name )
					return go;
			}
			return null;
		}

		/// <summary>
		/// Gives the player an input that holds nothing, so it stands still.
		/// </summary>
		public static void StandStill(Player player)
		{
			player.baseIn_input = player.gameObject.AddComponent<BaseInput>();
		}

		public static void Teleport(Component target, float x, float y)
		{
			target.transform.position = new Vector3(x, y, 0f);
		}
	}
}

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

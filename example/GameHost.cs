// The host's side of the engine: it runs frames, feeds touches, the accelerometer, button presses
// and clicks to the game, and reports the game's status.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public class GameHost
	{
		public const float C_f_frameTime = 0.02f;

		private static readonly Vector2 v2_touchOrigin = new Vector2(640f, 360f);

		public GameHost(string prefsPath = null)
		{
			// A new run starts from a fresh domain, as the engine's play mode does: no object, no
			// ad shown, no level queued and no screen fade running.
			EngineLoop.Reset();
			InterstitialAd.ShowCount = 0;
			LoadLevel.S_str_level = string.Empty;
			typeof(StaticMethods).GetField("b_inFade", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			if( prefsPath != null )
				PlayerPrefs.SetFilePath(prefsPath);
			Scenes.Register();
		}

		/// <summary>
		/// Carries out one command line and returns the status that follows it.
		/// </summary>
		public string Run(string line)
		{
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string str_extra = string.Empty;
			switch( words[0] )
			{
				case "frames":
					Frames(int.Parse(words[1]));
					break;
				case "tap":
					Swipe(0f, 0f);
					break;
				case "swipe":
					Swipe(Number(words[1]), Number(words[2]));
					break;
				case "press":
					Press(words[1]);
					break;
				case "shake":
					Input.SetAcceleration(new Vector3(3f, 0f, 0f));
					Frames(1);
					Input.SetAcceleration(Vector3.zero);
					break;
				case "click":
					str_extra = Click(words[1]);
					break;
				case "focus":
					EngineLoop.SendMessageToAll("OnApplicationFocus", words[1] != "off");
					break;
				case "control":
					Save.SetControllerType(words[1] == "button" ? GameController.CONTROL_TYPE.BUTTON : GameController.CONTROL_TYPE.SWIPE);
					break;
				case "scene":
					SceneManager.LoadSceneAsync(words[1]);
					Frames(1);
					break;
				case "gizmos":
					Gizmos.Drawn.Clear();
					EngineLoop.DrawGizmos();
					str_extra = "gizmos: " + string.Join("; ", Gizmos.Drawn) + "\n";
					break;
				case "status":
					break;
				default:
					return "unknown command: " + words[0];
			}
			return str_extra + Status();
		}

		static float Number(string word)
		{
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		public void Frames(int count)
		{
			for( int i = 0; i < count; i++ )
				EngineLoop.Step(C_f_frameTime);
		}

		/// <summary>
		/// A finger goes down in one frame and lifts DX, DY pixels away in the next; a tap lifts
		/// where it went down.
		/// </summary>
		public void Swipe(float dx, float dy)
		{
			Input.SetTouches(new Touch { fingerId = 0, position = v2_touchOrigin, phase = TouchPhase.Began });
			Frames(1);
			Input.SetTouches(new Touch { fingerId = 0, position = v2_touchOrigin + new Vector2(dx, dy), phase = TouchPhase.Ended });
			Frames(1);
			Input.SetTouches();
		}

		/// <summary>
		/// Holds one of the touch buttons for a frame, then lets it go for a frame.
		/// </summary>
		public void Press(string button)
		{
			TouchInput touch = Find<TouchInput>();
			if( touch == null )
				return;

			tk2dUIItem item = button == "jump" ? touch.btn_jump : button == "dash" ? touch.btn_dash : button == "dp" ? touch.btn_dp : touch.btn_stomp;
			item.Press();
			Frames(1);
			item.Release();
			Frames(1);
		}

		/// <summary>
		/// Calls the public method of that name on the first behaviour of the scene that has one,
		/// as a button's message would.
		/// </summary>
		public string Click(string method)
		{
			foreach( GameObject go in EngineLoop.AllObjects() )
			{
				foreach( MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>() )
				{
					MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
					if( info == null )
						continue;

					info.Invoke(behaviour, null);
					return string.Empty;
				}
			}
			return "nothing answers " + method + "\n";
		}

		/// <summary>
		/// The first component of that type in the scene, on an active object or not.
		/// </summary>
		public static T Find<T>() where T : Component
		{
			foreach( GameObject go in EngineLoop.AllObjects() )
			{
				T component = go.GetComponent<T>();
				if( component != null )
					return component;
			}
			return null;
		}

		public string Status()
		{
			StringBuilder text = new StringBuilder();
			text.AppendFormat(CultureInfo.InvariantCulture, "scene {0} frame {1}", SceneManager.ActiveSceneName, Time.frameCount);

			Player player = Find<Player>();
			if( player != null )
				text.AppendFormat(CultureInfo.InvariantCulture, " | player x {0:0.00} y {1:0.00} {2} lives {3} combo {4}",
					player.transform.position.x, player.transform.position.y, player.GetPlayerState(), player.GetLives(), player.GetComboCount());

			GameController controller = Find<GameController>();
			if( controller != null )
				text.AppendFormat(CultureInfo.InvariantCulture, " | {0} paused {1} polarity {2} | bar {3:0.00} rating {4}",
					controller.GetGameState(), GameController.IsPaused() ? "yes" : "no", GameController.IsPositive() ? "+" : "-",
					controller.GetCurrentBarValue(), controller.GetRating());

			InGameHUD hud = Find<InGameHUD>();
			if( hud != null )
				text.Append(" | hud " + Panel(hud));

			int i_alive = 0, i_enemies = 0;
			foreach( GameObject go in EngineLoop.AllObjects() )
			{
				Enemy enemy = go.GetComponent<Enemy>();
				if( enemy == null )
					continue;
				i_enemies++;
				if( enemy.GetEnemyState() != Enemy.ENEMY_STATE.DEATH )
					i_alive++;
			}
			if( i_enemies > 0 )
				text.AppendFormat(" | enemies {0}/{1}", i_alive, i_enemies);

			text.Append("\n  played [" + string.Join(", ", AudioSource.History) + "]");
			AudioSource.History.Clear();
			if( SoundController.Instance != null && SoundController.Instance.audioS_bgm.clip != null )
				text.AppendFormat(CultureInfo.InvariantCulture, " music {0} volume {1:0.00}", SoundController.Instance.audioS_bgm.clip.name, SoundController.Instance.audioS_bgm.volume);
			text.AppendFormat(" | ads {0} vibrations {1} url {2}", InterstitialAd.ShowCount, Handheld.VibrateCount,
				string.IsNullOrEmpty(Application.lastOpenedURL) ? "-" : Application.lastOpenedURL);
			text.Append(" | saved " + PlayerPrefs.GetString("Levels", "-"));

			EndingController ending = Find<EndingController>();
			if( ending != null )
				text.Append("\n  ending \"" + ending.txt_text.text.Replace("\n", "\\n") + "\"");
			return text.ToString();
		}

		static string Panel(InGameHUD hud)
		{
			if( hud.go_pauseHud.activeSelf )
				return "PAUSE";
			if( hud.go_winHud.activeSelf )
				return hud.go_buttons.activeSelf ? "WIN (buttons)" : "WIN";
			if( hud.go_loseHud.activeSelf )
				return "LOSE";
			if( hud.tutorial_tutorialContent.gameObject.activeSelf )
				return "TUTORIAL";
			return "GAMEPLAY";
		}
	}
}

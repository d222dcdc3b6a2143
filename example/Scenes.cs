// The scenes the host builds, in place of the engine's scene files: every level under its level
// name, "Loading" and "Ending". "Main" and "LevelSelect" hold no script here and stay empty.
// The inspector values below are the scenes' data.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class Scenes
	{
		public const int C_i_groundLayer = 8;
		public const int C_i_playerLayer = 9;

		public static void Register()
		{
			foreach( Level.LEVEL_ID id in Enum.GetValues(typeof(Level.LEVEL_ID)) )
			{
				Level.LEVEL_ID levelId = id;
				SceneManager.RegisterSceneBuilder(id.ToString(), () => LevelScene.Build(levelId));
			}
			SceneManager.RegisterSceneBuilder("Loading", () => New("Loading", null, 0f, 0f).AddComponent<LoadLevel>());
			SceneManager.RegisterSceneBuilder("Ending", BuildEnding);
		}

		static void BuildEnding()
		{
			GameObject go_root = New("Ending", null, 0f, 0f);
			EndingController ending = go_root.AddComponent<EndingController>();
			ending.f_runSpeed = 4f;
			ending.str_run = "run";
			ending.str_idle = "idle";
			ending.go_ninja = New("Ninja", go_root.transform, -6f, 0f);
			ending.sprAnim_ninja = Animator(ending.go_ninja, Clip("run", 10, true, 4), Clip("idle", 10, true, 2));
			ending.go_runLimit = New("RunLimit", go_root.transform, 0f, 0f);
			Fill(ending, go_root.transform);
			ending.spr_fade.color = Color.black;
			ending.spr_alphaBg.gameObject.SetActive(false);
			BuildSound();
		}

		/// <summary>
		/// The sound player, kept across scenes once made, as the title scene would make it.
		/// </summary>
		public static void BuildSound()
		{
			if( SoundController.Instance != null )
				return;

			GameObject go_sound = New("SoundController", null, 0f, 0f);
			Fill(go_sound.AddComponent<SoundController>(), go_sound.transform);
		}

		public static GameObject New(string name, Transform parent, float x, float y)
		{
			GameObject go = new GameObject(name);
			if( parent != null )
				go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		public static BoxCollider Box(GameObject go, float cx, float cy, float sx, float sy, bool trigger)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(cx, cy, 0f);
			box.size = new Vector3(sx, sy, 1f);
			box.isTrigger = trigger;
			return box;
		}

		/// <summary>
		/// Gives every unassigned public field of an object type (GameObject, a component, an audio
		/// clip) a new child object of that name, as a scene's hierarchy would.
		/// </summary>
		public static T Fill<T>(T component, Transform parent) where T : Component
		{
			foreach( FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance) )
			{
				if( field.GetValue(component) as UnityEngine.Object != null )
					continue;

				if( field.FieldType == typeof(AudioClip) )
				{
					field.SetValue(component, new AudioClip(field.Name));
					continue;
				}

				if( field.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(field.FieldType) )
					continue;

				GameObject go_child = New(field.Name, parent, 0f, 0f);
				if( field.FieldType == typeof(GameObject) )
					field.SetValue(component, go_child);
				else if( field.FieldType == typeof(Transform) )
					field.SetValue(component, go_child.transform);
				else
					field.SetValue(component, AddComponent(go_child, field.FieldType));
			}
			return component;
		}

		static Component AddComponent(GameObject go, Type type)
		{
			MethodInfo add = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type);
			return (Component)add.Invoke(go, null);
		}

		public static tk2dSpriteAnimationClip Clip(string name, float fps, bool loop, int frames, int eventFrame = -1, string eventInfo = "")
		{
			tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
			clip.name = name;
			clip.fps = fps;
			clip.wrapMode = loop ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once;
			clip.frames = new tk2dSpriteAnimationFrame[frames];
			for( int i = 0; i < frames; i++ )
			{
				clip.frames[i] = new tk2dSpriteAnimationFrame();
				clip.frames[i].triggerEvent = i == eventFrame;
				clip.frames[i].eventInfo = i == eventFrame ? eventInfo : "";
			}
			return clip;
		}

		/// <summary>
		/// A sprite with its animator: a blank sprite definition for each frame of each clip, named
		/// after the clip and the frame. The first clip is the default one.
		/// </summary>
		public static tk2dSpriteAnimator Animator(GameObject go, params tk2dSpriteAnimationClip[] clips)
		{
			List<tk2dSpriteDefinition> list_definitions = new List<tk2dSpriteDefinition>();
			foreach( tk2dSpriteAnimationClip clip in clips )
			{
				for( int i = 0; i < clip.frames.Length; i++ )
				{
					tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
					definition.name = clip.name + "_" + i;
					clip.frames[i].spriteId = list_definitions.Count;
					list_definitions.Add(definition);
				}
			}

			tk2dSprite sprite = go.AddComponent<tk2dSprite>();
			sprite.Collection = new tk2dSpriteCollectionData();
			sprite.Collection.spriteDefinitions = list_definitions.ToArray();

			tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
			animator.Library = new tk2dSpriteAnimation();
			animator.Library.clips = clips;
			go.AddComponent<PauseAnimations>();
			return animator;
		}
	}
}

/*
 * Loads the scene named in a static field asynchronously as soon as this object starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour {

	/// <summary>
	/// Must be set before the loader object starts, because Start reads it once.
	/// </summary>
	public static string S_str_level = string.Empty;
	IEnumerator Start () {
		AsyncOperation async = SceneManager.LoadSceneAsync(S_str_level);
		yield return async;
	}
}

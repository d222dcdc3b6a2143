using UnityEngine;

public class GlobalInfo
{
	/// <summary>
	/// Global flag shared across scenes through a static field.
	/// </summary>
	public static bool S_b_lastSceneIsTitleOrLevelSelect = false;

	public const float C_f_gravity = 10f;
	/// <summary>
	/// Speeds in MoveObjectWithLerp, and the velocities of the player, enemies and bullets, are
	/// multiplied by this value to get world units per second.
	/// </summary>
	public const float C_f_worldScale = 25f;
}

using UnityEngine;

/// <summary>
/// One level's saved progress: its id, the best rating reached and whether it is open to play.
/// </summary>
public class Level
{
	public enum LEVEL_ID
	{
		TUTORIAL_01 = 0,
		TUTORIAL_02,
		TUTORIAL_03,
		TUTORIAL_04,
		LEVEL_01,
		LEVEL_02,
		LEVEL_03,
		LEVEL_04,
		LEVEL_05,
		LEVEL_06,
		LEVEL_07,
		LEVEL_08,
		LEVEL_09,
		LEVEL_10,
		LEVEL_11,
		LEVEL_12,
		LEVEL_13,
		LEVEL_14,
		LEVEL_15,
		LEVEL_16,
		LEVEL_17,
		LEVEL_18,
		LEVEL_19,
		LEVEL_20,
		LEVEL_21,
		LEVEL_22,
		LEVEL_23,
		LEVEL_24
	}

	/// <summary>
	/// Ordered from worst to best, so Save can keep the higher of two ratings by comparing values.
	/// </summary>
	public enum RATING
	{
		NONE = 0,
		C,
		B,
		A,
		S
	}

	public LEVEL_ID enum_id;
	public RATING enum_rating;
	public bool b_unlocked;
}

/*
 * Wraps PlayerPrefs for settings flags, control type, the last level played and per-level
 * progress. Level progress is kept in one string of "id*rating*unlocked" entries separated by '|',
 * and each setter flushes to disk immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class Save : MonoBehaviour
{
	public static bool GetSFXEnable()
	{
		// A missing key reads as 1, so SFX starts enabled; any positive stored value counts as
		// enabled.
		int i_value = PlayerPrefs.GetInt("SFX",1);
		
		return i_value>0?true:false;
	}
	
	public static void SetSFXEnable(bool enable)
	{
		int i_set = enable?1:0;
		
		PlayerPrefs.SetInt("SFX", i_set);
		PlayerPrefs.Save();
		
		// Lets a running sound controller apply the change straight away.
		if( SoundController.Instance != null )
		{
			SoundController.Instance.UpdateEnables();			
		}
	}
	
	public static bool GetBGMEnable()
	{
		int i_value = PlayerPrefs.GetInt("BGM",1);
		
		return i_value>0?true:false;
	}
	
	public static void SetBGMEnable(bool enable)
	{
		int i_set = enable?1:0;
		
		PlayerPrefs.SetInt("BGM", i_set);
		PlayerPrefs.Save();
		
		if( SoundController.Instance != null )
		{
			SoundController.Instance.UpdateEnables();			
		}
	}

	public static bool GetVibrationEnable()
	{
		int i_value = PlayerPrefs.GetInt("Vibration",1);
		
		return i_value>0?true:false;
	}
	
	public static void SetVibrationEnable(bool enable)
	{
		int i_set = enable?1:0;
		
		PlayerPrefs.SetInt("Vibration", i_set);
		PlayerPrefs.Save();
	}
	
	public static GameController.CONTROL_TYPE GetControllerType()
	{
		// A missing key defaults to 1; a stored 1 casts to enum value 1, and any other stored
		// value casts to 0.
		GameController.CONTROL_TYPE type = (GameController.CONTROL_TYPE)((PlayerPrefs.GetInt("SwipeControl",1) == 1)?1:0);
		
		return type;
	}
	
	public static void SetControllerType(GameController.CONTROL_TYPE type)
	{
		// Only SWIPE is written as 1, which the reader turns back into enum value 1.
		int i_set = (type == GameController.CONTROL_TYPE.SWIPE)?1:0;
		
		PlayerPrefs.SetInt("SwipeControl", i_set);
		PlayerPrefs.Save();
	}
	
	public static bool GetFirstGame()
	{
		int i_value = PlayerPrefs.GetInt("First",1);
		
		return i_value>0?true:false;
	}
	
	public static void SetFirstGame(bool enable)
	{
		int i_set = enable?1:0;
		
		PlayerPrefs.SetInt("First", i_set);
		PlayerPrefs.Save();
	}

	public static void SaveLevel(Level level)
	{
		// "NoLevel" is the sentinel for "nothing saved yet".
		string str_levels = PlayerPrefs.GetString("Levels","NoLevel");
		string str_id = ((int)level.enum_id).ToString();
		string str_rating = ((int)level.enum_rating).ToString();
		string str_unlocked = level.b_unlocked?"1":"0";

		string str_final = str_id + "*" + str_rating + "*" + str_unlocked;

		if( str_levels == "NoLevel" )
		{
			str_levels = str_final;
		}
		else
		{
			char[] ch = {'|'};
			// Every entry is rebuilt into a new string, updating the matching id in place.
			string[] strSpl = str_levels.Split(ch);

			if( strSpl != null ) 
			{
				str_levels = string.Empty;
				bool b_new = true;
				// Update or Add
				for( int i = 0; i < strSpl.Length; i++ )
				{
					ch = new char[]{'*'};
					string[] strData = strSpl[i].Split(ch);
					// Entries that do not split into exactly three parts are left out of the
					// rebuilt string.
					if( strData.Length == 3 )
					{		
						// Same id
						if( strData[0] == str_id )
						{	
							b_new = false;

							// Update rating
							if( int.Parse(strData[1]) < (int)level.enum_rating )
							{
								strData[1] = ((int)level.enum_rating).ToString();
							}
						}

						// Set
						if( string.IsNullOrEmpty(str_levels) )
						{
							str_levels = strData[0] + "*" + strData[1] + "*" + strData[2];
						}
						else
						{
							str_levels = str_levels + "|" + strData[0] + "*" + strData[1] + "*" + strData[2];
						}
					}
				}

				// An id not found in the list is appended at the end.
				if( b_new )
				{
					// Append
					str_levels = str_levels + "|" + str_final;
				}
			}
		}

		PlayerPrefs.SetString("Levels", str_levels);
		PlayerPrefs.Save();
	}

	public static List<Level> GetSavedLevels()
	{
		List<Level> list = new List<Level>();

		string str_levels = PlayerPrefs.GetString("Levels","NoLevel");
		if( str_levels == "NoLevel" )
		{
			return list;
		}
		char[] ch = {'|'};
		string[] strSpl = str_levels.Split(ch);

		if( strSpl == null ) 
		{
			return list;
		}

		// Set
		foreach( string str in strSpl )
		{
			ch = new char[]{'*'};
			string[] strData = str.Split(ch);
			if( strData.Length == 3 )
			{
				Level l_level = new Level();
				// int.Parse throws a FormatException if a stored part is not numeric.
				l_level.enum_id = (Level.LEVEL_ID)int.Parse(strData[0]);
				l_level.enum_rating = (Level.RATING)int.Parse(strData[1]);
				l_level.b_unlocked = strData[2] == "1"?true:false;

				list.Add(l_level);
			}
		}
		return list;
	}

	public static Level GetSavedLevel(Level.LEVEL_ID id)
	{
		// Defaults returned when nothing matches: no rating, locked.
		Level l_level = new Level();
		l_level.enum_id = id;
		l_level.enum_rating = Level.RATING.NONE;
		l_level.b_unlocked = false;

		string str_levels = PlayerPrefs.GetString("Levels","NoLevel");
		if( str_levels == "NoLevel" )
		{

			return l_level;
		}
		char[] ch = {'|'};
		// Unlike GetSavedLevels, empty pieces are dropped here before parsing.
		string[] strSpl = str_levels.Split(ch,System.StringSplitOptions.RemoveEmptyEntries);

		if( strSpl == null ) 
		{
			return l_level;
		}

		// Set
		foreach( string str in strSpl )
		{
			ch = new char[]{'*'};
			string[] strData = str.Split(ch,System.StringSplitOptions.RemoveEmptyEntries);
			// The first entry with a matching id wins.
			if( strData.Length == 3 && int.Parse(strData[0]) == (int)id)
			{

				l_level.enum_id = (Level.LEVEL_ID)int.Parse(strData[0]);
				l_level.enum_rating = (Level.RATING)int.Parse(strData[1]);
				l_level.b_unlocked = strData[2] == "1"?true:false;
				
				return l_level;
			}
		}
		return l_level;
	}

	public static Level.LEVEL_ID GetLastPlayedLevel()
	{
		// A missing key gives level id 0.
		Level.LEVEL_ID id = (Level.LEVEL_ID)PlayerPrefs.GetInt("LastPlayerLevel",0);

		return id;
	}
	
	public static void SetLastLevel(Level.LEVEL_ID id)
	{
		int id_set = (int)id;
		
		PlayerPrefs.SetInt("LastPlayerLevel", id_set);
		PlayerPrefs.Save();
	}

	
}

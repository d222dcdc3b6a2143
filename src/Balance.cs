/*
 * Maps a level id to a fixed point value through one switch, with 100 for any id the switch does
 * not list.
 */
using UnityEngine;

public class Balance : MonoBehaviour
{
   /// <summary>
   /// Static, so callers need no Balance component in the scene. For example, LEVEL_12 returns 99
   /// and TUTORIAL_01 returns 25.
   /// </summary>
   public static int GetMaxPointBalance(Level.LEVEL_ID id)
    {
        // Default for ids with no case below. LEVEL_09, LEVEL_10, LEVEL_11, LEVEL_13 and LEVEL_16
        // set the same 100 explicitly, so removing those cases would not change their result.
        int i =  100;

        switch(id)
        {
            case Level.LEVEL_ID.TUTORIAL_01:
                i = 25;
                break;
            case Level.LEVEL_ID.TUTORIAL_02:
                i =  80;
                break;
            case Level.LEVEL_ID.TUTORIAL_03:
                i = 70;
                break;
            case Level.LEVEL_ID.TUTORIAL_04:
                i = 40;
                break;
            case Level.LEVEL_ID.LEVEL_01:
                i = 65;
                break;
            case Level.LEVEL_ID.LEVEL_02:
                i = 70;
                break;
            case Level.LEVEL_ID.LEVEL_03:
                i = 55;
                break;
            case Level.LEVEL_ID.LEVEL_04:
                i = 60;
                break;
            case Level.LEVEL_ID.LEVEL_05:
                i = 85;
                break;
            case Level.LEVEL_ID.LEVEL_06:
                i = 85;
                break;
            case Level.LEVEL_ID.LEVEL_07:
                i = 85;
                break;
            case Level.LEVEL_ID.LEVEL_08:
                i = 80;
                break;
            case Level.LEVEL_ID.LEVEL_09:
            i = 100;
                break;
            case Level.LEVEL_ID.LEVEL_10:
                i = 100;
                break;
            case Level.LEVEL_ID.LEVEL_11:
                i = 100;
                break;
            case Level.LEVEL_ID.LEVEL_12:
                i = 99;
                break;
            case Level.LEVEL_ID.LEVEL_13:
                i = 100;
                break;
            case Level.LEVEL_ID.LEVEL_14:
                i = 95;
                break;
            case Level.LEVEL_ID.LEVEL_15:
                i = 80;
                break;
            case Level.LEVEL_ID.LEVEL_16:
                i = 100;
                break;
            case Level.LEVEL_ID.LEVEL_17:
                i = 92;
                break;
            case Level.LEVEL_ID.LEVEL_18:
                i = 99;
                break;
            case Level.LEVEL_ID.LEVEL_19:
                i = 80;
                break;
            case Level.LEVEL_ID.LEVEL_20:
                i = 80;
                break;
            case Level.LEVEL_ID.LEVEL_21:
                i = 25;
                break;
            case Level.LEVEL_ID.LEVEL_22:
                i = 30;
                break;
            case Level.LEVEL_ID.LEVEL_23:
                i = 95;
                break;
            case Level.LEVEL_ID.LEVEL_24:
                i = 80;
                break;
            // Ids outside the listed tutorials and levels land here and keep the 100 set at the
            // top.
            default:
                break;
        }

        // Across the listed ids the result ranges from 25 (TUTORIAL_01, LEVEL_21) to 100.
        return i;
    }
}

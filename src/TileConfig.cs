/*
 * Describes one map tile: its type, its sprite and a table from numeric ids to sprite names.
 * CheckValidTile accepts an id by range for ground and platform tiles, or by exact match with i_id
 * for ids of 40 and above. UpdateSpriteById switches the sprite to the name listed for an id and
 * records that id in i_id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TileIDToSpriteName
{
    public int i_id;
    public string str_name;
}

public class TileConfig : MonoBehaviour
{
    public enum TILE_TYPE
    {
        GROUND = 0,
        ENEMY,
        ITEM,
        POSITIVE_PLATFORM,
        NEGATIVE_PLATFORM
    }

    [Header("Config")]
    public TILE_TYPE enum_tileType;
    public tk2dSprite spr_sprite;
    [Header("List ids to name")]
    public int i_id;
    public List<TileIDToSpriteName> list_idsToSprite = new List<TileIDToSpriteName>();

    public bool CheckValidTile(int id)
    {
        bool b_valid = false;

        // Id 30 is valid only on a POSITIVE_PLATFORM tile, id 45 on a tile of any type whose i_id
        // is 45, and id 0 or below never.
        if (id >= 1 && id <= 25 && enum_tileType == TILE_TYPE.GROUND)
        {
            b_valid = true;
        }
        else if (id >= 26 && id <= 32 && enum_tileType == TILE_TYPE.POSITIVE_PLATFORM)
        {
            b_valid = true;
        }
        else if (id >= 33 && id <= 39 && enum_tileType == TILE_TYPE.NEGATIVE_PLATFORM)
        {
            b_valid = true;
        }
        else if (id >= 40 && i_id == id)
        {
            b_valid = true;
        }

        return b_valid;
    }

    public void UpdateSpriteById(int id)
    {
        // Without a sprite the method returns before touching i_id.
        if (spr_sprite == null)
            return;

        // The loop has no break, so when several entries share an id the last one's name wins; an
        // unmatched id leaves both sprite and i_id unchanged.
        foreach (TileIDToSpriteName data in list_idsToSprite)
        {
            if (data == null)
                continue;

            if (data.i_id != id)
                continue;

            spr_sprite.SetSprite(data.str_name);
            i_id = id;
        }
    }
}

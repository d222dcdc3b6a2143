// Stand-in for the 2D Toolkit (tk2d) plug-in's API: sprite definitions and the collection holding them.
using UnityEngine;

/// <summary>One sprite of a collection: its name and the named points (custom colliders) drawn on it.</summary>
public class tk2dSpriteDefinition
{
    /// <summary>A named shape placed on the sprite; the game reads its name and its origin.</summary>
    public class ColliderData
    {
        public string name = "";
        public Vector3 origin;
    }

    public string name = "";
    public ColliderData[] customColliders = new ColliderData[0];
}

/// <summary>A sprite collection: its definitions, found by index (the sprite id) or by name.</summary>
public class tk2dSpriteCollectionData
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    /// <summary>The index of the first definition with that name, or -1.</summary>
    public int GetSpriteIdByName(string name)
    {
        if (spriteDefinitions == null || name == null)
            return -1;
        for (int i = 0; i < spriteDefinitions.Length; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
                return i;
        }
        return -1;
    }

    /// <summary>The definition with that name, or null.</summary>
    public tk2dSpriteDefinition GetSpriteDefinition(string name)
    {
        int id = GetSpriteIdByName(name);
        return id < 0 ? null : spriteDefinitions[id];
    }

    /// <summary>True when the id names a definition of this collection.</summary>
    internal bool IsValidSpriteId(int id)
    {
        return spriteDefinitions != null && id >= 0 && id < spriteDefinitions.Length && spriteDefinitions[id] != null;
    }
}

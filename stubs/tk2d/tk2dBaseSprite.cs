// Stand-in for the 2D Toolkit (tk2d) plug-in's API: sprites, the clipped sprite and the text mesh.
using UnityEngine;

/// <summary>A sprite showing one definition of its collection, tinted by color.</summary>
public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = new Color(1f, 1f, 1f, 1f);
    public tk2dSpriteCollectionData Collection;
    public int spriteId;

    /// <summary>The definition shown (the one at spriteId in Collection), or null when there is none.</summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get { return Collection != null && Collection.IsValidSpriteId(spriteId) ? Collection.spriteDefinitions[spriteId] : null; }
    }

    /// <summary>Shows the sprite of that name from its own collection; false (and no change) when missing.</summary>
    public bool SetSprite(string spriteName)
    {
        if (Collection == null)
            return false;
        int id = Collection.GetSpriteIdByName(spriteName);
        if (id < 0)
            return false;
        spriteId = id;
        return true;
    }

    /// <summary>Shows sprite newSpriteId of newCollection; false (and no change) when it is not there.</summary>
    public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        if (newCollection == null || !newCollection.IsValidSpriteId(newSpriteId))
            return false;
        Collection = newCollection;
        spriteId = newSpriteId;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>A sprite drawn only up to clipTopRight, in 0..1 of its size on each axis.</summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipTopRight = new Vector2(1f, 1f);
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
}

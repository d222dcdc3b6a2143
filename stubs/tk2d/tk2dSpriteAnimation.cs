// Stand-in for the 2D Toolkit (tk2d) plug-in's API: animation libraries, clips and frames.

/// <summary>A library of clips, which an animator plays by name or by index.</summary>
public class tk2dSpriteAnimation
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

/// <summary>A named list of frames played at fps; Loop wraps to the first frame, Once stops after the last.</summary>
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name = "";
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];

    /// <summary>The frame at that index, or null when out of range.</summary>
    public tk2dSpriteAnimationFrame GetFrame(int frame)
    {
        if (frames == null || frame < 0 || frame >= frames.Length)
            return null;
        return frames[frame];
    }
}

/// <summary>One frame: the sprite it shows, and the event it fires when triggerEvent is set.</summary>
public class tk2dSpriteAnimationFrame
{
    public int spriteId;
    public bool triggerEvent;
    public string eventInfo = "";
}

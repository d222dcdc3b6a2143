// Stand-in for the 2D Toolkit (tk2d) plug-in's API: the animator that plays clips on the sprite beside it.
using UnityEngine;

/// <summary>
/// Plays clips of its Library on the tk2dBaseSprite of its GameObject. Its Update steps the clip by
/// Time.deltaTime at the clip's fps (not while Paused): each frame reached is shown on Sprite and,
/// when it triggers an event, fires AnimationEventTriggered. A Once clip stops past its last frame.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public int DefaultClipId;

    public event System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public event System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip currentClip;
    int currentFrame;
    float clipTime;      // in frames since the clip's start
    bool playing;
    bool paused;
    bool completed;
    int playCount;       // changes on every Play, so a handler that plays another clip ends the old stepping

    public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
    public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
    public int CurrentFrame { get { return currentFrame; } }
    public bool Playing { get { return playing; } }
    public bool Paused { get { return paused; } set { paused = value; } }
    public bool DidLastAnimationCompleted { get { return completed; } }

    public tk2dSpriteAnimationClip DefaultClip
    {
        get
        {
            if (Library == null || Library.clips == null || DefaultClipId < 0 || DefaultClipId >= Library.clips.Length)
                return null;
            return Library.clips[DefaultClipId];
        }
    }

    public int GetClipIdByName(string name)
    {
        if (Library == null || Library.clips == null)
            return -1;
        for (int i = 0; i < Library.clips.Length; i++)
        {
            if (Library.clips[i] != null && Library.clips[i].name == name)
                return i;
        }
        return -1;
    }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        int id = GetClipIdByName(name);
        return id < 0 ? null : Library.clips[id];
    }

    /// <summary>Plays the current clip, or the default one when none was played yet.</summary>
    public void Play()
    {
        Play(currentClip != null ? currentClip : DefaultClip);
    }

    public void Play(string name)
    {
        Play(GetClipByName(name));
    }

    /// <summary>Starts the clip from its first frame, unless it is the one already playing.</summary>
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null || (playing && clip == currentClip))
            return;
        PlayFromFrame(clip, 0);
    }

    public void PlayFromFrame(string name, int frame)
    {
        PlayFromFrame(GetClipByName(name), frame);
    }

    /// <summary>Starts the clip at that frame, even when it is already playing; the frame shows at once.</summary>
    public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip == null)
            return;
        int count = clip.frames == null ? 0 : clip.frames.Length;
        currentClip = clip;
        currentFrame = System.Math.Max(0, System.Math.Min(frame, count - 1));
        clipTime = currentFrame;
        playing = true;
        completed = false;
        playCount++;
        if (count > 0)
            ShowFrame(clip, currentFrame);
    }

    void Update()
    {
        if (!playing || paused || currentClip == null || currentClip.frames == null || currentClip.frames.Length == 0)
            return;
        if (currentClip.fps <= 0f)
            return;
        clipTime += Time.deltaTime * currentClip.fps;
        Advance();
    }

    /// <summary>Shows every frame that clipTime has reached since the last one shown.</summary>
    void Advance()
    {
        tk2dSpriteAnimationClip clip = currentClip;
        int play = playCount;
        int count = clip.frames.Length;
        while (play == playCount && (int)clipTime > currentFrame)
        {
            int next = currentFrame + 1;
            if (next >= count)
            {
                if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
                {
                    currentFrame = count;
                    clipTime = count;
                    playing = false;
                    completed = true;
                    if (AnimationCompleted != null) AnimationCompleted(this, clip);
                    return;
                }
                clipTime -= count;
                next = 0;
            }
            currentFrame = next;
            ShowFrame(clip, next);
        }
    }

    /// <summary>Puts the frame's sprite on Sprite and fires its event when it has one.</summary>
    void ShowFrame(tk2dSpriteAnimationClip clip, int index)
    {
        tk2dSpriteAnimationFrame frame = clip.frames[index];
        if (frame == null)
            return;
        tk2dBaseSprite sprite = Sprite;
        if (sprite != null)
            sprite.SetSprite(sprite.Collection, frame.spriteId);
        if (frame.triggerEvent && AnimationEventTriggered != null)
            AnimationEventTriggered(this, clip, index);
    }
}

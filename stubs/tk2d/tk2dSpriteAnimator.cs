// Stand-in for 2D Toolkit's sprite animation: a library of clips, each a run of sprites shown at a frame rate;
// the animator steps the clip with game time on its object's sprite and calls AnimationCompleted at its end.
using System;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
    internal struct Frame
    {
        internal tk2dSpriteCollectionData collection;
        internal int spriteId;
    }

    internal readonly string name;
    internal readonly float fps;
    internal readonly Frame[] frames;

    /// <summary>A clip showing the named sprites of one collection in turn.</summary>
    internal tk2dSpriteAnimationClip(string name, float fps, tk2dSpriteCollectionData collection, params string[] spriteNames)
    {
        this.name = name;
        this.fps = fps;
        frames = new Frame[spriteNames.Length];
        for (int i = 0; i < spriteNames.Length; i++)
        {
            int id = collection.GetSpriteIdByName(spriteNames[i]);
            if (id < 0)
                throw new ArgumentException("Clip " + name + ": no sprite " + spriteNames[i] + " in collection " + collection.name);
            frames[i] = new Frame { collection = collection, spriteId = id };
        }
    }
}

/// <summary>A library of clips (an asset; the first clip is the one Play() starts).</summary>
public class tk2dSpriteAnimation : UnityEngine.Object
{
    internal readonly tk2dSpriteAnimationClip[] clips;

    internal tk2dSpriteAnimation(string name, params tk2dSpriteAnimationClip[] clips)
    {
        this.name = name;
        this.clips = clips;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    tk2dSpriteAnimationClip current;
    float clipTime;
    int shownFrame = -1;

    /// <summary>Plays the library's first clip from its first frame.</summary>
    public void Play()
    {
        if (Library == null || Library.clips.Length == 0)
        {
            Debug.LogError("tk2dSpriteAnimator - no default clip to play on " + name);
            return;
        }
        Play(Library.clips[0]);
    }

    internal void Play(tk2dSpriteAnimationClip clip)
    {
        current = clip;
        clipTime = 0f;
        shownFrame = -1;
        if (clip.frames.Length == 0)
            Finish();
        else
            ShowFrame(0);
    }

    void Update()
    {
        if (current == null)
            return;
        clipTime += Time.deltaTime;
        int frame = (int)(clipTime * current.fps);
        if (frame >= current.frames.Length)
        {
            ShowFrame(current.frames.Length - 1);
            Finish();
            return;
        }
        ShowFrame(frame);
    }

    void Finish()
    {
        tk2dSpriteAnimationClip done = current;
        current = null;
        if (AnimationCompleted != null)
            AnimationCompleted(this, done);
    }

    void ShowFrame(int frame)
    {
        if (frame == shownFrame)
            return;
        shownFrame = frame;
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null)
            sprite.SetSprite(current.frames[frame].collection, current.frames[frame].spriteId);
    }
}

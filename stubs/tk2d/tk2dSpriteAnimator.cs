// Stand-in for the 2D Toolkit sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation,
// tk2dSpriteAnimationClip). Clips run on the frame loop: each frame sets its sprite id on the
// sprite beside the animator, and a one-shot clip raises AnimationCompleted after its last frame.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    /// <summary>
    /// Only Loop and Once exist in this stub; the 2D Toolkit enum also has modes such as PingPong
    /// and Single.
    /// </summary>
    public enum WrapMode
    {
        Loop,
        Once
    }

    public string name;
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Once;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimation : ScriptableObject
{
    public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] private tk2dSpriteAnimation library;
    [SerializeField] private int defaultClipId;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    private tk2dSpriteAnimationClip currentClip;
    private float clipTime;
    private int shownFrame = -1;

    public void Play()
    {
        tk2dSpriteAnimationClip clip = null;
        if (library != null && defaultClipId >= 0 && defaultClipId < library.clips.Count)
        {
            clip = library.clips[defaultClipId];
        }
        Begin(clip ?? Placeholder(null));
    }

    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = null;
        if (library != null)
        {
            clip = library.clips.Find(c => c != null && c.name == name);
        }
        Begin(clip ?? Placeholder(name));
    }

    // A clip missing from the library (no animation assets here) plays as a one-frame one-shot clip.
    private static tk2dSpriteAnimationClip Placeholder(string name)
    {
        tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
        clip.name = name;
        clip.frames = new tk2dSpriteAnimationFrame[] { null };
        return clip;
    }

    private void Begin(tk2dSpriteAnimationClip clip)
    {
        currentClip = clip;
        clipTime = 0f;
        shownFrame = -1;
        ShowFrame(0);
    }

    private void ShowFrame(int index)
    {
        if (index == shownFrame || index >= currentClip.frames.Length)
        {
            return;
        }
        shownFrame = index;
        tk2dSpriteAnimationFrame frame = currentClip.frames[index];
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (frame != null && sprite != null)
        {
            sprite.SetSprite(frame.spriteId);
        }
    }

    private void Update()
    {
        if (currentClip == null)
        {
            return;
        }
        int count = Mathf.Max(1, currentClip.frames.Length);
        clipTime += Time.deltaTime * Mathf.Max(currentClip.fps, 0.0001f);
        int frame = (int)clipTime;
        if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
        {
            ShowFrame(frame % count);
            return;
        }
        if (frame < count)
        {
            ShowFrame(frame);
            return;
        }
        tk2dSpriteAnimationClip finished = currentClip;
        currentClip = null;
        if (AnimationCompleted != null)
        {
            AnimationCompleted(this, finished);
        }
    }
}

// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays a clip at its fps and wrap mode in its Update
// (over game time), shows each frame's sprite on the tk2dSprite beside it, fires
// AnimationEventTriggered for each frame reached that triggers an event, and AnimationCompleted
// when a Once clip ends.
using System;
using UnityEngine;

/// <summary>Plays sprite animation clips.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;
    /// <summary>Plays the default clip on Start.</summary>
    public bool playAutomatically;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip currentClip;
    float clipTime, clipFps;
    bool playing;
    int plays;

    public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
    public int DefaultClipId { get { return defaultClipId; } set { defaultClipId = value; } }
    public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

    tk2dSpriteAnimationClip DefaultClip
    {
        get { return library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length ? library.clips[defaultClipId] : null; }
    }

    /// <summary>The frame shown; a Once clip that has ended reads its frame count.</summary>
    public int CurrentFrame { get { return currentClip == null ? 0 : FrameAt((int)clipTime); } }

    void Start()
    {
        if (playAutomatically) Play(DefaultClip);
    }

    public void Play(string name) { Play(library != null ? library.GetClipByName(name) : null); }
    public void Play(tk2dSpriteAnimationClip clip) { Play(clip, 0f, -1f); }

    /// <summary>Plays from clipStartTime seconds in, at overrideFps when it is above 0, else at the clip's fps.</summary>
    public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
    {
        if (clip == null) return;
        float fps = overrideFps > 0f ? overrideFps : clip.fps;
        Begin(clip, clipStartTime * fps, fps);
    }

    public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip != null) Begin(clip, frame, clip.fps);
    }

    /// <summary>Plays the current clip (or the default one) again from clipStartTime seconds in.</summary>
    public void PlayFrom(float clipStartTime) { Play(currentClip ?? DefaultClip, clipStartTime, -1f); }

    void Begin(tk2dSpriteAnimationClip clip, float time, float fps)
    {
        currentClip = clip;
        clipFps = fps;
        clipTime = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single ? 0f : time;
        int n = clip.frames.Length;
        playing = n > 0 && clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Single;
        plays++;
        if (n == 0) return;
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && (int)clipTime >= n)
        {
            playing = false;
            Show(n - 1, false);
            return;
        }
        Show(FrameAt((int)clipTime), true);
    }

    void Update()
    {
        if (!playing) return;
        int play = plays;
        int from = (int)clipTime;
        clipTime += Time.deltaTime * clipFps;
        int n = currentClip.frames.Length;
        for (int step = from + 1; step <= (int)clipTime && plays == play; step++)
        {
            if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && step >= n)
            {
                clipTime = n;
                playing = false;
                AnimationCompleted?.Invoke(this, currentClip);
                return;
            }
            Show(FrameAt(step), true);
        }
    }

    /// <summary>The frame index of the step'th frame played, by the clip's wrap mode.</summary>
    int FrameAt(int step)
    {
        int n = currentClip.frames.Length;
        if (n == 0) return 0;
        switch (currentClip.wrapMode)
        {
            case tk2dSpriteAnimationClip.WrapMode.Once: return Math.Min(step, n);
            case tk2dSpriteAnimationClip.WrapMode.Single: return 0;
            case tk2dSpriteAnimationClip.WrapMode.LoopSection:
                int start = Mathf.Clamp(currentClip.loopStart, 0, n - 1);
                return step < n ? step : start + (step - start) % (n - start);
            case tk2dSpriteAnimationClip.WrapMode.PingPong:
                int period = Math.Max(1, 2 * n - 2);
                int k = step % period;
                return k < n ? k : period - k;
            default: return step % n;
        }
    }

    void Show(int index, bool events)
    {
        var frame = currentClip.frames[index];
        var sprite = GetComponent<tk2dSprite>();
        if (sprite != null) sprite.SetSprite(frame.spriteCollection, frame.spriteId);
        if (events && frame.triggerEvent) AnimationEventTriggered?.Invoke(this, currentClip, index);
    }
}

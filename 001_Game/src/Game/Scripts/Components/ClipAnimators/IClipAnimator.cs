/*
 * Plays clips, given as an object or by name, from a start frame, with an optional fps value and
 * restart flag; it also raises finish and frame-trigger callbacks, and each Add listener method
 * returns an Action.
 */
using System;

namespace Game.Scripts.Components.ClipAnimators
{
    /// <summary>
    /// The TriggerCallback is passed by ref, so a handler works on the caller's struct itself
    /// rather than on a copy.
    /// </summary>
    public delegate void OnTriggerDelegate(ref TriggerCallback trigger);

    public interface IClipAnimator
    {
        void PlayAnimation(IClip clip, int frame = 0, float fps = -1, bool restart = false);

        void PlayAnimation(string clipName, int frame = 0, float fps = -1, bool restart = false);

        Action AddOnFinishListener(Action<string> onFinished);
        
        Action AddTriggerListener(Action<int, string, int, float> callback);
        
        Action AddTriggerListener(OnTriggerDelegate callback);

        IClip GetClipByName(string name);

        string CurrentClipName { get; }
        
        int CurrentFrame { get; }

        bool IsCurrentClipFinished { get; }
    }
}

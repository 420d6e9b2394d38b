/*
 * Flashes the main camera toward a colour and back timesPerEffect times within duration seconds,
 * using one forward fade and one reversed fade per flash.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectScreenColor : Effect
{
    public int timesPerEffect;
    public float duration;

    public Color colorScreen;

    public override void LaunchEffect()
    {
        var cam = SelectorsManager.MainCamera;
        // Each fade gets an equal share: duration 2 with timesPerEffect 2 gives 0.5 s per fade,
        // four fades, 2 s in all. With 0, the loop adds nothing.
        var realDuration = duration / timesPerEffect / 2.0f;

        var seq = FCT.Sequence(null);
        for (int i = 0; i < timesPerEffect; ++i)
        {
            seq.Append(cam.FCT_Fade(colorScreen, null, null).SetBackwards(false), realDuration);
            seq.Append(cam.FCT_Fade(colorScreen, null, null).SetBackwards(true), realDuration);
        }

        seq.Play();
    }
}

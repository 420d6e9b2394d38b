using System.Linq;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Start.Prefabs
{
    /// <summary>
    /// The fighters' clips: blank frames at 12 fps, looping or played once, with the frame
    /// triggers that the combat states read ("ColliderToggle/HitBox" turns a hit box on or off,
    /// other names are passed on as they are).
    /// </summary>
    public static class Clips
    {
        /// <summary>A clip that loops over its blank frames.</summary>
        public static SpriteAnimator.Animation Loop(string name, int frames = 4)
        {
            var clip = Once(name, frames);
            clip.loopSettings.loopType = SpriteAnimator.LoopSettings.LoopType.Loop;
            return clip;
        }

        /// <summary>A clip played once; each trigger fires on its frame with its bool value.</summary>
        public static SpriteAnimator.Animation Once(string name, int frames = 4, params (int frame, string name, bool value)[] triggers)
        {
            var clip = new SpriteAnimator.Animation(name)
            {
                loopSettings = new SpriteAnimator.LoopSettings { loopType = SpriteAnimator.LoopSettings.LoopType.Once }
            };
            clip.frames = Enumerable.Range(0, frames).Select(i => new SpriteAnimator.AnimationFrame
            {
                duration = 1,
                triggers = triggers.Where(t => t.frame == i)
                    .Select(t => new SpriteAnimator.AnimationTrigger { frame = i, stringValue = t.name, boolValue = t.value }).ToArray()
            }).ToArray();
            return clip;
        }

        /// <summary>An attack clip that turns the hit box on at its second frame and off at its last.</summary>
        public static SpriteAnimator.Animation Attack(string name, string hitBox, int frames = 4)
        {
            return Once(name, frames, (1, "ColliderToggle/" + hitBox, true), (frames - 1, "ColliderToggle/" + hitBox, false));
        }

        public static AnimationsCollection Collection(params SpriteAnimator.Animation[] clips)
        {
            var collection = ScriptableObject.CreateInstance<AnimationsCollection>();
            collection.animations = clips;
            return collection;
        }
    }
}

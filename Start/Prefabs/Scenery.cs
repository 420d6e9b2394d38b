using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Helpers;
using UnityEngine;
using static Start.Scenes.Logo;
using GrassBehaviour = Game.Scenario.Common.Grass.Scripts.Behaviour;
using RavenBehaviour = Game.Scenario.Common.Raven.Scripts.Behaviour;

namespace Start.Prefabs
{
    /// <summary>
    /// The common scenery that the combat builders do not hold: grass that sways when feet step
    /// into it, and a raven that idles or eats until feet come near, then flies off the screen.
    /// </summary>
    public static class Scenery
    {
        /// <summary>A tuft of grass: its sprite with the sway clip, and the trigger its feet step into.</summary>
        public static GrassBehaviour Grass(Vector3 position)
        {
            var grass = new GameObject("Grass");
            grass.transform.position = position;
            Animator(Child(grass, "Sprite"), Clips.Once("One", 4)).initialAnimation = "One";
            Trigger(grass, new Vector2(1f, 0.6f)).AddComponent<CollidingWithFeet>();
            return grass.AddComponent<GrassBehaviour>();
        }

        /// <summary>A raven: its sprite with the idle, eating and flying clips, its shadow, and the box that feet scare it from.</summary>
        public static RavenBehaviour Raven(Vector3 position)
        {
            var raven = new GameObject("Raven");
            raven.transform.position = position;
            Animator(Child(raven, "Sprite"), Clips.Once("Idle", 4), Clips.Once("Eating", 4), Clips.Loop("Flying", 2));
            RastFighting.Renderer(Child(raven, "Shadow"));
            Trigger(raven, new Vector2(3f, 2f));
            return raven.AddComponent<RavenBehaviour>();
        }

        static GameObject Trigger(GameObject parent, Vector2 size)
        {
            var trigger = Child(parent, "Trigger");
            var box = trigger.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            return trigger;
        }

        /// <summary>A sprite renderer with an animator of the given clips.</summary>
        public static SpriteAnimator Animator(GameObject go, params SpriteAnimator.Animation[] clips)
        {
            RastFighting.Renderer(go);
            var animator = go.AddComponent<SpriteAnimator>();
            animator.collection = Clips.Collection(clips);
            return animator;
        }
    }
}

using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using Pathfinding;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// A character the player meets while exploring, under NpcGroup: the root with its
    /// GameCharacter, body, box collider and path agent, the "NpcSprite", and the NpcFSM whose
    /// "Exploring" state is the NpcExploreSateMachine with its idle, talk, move, custom animation
    /// and patrol (its waypoints set by the scene) states. The root is an interactive element too, so the player can talk to it.
    /// </summary>
    public static class ExploreNpc
    {
        /// <summary>The clips the explore states play, each a few blank frames.</summary>
        static readonly string[] clips = { "Idle1", "Walk", "Talk1" };

        /// <summary>
        /// The NPC named name (its character's name, which the story's text nodes give as speaker)
        /// at position; returns it as an interactive element, whose talkTo the scene sets.
        /// </summary>
        public static InteractiveElement Build(string name, Vector3 position)
        {
            var npc = new GameObject(name);
            npc.transform.SetParent(GameObject.Find("NpcGroup").transform, false);
            npc.transform.position = position;
            var character = npc.AddComponent<GameCharacter>();
            character.characterName = name;
            character.characterTeam = "Npc";
            character.maxLife = 100;
            npc.AddComponent<Rigidbody2D>().gravityScale = 0f;
            npc.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            npc.AddComponent<Seeker>();
            npc.AddComponent<AILerp>();
            var sprite = Child(npc, "NpcSprite");
            sprite.AddComponent<SpriteRenderer>();
            var animations = Rast.Animations(clips);
            sprite.AddComponent<SpriteAnimator>().collection = animations;

            var fsm = Child(npc, "NpcFSM");
            var explore = Child(Child(fsm, "States"), NpcFSM.States.Exploration);
            var states = Child(explore, "States");
            var idle = Child(states, "NpcExploreIdle").AddComponent<NpcExploreIdle>();
            Child(states, "NpcExploreTalk").AddComponent<NpcExploreTalk>();
            Child(states, "NpcExploreMove").AddComponent<NpcExploreMove>();
            Child(states, "NpcExploreCustomAnimation").AddComponent<NpcExploreCustomAnimation>();
            Child(states, "NpcExplorePatrol").AddComponent<NpcExplorePatrol>();
            var machine = Gameplay.Nested<NpcExploreSateMachine>(explore);
            machine.animationsCollection = animations;
            machine.initialState = idle;
            fsm.AddComponent<NpcFSM>();
            return InteractionUI.Element(npc, name, new Vector3(-0.75f, 0f));
        }
    }
}

using System.Linq;
using Game.Player;
using Game.Scripts.Components.SpriteAnimations;
using Pathfinding;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The player, Rast: the PlayerStatesMachine with the character, its body and path agent,
    /// and under its "States" the exploration machine (the "Rast" sprite, movement and
    /// interactive sensor; free move, interaction with its conversation, auto move, inventory and
    /// bike map states).
    /// </summary>
    public static class Rast
    {
        /// <summary>The clips the player's states play, each a few blank frames.</summary>
        static readonly string[] clips = { "Idle1", "Walk", "Run", "Talk1" };

        public static PlayerStatesMachine Build(Vector3 position)
        {
            var player = new GameObject("Rast");
            player.transform.position = position;
            var character = player.AddComponent<GameCharacter>();
            character.characterName = "Rast";
            character.characterTeam = "Player";
            character.maxLife = 100;
            var body = player.AddComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            player.AddComponent<CircleCollider2D>().radius = 0.3f;
            player.AddComponent<Seeker>();
            player.AddComponent<AILerp>().enabled = false;
            player.AddComponent<AIDestinationSetter>();
            Child(player, "UIParent").transform.localPosition = new Vector3(0f, 2f);
            var states = Child(player, "States");
            Exploration(states);
            BikeRide(states);
            Combat(states);
            return player.AddComponent<PlayerStatesMachine>();
        }

        static void Exploration(GameObject states)
        {
            var exploration = Child(states, "Exploration");
            var rast = Child(exploration, "Rast");
            var movement = rast.AddComponent<PlayerMovementXY>();
            movement.speed = 5f;
            movement.runMultiplier = 2f;
            var sprite = Child(rast, "RastExploreSprite");
            sprite.AddComponent<SpriteRenderer>();
            var animator = sprite.AddComponent<SpriteAnimator>();
            Child(rast, "RastExploreSpriteShadow").AddComponent<SpriteRenderer>();
            var sensor = Child(rast, "InteractiveSensor");
            sensor.AddComponent<InteractiveSensor>();
            var trigger = sensor.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 1.5f;

            var manager = Gameplay.Nested<PlayerExploreStatesManager>(exploration);
            manager.animationsLibrary = animator.collection = Animations(clips);
            var explore = Child(exploration, "States");
            Child(explore, PlayerExploreStatesManager.States.ExploreFreeMove).AddComponent<PlayerExploreFreeMove>();
            Child(explore, PlayerExploreStatesManager.States.AutoMove).AddComponent<PlayerExploreAutoMove>();
            Interaction(explore);
            BikeMap(explore);
            InventoryUI.States(explore);
        }

        /// <summary>The combat machine, RastCombat, under "States/Combat" (see RastFighting).</summary>
        static void Combat(GameObject states) => RastFighting.Build(states);

        /// <summary>The interaction machine: the look, touch and talk menu, the walk to the talk position, the conversation and the choices.</summary>
        static void Interaction(GameObject explore)
        {
            var interaction = Child(explore, PlayerExploreStatesManager.States.BasicInteraction);
            var states = Child(interaction, "States");
            var menu = Child(states, "BasicInteractionState").AddComponent<BasicInteractionState>();
            Child(states, "BasicInteractionAutoMoveState").AddComponent<BasicInteractionAutoMoveState>();
            Child(states, "BasicInteractionChoiceState").AddComponent<BasicInteractionChoiceState>();
            var texting = Child(states, "BasicInteractionTextingState");
            var conversation = Child(texting, "States");
            var init = Child(conversation, "ConversationInitState").AddComponent<ConversationInitState>();
            Child(conversation, "ConversationWritingState").AddComponent<ConversationWritingState>();
            Child(conversation, "ConversationWaitingState").AddComponent<ConversationWaitingState>();
            Child(conversation, "ConversationEndingState").AddComponent<ConversationEndingState>();
            Gameplay.Nested<BasicInteractionTextingState>(texting).initialState = init;
            Gameplay.Nested<BasicinteractionStateMachine>(interaction).initialState = menu;
        }

        /// <summary>The bike map machine: walk to the bike and mount it, ride on the map, dismount.</summary>
        static void BikeMap(GameObject explore)
        {
            var bikeMap = Child(explore, PlayerExploreStatesManager.States.BikeMap);
            var states = Child(bikeMap, "States");
            Child(states, nameof(BikeMapEnter)).AddComponent<BikeMapEnter>();
            Child(states, nameof(BikeMapOn)).AddComponent<BikeMapOn>();
            Child(states, nameof(BikeMapExit)).AddComponent<BikeMapExit>();
            Gameplay.Nested<BikeMapStateMachine>(bikeMap);
        }

        /// <summary>The bike fight ride: the rider "Rast" (movement, sprite and arm, life box, muzzles) and its free move state.</summary>
        static void BikeRide(GameObject states)
        {
            var ride = Child(states, PlayerStatesMachine.States.BIKEFIGHT);
            var rider = Child(ride, "Rast");
            var movement = rider.AddComponent<BikeFightMovement>();
            movement.speed = 5f;
            movement.runMultiplier = 2f;
            var sprite = Vehicles.Sprite(rider, "Sprite", "Idle", "IdleBack");
            Vehicles.Sprite(sprite, "ArmBike", "BrazoNormal", "BrazoRight", "BrazoLeft");
            Vehicles.LifeBox(rider);
            var freeMove = Child(Child(ride, "States"), nameof(BikeFightFreeMove)).AddComponent<BikeFightFreeMove>();
            freeMove.spawnProyectileRight = Vehicles.Muzzle(rider, "ShootRight", 1);
            freeMove.spawnProyectileLeft = Vehicles.Muzzle(rider, "ShootLeft", -1);
            Gameplay.Nested<BikeRide>(ride);
        }

        /// <summary>A collection of clips with the given names, each four blank frames at 12 fps, looping.</summary>
        public static AnimationsCollection Animations(params string[] names)
        {
            var collection = ScriptableObject.CreateInstance<AnimationsCollection>();
            collection.animations = names.Select(name =>
            {
                var animation = new SpriteAnimator.Animation(name);
                animation.frames = Enumerable.Range(0, 4).Select(i => new SpriteAnimator.AnimationFrame { duration = 1, triggers = new SpriteAnimator.AnimationTrigger[0] }).ToArray();
                animation.loopSettings = new SpriteAnimator.LoopSettings { loopType = SpriteAnimator.LoopSettings.LoopType.Loop };
                return animation;
            }).ToArray();
            return collection;
        }
    }
}

using Assets.Game.Scenario.BakersFarm.DumpSite.Crane;
using Assets.Game.Scenario.BakersFarm.DumpSite.DemolitionBall;
using Assets.Game.Scenario.BakersFarm.DumpSite.GemeliersCombatEndCinematic;
using Assets.Game.Scenario.BakersFarm.DumpSite.Scripts;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.NonPlayableCharacters.BW_Gemelier.Scripts;
using Game.Scenario.BakersFarm.DumpSite.Scripts;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.PathFinding;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;
using Moment = Game.Combat.Common.Scripts.CombatCorridorFlow.SpawnDefinition.SpawnMoment;

namespace Start.Prefabs.Bosses
{
    /// <summary>
    /// The Gemeliers' boss block of the dump site's corridor, as the scene holds it: a trigger
    /// block (a checkpoint, with its GemeliersBlockListener) whose "UI" holds the two life bars and
    /// whose "Elements" hold the crane and its demolition ball; its waves are the entrance
    /// cinematic (the two Gemeliers fall in, land and show an attack), the fight (the normal and the
    /// poisoner Gemelier from their pools, the walls that close the arena and the minions that come
    /// in rage) and the end cinematic (the crane blows up).
    /// </summary>
    public static class GemeliersBoss
    {
        public static TriggerCorridorBlock Block(GameObject flow, float left, float right, float trigger)
        {
            var block = Corridor.Block<TriggerCorridorBlock>(flow, "Boss", new Vector2(left, 6f), new Vector2(right, -6f));
            block.isCheckpoint = true;
            Child(block.gameObject, "CheckpointPosition").transform.position = new Vector3(trigger - 2f, 0f);
            Corridor.Trigger(block, new Vector3(trigger, 0f), new Vector2(1f, 12f));
            block.gameObject.AddComponent<GemeliersBlockListener>();
            var center = (left + right) / 2f;

            var elements = Child(Child(Child(block.gameObject, "UI"), "Canvas"), "Elements");
            elements.AddComponent<RectTransform>();
            foreach (var bar in new[] { "NormalGemelier", "PoisonGemelier" })
            {
                Child(Child(elements, bar), "Bar").AddComponent<Image>().fillAmount = 1f;
                Child(elements.transform.Find(bar).gameObject, "Fill").AddComponent<Image>().fillAmount = 1f;
            }
            var crane = Crane(Child(block.gameObject, "Elements"), new Vector3(right - 2f, 4f));

            Entrance(Corridor.Wave<GemeliersEntranceCinematicWave>(block, "EntranceCinematic"), center);

            var fight = Corridor.Wave<GemeliersCombatWave>(block, "GemeliersCombat");
            fight.enemies = new EnemyDefinition[0];
            fight._spawnDefinitions = new SpawnDefinition[0];
            var pools = GameObject.Find("EnemyPools");
            Corridor.Enemy(fight, CombatPools.Pool(pools, "BW_Gemelier", Enemy.Prefab(BlackWarriors.Gemelier(Vector3.zero)), 1),
                new Vector3(center - 3f, 1f), Moment.WHEN_FIGHT_STARTS);
            Corridor.Enemy(fight, CombatPools.Pool(pools, "BW_GemelierPoison", Enemy.Prefab(BlackWarriors.Gemelier(Vector3.zero, BWGemelierCombatFsm.Type.Poisoner)), 1),
                new Vector3(center + 3f, -1f), Moment.WHEN_FIGHT_STARTS);
            var walls = Child(fight.gameObject, "Walls");
            walls.SetActive(false);
            foreach (var x in new[] { left - 0.5f, right + 0.5f })
            {
                var wall = Child(walls, "Wall");
                wall.layer = LayerSettings.Layer("Scenario");
                wall.transform.position = new Vector3(x, 0f);
                wall.AddComponent<BoxCollider2D>().size = new Vector2(1f, 30f);
            }
            // In rage, two bullies at a time come in through the spawner's entrances.
            var minions = Spawner.Build(2, false, Bully.Prefab()).gameObject;
            minions.name = "Minions";
            minions.transform.position = new Vector3(center, 0f);
            minions.transform.SetParent(fight.transform);
            // The corridor's grid as the arena made it, with a node on its centre where the auto moves end.
            GameObject.Find("Pathfinding").GetComponent<NavigationGraph>().SetDimensions(new Vector2(20.5f, 10.5f));

            Corridor.Wave<GemelierCombatEndCimenatic>(block, "EndCinematic").crane = crane;
            return block;
        }

        /// <summary>
        /// The crane ("Sprite" goes down and up with the ball, and blows up) and its demolition
        /// ball: it follows the player high above with its shadow ("Dartboard" the mark) on the
        /// ground below, then drops "Elements/Ball" by the shadow's depth.
        /// </summary>
        static GemeliersCrane Crane(GameObject elements, Vector3 position)
        {
            var ball = Child(elements, "DemolitionBall");
            ball.transform.position = position + new Vector3(0f, 8f);
            var ballSprite = Child(Child(ball, "Elements"), "Ball");
            Animator(ballSprite, Clips.Once("Smash", 2), Clips.Once("HitGround", 4), Clips.Once("GoingUp", 2));
            var hitBox = Child(ballSprite, "HitBox").AddComponent<CircleCollider2D>();
            hitBox.isTrigger = true;
            hitBox.radius = 1.2f;
            var shadow = Child(ball, "Shadow");
            shadow.transform.localPosition = new Vector3(0f, -8f);
            RastFighting.Renderer(Child(shadow, "Dartboard")).gameObject.SetActive(false);
            var demolitionBall = ball.AddComponent<DemolitionBall>();

            var crane = Child(elements, "Crane");
            crane.transform.position = position;
            Animator(Child(crane, "Sprite"), Clips.Once("Down", 2), Clips.Once("Up", 2),
                Clips.Once("Explode", 12, (2, "Boom", true), (6, "Boom", true), (10, "Boom", true)));
            var component = crane.AddComponent<GemeliersCrane>();
            component.demolitionBall = demolitionBall;
            return component;
        }

        /// <summary>
        /// The entrance: its timeline ("Gemelier1_Appear") drops the two animated Gemeliers in, lands
        /// each, shows an attack of each and ends; they stand where the fight's Gemeliers spawn.
        /// </summary>
        static void Entrance(GemeliersEntranceCinematicWave wave, float center)
        {
            // Its default state shows nothing; the wave plays the entrance.
            wave.GetComponent<Animator>().runtimeAnimatorController = Controller(Clip("Empty", 1f), Clip("Gemelier1_Appear", 4f,
                (0.1f, "OnCinematicStarted"), (1f, "NormalGemelierLands"), (1.5f, "PoisonGemelierLands"),
                (2.2f, "NormalGemelierAttack"), (2.8f, "PoisonGemelierAttack"), (4f, "AnimationFinished")));
            foreach (var (name, at) in new[] { ("AnimatedGemelier", new Vector3(center - 3f, 1f)), ("AnimatedGemelierPoison", new Vector3(center + 3f, -1f)) })
            {
                var gemelier = Child(wave.gameObject, name);
                gemelier.transform.position = at;
                Animator(Child(gemelier, "Sprite"), Clips.Once("Appearing", 6), Clips.Once("Land", 3), Clips.Once("DemoAttack", 6));
            }
        }

        static SpriteAnimator Animator(GameObject sprite, params SpriteAnimator.Animation[] clips)
        {
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(sprite);
            animator.collection = Clips.Collection(clips);
            return animator;
        }
    }
}

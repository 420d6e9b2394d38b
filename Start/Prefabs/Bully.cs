using Game.Combat.Common.States;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters.BW_Bully;
using NonPlayableCharacters.Combat;
using NonPlayableCharacters.MeleeBlackWarrior1.Combat.Scripts;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The Black Warriors' melee fighters, on the shared enemy body and states: a BW_BullyFSM
    /// whose combat machine is a MeleeEnemy with its melee brain and states (prepare and punch
    /// combo, uppercut after a grab). The bald bully is the simplest; the masked one also
    /// prepares a charge and charges with a punch; the armoured one wears armour that a hit that
    /// would kill it, or a special one, breaks instead ("BrokenArmor"). With inCircle the bully
    /// fights from a slot of the player's battle circle (FollowSlot, WithoutSlot), which gives it
    /// the circle brain.
    /// </summary>
    public static class Bully
    {
        /// <summary>The prefab the enemy pools copy (an asset: it never wakes itself).</summary>
        public static GameObject Prefab(BW_BullyFSM.Type type = BW_BullyFSM.Type.Bald, bool inCircle = false)
        {
            return Enemy.Prefab(Build(Vector3.zero, type, inCircle));
        }

        public static GameObject Build(Vector3 position, BW_BullyFSM.Type type = BW_BullyFSM.Type.Bald, bool inCircle = false)
        {
            var clips = Enemy.Clips(
                Clips.Attack("Punch1", "Punch"), Clips.Attack("Punch2", "Punch"), Clips.Attack("Uppercut", "Punch", 5),
                Clips.Once("PrepareCharge", 6), Clips.Once("ChargePunch", 8, (1, "ColliderToggle/Punch", true), (7, "ColliderToggle/Punch", false)));
            var name = type == BW_BullyFSM.Type.Bald ? "BW_Bully" : type == BW_BullyFSM.Type.Black ? "BW_BullyMask" : "BW_Armored";
            var body = Enemy.Body(inCircle ? name + "Circle" : name, type == BW_BullyFSM.Type.Armored ? 10 : 12, clips, new Vector2(1f, 2.4f),
                ("Punch", new Vector2(1.6f, 1.2f), new Vector2(2.6f, 1f)));
            body.transform.position = position;
            var armor = Child(body.transform.Find("NpcSprite").gameObject, "BrokenArmor");
            armor.AddComponent<SpriteAnimator>();
            armor.SetActive(false);

            var enemyType = type == BW_BullyFSM.Type.Bald ? NpcCombatFSM.EnemyType.BW_Bully
                : type == BW_BullyFSM.Type.Black ? NpcCombatFSM.EnemyType.BW_Bully_Mask : NpcCombatFSM.EnemyType.BW_Armored;
            var explore = Clips.Collection(Clips.Loop("Idle1"), Clips.Loop("Walk"));
            var machine = Enemy.Machine<MeleeEnemy>(body, clips, enemyType, explore);
            machine.normalOnHitSoundEvent = new AK.Wwise.Event();
            machine.normalGrabbedHitSound = new AK.Wwise.Event();
            machine.armoredOnHitSoundEvent = new AK.Wwise.Event();
            Enemy.Moves(machine);
            Enemy.HitStates(machine);
            Enemy.Spawning(machine);
            Enemy.Prepare(machine, "PrepareAttack", "Prepare", 0.4f, Enemy.Attacking(machine, "StaticCombo", ("Punch1", 2, false), ("Punch2", 2, false)));
            Enemy.Attacking(machine, "Uppercut", ("Uppercut", 3, true));
            var prepareCharge = Enemy.State<PlayAnimationAndActLater>(machine, "PrepareCharge");
            prepareCharge.animationName = "PrepareCharge";
            prepareCharge.decisionTopic = "PreparedForCharge";
            // The charge runs at the target while the punch is out, and stops as it ends.
            Enemy.Rush(Enemy.Attacking(machine, "ChargePunch", ("ChargePunch", 3, true)), 14f, 1, 7);
            if (inCircle)
            {
                Enemy.State<FollowSlot>(machine, "FollowSlot");
                Enemy.State<WithoutSlot>(machine, "WithoutSlot");
            }

            var root = Enemy.Root<BW_BullyFSM>(body);
            root.type = type;
            root._baldCombatCollection = root._blackCombatCollection = clips;
            root._armoredCombatCollection = clips;
            root._baldExplorationCollection = root._blackExplorationCollection = root._armoredExplorationCollection = explore;
            return body;
        }
    }
}

/*
 * Assembles the ally as one GameObject. The clip set is built first and shared by the body and the
 * combat machine. The body's teams are switched to the player before the combat machine, detectors
 * and combat states are attached. The root state machine goes on last, after every combat state
 * exists.
 */
using Game.Combat;
using Game.NonPlayableCharacters._50N1.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// 50N1, the player's ally, on the shared enemy body and states but on the player's team: he
    /// keeps near the player and goes for the nearest enemy (punches, kick, a prepared charge
    /// punch, a jump onto it), and any hit on him is healed at once.
    /// </summary>
    public static class Ally50N1
    {
        public static GameObject Build(Vector3 position)
        {
            var clips = Enemy.Clips(Clips.Loop("Wait"), Clips.Attack("Punch1", "Punch"), Clips.Attack("Punch2", "Punch"), Clips.Attack("Punch3", "Punch", 5),
                Clips.Attack("Kick", "Punch", 5), Clips.Once("PrepareCharge", 5), Clips.Attack("ChargePunch", "Punch", 7),
                Clips.Loop("Jump_Perform", 2), Clips.Once("Jump_Land", 2));
            var body = Enemy.Body("50N1", 20, clips, new Vector2(1f, 2.4f),
                ("Punch", new Vector2(1.4f, 1.2f), new Vector2(2.4f, 1f)), ("Body", new Vector2(0f, 1.2f), new Vector2(1.6f, 2.2f)));
            body.transform.position = position;
            // Both team fields are set, the enum used in combat and the string team, so the two
            // stay in agreement.
            body.GetComponent<GameCharacter>().combatTeam = Team.Player;
            body.GetComponent<GameCharacter>().characterTeam = "Player";
            body.transform.Find("NpcSprite").gameObject.AddComponent<PlaySoundCallback>();
            var machine = Enemy.Machine<SonyCombatFsm>(body, clips, NpcCombatFSM.EnemyType.BW_Bully);
            // Keeps this ally's machine out of the enemy face bar even though it reuses the enemy
            // machine type.
            machine.showInEnemyFaceBar = false;
            Enemy.Detector(machine, new Vector2(16f, 6f));
            // A second, smaller detector under its own name, alongside the wide one above.
            Enemy.Detector(machine, new Vector2(4f, 2f), "ShortTargetDetector");
            // Without an enemy to fight he keeps beside the player.
            Enemy.State<SonySeekingTarget>(machine, NpcCombatFSM.States.SeekingTarget);
            Enemy.Moves(machine, seeking: false);
            Enemy.HitStates(machine);
            Enemy.Attacking(machine, "ComboPunches", ("Punch1", 2, false), ("Punch2", 2, false), ("Punch3", 3, true));
            Enemy.Attacking(machine, "Kick", ("Kick", 3, true));
            // Plays the PrepareCharge clip, then raises the "PreparedForCharge" decision topic for
            // the machine to act on.
            var prepare = Enemy.State<PlayAnimationAndActLater>(machine, "PrepareCharge");
            prepare.animationName = "PrepareCharge";
            prepare.decisionTopic = "PreparedForCharge";
            Enemy.Rush(Enemy.Attacking(machine, "ChargePunch", ("ChargePunch", 4, true)), 14f, 1, 6);
            var jump = Enemy.State<SonyJumpToChase>(machine, "JumpToChase");
            jump.decisionTopicWhenJumpFinished = "JumpToChaseFinished";
            // The height curve starts at 0, peaks at 4 halfway through the jump, and returns to 0
            // on landing.
            jump.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 4f), new Keyframe(1f, 0f));
            jump.jumpSound = new AK.Wwise.Event("SFX_50N1_Jump");
            jump.landSound = new AK.Wwise.Event("SFX_JumpLand");
            jump.hitSound = new AK.Wwise.Event("SFX_Punch");
            Child(jump.gameObject, "TargetPointer");
            // The JumpToPoint child gets its handler component, while TargetPointer stays a bare
            // child.
            Child(jump.gameObject, "JumpToPoint").AddComponent<Game.Combat.Player.Scripts.AutoHandled.Generic.JumpToPoint>();
            // Added after all states so the root machine is created over the finished set.
            Enemy.Root<NpcFSM>(body);
            return body;
        }
    }
}

using NonPlayableCharacters.Combat;
using NonPlayableCharacters.TutorialDroids;
using NonPlayableCharacters.TutorialDroids.States;
using UnityEngine;
using NonPlayableCharacters.TutorialDroids.States.Combat;
using DroidDead = NonPlayableCharacters.TutorialDroids.States.Combat.Dead;
using DroidKeepDistance = NonPlayableCharacters.TutorialDroids.States.Combat.KeepDistance;

namespace Start.Prefabs
{
    /// <summary>
    /// The combat tutorial's droids, on the shared enemy body: a TutorialDroidFSM whose combat
    /// machine (Droid1Combat) takes the hits itself and whose mind moves it about (following,
    /// keeping away, idling); the fighter droid also attacks. Hit, it is hurt; its life gone, it
    /// blows up, and brought back it appears as a hologram.
    /// </summary>
    public static class TutorialDroids
    {
        public static GameObject Build(Vector3 position, TutorialDroidFSM.Type type = TutorialDroidFSM.Type.Normal)
        {
            var clips = Enemy.Clips(Clips.Loop("Idle1"), Clips.Attack("Attack", "Punch", 5));
            var body = Enemy.Body(type == TutorialDroidFSM.Type.Fighter ? "TutorialDroidFighter" : "TutorialDroid", 6, clips, new Vector2(1f, 1.8f),
                ("Punch", new Vector2(1.2f, 1f), new Vector2(2f, 1f)));
            body.transform.position = position;
            var machine = Enemy.Machine<Droid1Combat>(body, clips, NpcCombatFSM.EnemyType.BW_Bully, clips);
            machine.showInEnemyFaceBar = false;
            Enemy.State<Game.Combat.Common.Scripts.States.SeekingTarget>(machine, NpcCombatFSM.States.SeekingTarget);
            Enemy.Idle(machine);
            Enemy.Following(machine);
            Enemy.State<DroidKeepDistance>(machine, "KeepDistance");
            Enemy.State<Game.Combat.Common.Scripts.States.Hurt>(machine, "Hurt").stateMachine = machine;
            Enemy.State<DroidDead>(machine, "Dead");
            Enemy.State<Appearing>(machine, "Appearing");
            Enemy.Prepare(machine, "PrepareAttack", "Prepare", 0.4f, Enemy.Attacking(machine, "Attacking", ("Attack", 1, false)));
            var root = Enemy.Root<TutorialDroidFSM>(body);
            root.type = type;
            root._normalLibrary = root._momLibrary = root._fighterLibrary = clips;
            return body;
        }
    }
}

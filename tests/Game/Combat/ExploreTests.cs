using System;
using System.Linq;
using NonPlayableCharacters;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    public class ExploreTests
    {
        static void Run(Func<GameObject> build, float seconds, Action<NpcFSM> act = null)
        {
            NpcFSM enemy = null;
            UnityEngine.Random.InitState(0); Begin(() => { Spawner.Stage(); enemy = Start.Prefabs.Enemy.Place(build(), new Vector3(5f, 0f)); }, 0f);
            act?.Invoke(enemy);
            for (int t = 0; t < seconds * 4; t++)
            {
                EngineLoop.Seconds(0.25f);
                foreach (var k in UnityEngine.Object.FindObjectsOfType<global::Game.NonPlayableCharacters.IP_Ninjaka.Projectile.NinjakaProjectile>()) Console.WriteLine("K " + k.transform.position + " " + k.gameObject.activeSelf);
                Console.WriteLine("T" + t + " " + enemy.CombatFsm.currentStateName + " " + enemy.RootTr.position + " life " + enemy.GameCharacter.GetCurrentLife() + " player " + Player.transform.position + " " + Player.Character.GetCurrentLife());
            }
            foreach (var l in Log) if ((l.StartsWith("Exc") || l.StartsWith("Err") || l.Contains("xception")) && !l.Contains("Steam")) { Console.WriteLine("LOG " + l); break; }
        }

        [Fact] public void XShooter() => Run(() => BlackWarriors.Shooter(Vector3.zero), 12);
        [Fact] public void XTurret() => Run(() => BlackWarriors.Shooter(Vector3.zero, global::Game.Combat.Enemy.Shooter.ShooterEnemy.Mode.Turret), 12);
        [Fact] public void XTank() => Run(() => BlackWarriors.Tank(Vector3.zero), 15);
        [Fact] public void XGemelier() => Run(() => BlackWarriors.Gemelier(Vector3.zero, global::Game.NonPlayableCharacters.BW_Gemelier.Scripts.BWGemelierCombatFsm.Type.Poisoner), 15);
        [Fact] public void XBiker() => Run(() => BlackWarriors.Biker(Vector3.zero), 12);
        [Fact] public void XNinjaka() => Run(() => IronPinUps.Ninjaka(Vector3.zero), 20);
        [Fact] public void XBoxer() => Run(() => IronPinUps.Boxer(Vector3.zero), 20);
        [Fact] public void XHacksaw() => Run(() => AirsRobots.Hacksaw(Vector3.zero), 10);
        [Fact] public void XWrestler() => Run(() => AirsRobots.Wrestler(Vector3.zero), 10);
        [Fact] public void XGrabber() => Run(() => AirsRobots.Grabber(Vector3.zero), 20);
        [Fact] public void XArm() { var e = EnemyTests.Place(() => AirsRobots.Grabber(Vector3.zero), 8f); EngineLoop.Frames(2); e.CombatFsm.SetCurrentState("ThrowArm"); for (int i = 0; i < 30; i++) { EngineLoop.Seconds(0.2f); var a = UnityEngine.Object.FindObjectOfType<global::Game.NonPlayableCharacters.AIRS_Grabber.Arm.Scripts.Arm>(); Console.WriteLine("A " + e.CombatFsm.currentStateName + " " + (a ? a.transform.position + " " + a.gameObject.activeSelf + " " + a.transform.parent : "none") + " player " + Player.CombatFSM.currentStateName + " " + Player.Character.GetCurrentLife()); } foreach (var l in Log) if (l.StartsWith("Exc") || l.StartsWith("Err")) Console.WriteLine("LOG " + l); }
        [Fact] public void XMask() => Run(() => Bully.Build(Vector3.zero, NonPlayableCharacters.BW_Bully.BW_BullyFSM.Type.Black), 90);
        [Fact] public void XGemHit() { var e = EnemyTests.Place(() => BlackWarriors.Gemelier(Vector3.zero), 1.5f); try { EnemyTests.HitThrownAndKilled(e); } finally { foreach (var l in Log) if (l.StartsWith("Exc") || l.StartsWith("Err")) Console.WriteLine("LOG " + l); } }
    }
}

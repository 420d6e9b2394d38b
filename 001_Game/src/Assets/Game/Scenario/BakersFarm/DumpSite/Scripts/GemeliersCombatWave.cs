/*
 * Runs a boss wave against two Gemeliers together with a demolition ball hazard and a minion
 * spawner. Awake finds the walls, the spawner, both life bars in the grandparent's UI and the
 * ball. StartWave sets the bosses' health, hides them from the enemy face bar, raises the walls,
 * resets the death flags, subscribes to each boss's messages and starts the ball. Each hit
 * refreshes that boss's life bar. The first time either boss is at or below half its life, rage
 * mode starts: the other boss shouts and minions spawn. The wave completes when both bosses report
 * death. OnFinished then kills the remaining enemies and tears the setup down.
 */
using Game.Combat;
using Game.Combat.Common;
using Entities.Services.Time;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using Game.Combat.DialogBox.Scripts;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using Game.Common.UI;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Services.Audio;
using UnityEngine;
using UnityEngine.UI;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using System.Collections;

namespace Assets.Game.Scenario.BakersFarm.DumpSite.Scripts
{
    public class GemeliersCombatWave : CombatWave
    {
        private CharacterLifeBar _normalGemelierLifeBar;
        private CharacterLifeBar _poisonGemelierLifeBar;
        private DemolitionBall.DemolitionBall _demolitionBall;

        private bool rageMode;
        private MinionSpawner _minionSpawner;

        private GameObject _walls;

        /// <summary>
        /// The enemies order matters: entry 0 must be the normal Gemelier.
        /// </summary>
        private NpcFSM NormalGemelierFSM => enemies[0].instance;
        private NpcCombatFSM NormalGemelierCombatFSM => NormalGemelierFSM.CombatFsm;
        /// <summary>
        /// Entry 1 must be the poison Gemelier.
        /// </summary>
        private NpcFSM PoisonGemelierFSM => enemies[1].instance;
        private NpcCombatFSM PoisonGemelierCombatFSM => PoisonGemelierFSM.CombatFsm;

        private bool _normalDead;
        private bool _poisonDead;

        void Awake()
        {
            var tr = transform;
            _walls = tr.Find("Walls").gameObject;
            // The walls start hidden and are shown only by StartWave.
            _walls.SetActive(false);

            _minionSpawner = transform.Find("Minions").GetComponent<MinionSpawner>();

            var parent = tr.parent;
            var parent2 = parent.parent;

            // The HUD is looked up two levels up from this wave, and the bar images must exist at
            // these child paths.
            var hudTr = parent2.Find("UI");
            var canvasTr = hudTr.Find("Canvas/Elements");
            var rect = canvasTr.GetComponent<RectTransform>();

            var normalGemelierBar = canvasTr.Find("NormalGemelier/Bar").GetComponent<Image>();
            var normalGemelierFill = canvasTr.Find("NormalGemelier/Fill").GetComponent<Image>();
            _normalGemelierLifeBar = new CharacterLifeBar(rect, normalGemelierBar, null, null,
                CharacterLifeBar.AnimationType.FromTop, "Hurt", normalGemelierFill);

            var poisonGemelierBar = canvasTr.Find("PoisonGemelier/Bar").GetComponent<Image>();
            var poisonGemelierFill = canvasTr.Find("PoisonGemelier/Fill").GetComponent<Image>();
            _poisonGemelierLifeBar = new CharacterLifeBar(rect, poisonGemelierBar, null, null,
                CharacterLifeBar.AnimationType.FromTop, "Hurt", poisonGemelierFill);

            // Passing true includes inactive children, so the ball is found even while its object
            // is disabled.
            _demolitionBall = parent2.Find("Elements").GetComponentInChildren<DemolitionBall.DemolitionBall>(true);
        }

        public override void StartWave()
        {
            base.StartWave();

            OverrideBossesLifePoints();
            MakeGemeliersNotAppearInEnemyBar();

            EnableWalls();

            _normalDead = false;
            _poisonDead = false;

            // Each handler is removed before it is added, so a repeated StartWave replaces the
            // subscription instead of stacking a second one, as long as removal drops a registered
            // handler.
            NormalGemelierFSM.StopListeningMessages(OnNormalGemelierMessage);
            NormalGemelierFSM.StartListenMessages(OnNormalGemelierMessage);

            PoisonGemelierFSM.StopListeningMessages(OnPoisonGemelierMessage);
            PoisonGemelierFSM.StartListenMessages(OnPoisonGemelierMessage);

            _demolitionBall.StartBehaviour();
        }

        public override void OnFinished()
        {
            base.OnFinished();
            // The coroutine runs on this component, so the component must stay active for the
            // slow-motion reset to happen.
            StartCoroutine(KillAllEnemies());
            _demolitionBall.StopBehaviour();
            _walls.SetActive(false);
            NormalGemelierFSM.StopListeningMessages(OnNormalGemelierMessage);
            PoisonGemelierFSM.StopListeningMessages(OnPoisonGemelierMessage);
            _minionSpawner.ImmediateFinish();

            AudioService.PlaySound("MUS_Dump_boss_end");
        }

        public override bool IsCompleted()
        {
            // Both flags are set only by "OnDead" messages. A single boss dying does not end the
            // wave.
            return _normalDead && _poisonDead;
        }

        private void OnNormalGemelierMessage(string message)
        {
            switch (message)
            {
                case "OnHit":
                    OnGemelierReceivedHit(NormalGemelierCombatFSM.Selector, _normalGemelierLifeBar);
                    CheckRage(NormalGemelierCombatFSM.Selector, PoisonGemelierCombatFSM.Selector);
                    break;

                case "OnDead":
                    _normalDead = true;
                    break;
            }
        }

        private void OnPoisonGemelierMessage(string message)
        {
            switch (message)
            {
                case "OnHit":
                    OnGemelierReceivedHit(PoisonGemelierCombatFSM.Selector, _poisonGemelierLifeBar);
                    CheckRage(PoisonGemelierCombatFSM.Selector, NormalGemelierCombatFSM.Selector);
                    break;

                case "OnDead":
                    _poisonDead = true;
                    break;
            }
        }

        private void OnGemelierReceivedHit(Selector selector, CharacterLifeBar lifeBar)
        {
            // The bar shows the hit boss's remaining life percentage.
            var remainingLife = selector.Character.RemainingLifePercentage;
            lifeBar.UpdateProgress(remainingLife, false);
        }

        private void CheckRage(Selector characterHitSelector, Selector otherOne)
        {
            // rageMode is never cleared here, so rage triggers at most once per component
            // instance. A remaining value of exactly 0.5 already passes the check, because only
            // values above 0.5 return early.
            if (rageMode || characterHitSelector.Character.RemainingLifePercentage > 0.5f) return;

            rageMode = true;
            // The shout appears over the boss that was not hit.
            InGameDialog.SpawnDialogFor(otherOne.spriteTr,
                LocalizationManager.GetLocalizedValue("gemeliers_get_him"),
                2,
                InGameDialogBox.SortingMode.SCENARIO,
                InGameDialogBox.VignetteMode.RAGE,
                InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                1,
                5.2f);

            // Minions start only with rage, not at the start of the wave.
            _minionSpawner.Play();
        }

        private void OverrideBossesLifePoints()
        {
            var normalBossChar = NormalGemelierCombatFSM.Selector.Character;
            // Each maximum is overwritten before the health is restored, so both bosses begin at
            // full health: 30 for the normal one and 50 for the poison one.
            normalBossChar.maxLife = 30;
            normalBossChar.RestoreAllHealthPoints();

            var poisonBossChar = PoisonGemelierCombatFSM.Selector.Character;
            poisonBossChar.maxLife = 50;
            poisonBossChar.RestoreAllHealthPoints();
        }

        private void MakeGemeliersNotAppearInEnemyBar()
        {
            NormalGemelierCombatFSM.showInEnemyFaceBar = false;
            PoisonGemelierCombatFSM.showInEnemyFaceBar = false;
        }

        private void EnableWalls()
        {
            transform.Find("Walls").gameObject.SetActive(true);
        }

        private IEnumerator KillAllEnemies()
        {
            // One descriptor is reused for every enemy. Its direction and hit position are
            // overwritten just before each OnHit.
            var player = SelectorsManager.Player.transform;

            var descriptor = new HitDescriptor(
                AttackRegistry.GenerateAttackId("AfterGemeliersDead"),
                999, 1, true, false, 
                player, new Vector2(0.3f, 0.5f), HitDescriptor.Type.MELEE);

            var pools = SelectorsManager.enemyPools;
            foreach (var pool in pools)
            {
                foreach (var obj in pool.ObjectList)
                {
                    // Inactive pooled objects are skipped, and active ones without an NpcFSM are
                    // not hit.
                    if (!obj.activeInHierarchy) continue;
                    var fsm = obj.GetComponentInChildren<NpcFSM>();
                    var tr = obj.transform;

                    // Each hit faces relative to the player and lands 3 units above the enemy's
                    // position.
                    descriptor.direction = Facing.GetRelativeFacingDir(tr, player);
                    descriptor.hitPosition = tr.position + new Vector3(0, 3);
                    if (fsm)
                    {
                        fsm.CombatFsm.OnHit(descriptor);
                    }
                }
            }

            // Game time runs at half speed for one second after the sweep, then returns to normal.
            TimeService.TimeScale = 0.5f;
            yield return new WaitForSeconds(1f);
            TimeService.TimeScale = 1;
        }
    }
}

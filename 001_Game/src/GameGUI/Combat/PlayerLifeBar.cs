/*
 * Drives the combat HUD: the player's life bar, bullet count, special-attack charge, and a bar
 * with an avatar for the last enemy hit. Awake finds the child UI by fixed paths and builds the
 * bars. Start subscribes handlers to named EventQueue events, and OnDestroy removes the same set.
 * Player events re-read current values from SelectorsManager.Player instead of using event data.
 * Enemy hits and grab throws go through the nested handler, which remembers the focused NPC
 * between hits so that only a change of target resets the enemy bar. ShowMode decides whether the
 * player bar hides again when combat ends.
 */
using System;
using DG.Tweening;
using Game.Combat.Player;
using static Game.Combat.Player.Scripts.Systems.SpecialAttackLevel;
using Game.Events;
using GameGUI.Combat.Sprites.SpecialAttackBar;
using NonPlayableCharacters.Combat;
using Outriders.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameGUI.Combat
{
    public class PlayerLifeBar : MonoBehaviour
    {
        /// <summary>
        /// Pairs an enemy type with the avatar sprite shown next to the enemy bar; if a type
        /// appears more than once, the first entry in the array wins.
        /// </summary>
        [Serializable]
        public class EnemyAvatarBarIcons
        {
            public NpcCombatFSM.EnemyType enemyType;

            public Sprite sprite;
        }

        /// <summary>
        /// HideAndShow shows the player bar on entering combat and hides it on leaving; Keep shows
        /// it from Start and ignores the combat-exit event.
        /// </summary>
        public enum ShowMode
        {
            HideAndShow,

            Keep
        }

        /// <summary>
        /// Holds the enemy bar's state between hits: the focused character, its icon, its fill, and
        /// the blink sequence played when it dies.
        /// </summary>
        private class NpcHealthPointIconsHandler
        {
            private readonly EnemyAvatarBarIcons[] _icons;

            private readonly Image _npcIconImage;

            private Game.Common.UI.CharacterLifeBar _npcLifeBar;

            private readonly GameObject _barGameObject;

            private GameCharacter NpcFocused { get; set; }

            private Sequence _deadBlinkSequence;

            public bool IsTheFocusedOne(UnityEngine.Object gameCharacter)
            {
                return gameCharacter == NpcFocused;
            }

            public NpcHealthPointIconsHandler(EnemyAvatarBarIcons[] icons, GameObject barGameObject,
                Game.Common.UI.CharacterLifeBar enemyLifeBar, Image npcIconImage)
            {
                this._icons = icons;
                this._npcLifeBar = enemyLifeBar;
                this._npcIconImage = npcIconImage;
                this._barGameObject = barGameObject;
                this.NpcFocused = null;
                this._deadBlinkSequence = null;
            }

            public void OnHit(NpcCombatFSM combatFsm, GameCharacter gameCharacter, int damage)
            {
                // NPCs with showInEnemyFaceBar off leave both the bar and the focused target
                // untouched.
                if (!combatFsm.showInEnemyFaceBar)
                {
                    return;
                }

                var enemyType = combatFsm.enemyType;

                // Stops any death blink without completing it, so its OnComplete cannot hide the
                // bar that this hit is about to show.
                _deadBlinkSequence?.Kill(complete: false);

                // The focus moves to this character even when its type has no icon.
                var sameTargetAsBefore = NpcFocused == gameCharacter;
                NpcFocused = gameCharacter;

                var icon = GetIconFor(enemyType);

                if (icon)
                {
                    _npcIconImage.sprite = icon;

                    // Only a new target gets its bar reset, and the reset adds the damage back to
                    // get the fill before the hit: 30 life left after 20 damage out of 100 gives
                    // (30 + 20) / 100 = 0.5.
                    if (!sameTargetAsBefore)
                    {
                        float progressBeforeHit = (float)(gameCharacter.GetCurrentLife() + damage) /
                                                  (float)gameCharacter.GetMaxLife();

                        _npcLifeBar.ResetBarsTo(progressBeforeHit);
                    }

                    // The bar moves to the new value; a new target's bar moves from its fill before
                    // this hit.
                    _npcLifeBar.UpdateProgress(gameCharacter.RemainingLifePercentage);

                    _npcIconImage.color = Color.white;
                    _barGameObject.SetActive(true);

                    // A killed target's bar blinks off and on every 0.25 s for three loops, about
                    // 1.5 s, and is then left hidden.
                    if (!gameCharacter.IsDead) return;

                    _deadBlinkSequence = DOTween
                        .Sequence()
                        .AppendInterval(0.25f)
                        .AppendCallback(() => { _barGameObject.SetActive(false); })
                        .AppendInterval(0.25f)
                        .AppendCallback(() => { _barGameObject.SetActive(true); })
                        .SetLoops(3)
                        .OnComplete(() => { _barGameObject.SetActive(false); });
                }
                else
                {
                    // Enemy types without an icon hide the bar rather than show it without an
                    // avatar.
                    _barGameObject.SetActive(false);
                }
            }

            /// <summary>
            /// Linear search over the inspector array; returns null when the type has no entry.
            /// </summary>
            private Sprite GetIconFor(NpcCombatFSM.EnemyType enemyType)
            {
                for (int i = 0, len = _icons.Length; i < len; i++)
                {
                    if (_icons[i].enemyType != enemyType) continue;
                    return _icons[i].sprite;
                }

                return null;
            }
        }

        public EnemyAvatarBarIcons[] icons;

        public ShowMode showMode;

        private Game.Common.UI.CharacterLifeBar _playerLifeBar;

        private Game.Common.UI.CharacterLifeBar _enemyBar;

        private SpecialAttackBar _specialAttackBar;

        private TMP_Text _bulletCounter;

        private NpcHealthPointIconsHandler _npcIconsHealthHandler;

        /// <summary>
        /// All bars are built here, before Start subscribes to events, so no handler can run
        /// against an unbuilt field.
        /// </summary>
        private void Awake()
        {
            InstantiateLifeBar();
            InstantiateSpecialAttackBar();
            InstantiateBulletsCountText();
            InstantiateEnemyBar();
        }

        private void Start()
        {
            EventQueue.instance.AddListener("Entered_Combat_Mode", OnCombatModeStarted);
            EventQueue.instance.AddListener("Exited_Combat_Mode", OnCombatModeExited);
            EventQueue.instance.AddListener("Player_Received_Hit", OnPlayerHealthPointsChanged);
            EventQueue.instance.AddListener("Player_Life_Recovered", OnPlayerHealthPointsChanged);
            EventQueue.instance.AddListener("Player_Dead", OnPlayerHealthPointsChanged);

            EventQueue.instance.AddListener("Shot_Done", OnBulletCountChanged);
            EventQueue.instance.AddListener("Player_Bullet_Count_Changed", OnBulletCountChanged);

            EventQueue.instance.AddListener("Special_Attack_Charge_Changed", OnSpecialAttackChargeUpdated);

            EventQueue.instance.AddListener("Special_Attack_Performed_Not_Fully_Charged",
                OnPlayerHealthPointsChanged);

            EventQueue.instance.AddListener("Npc_Received_Hit", OnEnemyHit);

            EventQueue.instance.AddListener("Npc_Grab_Thrown", OnGrabThrown);

            // Combat may have started before this component subscribed, and Keep mode wants the
            // bar up from the start, so the show handler is called directly; it ignores its event
            // argument.
            if (SelectorsManager.Player.IsCombating || showMode == ShowMode.Keep)
            {
                OnCombatModeStarted(default);
            }
        }

        /// <summary>
        /// Removes each listener added in Start, pairing the same event name with the same handler.
        /// </summary>
        private void OnDestroy()
        {
            EventQueue.instance.RemoveListener("Entered_Combat_Mode", OnCombatModeStarted);
            EventQueue.instance.RemoveListener("Exited_Combat_Mode", OnCombatModeExited);
            EventQueue.instance.RemoveListener("Player_Received_Hit", OnPlayerHealthPointsChanged);
            EventQueue.instance.RemoveListener("Player_Life_Recovered", OnPlayerHealthPointsChanged);
            EventQueue.instance.RemoveListener("Player_Dead", OnPlayerHealthPointsChanged);

            EventQueue.instance.RemoveListener("Shot_Done", OnBulletCountChanged);
            EventQueue.instance.RemoveListener("Player_Bullet_Count_Changed", OnBulletCountChanged);

            EventQueue.instance.RemoveListener("Special_Attack_Charge_Changed", OnSpecialAttackChargeUpdated);

            EventQueue.instance.RemoveListener("Special_Attack_Performed_Not_Fully_Charged",
                OnPlayerHealthPointsChanged);

            EventQueue.instance.RemoveListener("Npc_Received_Hit", OnEnemyHit);

            EventQueue.instance.RemoveListener("Npc_Grab_Thrown", OnGrabThrown);
        }

        /// <summary>
        /// Shows the player bar on demand, whatever the combat state or ShowMode.
        /// </summary>
        public void ForceAppear(bool animated = true)
        {
            _playerLifeBar.Show(animated);
        }

        public void ForceDisappear(bool animated = true)
        {
            _playerLifeBar.Hide(animated);
        }

        /// <summary>
        /// Reads the player's life fraction at call time rather than from event data, which lets
        /// hit, recovery, death and special-attack events share one handler.
        /// </summary>
        public void RefreshLifePoints()
        {
            float currentPercentage = SelectorsManager.Player.Character.RemainingLifePercentage;

            _playerLifeBar.UpdateProgress(currentPercentage);
        }

        /// <summary>
        /// The prefab must contain Canvas/Elements/Container/Life with Bar and Fill children; the
        /// bar starts hidden without animation and appears when combat starts or in Keep mode.
        /// </summary>
        private void InstantiateLifeBar()
        {
            var elements = transform.Find("Canvas/Elements").GetComponent<RectTransform>();

            var bar = elements.Find("Container/Life");

            var background = bar.Find("Bar").GetComponent<Image>();
            var lifeFill = bar.Find("Fill").GetComponent<Image>();

            _playerLifeBar = new Game.Common.UI.CharacterLifeBar(elements, background, null, null,
                Game.Common.UI.CharacterLifeBar.AnimationType.FromTop, "Hurt", lifeFill);

            _playerLifeBar.Hide(animated: false);
        }

        private void InstantiateSpecialAttackBar()
        {
            _specialAttackBar =
                transform.Find("Canvas/Elements/Container/SpecialAttack").GetComponent<SpecialAttackBar>();
        }

        private void InstantiateBulletsCountText()
        {
            _bulletCounter = transform.Find("Canvas/Elements/Container/Bullets/Text").GetComponent<TMP_Text>();
        }

        /// <summary>
        /// The enemy container is hidden here and is only shown by the first hit on an NPC whose
        /// type has an icon.
        /// </summary>
        private void InstantiateEnemyBar()
        {
            var elements = transform.Find("Canvas/Elements/Container/Enemy").GetComponent<RectTransform>();

            var background = elements.Find("Bar").GetComponent<Image>();
            var enemyLifeFill = elements.Find("Fill").GetComponent<Image>();

            _enemyBar = new Game.Common.UI.CharacterLifeBar(elements, background, null, null,
                Game.Common.UI.CharacterLifeBar.AnimationType.FromTop, "Hurt", enemyLifeFill);

            var npcIconImage = elements.Find("BarImage").GetComponent<Image>();

            _npcIconsHealthHandler = new NpcHealthPointIconsHandler(icons, elements.gameObject, _enemyBar, npcIconImage);

            elements.gameObject.SetActive(false);
        }

        private void OnCombatModeExited(Outriders.Events.Event receivedEvent)
        {
            // In Keep mode the player bar stays visible after combat.
            if (showMode == ShowMode.Keep) return;

            _playerLifeBar.Hide();
        }

        private void OnCombatModeStarted(Outriders.Events.Event receivedEvent)
        {
            float currentPercentage = SelectorsManager.Player.Character.RemainingLifePercentage;

            // Moves the bar to the current value (in 0.1 s) before Show.
            _playerLifeBar.UpdateProgress(currentPercentage);

            _playerLifeBar.Show();
        }

        private void OnPlayerHealthPointsChanged(Outriders.Events.Event receivedEvent)
        {
            RefreshLifePoints();
        }

        /// <summary>
        /// Shared by the shot and bullet-count events; both read the remaining count from the
        /// player's bullet collection.
        /// </summary>
        private void OnBulletCountChanged(Outriders.Events.Event receivedEvent)
        {
            IBulletCollection bulletCollection = SelectorsManager.Player.BulletCollection;

            _bulletCounter.text = $"{bulletCollection.Remaining}";
        }

        private void OnSpecialAttackChargeUpdated(Outriders.Events.Event receivedEvent)
        {
            // A direct cast, so data of any other type throws InvalidCastException.
            var changedEvent = (SpecialAttackChangedEvent)receivedEvent.data;

            _specialAttackBar.UpdateFromEvent(changedEvent);
        }

        private void OnEnemyHit(Outriders.Events.Event receivedEvent)
        {
            // Events whose data is not an NpcHit are ignored.
            if (!(receivedEvent.data is NpcHit npcHitEvent))
            {
                return;
            }

            // The cast assumes the NPC's combat state machine is an NpcCombatFSM; any other type
            // throws.
            _npcIconsHealthHandler.OnHit((NpcCombatFSM)npcHitEvent.NpcSelector.CombatStateMachine, npcHitEvent.NpcSelector.Character,
                npcHitEvent.Damage);
        }

        /// <summary>
        /// A thrown grab is shown like a hit, using the damage carried by the throw event.
        /// </summary>
        private void OnGrabThrown(Outriders.Events.Event receivedEvent)
        {
            if (!(receivedEvent.data is NpcGrabThrown npcGrabThrownEvent))
            {
                return;
            }

            _npcIconsHealthHandler.OnHit(
                (NpcCombatFSM)npcGrabThrownEvent.NpcSelector.CombatStateMachine,
                npcGrabThrownEvent.NpcSelector.Character,
                npcGrabThrownEvent.Damage);
        }
    }
}

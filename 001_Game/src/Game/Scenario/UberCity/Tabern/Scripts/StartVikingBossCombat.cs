/*
 * Stages the viking boss fight. Enabling the component turns off input, subscribes to fury and
 * player-death events and plays a lights-on cutscene. The cutscene ends in a dwarf-and-jotun
 * animation, and when that animation ends, a cause-effect object is activated. SetupCombat swaps
 * the animation for the live boss and spawns pooled guards. After 2 s it shows the life bar and
 * turns input back on. A hit that leaves the boss dead stops the minions and strikes the remaining
 * guards. Four seconds later it sets the story step and loads the next scene. The nested
 * CameraHandler keeps the camera between the player and the action, clamped to the free-camera
 * limits.
 */
using DG.Tweening;
using EZObjectPools;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using Game.Common.UI;
using Game.NonPlayableCharacters.VikingBoss.Scripts;
using Game.Scripts.Camera;
using Game.Scripts.Camera.FreeCameraLimits;
using static Game.Scripts.Camera.StateMachine.Managed;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Outriders.Events;
using Services.Audio;
using Services.Input;
using UnityEngine;
using Event = Outriders.Events.Event;

namespace Game.Scenario.UberCity.Tabern.Scripts
{
    public class StartVikingBossCombat : MonoBehaviour
    {
        public GameObject scenarioDark;
        public GameObject rodgarTalk;
        public GameObject jotunSeated;
        public GameObject dwarfAndJotunEnsembleObject;
        public GameObject vikingBossGameObject;
        public Transform doorTr;
        public GameObject publicHowl;
        public GameObject bossLifeBarGameObject;
        public GameObject playCinematicCauseEffect;
        public GameObject jail;
        public MinionSpawner minionSpawner;
        /// <summary>
        /// The code reads indices 0 to 3, so the array needs at least four torches.
        /// </summary>
        public Torch.Torch[] torches;
        public GameObject shieldGuard;
        public GameObject axeGuard;
        /// <summary>
        /// These pools supply the live guards, placed where the hidden scene guards axeGuard and
        /// shieldGuard stand.
        /// </summary>
        public EZObjectPool _shieldPool;
        public EZObjectPool _axePool;
        /// <summary>
        /// Set in SetupCombat; OnMessage reads it, so SetupCombat must run before any boss message
        /// arrives.
        /// </summary>
        VikingBossCombatFsm _vikingBossCombat;
        CameraHandler _cameraHandler;
        CharacterLifeBar _bossLifeBar;
        /// <summary>
        /// Filled by the pool fetch in SetupCombat and checked with activeInHierarchy in OnMessage.
        /// </summary>
        GameObject _spawnedAxeGuard;
        GameObject _spawnedShieldGuard;

        void Awake()
        {
            // Builds the life bar wrapper once; it animates in from the top.
            _bossLifeBar = CharacterLifeBar.From(bossLifeBarGameObject.transform, CharacterLifeBar.AnimationType.FromTop);
        }

        void OnEnable()
        {
            InputService.Disable();
            EventQueue.instance.AddListener("Viking_Boss_Increased_Fury_Level", OnIncreasedFury);
            // Removing the listener before adding it keeps OnPlayerDead registered only once if
            // the component is enabled again.
            EventQueue.instance.RemoveListener("Player_Dead", OnPlayerDead);
            EventQueue.instance.AddListener("Player_Dead", OnPlayerDead);
            TurnLightsOn();
        }

        /// <summary>
        /// When the player dies, sets the "vikings" story step to 60 and saves the current status
        /// to file.
        /// </summary>
        static void OnPlayerDead(Event eventData)
        {
            StoryStepManager.instance.SetStoryStep("vikings", 60);
            SaveLoadManager.SaveCurrentStatusToFile();
        }

        void OnDisable()
        {
            EventQueue.instance.RemoveListener("Viking_Boss_Increased_Fury_Level", OnIncreasedFury);
            EventQueue.instance.RemoveListener("Player_Dead", OnPlayerDead);
        }
        
        /// <summary>
        /// Order of the cutscene: first the crowd howl, torches 1 and 2, and both sounds start. One
        /// second later torches 0 and 3 light, and the two dark overlays fade to transparent black
        /// together over 1 s. Next the jail drops to local y -1.6 over 1 s with an InQuint ease,
        /// starting slow and ending fast. Finally a punch sound and a camera shake mark the
        /// landing, about 3 s in total, and then the ensemble starts.
        /// </summary>
        void TurnLightsOn()
        {
            var darkTr = scenarioDark.transform;
            var transparentBlack = new Color(0, 0, 0, 0);

            DOTween.Sequence()
                .AppendCallback(() =>
                {
                    publicHowl.SetActive(true);
                    torches[1].enabled = true;
                    torches[2].enabled = true;
                    
                    AudioService.PlaySound("MUS_Ch4_Vikings_Boss");
                    AudioService.PlaySound("SFX_Ch4_Vikings_Boss_Cutscene");
                })
                .AppendInterval(1)
                .AppendCallback(() =>
                {
                    torches[0].enabled = true;
                    torches[3].enabled = true;
                })
                .Append(darkTr.GetChild(0).GetComponent<SpriteRenderer>().DOColor(transparentBlack, 1))
                .Join(darkTr.GetChild(1).GetComponent<SpriteRenderer>().DOColor(transparentBlack, 1))
                .Append(jail.transform.DOLocalMoveY(-1.6f,1).SetEase(Ease.InQuint))
                .AppendCallback(() =>
                {
                    AudioService.PlaySound("SFX_Punch_Russian_NoDamage");
                    Feedback.ShakeCamera(15, 15, 0.1f, 0.5f);
                })
                .OnComplete(PlayJotunAndDwarfEnsembleAnimation);
        }

        /// <summary>
        /// Hides the separate talking and seated sprites and shows the combined ensemble. The
        /// handler is added to the inactive animator, found with includeInactive, before activation
        /// so the first animation end is caught. The camera uses follow speed 1 and passes the boss
        /// transform as the action target.
        /// </summary>
        void PlayJotunAndDwarfEnsembleAnimation()
        {
            rodgarTalk.SetActive(false);
            jotunSeated.SetActive(false);
            dwarfAndJotunEnsembleObject.GetComponentInChildren<SpriteAnimator>(true).onAnimationEnded += OnEnsembleFinished;
            dwarfAndJotunEnsembleObject.SetActive(true);
            _cameraHandler = new CameraHandler(SelectorsManager.PlayerCharacter.transform, vikingBossGameObject.transform, vikingBossGameObject.transform, 1);
            SelectorsManager.CameraStatesManager.GoToManagedState(_cameraHandler);
        }

        void OnEnsembleFinished(SpriteAnimator spriteAnimator, SpriteAnimator.Animation endedAnimation)
        {
            // Unsubscribes on the first animation end, so the cause-effect object is activated
            // only once.
            dwarfAndJotunEnsembleObject.GetComponentInChildren<SpriteAnimator>().onAnimationEnded -= OnEnsembleFinished;
            playCinematicCauseEffect.SetActive(true);
        }

        /// <summary>
        /// The ensemble roars while the director enters combat and the boss is activated and forced
        /// to initialize. The boss selector stays hidden for 2 s, and the camera now follows the
        /// dwarf at speed 3. After the delay, the selector takes the ensemble's place. The life bar
        /// is hidden, activated and then shown, so it appears from a reset state.
        /// </summary>
        void SetupCombat()
        {
            dwarfAndJotunEnsembleObject.transform.Find("Sprite").GetComponent<SpriteAnimator>().Play("Roar");
            SelectorsManager.GameDirector.GoToCombatState();
            var vikingFsm = vikingBossGameObject.GetComponentInChildren<NpcFSM>(true);
            _vikingBossCombat = vikingBossGameObject.GetComponentInChildren<VikingBossCombatFsm>(true);
            vikingBossGameObject.SetActive(true);
            vikingFsm.ForceInitialization();
            _vikingBossCombat.Selector.gameObject.SetActive(false);
            _cameraHandler = new CameraHandler(SelectorsManager.PlayerCharacter.transform, vikingBossGameObject.transform, _vikingBossCombat.dwarf.transform,3);
            SelectorsManager.CameraStatesManager.GoToManagedState(_cameraHandler);
            DOTween.Sequence()
                .AppendInterval(2)
                .AppendCallback(() =>
                {
                    dwarfAndJotunEnsembleObject.SetActive(false);
                    _vikingBossCombat.Selector.gameObject.SetActive(true);
                    _vikingBossCombat.Selector.Transform.position = dwarfAndJotunEnsembleObject.transform.position;
                    _bossLifeBar.Hide(false);
                    bossLifeBarGameObject.SetActive(true);
                    _bossLifeBar.Show(false);
                    vikingFsm.GoToCombatState();
                    vikingFsm.StartListenMessages(OnMessage);
                    axeGuard.SetActive(false);
                    // The scene guards are hidden and replaced by pooled copies at the same
                    // positions, with no rotation.
                    _axePool.TryGetNextObject(axeGuard.transform.position, Quaternion.identity, out _spawnedAxeGuard);
                    shieldGuard.SetActive(false);
                    _shieldPool.TryGetNextObject(shieldGuard.transform.position, Quaternion.identity, out _spawnedShieldGuard);
                    InputService.Enable();
                });
        }

        /// <summary>
        /// Reacts only to "OnHit" messages that leave the boss dead. It then stops listening at
        /// once, so the ending runs a single time.
        /// </summary>
        void OnMessage(string message)
        {
            if(!message.Equals("OnHit")) return;
            if(!_vikingBossCombat.Selector.Character.IsDead) return;
            vikingBossGameObject.GetComponentInChildren<NpcFSM>().StopListeningMessages(OnMessage);

            minionSpawner.ImmediateFinish();
            
            // One huge-damage melee hit is sent to each pooled guard that is still active in the
            // hierarchy.
            var descriptor = HitDescriptor.HugeDamage("CombatViking_Minion_Auto_Kill",1, transform,Game.Combat.HitDescriptor.Type.MELEE);

            if (_spawnedAxeGuard.activeInHierarchy)
            {
                _spawnedAxeGuard.GetComponentInChildren<NpcCombatFSM>(true).OnHit(descriptor);
            }
            if (_spawnedShieldGuard.activeInHierarchy)
            {
                _spawnedShieldGuard.GetComponentInChildren<NpcCombatFSM>(true).OnHit(descriptor);
            }
            AudioService.PlaySound("MUS_Ch4_Vikings_Boss_End");
            // After a 4 s pause, sets the "vikings" step to 99 and loads the next scene with a
            // horizontal distortion transition.
            DOTween.Sequence()
                .AppendInterval(4)
                .OnComplete(() =>
                {
                    StoryStepManager.instance.SetStoryStep("vikings",99);
                    Scene.Management.Load("BlackWarriorsOffice",new Scene.ChangeSceneParameters(),transitionType: Scene.Management.TransitionType.DistortionSpikeHorizontal);
                });
        }

        /// <summary>
        /// Each fury-level increase starts the minion spawner again.
        /// </summary>
        void OnIncreasedFury(Event receivedEvent)
        {
            minionSpawner.Play();
        }

        /// <summary>
        /// A managed camera-state handler. OnEnter and OnExit do nothing, and all of its work
        /// happens in OnUpdate.
        /// </summary>
        public class CameraHandler : IHandler
        {
            readonly Transform _playerTr;
            readonly Transform _vikingTr;
            readonly Transform _throwingDwarf;
            readonly IFreeCameraLimits _limits;
            /// <summary>
            /// Public, so the rate can be changed after construction. It is multiplied by deltaTime
            /// for each lerp.
            /// </summary>
            public float followSpeed;

            public CameraHandler(Transform playerTr, Transform vikingTr, Transform throwingDwarf, float followSpeed = 3f)
            {
                _playerTr = playerTr;
                _vikingTr = vikingTr;
                _throwingDwarf = throwingDwarf;
                // The limits are read once, when the handler is built.
                _limits = SelectorsManager.FreeCameraLimits;
                this.followSpeed = followSpeed;
            }

            public void OnEnter(CameraGroup cameraGroup)
            {
            }

            public void OnUpdate(CameraGroup cameraGroup)
            {
                var playerPos = _playerTr.position;
                // The action point is the throwing dwarf while it is active in the hierarchy, and
                // the boss otherwise.
                var actionPos = _throwingDwarf.gameObject.activeInHierarchy ? _throwingDwarf.position : _vikingTr.position;

                var minX = Mathf.Min(playerPos.x, actionPos.x);
                var maxX = Mathf.Max(playerPos.x, actionPos.x);
                var minY = Mathf.Min(playerPos.y, actionPos.y);
                var maxY = Mathf.Max(playerPos.y, actionPos.y);

                // The center is the midpoint of the box around both points. For example, a player
                // at (0,0) and an action at (10,4) give (5,2), with z at 0.
                var center = new Vector3(minX + (maxX-minX)*0.5f,minY + (maxY - minY) * 0.5f);
                
                FollowPlayerWithCameraLimits(cameraGroup, center);
            }

            public void OnExit(CameraGroup cameraGroup)
            {
            }
            
            /// <summary>
            /// Lerps by followSpeed*deltaTime, so speed 3 at 60 fps moves 0.05 of the way each
            /// frame. It then shifts the position so the screen's half-extents stay inside the
            /// limits. For example, with Left 0, a half-width of 8 and a lerped x of 5, 5-8 is
            /// below 0, so x becomes 8. When the limit area is narrower than the screen, the later
            /// Right and Bottom checks win.
            /// </summary>
            void FollowPlayerWithCameraLimits(CameraGroup _cameraGroup, Vector3 desiredPos)
            {
                var boundsMask = ScreenBounds.Get();
                var cameraPosition = _cameraGroup.LerpTo(desiredPos, followSpeed * Time.deltaTime);
                var verticalDistanceToCenter = boundsMask.VerticalDistanceToCenter();
                var horizontalDistanceToCenter = boundsMask.HorizontalDistanceToCenter();

                //Horizontal Axis
                if (cameraPosition.x - horizontalDistanceToCenter < _limits.Left)
                    cameraPosition.x = _limits.Left + horizontalDistanceToCenter;

                if (cameraPosition.x + horizontalDistanceToCenter > _limits.Right)
                    cameraPosition.x = _limits.Right - horizontalDistanceToCenter;

                //Vertical Axis
                if (cameraPosition.y + verticalDistanceToCenter > _limits.Top)
                    cameraPosition.y = _limits.Top - verticalDistanceToCenter;

                if (cameraPosition.y - verticalDistanceToCenter < _limits.Bottom)
                    cameraPosition.y = _limits.Bottom + verticalDistanceToCenter;
                
                // The clamped position is what gets assigned to the camera group each update.
                _cameraGroup.Position = cameraPosition;
            }
        }
    }
}

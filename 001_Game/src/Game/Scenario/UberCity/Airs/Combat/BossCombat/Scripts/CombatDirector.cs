/*
 * Runs the boss fight scene through a three-state inline machine: Intro, Combating and Ending.
 * After a 0.1 s delay, Start plays the music and then does one of two things. The first time in
 * the session it shows the boss cinematic; on later loads it prepares the components and jumps
 * straight to Intro. PrepareComponents hides the boss and detaches, lowers and hides both hands,
 * and Intro's tween sequence brings them back in. Leaving Intro for Combating reattaches the hands
 * and notifies the boss combat FSM. Two global events drive the end: death start switches to
 * Ending, and death end sets the story step and loads the next scene.
 */
using Game.Combat;
using Game.Combat.Common.Scripts.States;
using Game.Combat.Common.Scripts.TriggerDelegation;
using static Game.Combat.Selectors.Pools.InGameDialogBox;
using Game.NonPlayableCharacters.AIRS_Boss.Hand;
using Game.NonPlayableCharacters.AIRS_Boss.Scripts.States;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using Game.Common.UI;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using GameGUI.Combat;
using Outriders.Events;
using Rewired;
using UnityEngine;
using AK.Wwise;
using DG.Tweening;
using TMPro;
using ElreZo.StateMachine;
using Action = System.Action;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using InGameDialogBox = Game.Combat.DialogBox.Scripts.InGameDialogBox;

namespace Game.Scenario.UberCity.AIRS.Combat.BossCombat.Scripts
{
    public class CombatDirector : MonoBehaviour
    {
        public GameObject bossGameObject;
        
        public AirsBossCombatFsm bossCombatFsm;
        public AirsBossHand leftHand;
        public AirsBossHand rightHand;
        
        public AutoTextureOffset backgroundAutoTextureOffset;
        public bool skipIntro;
        public Sprite introSprite;
        public SpriteRenderer bossSpriteRenderer;
        public SpriteAnimator bossSpriteAnimator;
        
        public BossLifeBarUpdater bossLifeBarUpdater;
        public PlayerLifeBar playerLifeBar;
        
        public GameObject bossCinematicGameObject;

        /// <summary>
        /// Handler installed on the boss FSM's Managed state in PrepareComponents, replacing
        /// whatever handler that state had; its callbacks are all empty.
        /// </summary>
        private BossManaged _bossManaged;
        
        private readonly InlineFsm _fsm = new InlineFsm();

        private const string Events_Boss_Dead_Start = "Airs_Boss_Dead_Start";
        private const string Events_Boss_Dead_Ended = "Airs_Boss_Dead_Ended";
        
        /// <summary>
        /// Static, so it outlives scene reloads within the process; true means the cinematic has
        /// not yet been completed. OnCinematicFinished sets it to false, and a boss defeat or
        /// ResetCheckpointStatus sets it back to true.
        /// </summary>
        private static bool _firstTimeInSession = true;

        /// <summary>
        /// Call this so the next Start plays the cinematic again instead of skipping straight to
        /// Intro.
        /// </summary>
        public static void ResetCheckpointStatus()
        {
            _firstTimeInSession = true;
        } 

        public AK.Wwise.Event musicEvent;
        public AK.Wwise.Event cinematicEvent;
        public AK.Wwise.Event splashHandSoundEvent;
        public AK.Wwise.Event appearBossSoundEvent;  

        /// <summary>
        /// States are keyed by name. OnBossDefeated and OnCinematicFinished switch using the
        /// literal strings "Ending" and "Intro", so those must match the states' NAME constants.
        /// </summary>
        private void Awake()
        {
            _fsm.AddState(new Intro(this));
            _fsm.AddState(new Combating(this));
            _fsm.AddState(new Ending(this));
                
            EventQueue.instance.AddListener(Events_Boss_Dead_Start, OnBossDefeated);
            EventQueue.instance.AddListener(Events_Boss_Dead_Ended, OnBossDefeatedAnimationDone);
        }

        private void OnBossDefeated(Outriders.Events.Event receivedEvent)
        {
            // Resetting the flag here means a reload after a win shows the cinematic again.
            _firstTimeInSession = true;
            _fsm.SetCurrentState("Ending");
        }

        /// <summary>
        /// Reached from Start's skip path. It marks the cinematic as seen, so later loads also skip
        /// it, and it must run after PrepareComponents because Intro expects the hands to be hidden
        /// and detached.
        /// </summary>
        private void OnCinematicFinished()
        {
            _firstTimeInSession = false;
            SelectorsManager.CameraStatesManager.GoToFollowingGameCharacter();
            SelectorsManager.Player.SetCombatMode(true, false);
            _fsm.SetCurrentState("Intro");
        }

        private void OnBossDefeatedAnimationDone(Outriders.Events.Event receivedEvent)
        {
            // Records story progress before leaving, then fades to the BlackWarriorsOffice scene.
            StoryStepManager.instance.SetStoryStep("airs", 199);
            Scene.Management.Load("BlackWarriorsOffice", "", Scene.Management.TransitionType.Fade);
        }

        public void Start()
        {
            skipIntro = false;
            skipIntro = !_firstTimeInSession;
            
            // The work is deferred by 0.1 s through a DOTween sequence instead of running inside
            // Start itself.
            DOTween.Sequence()
                .AppendInterval(0.1f)
                .AppendCallback(() =>
                {                    
                    Services.Audio.AudioService.PlaySound(musicEvent);

                    // Skip path: components are prepared and Intro starts immediately, without
                    // enabling the cinematic object.
                    if (skipIntro)
                    {
                        PrepareComponents();
                        OnCinematicFinished();
                        return;
                    }
                    
                    // First-time path: the cinematic is shown and its sound played.
                    // PrepareComponents runs afterwards, and no state is entered from this
                    // callback.
                    bossCinematicGameObject.SetActive(true);                    
                
                    Services.Audio.AudioService.PlaySound(cinematicEvent);
                    
                    PrepareComponents();
                });
        }

        private void PrepareComponents()
        {
            // A new handler is created on each call; any previous one is simply dropped.
            _bossManaged = new BossManaged(this);
            
            bossLifeBarUpdater._lifeBar.Hide(false);
            // The boss FSM must have a child at States/Managed with a Managed component, otherwise
            // GetComponent is called on null and throws.
            var managed = bossCombatFsm.transform.Find("States/Managed").GetComponent<Managed>();
            managed.currentHandler = _bossManaged; 


            // Each hand is detached, moved to y = 23 with x and z kept, and deactivated. Intro
            // later reactivates the hands and tweens them to (-15, -3.2) and (15, -3.2).
            leftHand.Detach();
            var leftHandTr = leftHand.transform;
            var bossLeftHandPosition = leftHandTr.position;
            bossLeftHandPosition.y = 23;
            leftHandTr.position = bossLeftHandPosition;
            leftHand.gameObject.SetActive(false);

            rightHand.Detach();
            leftHand.gameObject.SetActive(false);
            var rightHandTr = rightHand.transform;
            var bossRightHandPosition = rightHandTr.position;
            bossRightHandPosition.y = 23;
            rightHandTr.position = bossRightHandPosition;        
            rightHand.gameObject.SetActive(false);
            
            // The boss is parked at y = -40 until Intro's OnEnter places it at (0, 0.7).
            bossGameObject.transform.position = new Vector3(0, -40, 0);
        }

        /// <summary>
        /// Called from the Intro sequence's OnComplete; switching away from Intro runs Intro's
        /// OnExit callback.
        /// </summary>
        private void OnIntroFinished()
        {
            _fsm.SetCurrentState(nameof(Combating));
        }

        //------------
        // States
        //------------

        public class BossManaged : Game.Combat.Common.Scripts.States.IHandler
        {
            
            /// <summary>
            /// Takes the director but stores nothing, and OnEnter, OnUpdate and OnExit below do
            /// nothing.
            /// </summary>
            public BossManaged(CombatDirector combatDirector)
            {
               
            }

            public void OnEnter(ElreZo.StateMachine.State state)
            {
                
            }

            public void OnUpdate(ElreZo.StateMachine.State state)
            {
                
            }
            
            public void OnExit(ElreZo.StateMachine.State state)
            {
                
            }
        }

        /// <summary>
        /// Scripted boss entrance built as one DOTween sequence that starts when the state is
        /// entered.
        /// </summary>
        private class Intro : InlineFsm.State
        {
            public const string NAME = "Intro";
            private readonly Transform _bossTr;

            public Intro(CombatDirector director)
            {
                Name = NAME;
                _bossTr = director.bossGameObject.transform;
                OnEnter = fsm =>
                {
                    // Player control is handed to AutoHandled for the duration of the intro;
                    // OnExit gives combat mode back.
                    SelectorsManager.Player.CombatFSM.SetCurrentState("AutoHandled");
                    director.bossSpriteRenderer.sprite = director.introSprite;
                    _bossTr.position = new Vector3(0, 0.7f);

                    // Nominal timeline: a 2 s wait, hands shown, left hand moves in over 0.2 s, a
                    // 0.5 s pause, right hand over 0.2 s, another 0.5 s pause (3.4 s so far). Then
                    // the boss talks, 1 s later the player line appears, and after 2 s more
                    // OnComplete fires at 6.4 s.
                    DOTween.Sequence()
                        .AppendInterval(2.0f)
                        
                        .AppendCallback(() =>
                        {                       
                            Game.Combat.Feedback.ShakeCamera(20, 10, 0.1f, 0.5f);                            
                            
                            director.leftHand.ForceInitialization();
                            director.rightHand.ForceInitialization();
                            
                            director.leftHand.GoToPaused();
                            director.rightHand.GoToPaused();
                            
                            director.leftHand.gameObject.SetActive(true);
                            director.rightHand.gameObject.SetActive(true);
                        })
                        .Append(director.leftHand.transform.DOMove(new Vector3(-15, -3.2f), 0.2f))
                        .SetEase(Ease.Flash)
                        .AppendCallback(() =>
                        {
                            Game.Combat.Feedback.ShakeCamera(25, 15, .15f, .8f);
                        })
                        .AppendInterval(0.5f)
                        
                        .Append(director.rightHand.transform.DOMove(new Vector3(15, -3.2f), 0.2f))
                        .SetEase(Ease.Flash)
                        .AppendCallback(() =>
                        {
                            Game.Combat.Feedback.ShakeCamera(25, 15, .15f, .8f);
                        })
                        .AppendInterval(0.5f)
                        
                        .AppendCallback(() =>
                        {                            
                            var talk = director.bossGameObject.transform.Find("TalkPosition");
                            director.bossSpriteAnimator.Play("Talk");
                            // The boss line sits above the TalkPosition child for 5.2 s, so it
                            // overlaps the player's reply spawned 1 s later.
                            InGameDialog.SpawnDialogFor(
                                talk,
                                "00101001110011",
                                scale: 1.5f,
                                sortingMode: InGameDialogBox.SortingMode.SCENARIO,
                                vignetteMode: InGameDialogBox.VignetteMode.NORMAL,
                                containerSizeBehaviour: InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                                time: 5.2f);
                        })
                        .AppendInterval(1f)

                        .AppendCallback(() =>
                        {                            
                            director.bossSpriteAnimator.Play("Idle");
                            var text2 = LocalizationManager.GetLocalizedValue("rast_see_boss_appearing");
                            InGameDialog.SpawnDialogForPlayer(
                                text2,
                                scale: 1.0f,
                                sortingMode: InGameDialogBox.SortingMode.SCENARIO,
                                vignetteMode: InGameDialogBox.VignetteMode.NORMAL,
                                containerSizeBehaviour: InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING);
                        })
                        .AppendInterval(2.0f)

                        .OnComplete(director.OnIntroFinished);
                };

                // Runs on leaving Intro. It shows the boss life bar, returns control to the
                // player, reattaches both hands detached in PrepareComponents and notifies the
                // boss combat FSM.
                OnExit = fsm =>
                {                 
                    director.bossLifeBarUpdater._lifeBar.Show(true);
                    SelectorsManager.Player.SetCombatMode(false, true);    
                    director.leftHand.AttachAgain();
                    director.rightHand.AttachAgain();
                    director.bossCombatFsm.OnIntroFinished();
                };
            }
        }

        private class Combating : InlineFsm.State
        {
            public const string NAME = "Combating";

            public Combating(CombatDirector director)
            {
                Name = NAME;
                OnEnter = fsm =>
                {
                    director.playerLifeBar.gameObject.SetActive(true);
                    // Tweens the background scroll speed's y from its current value to 3 over 1 s.
                    // Both getter and setter read the field through the director on every step.
                    DOTween.To(() =>
                        {
                            var bgAutoTexOff = director.backgroundAutoTextureOffset;
                            return bgAutoTexOff.speed.y;
                        },
                        value =>
                        {
                            var bgAutoTexOff = director.backgroundAutoTextureOffset;
                            bgAutoTexOff.speed.y = value;
                        }, 3, 1);
                };
            }
        }

        /// <summary>
        /// Ending only carries a name; entering it runs no callbacks.
        /// </summary>
        private class Ending : InlineFsm.State
        {
            public new const string NAME = "Ending";

            public Ending(CombatDirector director)
            {
                Name = NAME;
            }
        }
    }
}

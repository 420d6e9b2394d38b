/*
 * Builds CauseAndEffect objects at runtime under the Triggers object of a running scene and checks
 * what each sensor and effect actually does. Cause creates an empty cause; Add attaches a sensor
 * or effect and refreshes the cause's lists; Waiting and Fire hold a sensorless cause inactive
 * until a test switches it on. Engine frames are then advanced and the scene's objects, states,
 * UI, log and recorded sounds are asserted. Some causes chain to others by id, so creation order
 * and SelectorsManager.UpdateInfo come before the first frame. Dispose restores the audio provider
 * that one test replaces.
 */
using System;
using System.Collections.Generic;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using StoryNodesTool;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;
using static CauseAndEffect;

namespace Tests.Game
{
    /// <summary>
    /// Cause and effects added under the Triggers of a running scene (RastRoom; the desert by
    /// Rast's bike; a fight): the AND, OR and inverse rules, then each sensor and effect through a
    /// real CauseAndEffect, checked by what it does.
    /// </summary>
    public class CauseEffectTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so this captures the provider
        /// in place before that test swaps it.
        /// </summary>
        readonly IAudioProvider _audioProvider = AudioService.audioProvider;

        /// <summary>The game's sound provider is back after each test, however it ended.</summary>
        public void Dispose() => AudioService.audioProvider = _audioProvider;

        /// <summary>A cause and effect under Triggers with no sensors or effects yet; it wakes at the next frame.</summary>
        static GameObject Cause(string id, typeSensors type = typeSensors.AND, bool inverse = false)
        {
            var go = new GameObject(id);
            // The parent is found by name, so the scene must have a Triggers object. With
            // worldPositionStays false, the cause sits at Triggers' own position.
            go.transform.SetParent(GameObject.Find("Triggers").transform, false);
            var cause = go.AddComponent<CauseAndEffect>();
            cause.id = id;
            cause.sensorType = type;
            cause.inverse = inverse;
            cause.autoResetAfterEffect = false;
            // The lists start empty rather than null, so a cause with no sensors, as Waiting
            // makes, still runs. Add replaces both lists wholesale.
            cause.mySensors = new Sensor[0];
            cause.effects = new Effect[0];
            return go;
        }

        /// <summary>Adds a sensor or an effect to the cause and effect, set up by set.</summary>
        static T Add<T>(GameObject cause, Action<T> set) where T : Component
        {
            var part = cause.AddComponent<T>();
            set(part);
            // Both lists are rebuilt from every component on the object after each add, so the
            // cause always sees all parts added so far.
            cause.GetComponent<CauseAndEffect>().mySensors = cause.GetComponents<Sensor>();
            cause.GetComponent<CauseAndEffect>().effects = cause.GetComponents<Effect>();
            return part;
        }

        static GameObject MovedOnEachFiring(GameObject cause)
        {
            // The counter moves one unit right per firing, so its x reads the firing count. For
            // example, two firings leave it at x = 2.
            var counter = new GameObject(cause.name + "Count");
            Add<EffectMoveGameObjectBy>(cause, e => { e.objectToMove = counter; e.moveByVector = Vector3.right; });
            return counter;
        }

        [Fact]
        public void AndOrAndInverseFireTheirEffectsOnceEachTimeTheirSensorsAreMet()
        {
            InventoryTests.Room();
            var a = new GameObject("A");
            var b = new GameObject("B");
            b.SetActive(false);
            var and = Cause("And");
            Add<SensorIsGameObjectActive>(and, s => s.gameObjectsToDetect = new[] { a });
            Add<SensorIsGameObjectActive>(and, s => s.gameObjectsToDetect = new[] { b });
            var or = Cause("Or", typeSensors.OR);
            Add<SensorIsGameObjectActive>(or, s => s.gameObjectsToDetect = new[] { b });
            Add<SensorWaitingTime>(or, s => s.timeToWait = 1f);
            var inverse = Cause("Inverse", inverse: true);
            Add<SensorIsGameObjectActive>(inverse, s => s.gameObjectsToDetect = new[] { b });
            var fired = new[] { MovedOnEachFiring(and), MovedOnEachFiring(or), MovedOnEachFiring(inverse) };
            // Prints the three counts in the order And, Or, Inverse, such as "0 0 1".
            string Fired() => string.Join(" ", Array.ConvertAll(fired, f => f.transform.position.x));

            EngineLoop.Frames(5);
            // With b inactive, And and Or are unmet and only Inverse fires. Or's one-second wait
            // has not passed yet.
            Assert.Equal("0 0 1", Fired());
            b.SetActive(true);
            EngineLoop.Frames(5);
            // b turning on meets And and Or once each. Inverse stops being met but keeps its
            // count.
            Assert.Equal("1 1 1", Fired());
            EngineLoop.Seconds(1f);
            b.SetActive(false);
            EngineLoop.Frames(5);
            // After the wait, b turning off fires Inverse a second time. Or stays at 1, so a cause
            // that stays met does not fire again.
            Assert.Equal("1 1 2", Fired());
            b.SetActive(true);
            EngineLoop.Frames(5);
            // b turning on again fires And a second time, while Or remains at 1.
            Assert.Equal("2 1 2", Fired());
        }

        /// <summary>Records the sounds played, and plays them on.</summary>
        class Heard : IAudioProvider
        {
            public readonly List<string> sounds = new List<string>();
            readonly IAudioProvider _played = AudioService.DefaultAudioProvider();
            public void Initialize() { _played.Initialize(); }
            /// <summary>
            /// Entries read "name@emitter", or just the name with no emitter. The emitter test uses
            /// Unity's bool conversion, so a destroyed emitter counts as none.
            /// </summary>
            public uint PlaySound(string name, GameObject emitter = null) { sounds.Add(name + (emitter ? "@" + emitter.name : "")); return _played.PlaySound(name, emitter); }
            public void StopSound(string name) { _played.StopSound(name); }
            public void StopSound(uint playingId) { _played.StopSound(playingId); }
            public void PauseSound(string name) { _played.PauseSound(name); }
            public void ResumeSound(string name) { _played.ResumeSound(name); }
            public float GetParameter(string paramName, GameObject gameObject = null) { return _played.GetParameter(paramName, gameObject); }
            public bool SetParameter(string paramName, float value, GameObject gameObject = null) { return _played.SetParameter(paramName, value, gameObject); }
        }

        [Fact]
        public void SensorsOnTheScenesObjectsFireEffectsOnThem()
        {
            var heard = new Heard();
            // The recorder is installed before the room loads so that every later sound is caught.
            // Dispose puts the original back.
            AudioService.audioProvider = heard;
            InventoryTests.Room();
            var player = SelectorsManager.Player;
            var locker = SelectorsManager.GetInteractiveElementById("RastRoom_Locker");
            var prop = new GameObject("Prop");
            var renderer = prop.AddComponent<SpriteRenderer>();
            var animator = prop.AddComponent<SpriteAnimator>();
            animator.collection = Start.Prefabs.Rast.Animations("Open");
            var tk2d = prop.AddComponent<tk2dSpriteAnimator>();
            // The tk2d animator starts disabled so the far cause's negated active-component sensor
            // is met, and its enable effect can be seen.
            tk2d.enabled = false;
            var cutscene = new GameObject("Cutscene");
            var director = cutscene.AddComponent<PlayableDirector>();
            director.duration = 5;
            // The cutscene starts inactive, so its later activeSelf shows that the playable effect
            // turned it on.
            cutscene.SetActive(false);
            var spot = new GameObject("Spot").transform;
            spot.position = new Vector3(4f, 1f, 0f);

            var near = Cause("NearTheLocker");
            Add<SensorGameObjectsCloser>(near, s => { s.object1 = player.transform; s.object2 = locker.transform; s.distance = 1f; });
            Add<EffectSetEnableInteractiveElement>(near, e => e.interactiveElements = new[] { locker });
            Add<EffectMoveGameObjectTo>(near, e => { e.objectToMove = prop; e.moveToVector = spot; });
            Add<EffectSendAudioEvent>(near, e => { e.audioEvent = "SFX_Locker"; e.emmiter = prop; });
            var lid = new GameObject("Lid");
            Add<EffectSetGameObjectActive>(near, e => e.gameobjects = new[] { lid });
            var far = Cause("FarFromTheSpot");
            // A negated further-than-3 sensor means within 3 units. The player at (4, 0) is 1 unit
            // from the spot at (4, 1), so the later move meets it.
            Add<SensorGameObjectsFurther>(far, s => { s.object1 = player.transform; s.object2 = spot; s.distance = 3f; s.isNegated = true; });
            Add<SensorIsActiveComponent>(far, s => { s.componentsToDetect = new MonoBehaviour[] { tk2d }; s.isNegated = true; });
            Add<EffectSetComponentEnable>(far, e => e.components = new MonoBehaviour[] { animator });
            Add<EffectSetSpriteEnable>(far, e => e.sprite = new[] { prop });
            Add<EffectSettk2dSpriteAnimatorEnable>(far, e => { e.components = new[] { tk2d }; e.setEnable = true; });
            var walking = Cause("Walking");
            Add<SensorStateMachineInState>(walking, s => { s.fsm = player.ExploreFSM; s.state = "PlayerExploreFreeMove"; });
            Add<SensorWaitingRandomTime>(walking, s => { s.minTime = 0.5f; s.maxTime = 0.8f; });
            Add<EffectPlaytk2dSpriteAnimatorAnimation>(walking, e => { e.components = new[] { new EffectAnimationClip { anim1 = animator, animName = "Open" } }; e.setEnable = true; });
            Add<EffectSpriteRendererAnimateColor>(walking, e => { e.spriteRenderer = renderer; e.color = Color.red; e.seconds = 0.2f; });
            Add<global::Game.CauseEffect.EffectStartPlayable>(walking, e => e.director = director);
            Add<global::Game.CauseEffect.EffectSendMessage>(walking, e => { e.gameObjectReference = prop; e.message = "Pause"; });

            EngineLoop.Frames(5);
            // Before the player moves, the near cause has not fired: the locker is enabled, the
            // prop is at the origin and nothing is animating.
            Assert.True(locker.enabled);
            Assert.Equal(Vector3.zero, prop.transform.position);
            Assert.Null(animator.currentAnimation);
            // This position must bring the player within 1 unit of the locker, firing every effect
            // of the near cause together.
            player.Character.transform.position = new Vector3(-2.5f, 1f, 0f);
            EngineLoop.Frames(5);
            Assert.False(locker.enabled);
            // Disabling the interactive element must also disable its 2D collider.
            Assert.False(locker.GetComponent<Collider2D>().enabled);
            Assert.Equal(spot.position, prop.transform.position);
            Assert.Contains("SFX_Locker@Prop", heard.sounds);
            Assert.False(lid.activeSelf);
            Assert.True(animator.enabled);
            player.Character.transform.position = new Vector3(4f, 0f, 0f);
            EngineLoop.Frames(5);
            // Once the far cause fires, the animator and sprite renderer must read disabled and
            // the tk2d animator enabled.
            Assert.False(animator.enabled);
            Assert.False(renderer.enabled);
            Assert.True(tk2d.enabled);

            // Walking needs the free-move state and then a random wait of 0.5 to 0.8 seconds, so
            // one second covers its longest wait.
            EngineLoop.Seconds(1f);
            Assert.Equal("Open", animator.currentAnimation.name);
            Assert.True(animator.enabled);
            Assert.Equal(Color.red, renderer.color);
            Assert.True(cutscene.activeSelf);
            Assert.Equal(PlayState.Playing, director.state);
            // The Pause message sent to the prop must leave its sprite animator paused.
            Assert.True(animator.IsPaused);
        }

        [Fact]
        public void StoryStepsVariablesItemsEventsAndNotificationsChainCauseAndEffectsUpToASaveAndItsReload()
        {
            // Room returns the log lines collected during the test, which the achievement assert
            // searches later.
            var log = InventoryTests.Room();
            var story = GameObject.Find("StoryNodes");
            var importer = story.GetComponent<StoryNodesImporter>();
            importer.jsonFiles = new[] { Start.Scenes.StoryNodesExample.Story() };
            // Imports the example story, so the StoryNodes object gets the operator1 child used by
            // Stepped.
            importer.Import();
            var begin = Cause("Begin");
            // Begin has no sensors, so it fires on its first frame: it sets story step main 1,
            // sets lamp to 3 and adds a battery.
            Add<EffectSetStoryStep>(begin, e => { e.storyLine = "main"; e.step = 1; });
            Add<EffectSetStoryNodeVariableValue>(begin, e => { e.varName = "lamp"; e.varValue = "3"; });
            Add<EffectAddObjectToInventory>(begin, e => { e.object_id = "Battery"; e.amount = 1; });
            var stepOne = Cause("StepOne");
            Add<SensorStoryStep>(stepOne, s => s.line_step = "main_1");
            Add<SensorStoryNodesVariable>(stepOne, s => { s.varName = "lamp"; s.varValue = "3"; s.compareType = SensorStoryNodesVariable.variableCompare.equals; });
            // StepOne fires only when the step, the variable and the battery are all present,
            // since its three sensors are joined by AND.
            Add<SensorAvailabilityInCurrentInventory>(stepOne, s => { s.item = "Battery"; s.amount = 1; });
            // Closed is named as the cause to run once this notice closes. It is created inactive,
            // so the battery removal and minor notice appear only after Return dismisses the
            // notice.
            Add<EffectLaunchImportantNotification>(stepOne, e => { e.notificationText = "item_battery_info"; e.causeEffect = "Closed"; });
            var closed = Cause("Closed");
            Add<EffectRemoveObjectFromInventory>(closed, e => { e.object_id = "Battery"; e.amount = 1; });
            Add<EffectLaunchMinorNotification>(closed, e => e.notificationText = "item_flashlight_name");
            closed.SetActive(false);
            var noticed = Cause("Noticed");
            // Noticed fires when an important notification is closed. Its effect must log the
            // unblocking of the THE_END achievement.
            Add<SensorScrapRidersEvent>(noticed, s => s.eventToDetect = SensorScrapRidersEvent.EventToDetect.closedImportantNotification);
            Add<EffectSendAchievementEND>(noticed, e => { });
            var stepped = Cause("Stepped");
            // Stepped starts operator1 when the story step changes. The later assert still
            // requires the current active node not to be operator1.
            Add<SensorEventDetection>(stepped, s => s.eventToDetect = "Story_Step_Updated");
            Add<EffectStartStoryNodes>(stepped, e => e.storyNodesComponentToStart = story.transform.Find("operator1").GetComponent<StoryNodesComponent>());
            var hurt = Cause("Hurt");
            // Hurt saves and then reloads the game once Rast's life drops below 50.
            Add<SensorCharacterLife>(hurt, s => { s.charName = "Rast"; s.compareType = SensorCharacterLife.LifeCompare.lessThan; s.life = 50; });
            Add<EffectSaveGameStatus>(hurt, e => { });
            Add<EffectLoadLastGame>(hurt, e => { });
            // Refreshes SelectorsManager after all the causes exist and before any frame runs.
            SelectorsManager.UpdateInfo();

            EngineLoop.Frames(5);
            Assert.Equal(1, GeneralSettings.currentGameStatus.story_steps.steps.Find(s => s.name == "main").step);
            Assert.NotEqual("operator1", StoryNodesExecutionManager.instance.GetCurrentActiveNode().name);
            var notice = GameObject.Find("NotificationsUI/ImportantNotification");
            Assert.Equal("A charged battery.", notice.GetComponentInChildren<TMPro.TMP_Text>().text);
            GameStart.Tap(KeyCode.Return);
            EngineLoop.Frames(2);
            Assert.False(notice.activeSelf);
            Assert.Equal(0, InventoryManager.CheckItemAmount("Battery"));
            Assert.Contains(GameObject.Find("NotificationsUI/MinorNotifications/Active").GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Flashlight");
            Assert.Contains(log, l => l.Contains("Unblocking achievement THE_END"));

            var player = SelectorsManager.Player;
            // Sixty damage must put Rast under the Hurt threshold of 50, triggering the save and
            // reload.
            player.Character.Damage(60);
            EngineLoop.Seconds(2f);
            // The old player reference now compares equal to null through Unity's overloaded ==,
            // because it was destroyed. A new player exists, and step 1 survived the reload.
            Assert.True(player == null);
            Assert.NotNull(SelectorsManager.Player);
            Assert.Equal(1, GeneralSettings.currentGameStatus.story_steps.steps.Find(s => s.name == "main").step);
        }

        /// <summary>An inactive cause and effect with no sensors: enabled as a scene's direct action or callback enables one.</summary>
        static GameObject Waiting(string id)
        {
            var go = Cause(id);
            go.SetActive(false);
            return go;
        }

        static void Fire(GameObject cause)
        {
            // Activating the cause and running two frames gives it time to wake and apply its
            // effects before the caller asserts.
            cause.SetActive(true);
            EngineLoop.Frames(2);
        }

        [Fact]
        public void PlayerEffectsWalkMoveHideAndSwitchThePlayersStates()
        {
            // The desert by Rast's bike, whose map the bike map state opens.
            Combat.Fight.Open("ClayBarDesert", checkpoint: "2_clay_bar_story");
            EngineLoop.Frames(3);
            var player = SelectorsManager.Player;
            var spot = new GameObject("Spot").transform;
            spot.position = new Vector3(2f, 0f, 0f);
            var walk = Waiting("Walk");
            // The auto-move walks the player to x = 2, then activates the Arrived cause by its id.
            Add<EffectPlayerAutoMove>(walk, e => { e.targetToMove = spot; e.causseEffectToActivateAtFinish = "Arrived"; });
            var arrived = Waiting("Arrived");
            Add<EffectPlayerFreeMove>(arrived, e => { });
            Add<EffectSetPlayerSpriteVisible>(arrived, e => e.setActive = false);
            var bike = Waiting("Bike");
            Add<EffectStartBikeMap>(bike, e => { });
            var back = Waiting("Back");
            Add<EffectChangePlayerExploreState>(back, e => e.playerState = "PlayerExploreFreeMove");
            Add<EffectMovePlayerTo>(back, e => e.moveToVector = walk.transform);
            var combat = Waiting("Combat");
            Add<EffectChangePlayerState>(combat, e => e.playerState = "Combat");
            SelectorsManager.UpdateInfo();

            Fire(walk);
            Assert.Equal("PlayerExploreAutoMove", player.ExploreFSM.currentStateName);
            EngineLoop.Seconds(1.5f);
            // Arriving must leave the player within 0.25 of x = 2 after 1.5 seconds, back in free
            // move, with both the sprite and its shadow hidden.
            Assert.InRange(player.transform.position.x, 1.75f, 2.25f);
            Assert.Equal("PlayerExploreFreeMove", player.ExploreFSM.currentStateName);
            Assert.False(player.ExploreFSM.SpriteTr.GetComponent<SpriteRenderer>().enabled);
            Assert.False(player.ExploreFSM.ShadowTr.GetComponent<SpriteRenderer>().enabled);
            Fire(bike);
            Assert.Equal("BikeMapStateMachine", player.ExploreFSM.currentStateName);
            Fire(back);
            Assert.Equal("PlayerExploreFreeMove", player.ExploreFSM.currentStateName);
            // Back moves the player to Walk's transform, which sits at Triggers' position, so the
            // origin is expected here.
            Assert.Equal(Vector3.zero, player.transform.position);
            Fire(combat);
            // The explore-state effects switch ExploreFSM, while this effect switches the player's
            // top-level machine.
            Assert.Equal("Combat", player.currentStateName);
        }

        [Fact]
        public void CameraAndDirectorEffectsSwitchTheirStatesMoveZoomShakeAndFade()
        {
            InventoryTests.Room();
            var director = SelectorsManager.GameDirector;
            var camera = SelectorsManager.CameraStatesManager;
            var group = SelectorsManager.CameraGroup;
            var view = new GameObject("View").transform;
            view.position = new Vector3(0f, 3f, 0f);
            var cutscene = Waiting("Cutscene");
            Add<EffectGameDirectorChangeState>(cutscene, e => e.targetState = EffectGameDirectorChangeState.DirectorStates.InGameCinematicState);
            // Both the move and the zoom take 0.5 seconds, so after 0.6 seconds the camera group
            // must sit at y = 3 with orthographic size 3, to two decimals.
            Add<EffectCameraMoveTo>(cutscene, e => { e.target = view; e.timeToMove = 0.5f; e.zoomAble = true; e.zoom = 3f; e.zoomTime = 0.5f; });
            Add<EffectSelectCinematicToPlay>(cutscene, e => { e.animation = "Intro"; e.causeEffect = "AfterIntro"; });
            Add<EffectShakeCamera>(cutscene, e => { });
            // The screen-color effect must put a TransitionRender on the main camera, which the
            // assert at 491 checks.
            Add<EffectScreenColor>(cutscene, e => { e.timesPerEffect = 2; e.duration = 0.4f; e.colorScreen = Color.red; });
            var explore = Waiting("Explore");
            Add<EffectGameDirectorChangeState>(explore, e => e.targetState = EffectGameDirectorChangeState.DirectorStates.ExplorationState);
            Add<EffectCameraToFixedPosition>(explore, e => { e.positionCamera = view; e.zoomValue = 4; });
            var sensors = Waiting("Sensors");
            Add<EffectCameraDependingOnSensor>(sensors, e => { });
            Add<EffectScreenFade>(sensors, e => e.duration = 0.5f);

            Fire(cutscene);
            Assert.Equal("InGameCinematicState", director.PlayingFSM.currentStateName);
            Assert.Equal("IngameCinematicState", camera.currentStateName);
            var cinematic = director.GetComponentInChildren<global::Game.Scripts.GameDirector.Playing.CinematicState>();
            // The cinematic state must hold the animation and the follow-up cause given by
            // EffectSelectCinematicToPlay.
            Assert.Equal("Intro AfterIntro", cinematic.animationToLaunch + " " + cinematic.causeEffectToLauch);
            // The shake must move the main camera away from its zero local position.
            Assert.NotEqual(Vector3.zero, SelectorsManager.MainCamera.transform.localPosition);
            Assert.True(SelectorsManager.MainCamera.GetComponent<global::CYVANO.FancyCameraTransitions.TransitionRender>());
            EngineLoop.Seconds(0.6f);
            Assert.Equal(3f, group.Position.y, 2);
            Assert.Equal(3f, group.OrthographicSize, 2);
            Fire(explore);
            Assert.Equal("ExplorationState", director.PlayingFSM.currentStateName);
            Assert.Equal("FixedPositionState", camera.currentStateName);
            Fire(sensors);
            Assert.Equal("DependingOnSensorsState", camera.currentStateName);
            // The fade must add a TransitionRender to the effects camera.
            Assert.True(global::Game.Scene.Management.EffectsCamera.GetComponent<global::CYVANO.FancyCameraTransitions.TransitionRender>());
        }

        [Fact]
        public void CharacterEffectsDriveAnNpcsExploreStates()
        {
            InventoryTests.Room();
            var mechanic = SelectorsManager.GetGameCharacterByName("Mechanic");
            var explore = mechanic.GetComponentInChildren<NpcExploreSateMachine>();
            var spot = new GameObject("Spot").transform;
            spot.position = new Vector3(3.5f, -2.25f, 0f);
            // Replaces the patrol route with a single waypoint at the spot.
            mechanic.GetComponentInChildren<NpcExplorePatrol>().waypoints = new[] { new NPCWaypoint { target = spot } };
            var pose = Waiting("Pose");
            Add<EffectChangeTalkIdleAnimation>(pose, e => { e.characterName = "Mechanic"; e.talkAnim = "Idle1"; e.idleAnim = "Talk1"; e.walkAnim = "Talk1"; });
            Add<EffectCharacterCustomAnimation>(pose, e => { e.characterName = "Mechanic"; e.animationName = "Talk1"; });
            var walk = Waiting("Walk");
            Add<EffectCharacterAutoMove>(walk, e => { e.characterName = "Mechanic"; e.targetToMove = spot; e.causseEffectToActivateAtFinish = "Arrived"; });
            var arrived = Waiting("Arrived");
            Add<EffectCharacterIdle>(arrived, e => e.characterName = "Mechanic");
            Add<EffectCharacterLookTo>(arrived, e => { e.characterName = "Mechanic"; e.targetToLook = SelectorsManager.Player.transform; });
            var patrol = Waiting("Patrol");
            Add<EffectCharacterPatrol>(patrol, e => e.characterName = "Mechanic");
            SelectorsManager.UpdateInfo();

            Fire(pose);
            // The custom-animation effect must leave the mechanic in NpcExploreCustomAnimation,
            // with each explore state holding the animation name it was given.
            Assert.Equal("NpcExploreCustomAnimation", explore.currentStateName);
            Assert.Equal("Idle1", mechanic.GetComponentInChildren<NpcExploreTalk>().animationName);
            Assert.Equal("Talk1 Talk1", mechanic.GetComponentInChildren<NpcExploreMove>().IdleAnimationName + " " + mechanic.GetComponentInChildren<NpcExploreMove>().WalkAnimationName);
            Assert.Equal("Talk1", mechanic.GetComponentInChildren<NpcExploreIdle>().animationName);
            Fire(walk);
            Assert.Equal("NpcExploreMove", explore.currentStateName);
            EngineLoop.Seconds(2f);
            Assert.Equal("NpcExploreIdle", explore.currentStateName);
            // Arrived must leave the mechanic idle within 0.25 of x = 3.5 and, after LookTo toward
            // the player, with an x scale of -1.
            Assert.InRange(mechanic.transform.position.x, 3.25f, 3.75f);
            Assert.Equal(-1f, mechanic.transform.localScale.x);
            Fire(patrol);
            Assert.Equal("NpcExplorePatrol", explore.currentStateName);
        }

        [Fact]
        public void AnEnemysDeathIsSensedAndItsResurrectionBringsItBackToTheFight()
        {
            NonPlayableCharacters.NpcFSM enemy = null;
            // The enemy is created in the callback passed to Begin, 3 units right of the origin,
            // and captured for the asserts.
            Combat.Fight.Begin(() => enemy = Combat.Fight.Enemy(new Vector3(3f, 0f)));
            var name = enemy.GameCharacter.characterName;
            var revive = Cause("Revive");
            Add<SensorCharacterDead>(revive, s => s.charName = name);
            Add<EffectNpcCombatResurrect>(revive, e => e.characterName = name);
            EngineLoop.Frames(2);
            // A huge-damage hit kills the enemy. Within two frames the dead sensor must fire, and
            // resurrection must restore full life and the Combat state.
            enemy.CombatFsm.Selector.HitReceiver.Hit(global::Game.Combat.HitDescriptor.HugeDamage("Test", 1, SelectorsManager.Player.transform));
            EngineLoop.Frames(2);
            Assert.False(enemy.IsDead());
            Assert.Equal(enemy.GameCharacter.maxLife, enemy.GameCharacter.GetCurrentLife());
            Assert.Equal("Combat", enemy.currentStateName);
            Combat.Fight.NoErrors();
        }
    }
}

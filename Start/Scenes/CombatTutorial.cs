/*
 * Builds the combat tutorial scene in code and returns its VrTutorialManager. Build first makes
 * the shared combat pieces (root, player at x -4, arena, pools, HUD), then three droids parked
 * inactive under NpcGroup, the tutorial UI, and the manager's states with one child per step. The
 * step setup looks up objects inside the player's Combat hierarchy by path, so renaming those
 * children breaks it. The manager stays inactive until the EnterCombat trigger's added effect
 * turns it on; a separate, inactive FinishTutorialFight trigger holds the change to RastRoom.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.PickableBullet;
using Game.Combat.Player;
using Game.Combat.Player.Scripts.ComboSystem;
using Game.Combat.Player.Shooting.States;
using Game.CombatTutorial;
using Game.CombatTutorial.States;
using Game.Scenario.Common.BullsEye;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using Start.Prefabs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The VR combat tutorial (the "1_combat_tutorial" checkpoint's scene): the combat scene's
    /// root, player, pools and HUD, three training droids, the tutorial's UI (text panel, check,
    /// fade) and the VrTutorialManager with its steps in order under "Playing/States", each with
    /// its localized text and what it looks up; the director entering combat turns it on, and its
    /// end turns on "finish_tutorial_fight", which loads RastRoom.
    /// </summary>
    public static class CombatTutorial
    {
        public static void Register()
        {
            // The lambda drops Build's return value; the scene only needs the objects it creates.
            EngineLoop.AddScene("CombatTutorial", () => Build());
        }

        public static VrTutorialManager Build()
        {
            // These calls must come first: GameObject.Find below only sees active objects, and
            // NpcGroup, EnterCombat and Triggers are never created in this file.
            Gameplay.Root();
            var player = Rast.Build(new Vector3(-4f, 0f));
            Arena.Build(-20f, 20f, -6f, 6f);
            CombatPools.Build();
            CombatHud.Build();
            // If NpcGroup is missing, Find returns null and reading .transform throws.
            var group = GameObject.Find("NpcGroup").transform;
            var droids = new NpcFSM[3];
            for (int i = 0; i < droids.Length; i++)
            {
                // All three droids start at the same point (2, 0) and are named TutorialDroid1 to
                // TutorialDroid3.
                droids[i] = TutorialDroid.Build("TutorialDroid" + (i + 1), new Vector3(2f, 0f));
                droids[i].RootTr.SetParent(group);
                // Hidden at start; the manager reaches them through its enemies array.
                droids[i].RootTr.gameObject.SetActive(false);
            }

            var ui = new GameObject("TutorialUI");
            Child(ui, "Canvas").AddComponent<Canvas>();
            // Found by name right after creation, since Child returns the new object and the
            // Canvas component was added in the same line.
            var canvas = ui.transform.Find("Canvas").gameObject;
            var panel = Child(canvas, "TextPanel");
            var check = Child(canvas, "Check");
            check.AddComponent<Image>();
            check.SetActive(false);
            var fade = Child(canvas, "Fade").AddComponent<Image>();

            var go = new GameObject("VrTutorialManager");
            // The manager object is made inactive before any component is added, so none of them
            // wakes until the EnterCombat effect activates it, after every field below is set.
            go.SetActive(false);
            var states = Child(go, "States");
            var playing = Gameplay.Nested<Playing>(Child(states, VrTutorialManager.States.PLAYING));
            playing.fadeImage = fade;
            Child(states, VrTutorialManager.States.STEP_COMPLETED).AddComponent<StateCompleted>();
            var steps = Child(playing.gameObject, "States");
            var combat = player.transform.Find("States/Combat");
            var melee = combat.Find("States/Melee/States");
            // A wrong path makes Find return null, and .gameObject then throws, so each lookup
            // fails loudly at build time.
            GameObject Melee(string path) => melee.Find(path).gameObject;

            Step<ShowTextStep>(steps, "Welcome", "step_welcome");
            var combo = Step<BasicComboStep>(steps, "BasicCombo", "step_basic_combo");
            combo.attackState = Melee("FastCombo/States/Punch2/States/Punch3");
            // Point(combo, 0f) gives a spawn at x 1.5, named Spawn3, because the step already has
            // Text, Buttons and PlayerPosition as children.
            combo.spawnEnemyPositions = new[] { Point(combo, 0f) };
            Step<JumpStep>(steps, "Jump", "step_jump");
            var charge = Step<ChargeStep>(steps, "Charge", "step_charge");
            // This step takes the ComboTree component itself, where the other attack steps take a
            // GameObject.
            charge.attackState = Melee("ChargingAttack/States/ThrowingPunch").GetComponent<ComboTree>();
            charge.spawnEnemyPosition = Point(charge, 0f);
            var pick = Step<PickBulletStep>(steps, "PickBullet", "step_pick_bullet");
            PickableBullet(pick.gameObject, new Vector3(1.2f, 0f));
            var gun = Step<GunStep>(steps, "Gun", "step_gun");
            // The true argument lets the search include inactive children, so the Shot state is
            // found even while shooting is off.
            gun.playerShotState = combat.GetComponentInChildren<Shot>(true);
            gun.infiniteIconRectTransform = Child(gun.gameObject, "InfiniteIcon").AddComponent<RectTransform>();
            var targets = Child(gun.gameObject, "Targets");
            Target(targets, new Vector3(6f, 0f));
            Target(targets, new Vector3(8f, 0f));
            Pointer(Step<LifeBarStep>(steps, "LifeBar", ""));
            Pointer(Step<PresentSpecialAttack>(steps, "PresentSpecialAttack", ""));
            var ground = Step<PerformGroundSpecialAttack>(steps, "GroundSpecialAttack", "step_ground_special_attack");
            ground.attackState = Melee("SpecialAttack/States/Attack2");
            ground.spawnEnemyPositions = new[] { Point(ground, 0f) };
            var air = Step<PerformAirSpecialAttackStep>(steps, "AirSpecialAttack", "step_air_special_attack");
            air.attackState = Melee("SpecialAttackAir/States/Smash");
            // Two spawns: Spawn3 at x 1.5 and Spawn4 at x 3.0, since each Point call counts the
            // children that already exist.
            air.enemySpawnPositions = new[] { Point(air, 0f), Point(air, 1.5f) };
            Step<ReachStateStep>(steps, "Evade", "step_evade").stateToReach = Melee("Evading");

            var manager = go.AddComponent<VrTutorialManager>();
            manager.rastCombatFsm = combat.GetComponent<RastCombat>();
            manager.rastMeleeFSM = combat.Find("States/Melee").GetComponent<MeleeFSM>();
            // Searched with inactive children included, like the Shot state above.
            manager.rastShootingFSM = combat.GetComponentInChildren<ShootingFSM>(true);
            manager.enemies = droids;
            manager.check = check;
            manager.textPanel = panel;
            manager.tutoText = Child(panel, "Text").AddComponent<Text>();
            manager.fadeImage = fade;

            var enter = GameObject.Find("EnterCombat");
            var turnOn = enter.AddComponent<EffectSetGameObjectActive>();
            turnOn.gameobjects = new[] { go };
            turnOn.setActive = true;
            var causeAndEffect = enter.GetComponent<CauseAndEffect>();
            // Keeps the trigger's first effect and adds turnOn after it; an empty effects array
            // would make effects[0] throw, and any effects past the first are dropped.
            causeAndEffect.effects = new Effect[] { causeAndEffect.effects[0], turnOn };

            var finish = Child(GameObject.Find("Triggers"), "FinishTutorialFight");
            // Made inactive so this trigger does nothing until something activates it.
            finish.SetActive(false);
            var end = finish.AddComponent<CauseAndEffect>();
            end.id = "finish_tutorial_fight";
            // An empty sensor array: this trigger has no sensors of its own.
            end.mySensors = new Sensor[0];
            end.autoDisableAfterEffect = true;
            var load = finish.AddComponent<EffectChangeScene>();
            load.sceneToLoad = "RastRoom";
            end.effects = new Effect[] { load };
            return manager;
        }

        /// <summary>A step: its text container (a localized label, when it has a key) and its buttons.</summary>
        static T Step<T>(GameObject steps, string name, string key) where T : TutorialStep
        {
            var go = Child(steps, name);
            var text = Child(go, "Text");
            var label = Child(text, "Label");
            label.AddComponent<TextMeshProUGUI>();
            // The label gets its key first; the second line fetches the same LocalizedLabel to set
            // localizeOnEnable, so the text is localized each time the step's text shows.
            label.AddComponent<LocalizedLabel>().key = key;
            label.GetComponent<LocalizedLabel>().localizeOnEnable = true;
            var step = go.AddComponent<T>();
            step.textContainer = text;
            step.buttonsContainer = Child(go, "Buttons");
            // Each step gets its own PlayerPosition child; its position is left as Child makes it.
            step.playerPosition = Child(go, "PlayerPosition").transform;
            return step;
        }

        /// <summary>Where a step places a droid: 1.5 in front of the player, plus x.</summary>
        static Transform Point(Component step, float x)
        {
            // The name is read before the child is added: with three children already present, the
            // first point is Spawn3 and the next is Spawn4.
            var point = Child(step.gameObject, "Spawn" + step.transform.childCount);
            // Setting position, not localPosition, places the point at world x 1.5 + x, y 0,
            // whatever the step's own position is.
            point.transform.position = new Vector3(1.5f + x, 0f);
            // The x scale of -1 mirrors the point horizontally.
            point.transform.localScale = new Vector3(-1f, 1f, 1f);
            return point.transform;
        }

        /// <summary>The pointer the life bar and special attack steps move over the HUD.</summary>
        static void Pointer(TutorialStep step)
        {
            Child(Child(step.gameObject, "PointerCanvas"), "Pointer").AddComponent<RectTransform>();
        }

        /// <summary>A bullet on the floor that the player picks (H) on the Pickable layer.</summary>
        static void PickableBullet(GameObject parent, Vector3 position)
        {
            var bullet = Child(parent, "PickableBullet");
            bullet.transform.position = position;
            // LayerSettings.Layer looks the layer up by its name, so "Pickable" must be among the
            // layers LayerSettings defines.
            bullet.layer = LayerSettings.Layer("Pickable");
            var box = bullet.AddComponent<BoxCollider2D>();
            // As a trigger, the box reports overlaps without blocking movement.
            box.isTrigger = true;
            box.size = new Vector2(0.6f, 0.4f);
            RastFighting.Renderer(Child(bullet, "Sprite"));
            Child(bullet, "Particle System");
            RastFighting.Renderer(Child(bullet, "Shadow"));
            bullet.AddComponent<PickableBullet>();
        }

        /// <summary>A bull's eye that a bullet knocks down ("Hit" plays, then it hides).</summary>
        static void Target(GameObject targets, Vector3 position)
        {
            // The name uses the count before adding, so the two targets are BullsEye0 at x 6 and
            // BullsEye1 at x 8.
            var target = Child(targets, "BullsEye" + targets.transform.childCount);
            target.transform.position = position;
            var sprite = Child(target, "Sprite");
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(sprite);
            animator.collection = Clips.Collection(Clips.Loop("Idle"), Clips.Once("Hit", 3));
            RastFighting.HurtBox(sprite, new Vector2(1f, 2f));
            RastFighting.Renderer(Child(target, "Sprite_Shadow")).gameObject.AddComponent<CombatShadow>();
            target.AddComponent<BullsEye>();
        }
    }
}

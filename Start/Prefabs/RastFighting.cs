/*
 * Builds Rast's player combat hierarchy in code beneath a given "States" object. It marks the
 * player as Team.Player and gives it feet, then creates the Combat object with its sprite, boxes,
 * anchors, shadow and trails, and hangs every combat state under nested state machines. Build
 * drives the whole pass. Helpers such as Melee, Grabbing, Special, Combo, Attack and Part each
 * create a named child, configure the component they add and return it, so callers can wire one
 * state into another. One AnimationsCollection from Library is shared by RastCombat, MeleeFSM and
 * ShootingFSM, so every clip name an attack or state plays is listed there.
 */
using Game.Audio;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Player;
using Game.Combat.Player.Scripts.AutoHandled;
using Game.Combat.Player.Scripts.ComboSystem;
using Game.Combat.Player.Scripts.States;
using Game.Combat.Player.Scripts.States.ChargedAttack;
using Game.Combat.Player.Scripts.States.MeleeWeapon;
using Game.Combat.Player.Scripts.States.SpecialAttackParts;
using Game.Combat.Player.Scripts.States.SpecialAttackParts.Air;
using Game.Combat.Player.Scripts.States.SpecialAttackParts.Ground;
using Game.Combat.Player.Shooting.States;
using Game.Combat.Player.States;
using Game.Combat.Player.States.Grab;
using Game.Combat.Player.Scripts.States.Grabbing;
using Game.Scripts.Components;
using ScrapRiders.GameGUI.ControlButtons;
using Services.Input.Glyphs;
using Game.Scripts.Components.GhostSprite;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
using static Start.Scenes.Logo;
using Land = Game.Combat.Player.States.Land;

namespace Start.Prefabs
{
    /// <summary>
    /// Rast's combat machine under the player's "States/Combat": RastCombat with its "Sprite"
    /// (hurt box, hit boxes, melee weapon anchors), "Shadow" and "Trails", and its states: the
    /// melee machine (moves, ground and air combo trees, charged attack, grab), the shooting
    /// machine, and the hurt, fall, get up and death states. The attacks' AttackDefinition data
    /// is created here, as the prefab sets it.
    /// </summary>
    public static class RastFighting
    {
        /// <summary>The hit boxes that the attack clips turn on: name, local centre and size.</summary>
        static readonly (string name, Vector2 center, Vector2 size)[] hitBoxes =
        {
            ("Punch", new Vector2(1.4f, 1.2f), new Vector2(2.2f, 1f)),
            ("Kick", new Vector2(1.6f, 0.8f), new Vector2(2.6f, 1f)),
            ("Uppercut", new Vector2(1.2f, 1.6f), new Vector2(1.8f, 1.6f)),
            ("AirKick", new Vector2(1.4f, 0.6f), new Vector2(2.2f, 1.4f)),
            ("Special", new Vector2(1.6f, 1.2f), new Vector2(3.2f, 2.4f)),
        };

        /// <summary>
        /// Expects states to sit under the player root, which carries a GameCharacter, and returns
        /// the RastCombat machine placed on Combat. Melee must run before Grabbed, because the
        /// Released state looks up the MELEE child by name; if the order were swapped, Find would
        /// return null and reading its gameObject would throw.
        /// </summary>
        public static RastCombat Build(GameObject states)
        {
            // Runs before any hurt box is made, since HurtBox reads its layer through
            // LayerSettings.Layer.
            LayerSettings.Define();
            // states must not be a root object: a null parent would throw here.
            var player = states.transform.parent.gameObject;
            player.GetComponent<GameCharacter>().combatTeam = Team.Player;
            // The feet trigger sits on the player root, not under Combat: a 0.8 by 0.3 box with
            // the Feet component beside it.
            var feet = Child(player, "Feet");
            feet.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.3f);
            feet.AddComponent<Feet>();

            var combat = Child(states, "Combat");
            var sprite = Child(combat, "Sprite");
            // Built once and handed to the sprite animator and to all three machines below.
            var library = Library();
            Renderer(sprite);
            sprite.AddComponent<SpriteAnimator>().collection = library;
            HurtBox(sprite, new Vector2(1f, 2.4f));
            var boxes = Child(sprite, "HitBoxes");
            // Creates the five boxes listed in hitBoxes, all starting inactive.
            foreach (var (name, center, size) in hitBoxes) HitBox(boxes, name, center, size);
            Anchors(sprite);
            // Renderer returns the SpriteRenderer, so CombatShadow is added to the same Shadow
            // child.
            Renderer(Child(combat, "Shadow")).gameObject.AddComponent<CombatShadow>();
            // Created only as a named, empty container.
            Child(combat, "Trails");

            // RastCombat goes on Combat, the parent of fight, which is where Grabbed later finds
            // it with GetComponent.
            var machine = Gameplay.Nested<RastCombat>(combat);
            machine.animationsLibrary = library;
            machine.ghostTrailPrefab = GhostTrail();
            machine.battleGridPrefab = BattleCircle.Prefab();
            var fight = Child(combat, "States");
            Melee(fight, library);
            var shooting = Child(fight, RastCombat.States.SHOOTING);
            Gameplay.Nested<ShootingFSM>(shooting).animationCollection = library;
            // The shot state lives at Combat/States/SHOOTING/States/SHOOTING, with the first name
            // taken from RastCombat and the second from ShootingFSM.
            var shot = Child(Child(shooting, "States"), ShootingFSM.States.SHOOTING);
            shot.AddComponent<Shot>();
            // The bullet spawn point uses the same local offset, (1.5, 1.3), as the ground
            // special's ShotPos.
            Child(shot, "BulletSpawnPoint").transform.localPosition = new Vector3(1.5f, 1.3f);

            Child(fight, RastCombat.States.HURT).AddComponent<Hurt>();
            Child(fight, RastCombat.States.NEW_AIR_HURT).AddComponent<HurtInTheAir>();
            Child(fight, RastCombat.States.ELECTROCUTED_HURT).AddComponent<Game.Combat.Common.Scripts.States.HurtElectrocuted>();
            Child(fight, RastCombat.States.FIRE_HURT).AddComponent<Game.Combat.Common.Scripts.States.HurtFire>();
            Child(fight, RastCombat.States.FALL_DOWN).AddComponent<FallDown>();
            Child(fight, RastCombat.States.GET_UP).AddComponent<Game.Combat.Player.States.GetUp>();
            // Death is set to the KEEP behaviour.
            Child(fight, RastCombat.States.DEAD).AddComponent<Dead>().behaviourAfterDeath = Game.Combat.Common.States.Death.BehaviourAfterDeath.KEEP;
            Child(fight, RastCombat.States.AUTO_HANDLED).AddComponent<AutoHandled>();
            // Must follow Melee; see the note on Build.
            Grabbed(fight);
            Child(fight, RastCombat.States.FALLING_IN_CLIFF).AddComponent<Game.Combat.Player.Scripts.States.FallingInCliff>();
            Child(fight, RastCombat.States.RECOVERING_AFTER_CLIFF_FALL).AddComponent<RecoverAfterCliffFall>();
            return machine;
        }

        /// <summary>
        /// Held by a grabber: the grab key's glyph to mash over Rast's head with its label, and
        /// the release, whose clip ends back in melee.
        /// </summary>
        static void Grabbed(GameObject fight)
        {
            var grabbed = Child(fight, RastCombat.States.GRABBED);
            grabbed.AddComponent<Game.Combat.Player.Scripts.States.Grabbed>();
            var button = Child(grabbed, "ButtonToSmash");
            Renderer(button);
            // A keyboard-only glyph table with a single entry that maps KeyCode.H, as an int id,
            // to its sprite, plus the sprite used for an empty key.
            var keyboard = ScriptableObject.CreateInstance<KeyboardEntry>();
            keyboard.emptyKeySprite = Resources.Load<Sprite>("Glyphs/EmptyKey");
            keyboard.glyphs = new[] { new GlyphEntry { elementIdentifierId = (int)KeyCode.H, glyph = Resources.Load<Sprite>("Glyphs/Keyboard_H") } };
            var glyphs = ScriptableObject.CreateInstance<ControllerGlyphs>();
            // Fills the glyph collection's keyBoard and controllers members by name; controllers
            // is an empty array, so the keyboard entry is the only glyph source.
            Labyrinth.LabyrinthParts.Set(glyphs, "keyBoard", keyboard);
            Labyrinth.LabyrinthParts.Set(glyphs, "controllers", new ControllerEntry[0]);
            var keyLabel = new GameObject("KeyLabel");
            keyLabel.AddComponent<TMPro.TextMeshProUGUI>();
            // The same label object is registered as the "Combat/KeyLabel" resource and given to
            // the setter as its prefab.
            EngineLoop.AddResource("Combat/KeyLabel", keyLabel);
            var key = button.AddComponent<PlatformKeyPadSetter>();
            key.controllerGlyphsCollection = glyphs;
            key.keyLabelPrefab = keyLabel;
            // The setter shows the glyph bound to the MeleeGrab action.
            key.rewiredAction = Services.Input.RewiredConsts.Action.MeleeGrab;
            // Adding a RectTransform replaces the child's Transform before TextMeshPro is added to
            // the same object.
            Child(grabbed, "Label").AddComponent<RectTransform>().gameObject.AddComponent<TMPro.TextMeshPro>();

            // When the "Released" clip finishes, this state switches the RastCombat machine to the
            // MELEE state.
            var released = Child(fight, RastCombat.States.RELEASED).AddComponent<ChangeStateOnAnimationFinish>();
            released.animationName = "Released";
            released.stateMachine = fight.transform.parent.GetComponent<RastCombat>();
            // transform.Find searches only fight's direct children by name, so the MELEE object
            // must already exist.
            released.targetState = fight.transform.Find(RastCombat.States.MELEE).gameObject;
        }

        /// <summary>The melee machine and its states; Idle is where it starts.</summary>
        static void Melee(GameObject fight, AnimationsCollection library)
        {
            var melee = Child(fight, RastCombat.States.MELEE);
            var meleeFsm = Gameplay.Nested<MeleeFSM>(melee);
            meleeFsm.animationsLibrary = library;
            // Must match the name of the child created for Idle just below; a different name would
            // leave the machine without its start state.
            meleeFsm.initialStateName = "Idle";
            var states = Child(melee, "States");
            var idle = Child(states, "Idle");
            idle.AddComponent<Idle>();
            var walking = Child(states, "Walking");
            walking.AddComponent<Walking>();
            Child(states, nameof(Running)).AddComponent<Running>();
            // The slide curve falls linearly from 1 at time 0 to 0 at time 1.
            Child(states, nameof(SlideAfterRun)).AddComponent<SlideAfterRun>().curve = AnimationCurve.Linear(0f, 1f, 1f, 0f);

            var evading = Child(states, "Evading");
            Gameplay.Nested<Evading>(evading);
            var directions = Child(evading, "States");
            // Two dash directions that differ only in vertical speed: Up moves at (0, 10) and Down
            // at (0, -10).
            foreach (var (name, speed) in new[] { ("Up", 10f), ("Down", -10f) })
            {
                var dash = Child(directions, name).AddComponent<Dash>();
                // Every dash plays the looping JumpAir clip with the whoosh sound.
                dash.animationName = "JumpAir";
                dash.dashSound = new AudioEventDescriptor { soundEvent = "SFX_Whoosh" };
                dash.speed = new Vector2(0f, speed);
            }

            // The ground combo tree. FastCombo (Punch1) follows Button1 to Punch2; Punch2 follows
            // Button1 to Punch3, or Button1 plus up to Uppercut; FastCombo follows Button2 to
            // ComboKick. Each node's follow-ups are created under that node's own "States" child.
            var fast = Combo(states, "FastCombo", Attack("Punch1", 2));
            var fastNext = Child(fast.gameObject, "States");
            var second = Combo(fastNext, "Punch2", Attack("Punch2", 2));
            fast.Button1AttackState = second;
            var secondNext = Child(second.gameObject, "States");
            second.Button1AttackState = Combo(secondNext, "Punch3", Attack("Punch3", 4, strong: true));
            second.Button1PlusUpAttackState = Combo(secondNext, "Uppercut", Attack("Uppercut", 4, strong: true));
            fast.Button2AttackState = Combo(fastNext, "ComboKick", Attack("ComboKick", 3, strong: true));
            // These three root nodes get no follow-up states.
            Combo(states, "StrongCombo", Attack("Kick", 3, strong: true));
            Combo(states, "RunPunch", Attack("RunPunch", 3));
            Combo(states, "RunAttack", Attack("RunKick", 4, strong: true));

            var air = Child(states, "AirCombo");
            var airCombo = Gameplay.Nested<AirComboTree>(air);
            // The jump itself is a definition with 0 damage.
            airCombo.attackDefinition = Attack("Jump", 0);
            var inAir = Child(air, "States");
            // The air tree's slots take GameObjects, so each ComboTree node is passed as its
            // gameObject.
            airCombo.fastAttack = Combo(inAir, "JumpKick", Attack("JumpKick", 2)).gameObject;
            airCombo.topDownAttack = Combo(inAir, "JumpDownPunch", Attack("JumpDownPunch", 2)).gameObject;
            airCombo.topDownKickAttack = Combo(inAir, "JumpDownKick", Attack("JumpDownKick", 3, strong: true)).gameObject;
            airCombo.strongAttack = Combo(inAir, "JumpStrongKick", Attack("JumpStrongKick", 3, strong: true)).gameObject;
            Child(inAir, "WeaponAttack").AddComponent<AirAttackMeleeWeapon>();
            // Land links back to states under the melee "States" (idle, walking, the air combo,
            // FastCombo), so landing can go straight into them.
            var land = Child(inAir, "Land").AddComponent<Land>();
            land.animationName = "Land";
            land.stateMachine = meleeFsm;
            land.idleState = idle;
            land.walkState = walking;
            land.jumpState = air;
            land.staticAttackState = fast.gameObject;
            // Although it is referenced by Land, the weapon attack state is a sibling of the air
            // combo under melee "States", not a child of the air states.
            land.weaponAttack = Child(states, "AttackWithMeleeWeapon");
            land.weaponAttack.AddComponent<AttackWithMeleeWeapon>();
            Child(states, "ThrowMeleeWeapon").AddComponent<ThrowMeleeWeapon>();

            var charging = Child(states, "ChargingAttack");
            Gameplay.Nested<ChargingAttack>(charging);
            var charge = Child(charging, "States");
            Child(charge, "Charging").AddComponent<Charging>();
            // The released charge punch is the strongest melee attack, at 5 damage.
            Combo(charge, "ThrowingPunch", Attack("ChargePunch", 5, strong: true));

            var grab = Child(states, "GrabAttempt");
            grab.AddComponent<GrabAttempt>();
            // The grab box is a trigger 2.4 by 1 in size, offset 1.6 forward and 1 up from the
            // GrabAttempt object.
            var grabBox = Child(grab, "GrabBox").AddComponent<BoxCollider2D>();
            grabBox.isTrigger = true;
            grabBox.size = new Vector2(2.4f, 1f);
            grabBox.offset = new Vector2(1.6f, 1f);
            Child(states, "Picking").AddComponent<Picking>();
            Grabbing(states);
            Special(states);
        }

        /// <summary>
        /// Holding a grabbed enemy: the attack button knees it (a combo of grab attacks), the
        /// strong attack button head-butts it, the grab button throws it.
        /// </summary>
        static void Grabbing(GameObject states)
        {
            var grabbing = Child(states, "Grabbing");
            var machine = Gameplay.Nested<Grabbing>(grabbing);
            machine.animationName = "Grab_Idle";
            // The first knee does not start on its own when the grab begins.
            machine.triggerFirstAttackAutomatically = false;
            // Sets the combo cancel time to 2.
            machine.timeToCancelCombo = 2f;
            var attacks = Child(grabbing, "States");
            // Two knees of 2 damage each, in this order; the head-butt deals 4 and is strong.
            machine.attacks = new ElreZo.StateMachine.State[] { GrabAttack(attacks, "GrabKnee1", 2, false), GrabAttack(attacks, "GrabKnee2", 2, false) };
            machine.strongAttack = GrabAttack(attacks, "GrabHeadbutt", 4, true);
            Child(attacks, "ThrowEnemy").AddComponent<ThrowEnemy>();
        }

        /// <summary>
        /// Each grab attack plays a clip with the same name as its state and hits on frame 1. It
        /// applies its force from its own transform: (0.5, 0.6) when strong, otherwise (0.3, 0.2).
        /// </summary>
        static GrabAttack GrabAttack(GameObject states, string name, int damage, bool strong)
        {
            var attack = Child(states, name).AddComponent<GrabAttack>();
            attack.attackAnimation = name;
            attack.damage = damage;
            attack.attackAtFrame = 1;
            attack.isStrong = strong;
            attack.attackForce = strong ? new Vector3(0.5f, 0.6f) : new Vector3(0.3f, 0.2f);
            attack.hitTransform = attack.transform;
            return attack;
        }

        /// <summary>
        /// The special attacks, each a sequence of parts: on the ground a rush, a shot and a
        /// finishing blow; in the air going up, holding, shooting, going down and smashing.
        /// </summary>
        static void Special(GameObject states)
        {
            var ground = Child(states, "SpecialAttack");
            var groundParts = Child(ground, "States");
            // Ground sequence damage adds up to 4 + 4 + 8 = 16.
            Gameplay.Nested<SpecialAttack>(ground).attackSequence = new ElreZo.StateMachine.State[]
            {
                Part<Attack1>(groundParts, "Attack1", "SpecialAttack_1", 4),
                Part<Attack2>(groundParts, "Attack2", "SpecialAttack_2", 4),
                Part<Attack3>(groundParts, "Attack3", "SpecialAttack_3", 8),
            };
            // Find works here only because Part has already created Attack2 under groundParts.
            Child(groundParts.transform.Find("Attack2").gameObject, "ShotPos").transform.localPosition = new Vector3(1.5f, 1.3f);

            var air = Child(states, "SpecialAttackAir");
            var airParts = Child(air, "States");
            // Smash is created ahead of the sequence so its Bolt children (Bolt0 to Bolt2, each
            // with a renderer) can be added.
            var smash = Part<Smash>(airParts, "Smash", "SpecialAttackAir_Smash", 10);
            var bolt = Child(smash.gameObject, "Bolt");
            for (int i = 0; i < 3; i++) Renderer(Child(bolt, "Bolt" + i));
            // Air sequence damage adds up to 0 + 0 + 4 + 4 + 10 = 18. Smash comes last.
            Gameplay.Nested<SpecialAttack>(air).attackSequence = new ElreZo.StateMachine.State[]
            {
                Part<GoingUp>(airParts, "GoingUp", "SpecialAttackAir_Up", 0),
                Part<HoldInAir>(airParts, "HoldInAir", "SpecialAttackAir_Hold", 0),
                Part<Shooting>(airParts, "Shooting", "SpecialAttackAir_Shoot", 4),
                Part<GoingDown>(airParts, "GoingDown", "SpecialAttackAir_Down", 4),
                smash,
            };
        }

        /// <summary>A part of a special attack: its clip, and the damage its hits on the "Special" hit box deal.</summary>
        static T Part<T>(GameObject states, string name, string clip, int damage) where T : SpecialAttackPart
        {
            // Every part hits through the "Special" box from hitBoxes with the same force, (0.6,
            // 0.6).
            var part = Child(states, name).AddComponent<T>();
            part.animationName = clip;
            part.hitBoxName = "Special";
            part.damage = damage;
            part.attackForce = new Vector2(0.6f, 0.6f);
            return part;
        }

        /// <summary>A combo tree node: the attack its definition names, then the nodes under its "States".</summary>
        static ComboTree Combo(GameObject states, string name, AttackDefinition definition)
        {
            // Every combo node plays "SFX_Whoosh" when its attack starts.
            var node = Gameplay.Nested<ComboTree>(Child(states, name));
            node.attackDefinition = definition;
            node.onStartAttackSound = "SFX_Whoosh";
            return node;
        }

        /// <summary>An attack's data: its clip, damage and whether it is strong (a strong hit throws through the air).</summary>
        static AttackDefinition Attack(string animation, int damage, bool strong = false)
        {
            // The asset's name and its animation both take the clip name, which must be a clip in
            // Library.
            var definition = ScriptableObject.CreateInstance<AttackDefinition>();
            definition.name = animation;
            definition.animationName = animation;
            definition.damage = damage;
            definition.isStrong = strong;
            definition.hitTheSameTeamCharacters = false;
            // Strong attacks push (0.5, 0.6), weak ones (0.3, 0.5). Hits on teammates are off, and
            // animation triggers are an empty array, not null.
            definition.attackForce = strong ? new Vector2(0.5f, 0.6f) : new Vector2(0.3f, 0.5f);
            definition.animationTriggers = new Game.Combat.Player.AnimationTriggers.AnimationTrigger[0];
            return definition;
        }

        /// <summary>Every clip that the combat states play.</summary>
        static AnimationsCollection Library()
        {
            // Clips.Attack's second argument names one of the hitBoxes (Punch, Kick, Uppercut,
            // AirKick). The "Special" box is named by the special parts instead. Names used by
            // Attack, Part, GrabAttack and the states' animationName fields all appear here.
            return Clips.Collection(
                Clips.Loop("Idle"), Clips.Loop("Walk"), Clips.Loop("Walk_With_Weapon"), Clips.Loop("Run"), Clips.Loop("Dash"),
                Clips.Loop("JumpAir"), Clips.Loop("Jump"), Clips.Loop("Weapon_Melee_Jump"), Clips.Once("EvadingBack", 6, (2, "Dodge", true)),
                Clips.Loop("Charging_NotCharged"), Clips.Loop("Charging_Charged"), Clips.Loop("Grabbed"),
                Clips.Attack("Punch1", "Punch"), Clips.Attack("Punch2", "Punch"), Clips.Attack("Punch3", "Punch", 5),
                Clips.Attack("Uppercut", "Uppercut", 5), Clips.Attack("ComboKick", "Kick", 5), Clips.Attack("Kick", "Kick", 5),
                Clips.Attack("RunPunch", "Punch"), Clips.Attack("RunKick", "Kick", 5), Clips.Attack("ChargePunch", "Punch", 6),
                Clips.Attack("JumpKick", "AirKick"), Clips.Attack("JumpDownPunch", "AirKick"), Clips.Attack("JumpDownKick", "AirKick"),
                Clips.Attack("JumpStrongKick", "AirKick"),
                Clips.Once("Land", 2), Clips.Once("Hurt", 4, (2, "hurt_evade_allowed", true)), Clips.Once("Hurt_Electrocuted", 6), Clips.Once("Hurt_Fire", 6),
                Clips.Once("FallDown", 6, (3, "Floor", true)), Clips.Once("GetUp", 4), Clips.Once("Death"), Clips.Once("DeathGore"),
                Clips.Once("InTheGround", 4), Clips.Once("GrabAttempt", 4, (1, "Grab", true)), Clips.Once("Grab_Throw", 4, (2, "Throw", true)),
                Clips.Once("Pick", 3, (1, "Pick", true)), Clips.Once("Shot", 4), Clips.Once("SpecialAttack_StopMovement", 3),
                Clips.Once("Attack_Jump_Hold", 3), Clips.Once("Released", 3),
                Clips.Loop("HurtAirMoving", 2), Clips.Loop("HurtAirFalling", 2), Clips.Once("Hurt_Air", 3), Clips.Loop("Falling", 2),
                Clips.Once("SpecialAttack_1", 4, (1, "Attack_1", true)), Clips.Once("SpecialAttack_2", 4, (0, "StartMovement", true)),
                Clips.Once("SpecialAttack_3", 5, (2, "Attack_3", true)), Clips.Loop("SpecialAttackAir_Up", 2),
                Clips.Loop("SpecialAttackAir_Hold", 2), Clips.Once("SpecialAttackAir_Shoot", 3), Clips.Loop("SpecialAttackAir_Down", 2),
                Clips.Once("SpecialAttackAir_Smash", 4), Clips.Loop("Grab_Idle", 2), Clips.Once("GrabKnee1", 3), Clips.Once("GrabKnee2", 3),
                Clips.Once("GrabHeadbutt", 4),
                Clips.Once("Weapon_Melee_Attack", 6, (0, "Melee_Attack_Prepared", true), (1, "Melee_Attack_Started", true),
                    (2, "Melee_Attack_Performed", true), (4, "Melee_Attack_Back", true)),
                Clips.Once("Weapon_Melee_Jump_Attack", 6, (0, "Melee_Air_Attack_Prepared", true), (1, "Melee_Air_Attack_Transition", true),
                    (2, "Melee_Air_Attack_Performed", true), (4, "Melee_Air_Attack_Back", true)),
                Clips.Once("Weapon_Melee_Throw", 4, (0, "Melee_Weapon_Throw_Attack_Prepared", true), (2, "Melee_Weapon_Throw_Attack_Performed", true)));
        }

        /// <summary>A sprite renderer with the default sprite material.</summary>
        public static SpriteRenderer Renderer(GameObject go)
        {
            var renderer = go.AddComponent<SpriteRenderer>();
            // Each call creates a new Material from the built-in Sprites/Default shader, so no two
            // renderers share one.
            renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            return renderer;
        }

        /// <summary>The hurt box: the HitReceiver the enemies' hit boxes find on the HurtBox layer.</summary>
        public static HitReceiver HurtBox(GameObject sprite, Vector2 size)
        {
            var hurt = Child(sprite, "HurtBox");
            hurt.layer = LayerSettings.Layer("HurtBox");
            var box = hurt.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            // The offset lifts the box by half its height so its bottom sits at the sprite's
            // origin. For example, Rast's size (1, 2.4) gives an offset of (0, 1.2), covering
            // heights 0 to 2.4.
            box.offset = new Vector2(0f, size.y / 2f);
            return hurt.AddComponent<HitReceiver>();
        }

        /// <summary>A hit box under "HitBoxes", off until an attack clip turns it on.</summary>
        public static BoxCollider2D HitBox(GameObject boxes, string name, Vector2 center, Vector2 size)
        {
            var hit = Child(boxes, name);
            // A hit box is placed by moving its transform, with the collider left at zero offset.
            hit.transform.localPosition = center;
            var box = hit.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            // Made inactive after the collider is added, so the box exists but does not collide.
            hit.SetActive(false);
            return box;
        }

        /// <summary>Where a held melee weapon sits in each move.</summary>
        static void Anchors(GameObject sprite)
        {
            var anchors = Child(sprite, "MeleeWeaponAnchors");
            // Idle, walking and evading share one weapon position, (0.6, 1).
            foreach (var name in new[] { "Idle", "Walking", "Evading" }) Child(anchors, name).transform.localPosition = new Vector3(0.6f, 1f);
            var jumping = Child(anchors, "Jumping");
            // In the jumping attack only the preparation pose puts the weapon behind and higher,
            // at (-0.4, 1.6); the other three poses share (0.8, 1).
            Child(jumping, "Preparation").transform.localPosition = new Vector3(-0.4f, 1.6f);
            foreach (var name in new[] { "Transition", "Performed", "Back" }) Child(jumping, name).transform.localPosition = new Vector3(0.8f, 1f);
            var attack = Child(anchors, "Attack");
            foreach (var name in new[] { "Preparation", "Transition", "Performed", "Back" }) Child(attack, name).transform.localPosition = new Vector3(0.8f, 1.2f);
            var thrown = Child(anchors, "Throw");
            foreach (var name in new[] { "Preparation", "Performed" }) Child(thrown, name).transform.localPosition = new Vector3(0.8f, 1.4f);
        }

        /// <summary>The ghost trail prefab RastCombat instantiates: a few ghost sprites under "Sprites".</summary>
        static GameObject GhostTrail()
        {
            // The trail is a scene object used as a prefab and registered as the
            // "Combat/GhostTrail" resource. It holds four GhostSprite children, Ghost0 to Ghost3.
            var trail = new GameObject("GhostTrail");
            trail.AddComponent<GhostTrail>();
            var sprites = Child(trail, "Sprites");
            for (int i = 0; i < 4; i++) Child(sprites, "Ghost" + i).AddComponent<GhostSprite>();
            EngineLoop.AddResource("Combat/GhostTrail", trail);
            return trail;
        }
    }
}

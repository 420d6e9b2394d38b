/*
 * Builds the Russian boss fight entirely in code. Build makes the root and the boss (sprite, hurt
 * and hit boxes, shadow, state objects), then the effects, life bar, minions, rain bullets, trails
 * and wave, and returns the RussianBossElements it adds last. Combat fills the combat machine's
 * tree of nested machines and states, with Wait and OnClipEnd wiring states that hand control to a
 * given next state object, either after a fixed time or when a clip ends. Each state object is
 * made before any field that points to it is set. Surroundings is called on its own and changes
 * objects the loaded scene already holds.
 */
using Game.Characters.RussianBoss;
using Game.Characters.RussianBoss.Combat;
using Game.Characters.RussianBoss.Combat.Scripts.States.HitWave.Wave;
using Game.Characters.RussianBoss.Combat.States;
using Game.Characters.RussianBoss.Combat.States.ChargeStates;
using Game.Characters.RussianBoss.Combat.States.HitGroundStates;
using Game.Characters.RussianBoss.Combat.States.HitWaveStates;
using Game.Characters.RussianBoss.Combat.States.MeleeAttackStates;
using Game.Combat;
using Game.Combat.Common;
using WaitExactTimeAndChangeState = Game.Combat.Common.States.WaitExactTimeAndChangeState;
using ChangeStateOnAnimationFinish = Game.Combat.Player.States.ChangeStateOnAnimationFinish;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;
using Bullet = Game.Characters.RussianBoss.Combat.States.BulletRainStates.Bullet;
using BulletRainStates = Game.Characters.RussianBoss.Combat.States.BulletRainStates;
using DeathExploding = Game.Characters.RussianBoss.Combat.States.DeathStates.Exploding;

namespace Start.Prefabs.Bosses
{
    /// <summary>
    /// The Russian boss as its scene holds it: "RussianBossCombat" with RussianBossElements (life
    /// bar, effects, the minions under "Enemies", the bullets of the bullet rain under "Bullets",
    /// the dash's "Trails", the "HitWave" and its base effect) and the boss "RussianBoss" with its
    /// RussianBossFSM, "Sprite" (hurt box, hit boxes), "Shadow", and the combat machine's states:
    /// the entrance, going to a side, the charge with its dash punch, the melee attack, the bullet
    /// rain with its minions, the hit on the ground and the vulnerable arm, the hit wave, the
    /// laughs and the death.
    /// </summary>
    public static class RussianBoss
    {
        public static RussianBossElements Build(Vector3 position)
        {
            // Runs before any object is made, and on every call to Build.
            LayerSettings.Define();
            var root = new GameObject("RussianBossCombat");
            var boss = Child(root, "RussianBoss");
            boss.transform.position = position;
            // The same collection goes to the sprite's animator and, through Combat, to the combat
            // machine, so both see the same clip names. The numbers after each name are passed to
            // Clips as they stand. EnergyPunch's extra entry (3, "MeleeAttack", true) uses the
            // same name as the MeleeAttack hit box made below.
            var clips = Clips.Collection(
                Clips.Loop("Idle"), Clips.Loop("Walk"), Clips.Once("JumpDown", 2), Clips.Once("Impulse", 4), Clips.Once("AligningImpulse", 4),
                Clips.Loop("Dash", 2), Clips.Loop("Dash_Punch", 2), Clips.Loop("JumpUp", 2), Clips.Once("HitGround", 4),
                Clips.Loop("TakeOutArmAttempt", 4), Clips.Once("DamageFront", 2), Clips.Once("DamageBack", 2), Clips.Once("TakeOutArm", 6),
                Clips.Once("EnergyPunch", 6, (3, "MeleeAttack", true)), Clips.Once("Laugh", 12), Clips.Once("Death", 12));
            var sprite = Child(boss, "Sprite");
            RastFighting.Renderer(sprite);
            sprite.AddComponent<SpriteAnimator>().collection = clips;
            sprite.AddComponent<ZIndexSingle>();
            // The hurt box is 2 by 3.6 units and is put on Team.Enemy.
            RastFighting.HurtBox(sprite, new Vector2(2f, 3.6f)).team = Team.Enemy;
            // Both hit boxes sit under one HitBoxes object on the sprite, so they move with it.
            // Their names match the HitGround and EnergyPunch-linked MeleeAttack names used
            // elsewhere in this builder.
            var boxes = Child(sprite, "HitBoxes");
            RastFighting.HitBox(boxes, "HitGround", new Vector2(0f, 1f), new Vector2(4f, 2f));
            RastFighting.HitBox(boxes, "MeleeAttack", new Vector2(2f, 1.5f), new Vector2(3f, 2f));
            // Shadow is a sibling of Sprite under the boss, so moving the sprite object alone does
            // not move the shadow.
            RastFighting.Renderer(Child(boss, "Shadow")).gameObject.AddComponent<CombatShadow>();

            // Exploration gets no component. Combat gets the whole combat tree before
            // RussianBossFSM is added, so the machine is added after its state objects exist.
            var states = Child(boss, "States");
            Child(states, "Exploration");
            Combat(Child(states, "Combat"), clips);
            boss.AddComponent<RussianBossFSM>();

            var effects = Child(root, "Effects");
            // Each effect plays a clip of its own name, for example "Dust" plays the Dust clip.
            foreach (var name in new[] { "Walk1", "Walk2", "Dust", "HitGroundDust", "ChargeHit" }) Effect(effects, name);
            // The bar hangs under UI/Canvas/Elements. Bar and Fill are two separate images under
            // Elements.
            var elements = Child(Child(Child(root, "UI"), "Canvas"), "Elements");
            elements.AddComponent<RectTransform>();
            Child(elements, "Bar").AddComponent<Image>();
            Child(elements, "Fill").AddComponent<Image>();
            var enemies = Child(root, "Enemies");
            // Names the four minions Minion1 to Minion4, because the suffix is i + 1.
            for (int i = 0; i < 4; i++)
            {
                // Each minion is built at the world origin. SetParent keeps world positions by
                // default, so the minions stay at the origin under Enemies.
                var minion = Bully.Build(Vector3.zero);
                minion.name = "Minion" + (i + 1);
                minion.transform.SetParent(enemies.transform);
            }
            var bullets = Child(root, "Bullets");
            // Names the bullets Bullet0 to Bullet4, counting from zero, unlike the minions.
            for (int i = 0; i < 5; i++) RainBullet(bullets, "Bullet" + i);
            var trails = Child(root, "Trails");
            // Makes six trails, Trail0 to Trail5, each with a renderer and a Trail.
            for (int i = 0; i < 6; i++) RastFighting.Renderer(Child(trails, "Trail" + i)).gameObject.AddComponent<Trail>();
            Wave(root);
            Effect(root, "HitWaveBaseEffect");
            // RussianBossElements is added on the root only after every child above exists.
            return root.AddComponent<RussianBossElements>();
        }

        /// <summary>
        /// What the boss's scene adds around it: the main camera's blink that the hit wave flashes,
        /// and "OnRussianBossDeath", which the death turns on: it puts the director back in exploration.
        /// </summary>
        public static void Surroundings()
        {
            // The scene must already hold CameraGroup/Main Camera and Triggers. GameObject.Find
            // returns null when a path is missing, and the call on the result then throws.
            var blink = GameObject.Find("CameraGroup/Main Camera").AddComponent<BlinkCamera>();
            blink.BlinkMaterial = new Material(Shader.Find("Sprites/Default"));
            // The blink starts disabled and stays off until something enables it.
            blink.enabled = false;
            var end = Child(GameObject.Find("Triggers"), "OnRussianBossDeath");
            // The trigger object starts inactive, so its CauseAndEffect does nothing until the
            // object is activated.
            end.SetActive(false);
            var causeAndEffect = end.AddComponent<CauseAndEffect>();
            causeAndEffect.id = "OnRussianBossDeath";
            // An empty sensor array is set rather than left null.
            causeAndEffect.mySensors = new Sensor[0];
            causeAndEffect.autoDisableAfterEffect = true;
            causeAndEffect.effects = new Effect[] { end.AddComponent<EffectGameDirectorChangeState>() };
        }

        /// <summary>The combat machine and its states, each going on as the boss's scene sets it.</summary>
        static void Combat(GameObject combat, AnimationsCollection clips)
        {
            // The clips passed in are the same collection the boss's sprite animator uses.
            var machine = Gameplay.Nested<RussianBossCombatFSM>(combat);
            machine._animationsCollection = clips;
            var states = Child(combat, "States");
            // GO_TO_SCREEN_SIDE is made first so that the wait below and both laugh states can
            // name it as their next state.
            var toSide = Child(states, RussianBossCombatFSM.States.GO_TO_SCREEN_SIDE);
            toSide.AddComponent<GoToScreenSide>();
            // After 1 second of Idle, the top machine moves to GO_TO_SCREEN_SIDE.
            Wait(states, RussianBossCombatFSM.States.WAIT_BEFORE_COMBAT, "Idle", 1f, machine, toSide);
            // Its chargeState and meleeAttackState are filled in further down, once those nested
            // machines exist.
            var waitBeforeCharge = Child(states, RussianBossCombatFSM.States.WAIT_BEFORE_CHARGE).AddComponent<WaitBeforeCharge>();
            waitBeforeCharge.animationName = "Idle";

            var charge = Child(states, "Charge");
            var chargeMachine = Gameplay.Nested<Charge>(charge);
            var chargeStates = Child(charge, "States");
            var align = Child(chargeStates, Charge.States.ALIGNING_WITH_TARGET);
            align.AddComponent<AligningWithTarget>();
            // After 0.5 seconds of Idle, the charge machine moves to ALIGNING_WITH_TARGET. Here
            // the charge machine is passed, not the top one, so the hand-over stays inside Charge.
            Wait(chargeStates, Charge.States.WAIT_BEFORE_START_CHARGE, "Idle", 0.5f, chargeMachine, align);
            Child(chargeStates, Charge.States.PREPARE_CHARGE).AddComponent<PrepareCharge>();
            var dash = Child(chargeStates, Charge.States.DASHING_PUNCH);
            Child(dash, "SandEffect");
            // DashPunch keeps the returned hit box, which is 3 by 3 units.
            dash.AddComponent<DashPunch>()._hitBox = RastFighting.HitBox(Child(dash, "HitBoxes"), "Dash", new Vector2(1.5f, 1.5f), new Vector2(3f, 3f));
            // This lookup needs RastFighting.HitBox to have named its object "Dash" under
            // "HitBoxes". If it did not, Find returns null and this line throws.
            dash.transform.Find("HitBoxes/Dash").gameObject.SetActive(true);
            Child(chargeStates, Charge.States.AfterCharge).AddComponent<AfterCharge>();
            waitBeforeCharge.chargeState = chargeMachine;

            var melee = Child(states, RussianBossCombatFSM.States.MELEE_ATTACK);
            // The melee machine goes to WaitBeforeCharge as it is made, so the wait state can pick
            // between charge and melee.
            waitBeforeCharge.meleeAttackState = Gameplay.Nested<MeleeAttack>(melee);
            var meleeStates = Child(melee, "States");
            var following = Child(meleeStates, "FollowingTarget");
            Child(following, "Feet");
            following.AddComponent<FollowingTarget>();
            Child(meleeStates, "Attacking").AddComponent<Attacking>();

            var rain = Child(states, RussianBossCombatFSM.States.BULLET_RAIN);
            Gameplay.Nested<BulletRain>(rain);
            var rainStates = Child(rain, "States");
            Child(rainStates, BulletRain.States.IMPULSE).AddComponent<BulletRainStates.Impulse>();
            Child(rainStates, BulletRain.States.JUMP_UP).AddComponent<BulletRainStates.JumpUp>();
            Child(rainStates, BulletRain.States.FIGHT_AND_BULLET).AddComponent<FightAndBullet>();

            var hitWave = Child(states, RussianBossCombatFSM.States.HIT_WAVE);
            // Only the hit wave's machine is kept, because its wait state needs it. The bullet
            // rain's and the hit ground's machines are not kept.
            var hitWaveMachine = Gameplay.Nested<HitWave>(hitWave);
            var waveStates = Child(hitWave, "States");
            var center = Child(waveStates, HitWave.States.ALIGNING_IN_CENTER);
            center.AddComponent<AlignInCenter>();
            // After 0.5 seconds of Idle, the hit wave machine moves to ALIGNING_IN_CENTER.
            Wait(waveStates, HitWave.States.WAIT_BEFORE_START_WAVE, "Idle", 0.5f, hitWaveMachine, center);
            Child(waveStates, HitWave.States.FIRING_WAVE).AddComponent<FiringWave>();

            var ground = Child(states, RussianBossCombatFSM.States.HIT_GROUND);
            Gameplay.Nested<HitGround>(ground);
            var groundStates = Child(ground, "States");
            Child(groundStates, HitGround.States.POSITION_SHADOW).AddComponent<PositionShadow>();
            Child(groundStates, HitGround.States.GO_DOWN).AddComponent<GoDown>();
            Child(groundStates, HitGround.States.VULNERABLE).AddComponent<Vulnerable>();
            // When TakeOutArm ends, the top machine, not the HitGround one, moves to HIT_WAVE.
            // This leaves the hit ground branch and starts the wave.
            OnClipEnd<ChangeStateOnAnimationFinish>(groundStates, HitGround.States.STOP_VULNERABLE, "TakeOutArm", machine, hitWave);

            var death = Child(states, RussianBossCombatFSM.States.DEATH);
            Gameplay.Nested<Death>(death);
            var deathStates = Child(death, "States");
            Child(deathStates, "Exploding").AddComponent<DeathExploding>();
            // Exploded gets no component.
            Child(deathStates, "Exploded");

            // Both laughs play Laugh, and when it ends the top machine goes back to
            // GO_TO_SCREEN_SIDE.
            OnClipEnd<Laughing>(states, RussianBossCombatFSM.States.LAUGHING, "Laugh", machine, toSide);
            OnClipEnd<Laughing>(states, RussianBossCombatFSM.States.LAUGHING_WHEN_PLAYER_IS_DEAD, "Laugh", machine, toSide);
        }

        static void Wait(GameObject states, string name, string clip, float time, ElreZo.StateMachine.StateMachineMB machine, GameObject next)
        {
            // Makes the named state under states and sets which clip it plays, how long it waits,
            // which machine it drives and where it goes next.
            var wait = Child(states, name).AddComponent<WaitExactTimeAndChangeState>();
            wait.animationName = clip;
            wait.timeToWait = time;
            wait.stateMachine = machine;
            wait.stateToGo = next;
        }

        /// <summary>
        /// The constraint lets one helper set the shared fields on ChangeStateOnAnimationFinish or
        /// any subclass of it, such as Laughing.
        /// </summary>
        static void OnClipEnd<T>(GameObject states, string name, string clip, ElreZo.StateMachine.StateMachineMB machine, GameObject next) where T : ChangeStateOnAnimationFinish
        {
            var state = Child(states, name).AddComponent<T>();
            state.animationName = clip;
            state.stateMachine = machine;
            state.targetState = next;
        }

        /// <summary>A bullet of the rain: its sprite, its shadow on the ground, the laser between them and the explosion.</summary>
        static void RainBullet(GameObject parent, string name)
        {
            var bullet = Child(parent, name);
            // Only the bullet sprite gets ZIndexSingle. Shadow and Explosion get a renderer only.
            RastFighting.Renderer(Child(bullet, "Bullet")).gameObject.AddComponent<ZIndexSingle>();
            RastFighting.Renderer(Child(bullet, "Shadow"));
            var explosion = Child(bullet, "Explosion");
            RastFighting.Renderer(explosion);
            explosion.AddComponent<SpriteAnimator>().collection = Clips.Collection(Clips.Once("Explosion", 4));
            // The explosion's trigger area is 2 by 1.5 units and is a child of Explosion, so it
            // moves with the explosion.
            var hitBox = Child(explosion, "HitBox").AddComponent<BoxCollider2D>();
            hitBox.isTrigger = true;
            hitBox.size = new Vector2(2f, 1.5f);
            Child(bullet, "Line").AddComponent<LineRenderer>();
            var states = Child(bullet, "States");
            // GoingDown holds two sounds and Exploding holds one, each a Wwise event made from its
            // name.
            var goingDown = Child(states, "GoingDown").AddComponent<BulletRainStates.GoingDown>();
            goingDown.spawnTargetSound = new AK.Wwise.Event("SFX_Russian_Bullet_Target");
            goingDown.whooshSound = new AK.Wwise.Event("SFX_Whoosh");
            Child(states, "Exploding").AddComponent<BulletRainStates.Exploding>().explosionSound = new AK.Wwise.Event("SFX_Explosion");
            // Bullet is added to the bullet's root last, after its sprite, shadow, explosion, line
            // and states exist.
            bullet.AddComponent<Bullet>();
        }

        /// <summary>The wave the energy punch sends along the ground, with its hit boxes.</summary>
        static void Wave(GameObject root)
        {
            var wave = Child(root, "HitWave");
            RastFighting.Renderer(wave);
            // The wave loops its single clip from the start.
            wave.AddComponent<SpriteAnimator>().collection = Clips.Collection(Clips.Loop("Wave"));
            wave.GetComponent<SpriteAnimator>().playAnimationOnStart = "Wave";
            // The wave's hit box is 1.5 by 3 units with a zero first vector. It is made active as
            // soon as it is built.
            var box = RastFighting.HitBox(Child(wave, "HitBoxes"), "HitBox", Vector2.zero, new Vector2(1.5f, 3f));
            box.gameObject.SetActive(true);
            wave.AddComponent<Wave>().onHitSound = new AK.Wwise.Event("SFX_Electric_Hit");
        }

        /// <summary>An effect that plays its clip once where the boss spawns it.</summary>
        static void Effect(GameObject parent, string name)
        {
            var effect = Child(parent, name);
            RastFighting.Renderer(effect);
            // The clip name is the object name, so Effect(root, "HitWaveBaseEffect") plays a clip
            // called HitWaveBaseEffect. Each effect clip plays once.
            effect.AddComponent<SpriteAnimator>().collection = Clips.Collection(Clips.Once(name, 3));
            effect.GetComponent<SpriteAnimator>().playAnimationOnStart = name;
        }
    }
}

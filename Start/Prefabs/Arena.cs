using Game.Combat.Configuration;
using Game.Scripts.Camera.FreeCameraLimits;
using Game.Scripts.PathFinding;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// What a combat scene adds to the gameplay root: the "CombatParameters" (special attack
    /// points), the camera's free limits under "Scenario/FreeCameraLimits", the navigation graph
    /// on the pathfinding object, and under "Triggers" the cause and effect that puts the
    /// director in CombatState as the scene starts.
    /// </summary>
    public static class Arena
    {
        public static void Build(float left, float right, float bottom, float top)
        {
            var parameters = ScriptableObject.CreateInstance<CombatParameters>();
            parameters.specialAttack = new CombatParameters.SpecialAttack { MinimumPoints = 0, TotalPoints = 100 };
            new GameObject("CombatParameters").AddComponent<CombatParametersMB>().combatParameters = parameters;

            var limits = Child(new GameObject("Scenario"), "FreeCameraLimits");
            Child(limits, "Left").transform.position = new Vector3(left, 0f);
            Child(limits, "Right").transform.position = new Vector3(right, 0f);
            Child(limits, "Top").transform.position = new Vector3(0f, top);
            Child(limits, "Bottom").transform.position = new Vector3(0f, bottom);
            limits.AddComponent<StaticLimits>();

            GameObject.Find("Pathfinding").AddComponent<NavigationGraph>();

            var enter = Child(GameObject.Find("Triggers"), "EnterCombat");
            var causeAndEffect = enter.AddComponent<CauseAndEffect>();
            causeAndEffect.id = "EnterCombat";
            causeAndEffect.mySensors = new Sensor[0];
            causeAndEffect.autoDisableAfterEffect = true;
            var effect = enter.AddComponent<EffectGameDirectorChangeState>();
            effect.targetState = EffectGameDirectorChangeState.DirectorStates.CombatState;
            causeAndEffect.effects = new Effect[] { effect };
        }
    }
}

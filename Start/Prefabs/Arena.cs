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
    /// on the pathfinding object (a node on its centre), and under "Triggers" the cause and effect that puts the
    /// director in CombatState as the scene starts.
    /// </summary>
    public static class Arena
    {
        public static void Build(float left, float right, float bottom, float top)
        {
            Floor(left, right, bottom, top);
            DirectorChange("EnterCombat", EffectGameDirectorChangeState.DirectorStates.CombatState);
        }

        /// <summary>The combat parameters, the camera's free limits and the navigation graph, with no director to put in combat.</summary>
        public static void Floor(float left, float right, float bottom, float top)
        {
            Parameters();
            var limits = Child(new GameObject("Scenario"), "FreeCameraLimits");
            Child(limits, "Left").transform.position = new Vector3(left, 0f);
            Child(limits, "Right").transform.position = new Vector3(right, 0f);
            Child(limits, "Top").transform.position = new Vector3(0f, top);
            Child(limits, "Bottom").transform.position = new Vector3(0f, bottom);
            limits.AddComponent<StaticLimits>();

            // An odd number of nodes puts one on the graph's centre, where the corridor's auto moves end.
            var pathfinding = GameObject.Find("Pathfinding");
            ((Pathfinding.GridGraph)pathfinding.GetComponent<AstarPath>().graphs[0]).SetDimensions(41, 21, 0.5f);
            pathfinding.AddComponent<NavigationGraph>();
        }

        /// <summary>The "CombatParameters": the special attack's points.</summary>
        public static void Parameters()
        {
            var parameters = ScriptableObject.CreateInstance<CombatParameters>();
            parameters.specialAttack = new CombatParameters.SpecialAttack { MinimumPoints = 0, TotalPoints = 100 };
            new GameObject("CombatParameters").AddComponent<CombatParametersMB>().combatParameters = parameters;
        }

        /// <summary>A cause and effect under "Triggers" that, once active, puts the director in the given state.</summary>
        public static GameObject DirectorChange(string id, EffectGameDirectorChangeState.DirectorStates state)
        {
            var go = Child(GameObject.Find("Triggers"), id);
            var causeAndEffect = go.AddComponent<CauseAndEffect>();
            causeAndEffect.id = id;
            causeAndEffect.mySensors = new Sensor[0];
            causeAndEffect.autoDisableAfterEffect = true;
            var effect = go.AddComponent<EffectGameDirectorChangeState>();
            effect.targetState = state;
            causeAndEffect.effects = new Effect[] { effect };
            return go;
        }
    }
}

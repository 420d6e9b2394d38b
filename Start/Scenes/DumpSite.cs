using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The bakers' dump site, a combat scene: the gameplay root, the player, and what combat adds
    /// (the combat parameters and limits, the director entering CombatState, the pools).
    /// </summary>
    public static class DumpSite
    {
        public static void Register()
        {
            EngineLoop.AddScene("DumpSite", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-6f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build();
                CombatHud.Build();
                Bully.Build(new Vector3(-2f, 0f)).transform.SetParent(GameObject.Find("NpcGroup").transform);
                var toCombat = GameObject.Find("EnterCombat").AddComponent<EffectGameCharacterToCombat>();
                toCombat.characterName = "BW_Bully";
                var causeAndEffect = GameObject.Find("EnterCombat").GetComponent<CauseAndEffect>();
                causeAndEffect.effects = new Effect[] { causeAndEffect.effects[0], toCombat };
            });
        }
    }
}

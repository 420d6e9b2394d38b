/*
 * Deactivates the selector root object of every enemy in the other wave that has a live instance,
 * skipping enemies that have none, then runs the base wave start.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;

public class FirstWave : Assets.Game.Combat.Common.Scripts.CombatCorridorFlow.CombatWave
{
    public Assets.Game.Combat.Common.Scripts.CombatCorridorFlow.CombatWave waveToDisableEnemies;

    public override void StartWave()
    {
        foreach (EnemyDefinition enemy in waveToDisableEnemies.enemies)
        {
            if (enemy.instance)
            {
                enemy.instance.CombatFsm._selector.RootTr.gameObject.SetActive(false);
            }
        }

        base.StartWave();
    }
}

using NonPlayableCharacters;

namespace Game.Combat.Common.Scripts.NpcListenerActions
{
    /// <summary>
    /// An action that listens to a spawned NPC's messages; the spawner hands it the NPC.
    /// </summary>
    public interface INpcListenerAction
    {
        NpcFSM Target { get; set; }
    }
}

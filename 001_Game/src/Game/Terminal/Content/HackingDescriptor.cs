/*
 * Serializable data for a terminal's hacking challenge: lock state, levels with node states, and a
 * time limit.
 */
using Game.Terminal.Hacking;
using System;

namespace Game.Terminal.Content
{
    [Serializable]
    public class HackingDescriptor
    {
        public bool IsLockedComputer;
        /// <summary>
        /// A trial needs a positive time limit and at least one level.
        /// </summary>
        public bool IsGameTrial => secondsToComplete > 0 && levels.Length > 0;

        public int numLevels = 1;
        public Level[] levels;
        public NodeDescriptor[] _nodes = new NodeDescriptor[100];

        public int secondsToComplete;

        public HackingDescriptor()
        {
            // numLevels is already 1 here, since field initializers run before the constructor
            // body, so levels starts with one null entry.
            levels = new Level[numLevels];
        }
    }

    [Serializable]
    public class NodeDescriptor
    {
        public Node.State state;
    }

    [Serializable]
    public class Level
    {
        public NodeDescriptor[] nodes;

        public static Level Create()
        {
            return new Level {nodes = new NodeDescriptor[100]};
        }
    }
}

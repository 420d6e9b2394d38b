/*
 * Serializable entry naming one email listed on a terminal.
 */
using System;

namespace Game.Terminal.Terminals
{
    [Serializable]
    public class EmailDescriptor
    {
        public string name;
    }
}

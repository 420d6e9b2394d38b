/*
 * Abstract asset hooks that receive a file descriptor when a terminal file is opened, closed, or
 * opened again after an earlier opening.
 */
using Game.Terminal.Terminals;
using UnityEngine;

namespace Game.Terminal.Scripts
{
    public abstract class TerminalFileCallbacks : ScriptableObject
    {
        public abstract void OnOpen(FileDescriptor file);

        public abstract void OnClose(FileDescriptor file);

        public abstract void OnOpenWhenAlreadyOpenedBefore(FileDescriptor file);
    }
}

/*
 * Serializable description of one terminal file: its type, icons, media and the actions run when
 * it is opened.
 */
using System;
using Game.Scripts.Components.SpriteAnimations;
using Game.Terminal.Scripts;
using UnityEngine;

namespace Game.Terminal.Terminals
{
    [Serializable]
    public class FileDescriptor
    {
        public enum FileType
        {
            Image,
            Video,
            Executable,
            HackingGame,
            News
        }

        public FileType fileType;
        public string icon;
        public Sprite iconSprite;
        public Sprite imageSprite;
        public string fileName;
        public string mediaName;
        public AnimationsCollection animationsCollection;
        public float deltaScale = 1f;
        public string strParam;
        public string audioFile = string.Empty;

        public TerminalFileCallbacks fileCallbacks;
        public FileEvent[] onOpen;

        /// <summary>
        /// Runs every enabled FileEvent in array order before the callback asset's OnOpen, so story
        /// steps are saved before a callback such as a scene load runs; Array.ForEach throws if
        /// onOpen is null.
        /// </summary>
        public void TriggerOpenEvents()
        {
            Array.ForEach(onOpen, openEvent => openEvent.Trigger());

            // Unity's object check, false for an unassigned or destroyed asset.
            if (fileCallbacks)
                fileCallbacks.OnOpen(this);
        }

        public void TriggerAlreadyOpenedFileEvents()
        {
            if (fileCallbacks)
                fileCallbacks.OnOpenWhenAlreadyOpenedBefore(this);
        }
    }
}

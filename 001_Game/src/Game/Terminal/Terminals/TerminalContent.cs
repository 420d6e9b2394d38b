/*
 * Asset defining one terminal: user name, screen graphics, files, emails and hacking setup.
 */
using Game.Terminal.Content;
using UnityEngine;

namespace Game.Terminal.Terminals
{
    [CreateAssetMenu(fileName = "TerminalConfig", menuName = "ScrapRiders/Terminals/Content", order = 2)]
    public class TerminalContent : ScriptableObject
    {
        /// <summary>
        /// True for a locked computer the save does not mark as hacked; the save is keyed by the
        /// asset name, so renaming the asset changes which record is read.
        /// </summary>
        public bool NeedsToBeHacked => hacking.IsLockedComputer && !Assets.Game.Terminal.Save.IsHacked(name);

        public string userName = "User";
        public bool allowToExitFromMainScreen = true;

        [Tooltip("Graphic of the terminal")]
        public string terminalScreenSpriteName;

        public Sprite terminalScreenSprite;
        public Sprite terminalLogo;

        public FileDescriptor[] files;
        public EmailDescriptor[] emails;
        public HackingDescriptor hacking;
    }
}

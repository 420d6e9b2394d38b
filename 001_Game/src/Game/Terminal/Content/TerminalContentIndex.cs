/*
 * Asset listing terminal content assets, created from the editor menu entry declared below.
 */
using Game.Terminal.Terminals;
using UnityEngine;

namespace Game.Terminal.Content
{
    [CreateAssetMenu(fileName = "TerminalContentIndex", menuName = "ScrapRiders/Terminals/ContentIndex", order = 1)]
    public class TerminalContentIndex : ScriptableObject
    {
        public TerminalContent[] contents;
    }
}

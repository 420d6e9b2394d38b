using TMPro;
using UnityEngine;

namespace Game.Scripts.Components.TextMeshPro
{
    /// <summary>
    /// Sets a string to multiple Text Mesh Pro components.
    /// </summary>
    public class MultiTextSetter : MonoBehaviour
    {
        public TMP_Text[] labels;

        /// <summary>
        /// Every entry in labels must be assigned; an empty array does nothing.
        /// </summary>
        public void SetText(string text)
        {
            foreach (var label in labels)
            {
                label.text = text;
            }
        }
    }
}

/*
 * Sets the RectTransform's anchoredPosition from the position field once at Start. If there is no
 * RectTransform, it logs a warning and changes nothing.
 */
using UnityEngine;

namespace Game.Scripts.Helpers
{
    public class AnchoredPositionAtStart : MonoBehaviour
    {
        public Vector3 position;

        private void Start()
        {
            var rectTransform = GetComponent<RectTransform>();

            if (!rectTransform)
            {
                Debug.LogWarning($"{GetType().Name} in {name} needs a RectTransform component");
                return;
            }
            
            // Vector3 converts implicitly to Vector2 here, dropping z.
            rectTransform.anchoredPosition = position;
        }
    }
}

using UnityEngine;

namespace Game.Helpers
{
    /// <summary>
    /// Allow to set a desired starting position on a GameObject
    /// By default all GameObjects have their y position to 0, but if this component is attached
    /// and a new position is stablished, it will assigne that position in the Start stage
    /// </summary>
    public class LocalPositionAtStart : MonoBehaviour
    {
        public Vector3 position;

        private void Start()
        {
            var rectTransform = GetComponent<RectTransform>();
            // On UI objects only the anchored y is set to 0 and the position field is ignored;
            // non-UI objects get the full local position.
            if (rectTransform)
            {
                var anchoredPosition = rectTransform.anchoredPosition;
                anchoredPosition.y = 0;
                rectTransform.anchoredPosition = anchoredPosition;
            }
            else
            {
                transform.localPosition = position;
            }
        }
    }
}

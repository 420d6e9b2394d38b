using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Game.Combat.DialogBox.Scripts
{
    /// <summary>
    /// A speech bubble: shows a text for some seconds at a distance above its anchor and follows it,
    /// in the normal or the rage vignette, drawn over the scenario or the GUI, then hides itself,
    /// which hands it back to its pool.
    /// </summary>
    public class InGameDialogBox : MonoBehaviour
    {
        public enum SortingMode
        {
            SCENARIO,
            GUI
        }

        public enum VignetteMode
        {
            NORMAL,
            RAGE
        }

        public enum ContainerSizeBehaviour
        {
            FULL_SIZE_SINCE_THE_BEGINNING
        }

        private const float POP_IN_SECONDS = 0.2f;

        public TMP_Text text;
        public GameObject normalVignette;
        public GameObject rageVignette;

        private Transform _anchor;
        private Vector3 _shift;
        private float _timeLeft;

        public void SpawnWithText(string message, Transform anchor, float time, SortingMode sortingMode,
            VignetteMode vignetteMode, ContainerSizeBehaviour containerSizeBehaviour, float xDistance,
            float yDistance, bool animated, float scale = 1f)
        {
            text.text = message;
            _anchor = anchor;
            _shift = new Vector3(xDistance, yDistance);
            _timeLeft = time;
            if (normalVignette) normalVignette.SetActive(vignetteMode == VignetteMode.NORMAL);
            if (rageVignette) rageVignette.SetActive(vignetteMode == VignetteMode.RAGE);
            foreach (var spriteRenderer in GetComponentsInChildren<Renderer>(true))
            {
                spriteRenderer.sortingLayerName = sortingMode == SortingMode.GUI ? "GUI" : "Scenario";
            }

            gameObject.SetActive(true);
            FollowAnchor();
            transform.localScale = Vector3.one * scale;
            if (!animated) return;
            transform.localScale = Vector3.zero;
            transform.DOScale(scale, POP_IN_SECONDS);
        }

        private void LateUpdate()
        {
            FollowAnchor();
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0) gameObject.SetActive(false);
        }

        /// <summary>
        /// A destroyed anchor leaves the bubble where it was.
        /// </summary>
        private void FollowAnchor()
        {
            if (_anchor) transform.position = _anchor.position + _shift;
        }
    }
}

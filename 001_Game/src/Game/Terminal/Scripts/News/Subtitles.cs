/*
 * Shows subtitle text on the TextMeshPro component of this object, activating the object when text
 * is set and deactivating it on Hide.
 */
using UnityEngine;
using TMPro;

namespace Game.Terminal.Scripts.News
{
    public class Subtitles : MonoBehaviour
    {
        private TMP_Text _text;

        public const string HIDE_EVENT_NAME = "News_Subtitles_Hide";

        private void Awake()
        {
            _text = GetComponent<TMP_Text>();
        }

        public void SetText(string text)
        {
            _text.text = text;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

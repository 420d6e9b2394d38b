// Stand-in for the Unity UI's Image: a graphic that shows a sprite, possibly filled in part, and
// can size itself to the sprite.
namespace UnityEngine.UI
{
    /// <summary>A UI image; fillAmount is the share of it shown, from 0 to 1.</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>Sizes the image to its sprite's pixels, at the canvas's 100 reference pixels per unit.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite != null)
            {
                rectTransform.sizeDelta = m_Sprite.rect.size * (100f / m_Sprite.pixelsPerUnit);
            }
        }
    }
}

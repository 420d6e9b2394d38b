// Stand-in for the Unity UI's Image: a graphic that shows a sprite, possibly filled in part.
namespace UnityEngine.UI
{
    /// <summary>A UI image; fillAmount is the share of it shown, from 0 to 1.</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] float m_FillAmount = 1f;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}

// Stand-in for the Unity UI's Text: a label that keeps the text it shows.
namespace UnityEngine.UI
{
    /// <summary>A UI label.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }
}

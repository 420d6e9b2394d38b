// Stand-in for the Unity UI's Graphic: the base of what a canvas draws, with its color and material.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A UI element that draws: its color and material, laid out by its RectTransform.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
}

// Stand-in for the Unity UI's MaskableGraphic: a Graphic that a mask can clip.
namespace UnityEngine.UI
{
    /// <summary>A Graphic that masks may clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}

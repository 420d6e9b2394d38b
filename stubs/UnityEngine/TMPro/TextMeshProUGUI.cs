// Stand-in for TextMesh Pro's TextMeshProUGUI: text shown on a canvas.
namespace TMPro
{
    /// <summary>TextMesh Pro text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }
}

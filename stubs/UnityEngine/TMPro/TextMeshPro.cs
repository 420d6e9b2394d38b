// Stand-in for TextMesh Pro's TextMeshPro: text shown in the world.
namespace TMPro
{
    /// <summary>TextMesh Pro text placed in the world.</summary>
    public class TextMeshPro : TMP_Text { }
}

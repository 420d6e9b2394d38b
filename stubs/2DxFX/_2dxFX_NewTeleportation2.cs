// Stand-in for 2DxFX's _2dxFX_NewTeleportation2: the teleportation sprite effect, keeping the fade
// and colour that the game sets and tweens. Nothing is drawn here.
using UnityEngine;

/// <summary>The teleportation effect on a sprite: its fade and colour.</summary>
public class _2dxFX_NewTeleportation2 : MonoBehaviour
{
    public bool ActiveChange = true;
    [Range(0f, 1f)] public float _Fade;
    public Color TeleportationColor = Color.cyan;
    public Material ForceMaterial;
}

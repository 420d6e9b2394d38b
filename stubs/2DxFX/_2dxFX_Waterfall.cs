// Stand-in for 2DxFX's _2dxFX_Waterfall: the waterfall sprite effect, switched on and off through
// enabled. Nothing is drawn here.
using UnityEngine;

/// <summary>The waterfall effect on a sprite; runs while enabled.</summary>
public class _2dxFX_Waterfall : MonoBehaviour
{
}

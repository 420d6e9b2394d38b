// Stand-in for 2D Toolkit's tk2dSpriteCollection: the source of a sprite collection, which the game only references.
using UnityEngine;

/// <summary>The source of a sprite collection.</summary>
public class tk2dSpriteCollection : MonoBehaviour
{
}

// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the collection a sprite's id refers to (no art here).
using UnityEngine;

/// <summary>A built sprite collection.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
}

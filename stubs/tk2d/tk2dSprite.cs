// Stand-in for 2D Toolkit's tk2dSprite: which sprite of which collection it shows, its colour and
// its sorting order, kept on the sprite (nothing is drawn).
using UnityEngine;

/// <summary>A sprite from a sprite collection.</summary>
[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] int _spriteId;
    [SerializeField] Color _color = Color.white;
    [SerializeField] int _sortingOrder;

    public tk2dSpriteCollectionData Collection { get { return collection; } }
    public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
    public Color color { get { return _color; } set { _color = value; } }
    public int SortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        collection = newCollection;
        _spriteId = newSpriteId;
    }
}

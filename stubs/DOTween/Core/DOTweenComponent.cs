// Stand-in for DOTween's DOTweenComponent: the hidden object that runs the tweens in the engine's
// Update, kept across scene loads.
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>Runs DOTween each frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(); }
    }
}

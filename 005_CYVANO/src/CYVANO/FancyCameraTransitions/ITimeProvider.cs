/*
 * Editor-hidden interface that exposes scaled and unscaled per-frame delta time values.
 */
using System.ComponentModel;

namespace CYVANO.FancyCameraTransitions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITimeProvider
    {
        float DeltaTime { get; }
        float UnscaledDeltaTime { get; }
    }
}

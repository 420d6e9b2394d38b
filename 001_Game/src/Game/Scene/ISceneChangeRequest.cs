/*
 * Describes a scene change: the target scene name, a destination point id flagged by
 * HasDestinationPoint, and ChangeSceneParameters arguments.
 */
using Game.Scene;

namespace Game.Scene
{
    public interface ISceneChangeRequest
    {
        string destinationSceneName { get; }

        string destinationPointId { get; }

        bool HasDestinationPoint { get; }

        ChangeSceneParameters arguments { get; }
    }
}

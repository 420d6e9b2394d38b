/*
 * Represents no pending scene change: it reports empty scene and point names, no destination point
 * and Empty arguments.
 */
namespace Game.Scene
{
    internal class NullChangeRequest : ISceneChangeRequest
    {
        public string destinationSceneName => string.Empty;
        public string destinationPointId => string.Empty;

        public bool HasDestinationPoint => false;

        public ChangeSceneParameters arguments => ChangeSceneParameters.Empty;
    }
}

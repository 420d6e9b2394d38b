/*
 * Holds the destination scene, destination point and parameters of one scene change; Management
 * reuses a single instance, and each Init overwrites all three values.
 */
namespace Game.Scene
{
    internal class SceneChangeRequest : ISceneChangeRequest
    {
        public string destinationSceneName { get; private set; }
        public string destinationPointId { get; private set; }

        internal void Init(string newDestinationSceneName, string newDestinationPointId)
        {
            destinationSceneName = newDestinationSceneName;
            destinationPointId = newDestinationPointId;
            // Resets parameters so values from an earlier request do not carry over.
            arguments = ChangeSceneParameters.Empty;
        }

        internal void Init(string newDestinationSceneName, string newDestinationPointId,
            ChangeSceneParameters parameters)
        {
            destinationSceneName = newDestinationSceneName;
            destinationPointId = newDestinationPointId;
            arguments = parameters;
        }

        /// <summary>
        /// Only an exact empty string counts as no point; null counts as having one.
        /// </summary>
        public bool HasDestinationPoint => destinationPointId != string.Empty;

        public ChangeSceneParameters arguments { get; private set; }
    }
}

/*
 * Editor-hidden interface that receives a scene's name, build index and load mode.
 */
using System.ComponentModel;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISceneChangeBehaviour
    {
        void OnSceneChanged(string sceneName, int buildIndex, LoadSceneMode mode);
    }
}

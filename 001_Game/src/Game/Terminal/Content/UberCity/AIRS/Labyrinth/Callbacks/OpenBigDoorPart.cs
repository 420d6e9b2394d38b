/*
 * Terminal file callback that, when its file is opened, shows a loading label and returns to the
 * previous scene, passing a string flag that tells that scene the door part was opened.
 */
using Game.Scene;
using Game.Terminal.Content.UberCity.AIRS.Labyrinth.Scripts;
using Game.Terminal.Scripts;
using Game.Terminal.Terminals;
using UnityEngine;

namespace Game.Terminal.Content.UberCity.AIRS.Labyrinth.Callbacks
{
    [CreateAssetMenu(fileName = "OpenBigDoorPart", menuName = "ScrapRiders/Terminal/Content/AIRS/Labyrinth")]
    public class OpenBigDoorPart : TerminalFileCallbacks
    {
        public const string FROM_LABYRINTH_COMPUTER_AND_OPENED_DOOR_PART =
            "From_Labyrinth_Terminal_Opened_Door_Part";

        public override void OnOpen(FileDescriptor file)
        {
            var parameters = new ChangeSceneParameters
            {
                stringValue = FROM_LABYRINTH_COMPUTER_AND_OPENED_DOOR_PART
            };

            EnableLoadingLabel();

            // None loads synchronously with SceneManager.LoadScene; the flag reaches the next
            // scene as the request arguments returned by Management.ConsumeCurrentRequest.
            Management.LoadPrevious(parameters, "", Management.TransitionType.None);
        }

        public override void OnClose(FileDescriptor file)
        {
        }

        public override void OnOpenWhenAlreadyOpenedBefore(FileDescriptor file)
        {
            Debug.Log("ALREADY OPENED!");
        }

        /// <summary>
        /// Looks for a child named LoadingLabel under the object named Controller and does nothing
        /// if either is missing.
        /// </summary>
        private static void EnableLoadingLabel()
        {
            var controllerObject = GameObject.Find("Controller");
            if (!controllerObject)
                return;

            var label = controllerObject.transform.Find(nameof(LoadingLabel));
            if (!label)
                return;

            label.gameObject.SetActive(true);
        }
    }
}

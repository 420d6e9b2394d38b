using CYVANO.FancyCameraTransitions;
using UnityEngine;

namespace FancyCameraTransitions_Demo
{
    public class Example3 : MonoBehaviour
    {
        private void Start()
        {
            // This GameObject instance has a canvas with UI, so we disable it only for this example
            GameObject.Find("Canvas").SetActive(false);
        }
        
        /// <summary>
        /// Demostration only
        /// In order for this callback to work, you must select your gameobject with this script in
        /// the OnComplete UnityEvent field
        /// </summary>
        public void SequenceCallback()
        {
            // Has no effect unless wired to a sequence callback in the Inspector.
            Debug.Log("CALLBACK EXECUTED!");
        }
        
        /// <summary>
        /// Demostration only
        /// In order for this callback to work, you must select your gameobject with this script in
        /// the OnComplete UnityEvent field
        /// </summary>
        public void OnSequenceFinished()
        {
            // Has no effect unless wired to the sequence's OnComplete event in the Inspector.
            Debug.Log("SEQUENCE FINISHED!");
        }
    }
}

/*
 * Single persistent warning shown when a game save is about to happen. It turns itself on for each
 * BEFORE_SAVE_GAME event and off when its animation reports completion. A second copy destroys
 * itself on Awake, and the kept copy survives scene loads, subscribing again after each one.
 */
using Outriders.Events;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ScrapRiders.GameGUI.AutoSaveWarnUI
{
    public class AutoSaveWarnUI : MonoBehaviour
    {
        //VARIABLES

        private static AutoSaveWarnUI instance;

        //METHODS

        public void OnAnimationFinished()
        {
            this.gameObject.SetActive(false);
        }

        private void Awake()
        {
            if (instance != null)
            {
                Destroy(this.gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        private void Start()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            Subscribe();
            // Hidden right after subscribing; the listener is held by EventQueue, so the event can
            // still reactivate it.
            this.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Unsubscribe();
            if (instance == this)
            {
                Destroy(this.gameObject);
            }
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
        {
            Subscribe();
        }

        private void Subscribe()
        {
            // Removing first keeps repeated calls, one per scene load, from adding the listener
            // twice.
            Unsubscribe();
            EventQueue.instance.AddListener("BEFORE_SAVE_GAME", OnBeforeSaveGame);
        }

        private void Unsubscribe()
        {
            EventQueue.instance.RemoveListener("BEFORE_SAVE_GAME", OnBeforeSaveGame);
        }

        private void OnBeforeSaveGame(Outriders.Events.Event receivedEvent)
        {
            this.gameObject.SetActive(true);
        }

    }
}

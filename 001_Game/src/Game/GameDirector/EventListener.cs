using Game.Scripts;
using Outriders.Events;
using UnityEngine;
using Event = Outriders.Events.Event;

namespace Game.GameDirector
{
    /// <summary>
    /// For performance and simplicity, every class in the GameDirector responsible for handling a part
    /// of the game will share the same EventListener instance.
    /// For example, it will be easier to manage the Player Dead event since the GameDirector will only have to
    /// call the only GoToGameOver method, rather than having to call it for Pause and Resume everytime.
    /// </summary>
    public static class EventListener
    {
        private static bool _inNotification;
        private static bool _playerDeath;
        
        private static GameDirectorMachine _gameDirector;

        /// <summary>
        /// Attaches this object to an instance of it
        /// </summary>
        /// <param name="gameDirector">Instance where the listeners are assigned</param>
        public static void Attach(GameDirectorMachine gameDirector)
        {
            _gameDirector = gameDirector;
            // The flags are reset on every Attach, so a new GameDirector can go to game over again
            // after a previous death.
            _inNotification = false;
            _playerDeath = false;

            StartListeners();
            
            OneTimeInitializationListeners();
        }

        private static void StartListeners()
        {
            // Removing before adding keeps a single subscription when Attach is called more than
            // once.
            EventQueue.instance.RemoveListener("Player_Dead", OnPlayerDeath);
            EventQueue.instance.AddListener("Player_Dead", OnPlayerDeath);
        }
        
        private static void OneTimeInitializationListeners()
        {
            // Runs only the first time across all Attach calls, because the flag is static.
            if (_alreadyInitialized) return;
            _alreadyInitialized = true;
        }

        private static void OnPlayerDeath(Event selectionEvent)
        {
            // Further Player_Dead events are ignored until the next Attach, so GoToGameOver is
            // requested only once per attach.
            if (_playerDeath) return;
            _playerDeath = true;
            
            _gameDirector.GoToGameOver();
        }

        private static string _previousPlayingState;
        private static bool _alreadyInitialized;
    }
}

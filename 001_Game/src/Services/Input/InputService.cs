/*
 * Static entry point that builds each gameplay and menu input handler on first request and caches
 * it for the rest of the run. Every handler, and every pass-through method here, wraps the same
 * IInputLink: a RewiredInputLink created and initialized for Player0 the first time anything asks
 * for it. Handlers differ only in which actions they read and in their own enabled flag, so
 * disabling one handler never silences another. Enable and Disable flip the flags of four gameplay
 * handlers, creating them if needed.
 */
using Rewired.Data;
using Services.InputService.Handlers;
using System;
using Rewired;
using Services.Files;
using Services.Input.Glyphs;
using Services.Input.Handlers;
using UnityEngine;

namespace Services.Input
{
    /// <summary>
    /// This is basically a facade for IInputLink input service.
    /// It orchestrates how input communicates with the game.
    /// </summary>
    public static class InputService
    {
        private const string SYSTEM_ID = "System";
        /// <summary>
        /// Actor id passed to the link's Initialize when the link is first created.
        /// </summary>
        private const string PLAYER_ID = "Player0";

        private static IExplorationHandler _explorationHandler;
        private static IBikeFightHandler _bikeFightHandler;
        private static IInteractionHandler _interactionHandler;
        private static ChoiceHandler _choiceHandler;
        private static Handlers.Combat _combatHandler;
        private static GunFight _gunFightHandler;
        private static IUIHandler _uiHandler;
        private static IUIHandler _optionMenuHandler;
        private static IUIHandler _terminalHandler;
        private static GameDirectorHandler _directorHandler;
        private static IInventoryHandler _inventoryHandler;
        private static IMapHandler _mapHandler;

        /// <summary>
        /// The single shared link, null until the first handler or pass-through call creates it.
        /// </summary>
        private static IInputLink _inputLink;

        public static GameDirectorHandler HandlerForDirector
        {
            get
            {
                if (_directorHandler != null) return _directorHandler;
                // Every HandlerFor property follows this pattern: return the cached instance, or
                // else build one around the shared link and store it.
                _directorHandler = new GameDirectorHandler(GetGameInputLink(PLAYER_ID));
                return _directorHandler;
            }
        }

        public static IExplorationHandler HandlerForExploration
        {
            get
            {
                if (_explorationHandler != null) return _explorationHandler;
                _explorationHandler = new ExplorationHandler(GetGameInputLink(PLAYER_ID));
                return _explorationHandler;
            }
        }

        public static IBikeFightHandler HandlerForBikeFight
        {
            get
            {
                if (_bikeFightHandler != null) return _bikeFightHandler;
                _bikeFightHandler = new BikeFightHandler(GetGameInputLink(PLAYER_ID));
                return _bikeFightHandler;
            }
        }

        public static IInteractionHandler HandlerForInteraction
        {
            get
            {
                if (_interactionHandler != null) return _interactionHandler;
                _interactionHandler = new InteractionHandler(GetGameInputLink(PLAYER_ID));
                return _interactionHandler;
            }
        }

        public static ChoiceHandler HandlerForChoice
        {
            get
            {
                if (_choiceHandler != null) return _choiceHandler;
                _choiceHandler = new ChoiceHandler(GetGameInputLink(PLAYER_ID));
                return _choiceHandler;
            }
        }

        public static Handlers.Combat HandlerForCombat
        {
            get
            {
                if (_combatHandler != null) return _combatHandler;
                _combatHandler = new Handlers.Combat(GetGameInputLink(PLAYER_ID));
                return _combatHandler;
            }
        }

        public static GunFight HandlerForGunFight
        {
            get
            {
                if (_gunFightHandler != null) return _gunFightHandler;
                _gunFightHandler = new GunFight(GetGameInputLink(PLAYER_ID));
                return _gunFightHandler;
            }
        }

        public static IUIHandler HandlerForUI
        {
            get
            {
                if (_uiHandler != null) return _uiHandler;
                _uiHandler = new Input.Handlers.UI(GetGameInputLink(PLAYER_ID));
                return _uiHandler;
            }
        }

        public static IUIHandler HandlerForTerminal
        {
            get
            {
                if (_terminalHandler != null) return _terminalHandler;
                // A separate UI instance from HandlerForUI, with its own enabled flag, though both
                // read the same link and actions.
                _terminalHandler = new Input.Handlers.UI(GetGameInputLink(PLAYER_ID));
                return _terminalHandler;
            }
        }

        public static IUIHandler HandlerForOptionsMenu
        {
            get
            {
                if (_optionMenuHandler != null) return _optionMenuHandler;
                _optionMenuHandler = new Input.Handlers.UI(GetGameInputLink(PLAYER_ID));
                return _optionMenuHandler;
            }
        }

        public static IInventoryHandler HandlerForInventory
        {
            get
            {
                if (_inventoryHandler != null) return _inventoryHandler;
                // Fully qualified so that Inventory and Map come from
                // Services.InputService.Handlers.
                _inventoryHandler = new Services.InputService.Handlers.Inventory(GetGameInputLink(PLAYER_ID));
                return _inventoryHandler;
            }
        }
        public static IMapHandler HandlerForMap
        {
            get
            {
                if (_mapHandler != null) return _mapHandler;
                _mapHandler = new Services.InputService.Handlers.Map(GetGameInputLink(PLAYER_ID));
                return _mapHandler;
            }
        }

        /// <summary>
        /// Returns null until a handler or pass-through method has been used, since only
        /// GetGameInputLink creates the link.
        /// </summary>
        public static IInputLink RawInputLink
        {
            get { return _inputLink; }
        }

        public static void Enable()
        {
            // Enables the combat, exploration, bike-fight and interaction handlers. The gun-fight,
            // choice, director, UI, terminal, options, inventory and map handlers are left as they
            // are.
            SetInputActiveState(true);
        }

        public static void Disable()
        {
            SetInputActiveState(false);
        }

        public static void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotoDuration, float rightMotorDuration)
        {
            // Sent straight to the shared link, so no handler's enabled flag affects vibration.
            GetGameInputLink(PLAYER_ID).SetVibration(leftMotorLevel, rightMotorLevel, leftMotoDuration, rightMotorDuration);
        }

        public static void AddControllerPreDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
            // The listener methods register directly on the shared link and bypass every handler's
            // enabled flag.
            GetGameInputLink(PLAYER_ID).AddControllerPreDisConnectedListener(disconnectionCallback);
        }

        public static void RemoveControllerPreDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
            GetGameInputLink(PLAYER_ID).RemoveControllerPreDisConnectedListener(disconnectionCallback);
        }

        public static void AddActiveControllerChangedDelegate(Action<ControllerStatusChangeParams> callback)
        {
            GetGameInputLink(PLAYER_ID).AddLastActiveControllerChangedDelegate(callback);
        }

        public static void RemoveActiveControllerChangedDelegate(Action<ControllerStatusChangeParams> callback)
        {
            GetGameInputLink(PLAYER_ID).RemoveLastActiveControllerChangedDelegate(callback);
        }

        public static void AddControllerConnectedDelegate(
            Action<ControllerStatusChangeParams> connectionCallback)
        {
            GetGameInputLink(PLAYER_ID).AddControllerConnectedListener(connectionCallback);
        }

        public static void RemoveControllerConnectedDelegate(
            Action<ControllerStatusChangeParams> connectionCallback)
        {
            GetGameInputLink(PLAYER_ID).RemoveControllerConnectedListener(connectionCallback);
        }


        /// <summary>
        /// Asks the link directly, so handler flags have no effect on the answer.
        /// </summary>
        public static ControllerStatusChangeParams GetActiveController()
        {
            return GetGameInputLink(PLAYER_ID).GetActiveController();
        }

        public static GlyphResponse GetGlyphForAction(ControllerGlyphs controllerGlyphs, int actionId)
        {
            return GetGameInputLink(PLAYER_ID).GetGlyph(controllerGlyphs, actionId);
        }


        private static void SetInputActiveState(bool state)
        {
            if (state)
            {
                // Each getter builds its handler if missing, so enabling also creates these four
                // handlers and the link.
                HandlerForCombat.Enable();
                HandlerForExploration.Enable();
                HandlerForBikeFight.Enable();
                HandlerForInteraction.Enable();
            }
            else
            {
                // Disabling swaps these four handlers to the do-nothing link but leaves the shared
                // link itself active, so other handlers keep reading input.
                HandlerForCombat.Disable();
                HandlerForExploration.Disable();
                HandlerForBikeFight.Disable();
                HandlerForInteraction.Disable();
            }
        }

        private static IInputLink GetGameInputLink(string actorId)
        {
            // Once the link is built, it is returned for any actorId. The argument only matters on
            // the first call.
            if (_inputLink != null) return _inputLink;
            _inputLink = new Entities.Services.Input.RewiredInputLink();
            // Initialize runs exactly once, right after construction and before the link is handed
            // out.
            _inputLink.Initialize(actorId);
            return _inputLink;
        }
    }
}

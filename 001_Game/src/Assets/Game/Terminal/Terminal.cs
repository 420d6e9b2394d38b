/*
 * Root state machine of a terminal scene. Initialize resolves which content to show from the scene
 * request, builds the shared config and button handling, and loads the localized string files. It
 * then lets the base add the child states, each receiving the dependencies it declares through
 * OnStateAdded, before loading that terminal's save and starting at StartingUp. It also receives
 * the hacking game's outcome, toggles the pause state from input or focus loss, and switches
 * terminal input off while paused.
 */
using Game;
using Game.Combat.Common;
using Game.Notifications;
using Game.Scene;
using Game.Scripts.Components;
using Game.Scripts.GameDirector.Playing;
using Game.Terminal.Content;
using Game.Terminal.Hacking;
using Game.Terminal.Terminals;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using Outriders.Events;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

namespace Assets.Game.Terminal
{
	public class Terminal : StateMachineMB, IHackingGameCallbackReceiver
	{
		public const string LOAD_FINISHED_EVENT = "Terminal:Loaded";

		public Color focusColor = Color.blue;
		public Color focusTextColor = Color.white;
		public Color normalColor = Color.black;
		public Color startAnimationColor = Color.black;
		public float startUpAnimationTime = 2.0f;
		public TerminalContentIndex contentIndex;
		public TerminalContent content;
		public SpriteRenderer screenSprite;
		public PausedState pausedState;
        public GameObject NotificationsUIPrefab;
        
		private Config _config;
		private Camera _screenCamera;
		private ButtonsHandler _buttonsHandler;

		private bool _exiting;
		
		public override void Initialize(IState parent, Transform objectTr)
		{
			// Copies the inspector values into one struct that is handed to every child asking for
			// Config.
			_config = new Config
			{
				focusColor = focusColor,
				focusTextColor = focusTextColor,
				normalColor = normalColor,
				startAnimationColor = startAnimationColor,
				startupAnimationTime = startUpAnimationTime
			};
			var buttons = transform.Find("UIButtons");
			var continueGroup = buttons.Find("Continue").gameObject;
			TMP_Text continueLabel = continueGroup.transform.Find("Label").GetComponent<TMP_Text>();
			var backGroup = buttons.Find("Back").gameObject;
			TMP_Text backLabel = backGroup.transform.Find("Label").GetComponent<TMP_Text>();
			_buttonsHandler = new ButtonsHandler(continueGroup, continueLabel, backGroup, backLabel);
			// Both buttons start hidden; the states enable them as needed.
			_buttonsHandler.DisableBothButtons();
            InstantiateNotificationsUI();
			// Must come before the sprite, logo and string loading, which all read content.
			content = LoadContent();
			SetupTerminalScreenSprite();
			_screenCamera = GameObject.Find("TerminalScreenCamera").GetComponent<Camera>();
			transform.Find("Logo").GetComponent<SpriteRenderer>().sprite = content.terminalLogo;
			LocalizationManager.Init();
			// With currentLanguage "en" these load "en_common", "en_Terminal_Common",
			// "en_OptionsMenu", "en_quests", "en_Terminal_Content" and "en_" followed by the
			// content name.
			LocalizationManager.LoadLocalizedText(GameGeneralStringsFilePath());
			LocalizationManager.LoadLocalizedText(GeneralStringsFilePath());
			LocalizationManager.LoadLocalizedText(OptionsMenuFilePath());
			LocalizationManager.LoadLocalizedText(QuestsFilePath());
			LocalizationManager.LoadLocalizedText(TerminalContentFilePath());
			LocalizationManager.LoadLocalizedText(ContentSpecificStringsFilePath(content,
				GeneralSettings.currentLanguage));
			// Content, camera and buttons must be set before the base call adds child states,
			// since OnStateAdded passes them on; the strings too, as the login screen localizes
			// the user name then.
			base.Initialize(parent, objectTr);
			// Uses the content name as the save key, so each terminal keeps its own record.
			Save.LoadForTerminal(content.name);
			EventQueue.instance.NotifyEvent(LOAD_FINISHED_EVENT);
			SetCurrentState(States.StartingUp);
		}

		protected override void OnStateAdded(IState state)
		{
			// Each child receives only the dependencies whose IConfigurable interface it
			// implements; the rest are skipped.
			base.OnStateAdded(state);
			(state as IConfigurable<Config>)?.Configure(_config);
			(state as IConfigurable<TerminalContent>)?.Configure(content);
			(state as IConfigurable<Camera>)?.Configure(_screenCamera);
			(state as IConfigurable<ButtonsHandler>)?.Configure(_buttonsHandler);
			// A hacking child gets this terminal so it can report success or cancellation.
			if (state is IConfigurable<IHackingGameCallbackReceiver> callbackReceiver)
			{
				callbackReceiver.Configure(this);
			}
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			// Losing focus opens the pause state only when the platform asks for it; regaining
			// focus does not close it.
			if (!GeneralSettings.playingPlatform.PauseGameWhenLoseFocus)
			{
				return;
			}
			if (!hasFocus)
			{
				pausedState.enabled = true;
			}
		}

		protected override void Start()
		{
			base.Start();
			InputService.HandlerForTerminal.Enable();
		}

		protected override void ExtendedUpdate()
		{
			if (InputService.HandlerForOptionsMenu.pauseIsPressedDown)
			{
				// The pause key toggles, so pressing it again closes the pause state.
				pausedState.enabled = !pausedState.enabled;
			}
			base.ExtendedUpdate();
		}

		private void InstantiateNotificationsUI()
		{
			// Creates the notifications UI only when no manager instance exists yet.
			if (NotificationsManager.instance)
			{
				return;
			}
			var obj = Instantiate(NotificationsUIPrefab, Vector3.zero, Quaternion.identity);
			obj.name = NotificationsUIPrefab.name;
		}

		private static string GameGeneralStringsFilePath()
		{
			return GeneralSettings.currentLanguage + "_common";
		}
		
		private static string TerminalContentFilePath()
		{
			return GeneralSettings.currentLanguage + "_Terminal_Content";
		}

		private static string GeneralStringsFilePath()
		{
			return GeneralSettings.currentLanguage + "_Terminal_Common";
		}
		
		private static string OptionsMenuFilePath()
		{
			return GeneralSettings.currentLanguage + "_OptionsMenu";
		}
		
		private static string QuestsFilePath()
		{
			return GeneralSettings.currentLanguage + "_quests";
		}
		
		public void OnBeforeExitFromOptionsMenu()
		{
			// Once set by leaving through the options menu, it makes OnResume keep terminal input
			// disabled.
			_exiting = true;
		}

		public void OnPause()
		{
			InputService.HandlerForTerminal.Disable();
		}

		public void OnResume()
		{
			if (!_exiting)
			{
				InputService.HandlerForTerminal.Enable();
			}
		}

		public static string ContentSpecificStringsFilePath(TerminalContent content, string language)
		{
			return language + "_" + content.name;
		}

		/// <summary>
		/// Removes only this terminal's file; the record already loaded in Save stays in memory.
		/// </summary>
		public void DeleteSaveForCurrentTerminal()
		{
			Save.DeleteSaveForTerminal(content.name);
		}

		public static string GetSavePath()
		{
			return Save.GenericSavePath;
		}

		public static void CleanSavedGames()
		{
			Save.ClearSavedGames();
		}

		public void OnGameSucceed()
		{
			// These literals match States.LoginScreen and LoginScreen.States.HackingSucceed, so
			// the login screen opens on its hacking-done child.
			SetCurrentState("LoginScreen", DataBundle.Create().PutString("HackingDone"));
		}

		public void OnCancelGameRequest()
		{
			// Returns to the state that was active before hacking and asks it for the credentials
			// child.
			SetCurrentState(previousStateName, DataBundle.Create().PutString("CredentialsScreen"));
		}

		public static class States
		{
			public const string StartingUp = "StartingUp";
			public const string LoginScreen = "LoginScreen";
			public const string Hacking = "Hacking";
			public const string MainScreen = "MainScreen";
			public const string EmailApp = "EmailApp";
			public const string FilesApp = "FilesApp";
			public const string Closing = "Closing";
		}

		private TerminalContent LoadContent()
		{
			// Reads and consumes the pending scene request. Without a string argument the
			// inspector's content is kept. Otherwise the content in the index with that exact name
			// is used, or null when none matches.
			var nextRequest = Management.ConsumeCurrentRequest;
			
			if (!nextRequest.arguments.containsStringValue)
			{
				return content;
			}

			var nextContentName = nextRequest.arguments.stringValue;
			var contents = contentIndex.contents;

			foreach (var terminalContent in contents)
			{
				if (terminalContent.name == nextContentName)
				{
					return terminalContent;
				}
			}

			return null;
		}

		private void SetupTerminalScreenSprite()
		{
			// Keeps the scene's own sprite when the content has none or no renderer is set.
			if (!content.terminalScreenSprite || !screenSprite)
			{
				return;
			}

			screenSprite.sprite = content.terminalScreenSprite;
		}

		public struct Config
		{
			/// <summary>
			/// Being const, it is shared by every Config and is not set in Initialize.
			/// </summary>
			public const float transitionSpeed = 30f;
			public float startupAnimationTime;
			public Color focusColor;
			public Color focusTextColor;
			public Color normalColor;
			public Color startAnimationColor;
		}
		
		public class ButtonsHandler
		{
			private readonly GameObject _submitGroup;
			private readonly GameObject _cancelGroup;
			private readonly TMP_Text _submitLabel;
			private readonly TMP_Text _cancelLabel;
			private SpriteWithLabelGroup _cancelLabelGroup;

			/// <summary>
			/// Submit and cancel correspond to the Continue and Back objects under UIButtons.
			/// </summary>
			public ButtonsHandler(GameObject submitGroup, TMP_Text submitLabel, GameObject cancelGroup,
				TMP_Text cancelLabel)
			{
				_submitGroup = submitGroup;
				_cancelGroup = cancelGroup;
				_submitLabel = submitLabel;
				_cancelLabel = cancelLabel;
				// Read once here; Perform is called on it each time the back button is shown.
				_cancelLabelGroup = _cancelGroup.GetComponent<SpriteWithLabelGroup>();
			}

			/// <summary>
			/// The defaults are localization keys; each enable call sets the label to the localized
			/// value before showing the button.
			/// </summary>
			public void EnableBothButtons(string submitValue = "terminal_continue", string backValue = "terminal_back")
			{
				EnableSubmitButtonWithValue(submitValue);
				EnableBackButtonWithValue(backValue);
			}

			public void EnableOnlySubmitButton(string text = "terminal_continue")
			{
				EnableSubmitButtonWithValue(text);
				DisableBackButton();
			}

			public void EnableOnlyBackButton(string text = "terminal_back")
			{
				EnableBackButtonWithValue(text);
				DisableSubmitButton();
			}

			public void DisableBothButtons()
			{
				DisableSubmitButton();
				DisableBackButton();
			}

			private void DisableSubmitButton()
			{
				_submitGroup.SetActive(false);
			}

			private void DisableBackButton()
			{
				_cancelGroup.SetActive(false);
			}

			private void EnableSubmitButtonWithValue(string text)
			{
				_submitLabel.text = LocalizationManager.GetLocalizedValue(text);
				_submitGroup.SetActive(true);
			}

			private void EnableBackButtonWithValue(string text)
			{
				_cancelLabel.text = LocalizationManager.GetLocalizedValue(text);
				_cancelGroup.SetActive(true);
				_cancelLabelGroup.Perform();
			}
		}
	}
}

/*
 * Login state of the terminal that shows the content's logo and localized user name and runs one
 * of two child states, credentials entry or hacking done. The string in the entry bundle picks the
 * child; Terminal sets it when a hacking game succeeds or is cancelled. Its methods move the
 * parent terminal to hacking, the main screen or closing.
 */
using Services.Audio;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Terminal.Terminals;
using ElreZo.StateMachine;
using UnityEngine;
using TMPro;

namespace Assets.Game.Terminal.States
{
	public class LoginScreen : StateMachineMB, IConfigurable<TerminalContent>, IConfigurable<Terminal.ButtonsHandler>
	{
		public static class States
		{
			public const string CredentialsScreen = "CredentialsScreen";
			public const string HackingSucceed = "HackingDone";
		}

		public void Configure(TerminalContent dependency)
		{
			transform.Find("Content/Logo").GetComponent<SpriteRenderer>().sprite = dependency.terminalLogo;
			transform.Find("Content/UserName/Field/Value").GetComponent<TextMeshPro>().text =
				LocalizationManager.GetLocalizedValue(dependency.userName);
			this.ConfigureHierarchy(dependency);
		}

		public void Configure(Terminal.ButtonsHandler dependency)
		{
			this.ConfigureHierarchy(dependency);
		}

		public override void Initialize(IState parent, Transform objectTr)
		{
			base.Initialize(parent, objectTr);
			// Children that need this login screen get it here; the object then stays hidden until
			// the state is entered.
			this.ConfigureHierarchy(this);
			gameObject.SetActive(false);
		}

		public override void PerformEnter(DataBundle bundle)
		{
			base.PerformEnter(bundle);
			gameObject.SetActive(true);
			// Expects a child state name, such as "CredentialsScreen" or "HackingDone".
			SetCurrentState(bundle.GetString());
			PlayTerminalMusic();
		}

		public override void PerformExit()
		{
			base.PerformExit();
			gameObject.SetActive(false);
			UnsetCurrentState();
		}

		public void ExitFromTerminal()
		{
			ParentFSM.SetCurrentState(Terminal.States.Closing,
				DataBundle.Create().PutInt(Closing.EXIT_WITHOUT_ANIMATION));
		}

		public void HackCredentials()
		{
			ParentFSM.SetCurrentState(Terminal.States.Hacking);
		}

		public void GoToMainScreen(bool playSound = true)
		{
			// The flag travels in the bundle to the main screen state.
			ParentFSM.SetCurrentState(Terminal.States.MainScreen, DataBundle.Create().PutBoolean(playSound));
		}

		private static void PlayTerminalMusic()
		{
			AudioService.PlaySound("MUS_Terminal");
		}
		private StateMachineMB ParentFSM => _parent as StateMachineMB;
	}
}

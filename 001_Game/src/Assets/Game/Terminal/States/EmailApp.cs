/*
 * Email application state that switches between a list, an empty-list and a detail child state.
 * Whether the content has any emails, read when TerminalContent is configured, decides between
 * list and empty list. Entering shows the list animated, while returning from a detail shows it
 * without animation. The children receive the config, content and buttons passed down, plus a
 * reference to this app so they can call ShowList, ShowDetail and ExitEmailApp.
 */
using Assets.Game.Terminal.States.EmailScreen;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Terminal.Terminals;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Terminal.States
{
	public class EmailApp : StateMachineMB,
		IConfigurable<Terminal.Config>,
		IConfigurable<TerminalContent>,
		IConfigurable<Terminal.ButtonsHandler>
	{
		private bool _hasEmails;

		public static class States
		{
			public const string List = "List";
			public const string EmptyList = "EmptyList";
			public const string Detail = "Detail";
		}

		public override void Initialize(IState parent, Transform objectTr)
		{
			base.Initialize(parent, objectTr);
			// Each child state is bound to its own part of the Screen object before it is used.
			transform.Find("States/List").GetComponent<List>()
				.Configure(transform.Find("Screen").Find("EmailList"));
			transform.Find("States/EmptyList").GetComponent<EmptyList>()
				.Configure(transform.Find("Screen").Find("EmptyList"));
			transform.Find("States/Detail").GetComponent<Detail>()
				.Configure(transform.Find("Screen").Find("EmailDetail"));
		}

		public void Configure(Terminal.Config dependency)
		{
			this.ConfigureHierarchy(dependency);
		}

		public void Configure(TerminalContent dependency)
		{
			// An empty emails array routes every list request to EmptyList.
			_hasEmails = dependency.emails.Length != 0;
			this.ConfigureHierarchy(dependency);
		}

		public void Configure(Terminal.ButtonsHandler dependency)
		{
			this.ConfigureHierarchy(dependency);
		}

		protected override void OnStateAdded(IState state)
		{
			base.OnStateAdded(state);
			(state as IConfigurable<EmailApp>)?.Configure(this);
		}

		public override void PerformEnter(DataBundle bundle)
		{
			base.PerformEnter(bundle);
			ShowListWithAnimation();
		}

		public void ShowList()
		{
			if (_hasEmails)
			{
				// The false flag means no animation, used when coming back from a detail;
				// NOT_UNFOCUS_PREVIOUS keeps focus on the email that was open.
				SetCurrentState(States.List, DataBundle.Create().PutBoolean(false).PutInt(List.NOT_UNFOCUS_PREVIOUS));
			}
			else
			{
				SetCurrentState(States.EmptyList);
			}
		}

		public void ShowDetail(int emailIndex)
		{
			SetCurrentState(States.Detail, DataBundle.Create().PutInt(emailIndex));
		}

		/// <summary>
		/// Hands control back to the parent terminal's main screen; the parent must be a
		/// StateMachineMB.
		/// </summary>
		public void ExitEmailApp()
		{
			(_parent as StateMachineMB).SetCurrentState(Terminal.States.MainScreen);
		}
		
		private void ShowListWithAnimation()
		{
			if (_hasEmails)
			{
				SetCurrentState(States.List, DataBundle.Create().PutBoolean(true));
			}
			else
			{
				SetCurrentState(States.EmptyList, DataBundle.Create().PutBoolean(true));
			}
		}

		public override void PerformExit()
		{
			base.PerformExit();
			// Leaves no child state active while the app is not the current state.
			UnsetCurrentState();
		}
	}
}

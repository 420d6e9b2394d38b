/*
 * The base state for one tutorial step. Initialize hides its text and button containers. Entering
 * shows them and hides the check mark, can place and turn the player, switches the player's combat
 * state to "Melee" or "AutoHandled", and plays the dialog sound. Each update runs CheckCompletion,
 * which subclasses override. ButtonObjectiveCompleted hides the containers and shows the check
 * mark, and AllActionsCompleted tells the director the step is done.
 */
using DG.Tweening;
using Game.Player;
using Services.Audio;
using Game.Combat;
using Game.Combat.Common;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.CombatTutorial.States
{
	public abstract class TutorialStep : State, IConfigurable<IComponentProvider>, IConfigurable<ITutorialDirector>
	{
		/// <summary>
		/// Both containers are optional, and a null one is simply skipped.
		/// </summary>
		public GameObject textContainer;
		public GameObject buttonsContainer;
		
		/// <summary>
		/// An optional marker: its position becomes the player's position, and the sign of its x
		/// scale sets the player's facing.
		/// </summary>
		public Transform playerPosition;
		/// <summary>
		/// True puts the player's combat state into "Melee" and false into "AutoHandled".
		/// </summary>
		public bool enablePlayerMovement = true;

		
		protected IComponentProvider _provider;
		protected ITutorialDirector _director;

		public override void Initialize(IState parent, Transform objectTr)
		{
			base.Initialize(parent, objectTr);
			SetTextContainerStatus(false);
			SetButtonsContainerStatus(false);
		}

		public void Configure(IComponentProvider dependency)
		{
			_provider = dependency;
		}

		public void Configure(ITutorialDirector dependency)
		{
			_director = dependency;
		}

		private void OnEnter()
		{
			_provider.Check.SetActive(false);
			SetTextContainerStatus(true);
			SetButtonsContainerStatus(true);
			SetPlayerPositionAndFacingDir();
			SetPlayerMovementStatus();
			Services.Audio.AudioService.PlaySound("UI_OpenDialog", null);
		}

		protected void ButtonObjectiveCompleted()
		{
			SetTextContainerStatus(false);
			SetButtonsContainerStatus(false);
			_provider.Check.SetActive(true);
			Services.Audio.AudioService.PlaySound(AudioEvents.ADVICE_ACHIEVED, null);
		}

		protected void AllActionsCompleted()
		{

			_director.OnStepCompleted();
		}

		protected virtual void CheckCompletion()
		{
		}

		/// <summary>
		/// The bundle is ignored; every entry runs the same setup.
		/// </summary>
		public override void PerformEnter(DataBundle bundle)
		{
			OnEnter();
		}

		public override void PerformUpdate()
		{
			base.PerformUpdate();
			CheckCompletion();
		}

		public override void PerformExit()
		{
			base.PerformExit();
			SetTextContainerStatus(false);
			SetButtonsContainerStatus(false);
		}

		private void SetTextContainerStatus(bool status)
		{
			if (textContainer)
			{
				textContainer.SetActive(status);
			}
		}

		private void SetButtonsContainerStatus(bool status)
		{
			if (buttonsContainer)
			{
				buttonsContainer.SetActive(status);
			}
		}

		private void SetPlayerPositionAndFacingDir()
		{
			if (!playerPosition)
			{
				return;
			}

			var playerSelector = SelectorsManager.Player.CombatFSM._selector;
			playerSelector.RootTr.position = playerPosition.position;
			// Facing comes from the marker's local x scale sign, so flipping the marker in the
			// scene flips the player.
			playerSelector.FaceTo(Facing.GetDirOf(playerPosition));
		}

		private void SetPlayerMovementStatus()
		{
			SelectorsManager.Player.CombatFSM.SetCurrentState(enablePlayerMovement ? "Melee" : "AutoHandled");
		}
		
		/// <summary>
		/// Sound event names used by the tutorial steps.
		/// </summary>
		protected static class AudioEvents
		{
			public const string ADVICE_ACHIEVED = "SFX_Achievement";
			public const string FIRST_IMPACT = "MUS_Tutorial_Hit"; 
			public const string END_ROUND = "MUS_Tutorial_Rest";
		}
	}
}

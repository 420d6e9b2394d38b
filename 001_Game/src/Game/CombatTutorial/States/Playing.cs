/*
 * Parent state that runs one tutorial step, chosen by index from the children of its States
 * object. Configure hands the component provider and tutorial director down its hierarchy and
 * keeps the director for fades. On enter it reads the step index from the bundle, disables input,
 * puts the player's melee machine back to Idle and recentres its sprite, then activates the step.
 * Input comes back only once the fade-out finishes. On exit it clears the step, disables input and
 * fades in.
 */
using DG.Tweening;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Services.Input;
using Game.Player;

namespace Game.CombatTutorial.States
{
	public class Playing : StateMachineMB, IConfigurable<IComponentProvider>, IConfigurable<ITutorialDirector>
	{
		private int _currentStep;

		public bool InLastStep {
			// True when the index points at the last child of States, for example index 4 with
			// five steps.
			get { return _currentStep == transform.Find("States").childCount - 1; }
		}

		public Image fadeImage;
		private ITutorialDirector _director;

		public void Configure(IComponentProvider dependency)
		{
			this.ConfigureHierarchy<IComponentProvider>(dependency);
		}

		public void Configure(ITutorialDirector dependency)
		{
			_director = dependency;
			this.ConfigureHierarchy<ITutorialDirector>(dependency);
		}

		public override void Initialize (IState parent, Transform objectTr)
		{
			base.Initialize (parent, objectTr);
			_currentStep = 0;

			fadeImage.gameObject.SetActive(false);
		}

		public override void PerformEnter (DataBundle bundle)
		{
			base.PerformEnter (bundle);
			_currentStep = bundle.GetInt();

			InputService.Disable();

			var playerFsm = SelectorsManager.Player;
			playerFsm.MeleeFSM.SetCurrentState("Idle");
			playerFsm.CombatFSM._selector.spriteTr.localPosition = Vector3.zero;
			
			var step = transform.Find("States").GetChild(_currentStep);
			SetCurrentState(step.name, true);
			_director.FadeOut(() => {
				InputService.Enable();
			});
		}

		public override void PerformExit ()
		{
			base.PerformExit ();
			UnsetCurrentState();
			InputService.Disable();
			_director.FadeIn(() => {

			});
		}
	}
}

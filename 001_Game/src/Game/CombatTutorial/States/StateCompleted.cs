/*
 * The state that follows a tutorial step. It does nothing until TimeSinceStarted reaches 1. If the
 * "Playing" state is on its last step, it hides the text panel and the check mark, activates the
 * "finish_tutorial_fight" object, hides the life bar, fades out and tells the director the
 * tutorial is complete. Otherwise it goes back to "Playing". Both Configure calls must happen
 * before the first update.
 */
using DG.Tweening;
using Game.Player;
using Game.Combat.Common;
using ElreZo.StateMachine;

namespace Game.CombatTutorial.States
{
	public class StateCompleted : State, IConfigurable<IComponentProvider>, IConfigurable<ITutorialDirector>
	{
		private IComponentProvider _provider;
		private ITutorialDirector _director;

		public void Configure(IComponentProvider dependency)
		{
			_provider = dependency;
		}

		public void Configure(ITutorialDirector dependency)
		{
			_director = dependency;
		}

		public override void PerformUpdate()
		{
			base.PerformUpdate();
			if (TimeSinceStarted < 1)
			{
				return;
			}

			if (ParentStateMachineMb.GetState<Playing>("Playing").InLastStep)
			{
				_provider.TextPanel.gameObject.SetActive(false);
				SelectorsManager.GetCauseAndEffectById("finish_tutorial_fight").gameObject.SetActive(true);
				_director.ToggleLifeBar(false, true);
				// The fade is given an empty completion callback.
				_director.FadeOut(() => { });
				_provider.Check.SetActive(false);
				_director.OnTutorialCompleted();

			}
			else
			{
				// The director's current step is passed to Playing as an int in the bundle.
				ParentStateMachineMb.SetCurrentState("Playing", DataBundle.Create().PutInt(_director.CurrentStep));
			}
		}
	}
}

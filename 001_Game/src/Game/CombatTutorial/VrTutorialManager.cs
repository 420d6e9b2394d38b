/*
 * Root tutorial state machine that also acts as component provider and tutorial director for its
 * child states. Initialize hands itself down the hierarchy for both roles, hides the player's life
 * bar and enters the Playing state with step 0. Each completed step advances CurrentStep,
 * deactivates the enemies and moves to StepCompleted, and RestartStep re-enters Playing with the
 * current index. Enemies come from the fixed pool in enemies rather than being instantiated, and
 * FadeIn and FadeOut drive the full-screen fade image.
 */
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using NonPlayableCharacters;
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Player;
using Game.Combat.Player.Scripts;
using Game.CombatTutorial.NewTutorial.Helpers;
using GameGUI.Combat;
using Services.Input;

namespace Game.CombatTutorial
{
	public class VrTutorialManager : StateMachineMB, IComponentProvider, ITutorialDirector
	{
		#region IComponentProvider implementation

		public RastCombat rastCombatFsm;
		public MeleeFSM rastMeleeFSM;
		public ShootingFSM rastShootingFSM;

		public NpcFSM[] enemies;
		public RastCombat RastCombatFsm { get { return rastCombatFsm; }}
		public MeleeFSM RastMeleeFsm { get { return rastMeleeFSM; }}
		public ShootingFSM RastShootingFSM { get { return rastShootingFSM; }}

		#endregion

		#region ITutorialDirector implementation

		public GameObject check;
		public GameObject Check {
			get { return check; }
		}

		public GameObject textPanel;
		public GameObject TextPanel {
			get { return textPanel; }
		}

		public Text tutoText;
		public Text TutorialText {
			get { return tutoText; }
		}

		public int CurrentStep { get; private set; }

		public Image fadeImage;

		public int testInitialStepIndex;

		/// <summary>
		/// Shows the image fully transparent, tweens its alpha to opaque over 0.5 s, then calls
		/// callback.
		/// </summary>
		public void FadeIn(TweenCallback callback)
		{
			fadeImage.color = new Color(0, 0, 0, 0);
			fadeImage.gameObject.SetActive(true);

			DOTween.Sequence()
				.Append(fadeImage.DOFade(1, 0.5f))
				.OnComplete(callback);
		}

		/// <summary>
		/// Starts opaque and tweens to transparent over 0.5 s, then hides the image and calls
		/// callback when one is given.
		/// </summary>
		public void FadeOut(TweenCallback callback)
		{
			fadeImage.color = new Color(0, 0, 0, 1);

			DOTween.Sequence()
				.Append(fadeImage.DOFade(0, 0.5f))
				.OnComplete(() => {
					fadeImage.gameObject.SetActive(false);
					if(callback != null)
						callback();
				});
		}

		#endregion

		#region implemented abstract members of StateMachineMB

		public override void Initialize (IState parent, Transform objectTr)
		{
			base.Initialize (parent, objectTr);

			this.ConfigureHierarchy<IComponentProvider>(this);
			this.ConfigureHierarchy<ITutorialDirector>(this);
			CurrentStep = 0;

			_playerLifeBar = GameObject.Find("PlayerLifeBar").GetComponent<PlayerLifeBar>();
			ToggleLifeBar(false, false);
			// The step index reaches Playing in the bundle, and Playing reads it back with GetInt.
			SetCurrentState("Playing", DataBundle
				.Create()
				.PutInt(CurrentStep));
		}

		public static class States {
			public const string PLAYING = "Playing";
			public const string STEP_COMPLETED = "StepCompleted";
		}

		public void RestartStep()
		{
			SetCurrentState("Playing", DataBundle
				.Create()
				.PutInt(CurrentStep), true);
		}

		#endregion

		/// <summary>
		/// Takes the first enemy in the pool whose object is inactive in the hierarchy, for example
		/// index 1 when only enemies[0] is active, and returns null when all are in use. The chosen
		/// NPC is initialized, resurrected, put in its Handled combat state, turned to facingDir,
		/// moved to position and given a passive brain.
		/// </summary>
		public NpcFSM SpawnNonAttackerNpc(Vector3 position, int facingDir)
		{
			int enemyIndex = -1;
			for (int i = 0, enemiesCount = enemies.Length; i < enemiesCount; i++) {
				var enemy = enemies[i];
				if (!enemy.gameObject.activeInHierarchy) {
					enemyIndex = i;
					break;
				}
			}

			if (enemyIndex == -1) {
				return null;
			}

			var npcFsm = enemies [enemyIndex];
			npcFsm.ForceInitialization ();
			npcFsm.Resurrect ();
			npcFsm.CombatFsm.SetCurrentState ("Handled");
			npcFsm.CombatFsm._selector.FaceTo (facingDir);

			npcFsm.RootTr.position = position;
			npcFsm.transform.position = position;

			npcFsm.CombatFsm.OverrideBrain (new PassiveBrain (npcFsm.CombatFsm.Selector));
			return npcFsm;
		}

		private PlayerLifeBar _playerLifeBar;

		/// <summary>
		/// When animated is false only the active flag of the life bar is set.
		/// </summary>
		public void ToggleLifeBar (bool status, bool animated)
		{
			if (animated) {
				if (status) {
					_playerLifeBar.ForceDisappear (false);
					_playerLifeBar.gameObject.SetActive (true);
					_playerLifeBar.ForceAppear (true);
				} else {
					_playerLifeBar.ForceAppear (true);
					_playerLifeBar.gameObject.SetActive (false);
					_playerLifeBar.ForceDisappear (true);
				}
			} else {
				_playerLifeBar.gameObject.SetActive (status);
			}
		}

		public void OnStepCompleted ()
		{
			CurrentStep++;
			DeactivateAllEnemies ();
			SetCurrentState (States.STEP_COMPLETED);
		}

		public void OnTutorialCompleted ()
		{
			InputService.Enable ();
			gameObject.SetActive (false);
		}

		private void DeactivateAllEnemies ()
		{
			foreach (var enemy in enemies) {
				// Deactivating each enemy's parent also makes the enemy inactive in the hierarchy,
				// so SpawnNonAttackerNpc treats it as free.
				enemy.transform.parent.gameObject.SetActive (false);
			}
		}
	}
}

/*
 * Shooting tutorial step in which the player must hit every bull's-eye target under the step's
 * Targets child, while ammunition is topped up to one bullet whenever none is left. Targets and
 * the infinity icon start hidden on Initialize. Targets are shown on enter and hidden again on
 * exit, when the player's bullet total is also set to zero. On update, the infinity icon is moved
 * once into the life bar's bullet counter in place of its number.
 */
using Game.Combat.Player.Shooting.States;
using Game.Scenario.Common.BullsEye;
using GameGUI.Combat;
using UnityEngine;
using ElreZo.StateMachine;
using System.Linq;

namespace Game.CombatTutorial.States
{
  public class GunStep : TutorialStep
  {

    public Transform enemySpawnPosition;
    public Shot playerShotState;

    private BullsEye[] _targets;
    public RectTransform infiniteIconRectTransform;

    public override void Initialize(IState parent, Transform objectTr)
    {
      base.Initialize(parent, objectTr);
      
      _targets = transform.Find("Targets").GetComponentsInChildren<BullsEye>();
      foreach (var target in _targets)
      {
        target.gameObject.SetActive(false);
      }

      infiniteIconRectTransform.gameObject.SetActive(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);
      foreach (var target in _targets)
      {
        target.gameObject.SetActive(true);
      }
    }

    public override void PerformUpdate()
    {
      base.PerformUpdate();
      AssignInfiniteIcon();
    }

    public override void PerformExit()
    {
      base.PerformExit();
      SelectorsManager.Player.BulletCollection.SetTotal(0);
      foreach (var target in _targets)
      {
        target.gameObject.SetActive(false);
      }
    }

    protected override void CheckCompletion()
    {
      if (AllTargetsDestroyed())
      {
        Complete();
        return;
      }

      // Refilling to a single bullet only when none is available gives unlimited shots without the
      // total growing past one.
      if (!SelectorsManager.Player.BulletCollection.IsOneAvailable)
      {
        SelectorsManager.Player.BulletCollection.SetTotal(1);
      }
    }

    private bool AllTargetsDestroyed()
    {
      // All returns true for an empty array, so a step with no targets completes on its first
      // check.
      return _targets.All(target => target.IsHit);
    }

    private void Complete()
    {
      ButtonObjectiveCompleted();
      AllActionsCompleted();
    }

    private bool _assignedInfiteIcon;
    private void AssignInfiniteIcon()
    {
      if (_assignedInfiteIcon) return;

      // GameObject.Find only returns active objects, so while the life bar is hidden this returns
      // early and is tried again on the next update.
      var playerLifeBar = GameObject.Find("PlayerLifeBar");
      if (!playerLifeBar) return;

      var bulletsContainer = playerLifeBar.transform.Find("Canvas/Elements/Container/Bullets");
      var bulletValueText = bulletsContainer.transform.Find("Text");

      infiniteIconRectTransform.gameObject.SetActive(true);
      infiniteIconRectTransform.SetParent(bulletsContainer);
      infiniteIconRectTransform.localPosition = new Vector3(-14f, 1, 0f);
      infiniteIconRectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
      bulletValueText.gameObject.SetActive(false);
      _assignedInfiteIcon = true;
    }

  }
}

/*
 * Unlocks the THE_END achievement through the achievements handler of the current playing platform
 * held in GeneralSettings.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.GameDirector.Playing;
using CYVANO.FancyCameraTransitions;
using Services.Audio;
using StoryNodesTool;
using ElreZo.StateMachine;
using UnityEngine;

public class EffectSendAchievementEND : Effect
{
    public override void LaunchEffect()
    {
        GeneralSettings.playingPlatform.achievementsHandler.UnBlockAchievement(Game.Achievements.AchievementsLogic.AchievementId.THE_END);
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}

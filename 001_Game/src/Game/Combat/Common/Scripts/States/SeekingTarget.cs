/*
 * State that idles while polling for an enemy every 0.4 s from entry until exit, when the
 * repeating invoke is cancelled. Each poll scans every fighter in the FighterSet, keeps on-screen
 * enemies of the selector's team other than itself, scores them, and passes the lowest-scoring one
 * to the brain through OnEnemySelected.
 */
using Game.Combat.Common.Scripts.FighterSet;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using static Game.Combat.Common.HitBox;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.States
{
    public class SeekingTarget : State, IConfigurable<INpcCombatBrain>, IConfigurable<IClipAnimator>, IConfigurable<Selector>
    {
        private INpcCombatBrain _mind;
        protected IClipAnimator _clipAnimator;
        private IClip _clip;
        public string animationName = "Idle";

        protected Selector _selector;

        public void Configure(INpcCombatBrain mind)
        {
            _mind = mind;
        }

        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _clip = clipAnimator.GetClipByName(animationName);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Starts polling with no initial delay.
            InvokeRepeating(nameof(SelectEnemy), 0, 0.4f);
            _clipAnimator.PlayAnimation(_clip);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            CancelInvoke(nameof(SelectEnemy));
        }
        
       private void SelectEnemy()
        {
            Selector toSelectEnemy = null;

            var bestScore = float.PositiveInfinity;

            var bounds = ScreenBounds.Get(true);
            
            foreach (var item in Common.Scripts.FighterSet.FighterSet.instance.Each())
            {
                
                if (item == _selector || !TeamRelations.AreEnemies(_selector.combatTeam, item.combatTeam) || !bounds.Contains(item.Position))
                    continue;

                // Distance between positions normalized to unit vectors, times 100, so it compares
                // directions from the world origin, not closeness: identical directions score 0
                // and opposite ones 200. Fighters that are in the ground add 150.
                var directionScore = Vector3.Distance(_selector.Position.normalized, item.Position.normalized) * 100;
                var subEvaluation = (item.IsInGround ? 1 : 0) * 150;

                var score = directionScore + subEvaluation;

                // bestScore starts at positive infinity, so the first candidate is always taken;
                // after that only a strictly lower score replaces it.
                if(bestScore > -1 && score >= bestScore) continue;

                toSelectEnemy = item;
                bestScore = score;
            }

            // Nothing is reported when no fighter passes the filter.
            if (toSelectEnemy != null) _mind.OnEnemySelected(toSelectEnemy);
        }
    }
}

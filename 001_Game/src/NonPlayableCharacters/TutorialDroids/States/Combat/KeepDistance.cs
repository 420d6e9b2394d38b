/*
 * Keeps the shared keep-distance behaviour but lets only Fighter droids attack from it. The droid
 * type comes from the TutorialDroidFSM it is configured with.
 */
using Game.Combat.Common;
using UnityEngine;

namespace NonPlayableCharacters.TutorialDroids.States.Combat
{
    public class KeepDistance :
        Game.Combat.Common.Scripts.States.KeepDistance,
        IConfigurable<TutorialDroidFSM>
    {
        private TutorialDroidFSM.Type _droidType;

        public void Configure(TutorialDroidFSM dependency)
        {
            _droidType = dependency.type;
        }

        protected override bool AttackIfNear()
        {
            // Normal and Mom droids always return false here, so they never attack while keeping
            // distance.
            if (_droidType != TutorialDroidFSM.Type.Fighter)
            {
                return false;
            }
            return base.AttackIfNear();
        }
    }
}

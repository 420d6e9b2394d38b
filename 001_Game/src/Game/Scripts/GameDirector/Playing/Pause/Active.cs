/*
 * Shows the assigned pause menu object when this state is entered; the state has no exit override
 * to hide it.
 */
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.Pause
{
    public class Active : State
    {
        public GameObject pauseMenu;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            pauseMenu.SetActive(true);
        }
    }
}

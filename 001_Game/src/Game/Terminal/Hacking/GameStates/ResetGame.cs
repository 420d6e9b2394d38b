/*
 * Plays the reset sequence. After a glitch sound, a label steps through three localized messages,
 * each with a click. Between the second and third message the time bar lifts away and every node
 * flies up. When the sequence ends the director is told the reset is done. The label is hidden at
 * Initialize and on exit.
 */
using DG.Tweening;
using Game.Combat.Common;
using Services.Audio;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Terminal.Hacking.GameStates
{
    public class ResetGame : State, IConfigurable<IHackingGameDirector>
    {
        private IHackingGameDirector _hackingGameDirector;
        private Transform _resetLabel;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _resetLabel = ParentStateMachineMb.transform.Find("Content/ResetLabel");
            _resetLabel.gameObject.SetActive(false);
        }

        public void Configure(IHackingGameDirector dependency)
        {
            _hackingGameDirector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            PlayResetSound();
            PerformAnimation();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Hidden on exit so the next entry starts again from the first message.
            _resetLabel.gameObject.SetActive(false);
        }

        private void PerformAnimation()
        {
            var sequence = DOTween.Sequence();
            // Each of the first two text steps is followed by 0.5 s, so the label changes at about
            // 0 s and again at 0.5 s.
            sequence
                .AppendCallback(() =>
                {
                    _resetLabel.gameObject.SetActive(true);
                    _resetLabel.Find("Label").GetComponent<TextMeshPro>().text = LocalizationManager.GetLocalizedValue("hack_resetting_start");
                    PlayDialogSound();
                })
                .AppendInterval(0.5f)
                .AppendCallback(() =>
                {
                    _resetLabel.Find("Label").GetComponent<TextMeshPro>().text = LocalizationManager.GetLocalizedValue("hack_resetting_doing");
                    PlayDialogSound();
                })
                .AppendInterval(0.5f);

            var time = ParentStateMachineMb.transform.Find("Content/Time");
            // The target y is computed when the sequence is built, 20 units above the bar's
            // position at that moment. The move lasts 0.2 s.
            sequence
                .Append(time.DOLocalMoveY(time.localPosition.y + 20f, 0.2f));

            var grid = ParentStateMachineMb.transform.Find("Content/Grid");
            for (int i = 0, count = grid.childCount; i < count; i++)
            {
                var node = grid.GetChild(i).GetComponent<Node>();
                // Join runs every node's exit tween alongside the bar move, so this block lasts as
                // long as the slowest node, up to one second.
                sequence.Join(node.ExitAnimation());
            }

            sequence
                .AppendCallback(() =>
                {
                    // The final message appears after that block, and a further 0.5 s passes
                    // before OnComplete.
                    _resetLabel.Find("Label").GetComponent<TextMeshPro>().text = LocalizationManager.GetLocalizedValue("hack_resetting_done");
                    PlayDialogSound();
                })
                .AppendInterval(0.5f)
                .OnComplete(() => _hackingGameDirector.OnAntivirusResetDone());
        }

        private static void PlayResetSound()
        {
            AudioService.PlaySound("UIT_Glitch");
        }

        private static void PlayDialogSound()
        {
            AudioService.PlaySound("UIT_Hack_Peg");
        }
    }
}

/*
 * State between fights in which the current corridor block runs its preparation on each update. It
 * also watches the player's position. Once the player has stood still for over 2 seconds it shows
 * a Go canvas that blinks in a loop, and any movement hides it again and restarts the wait.
 */
namespace Game.Combat.Common.Scripts.CombatCorridorFlow.States
{
    using DG.Tweening;
    using Entities.Services.Time;
    using ElreZo.StateMachine;
    using UnityEngine;

    public class ReadyToNext : State, IConfigurable<ICorridorCombatDirector>
    {
        private ICorridorCombatDirector _director;
        private Canvas                  _goCanvas;
        private float                   _timeSincePlayerMoved;
        private Transform               _playerTr;
        private Vector3                 _lastPlayerPos;
        private Sequence                _blinkSequence;
        private bool                    _restarted;

        #region Implementation of IConfigurable with IConfigurableData

        public void Configure(ICorridorCombatDirector dependency)
        {
            _director = dependency;
        }

        #endregion

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            _goCanvas = transform.Find("GoCanvas").GetComponent<Canvas>();
            _playerTr = SelectorsManager.Player.transform;

            // Loops forever: on for 0.3 s, off for 0.3 s, on for 1 s, off for 1 s. It toggles
            // Canvas.enabled, while the GameObject's active state decides whether anything shows
            // at all.
            _blinkSequence = DOTween.Sequence()
                                    .AppendCallback(() => Show()).AppendInterval(0.3f)
                                    .AppendCallback(() => Hide()).AppendInterval(0.3f)
                                    .AppendCallback(() => Show()).AppendInterval(1f)
                                    .AppendCallback(() => Hide()).AppendInterval(1f)
                                    .SetLoops(-1);

            // The canvas stays hidden until the idle timer first passes 2 seconds.
            _goCanvas.gameObject.SetActive(false);


            void Show()
            {
                _goCanvas.enabled = true;
            }

            void Hide()
            {
                _goCanvas.enabled = false;
            }
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _timeSincePlayerMoved = 0f;
            _restarted            = false;
            _director.CurrentBlock.StartPrepare();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            
            // _lastPlayerPos starts at the zero vector, so unless the player stands at the origin,
            // the first update counts as movement.
            if(_playerTr.position != _lastPlayerPos)
            {
                _lastPlayerPos            = _playerTr.position;
                _timeSincePlayerMoved = 0f;
                _goCanvas.gameObject.SetActive(false);
                _restarted = false;
            }
            else {
                _timeSincePlayerMoved += TimeService.DeltaTime;
            }

            // _restarted makes the blink restart once per still stretch rather than every frame.
            // For example, after 2.1 s without moving, the blink starts again from its first "on"
            // step.
            if(_timeSincePlayerMoved > 2 && !_restarted) {
                _blinkSequence.Restart();
                _goCanvas.gameObject.SetActive(true);
                _restarted = true;
            }

            _director.CurrentBlock.UpdatePrepare();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _goCanvas.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // Killing the looping tween stops its callbacks from touching the canvas after this
            // object is gone.
            _blinkSequence?.Kill();
            _blinkSequence = null;
        }
    }
}

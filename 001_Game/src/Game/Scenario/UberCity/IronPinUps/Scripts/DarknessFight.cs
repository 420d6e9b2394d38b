/*
 * Runs a combat wave fought in darkness. StartWave turns off combat input, subscribes to landing
 * and step events, and plays one tween chain. The chain centers the camera, flickers a black
 * overlay, grows a mask around the player, and spawns a dialog. When the chain completes, it turns
 * input back on, sets the finished flag and calls the base StartWave. After that, each
 * PerformUpdate keeps the mask on the player's sprite and makes it pulse. Land and step events
 * from non-player characters spawn pooled effects, and OnFinished removes both listeners.
 */
using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using DG.Tweening;
using EZObjectPools;
using Game.Events;
using Outriders.Events;
using Services.Input;
using UnityEngine;
using Event = Outriders.Events.Event;


namespace Game.Scenario.UberCity.IronPinUps.Scripts
{
    public class DarknessFight : CombatWave
    {
        SpriteRenderer _blackSpriteRenderer;
        SpriteRenderer _maskFilterSpriteRenderer;
        RectTransform _maskRectTr;
        RectTransform _maskFilterTr;
        bool _finishedInitialAnimation;
        EZObjectPool _landPool;
        EZObjectPool _stepPool;
        float _timeSinceScaledMask;


        /// <summary>
        /// Finds the shared Darkness hierarchy two levels above this object and hides the mask, the
        /// filter and the overlay, so nothing is dark before StartWave. Any missing path makes Find
        /// return null, and the next GetComponent call then throws.
        /// </summary>
        void Awake()
        {
            var darkness = transform.parent.parent.Find("Elements/Darkness");

            _blackSpriteRenderer = darkness.Find("Black").GetComponent<SpriteRenderer>();
            _maskRectTr = darkness.Find("Mask").GetComponent<RectTransform>();
            _maskFilterTr = _maskRectTr.Find("Filter").GetComponent<RectTransform>();

            _maskFilterSpriteRenderer = _maskFilterTr.GetComponent<SpriteRenderer>();

            _maskRectTr.gameObject.SetActive(false);
            _maskFilterTr.gameObject.SetActive(false);
            // Opaque white with zero alpha leaves the overlay drawn but invisible. The blink later
            // switches between this value and opaque white.
            _blackSpriteRenderer.color = new Color(1, 1, 1, 0);

            var onomatopoeia = transform.Find("Onomatopoeia");

            _landPool = onomatopoeia.Find("Land").GetComponent<EZObjectPool>();
            _stepPool = onomatopoeia.Find("Step").GetComponent<EZObjectPool>();
        }
        
        public override void StartWave()
        {
            InputService.HandlerForCombat.Disable();
            
            EventQueue.instance.AddListener("Character_Land", OnLand);
            EventQueue.instance.AddListener("Character_Step", OnStep);
            
            // The parts run one after another, and base.StartWave waits for the whole intro. The
            // dialog is a callback, so the chain ends as soon as the dialog is spawned, not when
            // it closes.
            DOTween.Sequence()
                .Append(CameraMovementSequence())
                .Append(BlinkDarknessSequence())
                .Append(MaskScaleSequence())
                .AppendCallback(DialogSequence)
                .OnComplete(() =>
                {
                    InputService.HandlerForCombat.Enable();
                    // Until this is set, PerformUpdate leaves the mask alone, so it does not fight
                    // the scale tween in MaskScaleSequence.
                    _finishedInitialAnimation = true;
                    base.StartWave();
                });
        }

        public override void OnFinished()
        {
            base.OnFinished();
            
            // These calls must match the AddListener calls in StartWave; without them the handlers
            // keep firing after the wave ends.
            EventQueue.instance.RemoveListener("Character_Land", OnLand);
            EventQueue.instance.RemoveListener("Character_Step", OnStep);
        }

        void OnLand(Event eventData)
        {
            // Events whose payload is not a Land are ignored.
            if (!(eventData.data is Land landParameter)) return;
            // The player's own landings spawn no effect.
            if (landParameter.GameCharacter == SelectorsManager.PlayerCharacter) return;
            
            // Each effect gets a vertical jitter of up to 0.2 units and a tilt of up to 10 degrees
            // either way, so repeated effects at one point do not overlap exactly.
            var pos = landParameter.Point + new Vector3(0, Random.Range(-0.2f, 0.2f));
            var euler = new Vector3(0, 0, Random.Range(-10f, 10f));
            var newRot = new Quaternion {eulerAngles = euler};
            
            _landPool.TryGetNextObject(pos, newRot);
        }
        
        void OnStep(Event eventData)
        {
            // Works the same way as OnLand, but for Step payloads and the step pool.
            if (!(eventData.data is Step landParameter)) return;
            if (landParameter.GameCharacter == SelectorsManager.PlayerCharacter) return;
            
            var pos = landParameter.Point + new Vector3(0, Random.Range(-0.2f, 0.2f));
            var euler = new Vector3(0, 0, Random.Range(-10f, 10f));
            var newRot = new Quaternion {eulerAngles = euler};

            _stepPool.TryGetNextObject(pos, newRot);
        }

        /// <summary>
        /// Tweens the camera group to the block center in 0.2 s, then holds for 0.5 s, which is 0.7
        /// s in total.
        /// </summary>
        Sequence CameraMovementSequence()
        {
            return DOTween.Sequence()
                .Append(DOTween.To(() => SelectorsManager.CameraGroup.Position, (pos) => SelectorsManager.CameraGroup.Position = pos, ParentBlock.CenterPos, 0.2f))
                .AppendInterval(0.5f);
        }

        
        /// <summary>
        /// Shows the localized "no_light" line at the player's sprite transform.
        /// </summary>
        static void DialogSequence()
        {
            Game.Combat.Selectors.Pools.InGameDialogBox.InGameDialog.SpawnDialogFor(SelectorsManager.Player.CombatFSM._selector.spriteTr,
                LocalizationManager.GetLocalizedValue("no_light"),2,
                Game.Combat.DialogBox.Scripts.InGameDialogBox.SortingMode.GUI,
                Game.Combat.DialogBox.Scripts.InGameDialogBox.VignetteMode.NORMAL,
                Game.Combat.DialogBox.Scripts.InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                1, 5.2f, true);
        }

        /// <summary>
        /// The overlay is enabled when this builder runs inside StartWave, before the camera step
        /// plays. Each loop is 0.2 s transparent and then 0.2 s opaque. Four loops take 1.6 s and
        /// end opaque, so the screen stays black.
        /// </summary>
        Sequence BlinkDarknessSequence()
        {
            _blackSpriteRenderer.enabled = true;
            
            return DOTween.Sequence()
                .AppendInterval(0.2f)
                .AppendCallback(() => _blackSpriteRenderer.color = new Color(1, 1, 1, 0))
                .AppendInterval(0.2f)
                .AppendCallback(() => _blackSpriteRenderer.color = Color.white)
                .SetLoops(4);
        }

        /// <summary>
        /// After 1 s of full black, the callback zeroes the mask's scale and places it above the
        /// player before showing it, so it never appears at full size for a frame. It then grows to
        /// scale 1 over 0.8 s.
        /// </summary>
        Sequence MaskScaleSequence()
        {
            return DOTween.Sequence()
                .AppendInterval(1)
                .AppendCallback(() =>
                {
                    _maskRectTr.localScale = Vector3.zero;
                    MoveMask();
                    _maskFilterTr.gameObject.SetActive(true);
                    _maskRectTr.gameObject.SetActive(true);
                })
                .Append(_maskRectTr.DOScale(1, 0.8f));
        }
        
        /// <summary>
        /// The base update always runs; the mask is only moved and pulsed once the intro is over.
        /// </summary>
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (!_finishedInitialAnimation) return;
            
            MoveMask();
            ScaleMask();
        }

        void MoveMask()
        {
            // Keeps the mask 4 units above the player's sprite on every update.
            _maskRectTr.transform.position = SelectorsManager.Player.CombatFSM._selector.spriteTr.position + new Vector3(0, 4);
        }
        
        /// <summary>
        /// Changes the mask at most once for every 0.01 s of accumulated time. The step is
        /// cos(time*20)/200, between -0.005 and +0.005. For example, at time 0 it adds 0.005 to
        /// each scale axis and 0.01 to the filter's alpha. Because each step is added to the
        /// current value, the scale swings around its current value with a period of about 0.31 s.
        /// </summary>
        void ScaleMask()
        {
            _timeSinceScaledMask += Time.deltaTime;
            if (_timeSinceScaledMask < 0.01f) return;

            var scaleDirection = Mathf.Cos(Time.time * 20) / 200.0f;
            
            var scale = _maskRectTr.localScale;
            scale.x += scaleDirection;
            scale.y += scaleDirection;
            scale.z += scaleDirection;
            _maskRectTr.localScale = scale;

            var maskColor = _maskFilterSpriteRenderer.color;
            maskColor.a += scaleDirection * 2;
            _maskFilterSpriteRenderer.color = maskColor;

            _timeSinceScaledMask = 0;
        }
    }
}

// Stand-in for the Unity engine's Slider: a value kept between its bounds, changed by left and
// right moves, that reports each change through onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A horizontal Selectable holding a value between minValue and maxValue.</summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float _value;
        [SerializeField] SliderEvent _onValueChanged = new SliderEvent();

        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;

        public SliderEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        /// <summary>Clamped to the bounds (and rounded for whole numbers); a change is reported.</summary>
        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(_value) : _value; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (_value == v) return;
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }

        /// <summary>Left and right step the value by one, or a tenth of the range; other moves navigate.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            var horizontal = eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right;
            if (!horizontal || !IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            var step = wholeNumbers ? 1f : (maxValue - minValue) * 0.1f;
            value += eventData.moveDir == MoveDirection.Right ? step : -step;
        }
    }
}

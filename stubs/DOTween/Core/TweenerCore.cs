// Stand-in for DOTween's TweenerCore: reads its start value through the getter when it starts and
// sets the value between start and end through the setter as its eased time goes.
using System;

namespace DG.Tweening.Core
{
    /// <summary>A tweener of a value of type T1 between start and end values of type T2.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, T2> read;
        readonly Func<T2, T2, float, T1> lerp;
        readonly Func<T2, T2, float> distance;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> read, Func<T2, T2, float, T1> lerp, Func<T2, T2, float> distance)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.read = read;
            this.lerp = lerp;
            this.distance = distance;
        }

        internal override void Startup()
        {
            base.Startup();
            startValue = read(getter());
            if (isSpeedBased && distance != null && duration > 0f) duration = distance(startValue, endValue) / duration;
        }

        internal override void Render(float from, float to, bool includeFrom, bool callbacks)
        {
            setter(lerp(startValue, endValue, duration > 0f ? to / duration : 1f));
        }
    }
}

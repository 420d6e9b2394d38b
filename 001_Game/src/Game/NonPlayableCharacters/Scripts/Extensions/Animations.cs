/*
 * DOTween extension sequences for NPC vanishing visuals: blink and then hide, darken, and a reset
 * of the renderer's visibility and color. Each builder returns the sequence, and an optional
 * callback runs on completion.
 */
using DG.Tweening;
using UnityEngine;


namespace Game.NonPlayableCharacters.Scripts.Extensions
{
    public static class Animations
    {
        public static Sequence BlinkAndDisappear(this global::NonPlayableCharacters.NpcFSM fsm, int loops = 4, float interval = 0.2f, System.Action callback = null)
        {
            // Each loop waits, hides, waits and shows, so the defaults give 4 × 0.4 s = 1.6 s
            // before the parent object is deactivated and the callback runs.
            return DOTween.Sequence().AppendInterval(interval)
                                     .AppendCallback(() => fsm.SpriteRenderer.enabled = false)
                                     .AppendInterval(interval)
                                     .AppendCallback(() => fsm.SpriteRenderer.enabled = true)
                                     .SetLoops(loops)
                                     .OnComplete(() =>
                                     {
                                         fsm.SpriteRenderer.transform.parent.gameObject.SetActive(false);
                                         callback?.Invoke();
                                     });
        }

        public static Sequence Darken(this global::NonPlayableCharacters.NpcFSM fsm, float interval = 0.2f, System.Action callback = null)
        {
            // The cast requires the renderer to be a SpriteRenderer; after the interval, the color
            // tweens to dark grey over 0.4 s.
            SpriteRenderer spriteRenderer = (SpriteRenderer) fsm.SpriteRenderer;
            return DOTween.Sequence().AppendInterval(interval).Append(spriteRenderer.DOColor(new Color(0.1f, 0.1f, 0.1f, 1), 0.4f))
                .OnComplete(() => { callback?.Invoke(); });
        }

        public static void RevertDeathAnimations(this global::NonPlayableCharacters.NpcFSM fsm)
        {
            // Only visibility and color are restored; a parent deactivated by BlinkAndDisappear
            // stays inactive.
            fsm.SpriteRenderer.enabled = true;
            ((SpriteRenderer) fsm.SpriteRenderer).color = Color.white;
        }
    }
}

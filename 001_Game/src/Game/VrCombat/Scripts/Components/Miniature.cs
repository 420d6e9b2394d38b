/*
 * A selectable scene thumbnail whose "Scene" child Image shows either a sprite or a shared unknown
 * sprite supplied through Configure; it can be selected only while showing a sprite other than the
 * unknown one. Selection scales it by 1.1 while keeping the sign of its starting x scale, so
 * mirrored thumbnails stay mirrored. The selected animation flashes a material before calling
 * back.
 */
using Game.Combat.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.VrCombat.Scripts.Components
{
    public class Miniature : MonoBehaviour, IConfigurable<Sprite>
    {
        public Material selectedMaterialAnimation;

        public StoryLineToUnblock storyLineToUnblock;

        private int _horizontalDir;

        private Image _sceneImage;

        private Sprite _notKnownSprite;

        private void Awake()
        {
            var tr = transform;
            _sceneImage = tr.Find("Scene").GetComponent<Image>();
            
            // The sign is -1 for a mirrored x scale and 1 otherwise. With x = -1, Select gives
            // (-1.1, 1.1, 1.1) and DeSelect gives (-1, 1, 1).
            _horizontalDir = (int)Mathf.Sign(tr.localScale.x);
            _sceneImage.material = null;
        }

        public void Configure(Sprite dependency)
        {
            _notKnownSprite = dependency;
        }

        /// <summary>
        /// Before Configure runs, _notKnownSprite is null, so only a missing sprite makes the
        /// thumbnail unselectable.
        /// </summary>
        public bool IsSelectable => _sceneImage.sprite != _notKnownSprite;

        public void MarkAsUnknown()
        {
            _sceneImage.sprite = _notKnownSprite;
        }

        public void MarkAsCompleted(bool status)
        {
            transform.Find("CompletedTick").gameObject.SetActive(status);
        }

        public void Select()
        {
            transform.localScale = new Vector3(1.1f * _horizontalDir, 1.1f, 1.1f);
        }

        public void DeSelect()
        {
            transform.localScale = new Vector3(_horizontalDir, 1, 1);
        }

        public void PerformSelectedAnimation(TweenCallback onComplete)
        {
            // Each loop takes 0.4 s: the material is on for 0.2 s and off for 0.2 s. Five loops
            // take 2 s, then a 1 s pause follows, so onComplete runs about 3 s after the call.
            var sequence = DOTween.Sequence()
                .AppendCallback(() => { _sceneImage.material = selectedMaterialAnimation; })
                .AppendInterval(0.2f)
                .AppendCallback(() => { _sceneImage.material = null; })
                .AppendInterval(0.2f)
                .SetLoops(5);
            var finalAnimation = DOTween.Sequence()
                .Append(sequence)
                .AppendInterval(1f)
                .OnComplete(onComplete);
        }

        public void NotSelectableAnimation()
        {
        }

        /// <summary>
        /// Serialized pair of a storyline name and a step value.
        /// </summary>
        [System.Serializable]
        public class StoryLineToUnblock
        {
            public string storyLine;
            public int stepValue;

        }
    }
}

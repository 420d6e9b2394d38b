/*
 * Applies the same y-based ZSorting order to a SortingGroup, so all renderers under it sort as one
 * unit. It updates on enable, on start and every frame, including in edit mode. It finds a
 * SortingGroup on the same object when none is assigned and disables itself if none exists. It
 * also turns off once its GameObject is static, after one update.
 */
using Game.Common.Helpers;
using UnityEngine;
using UnityEngine.Rendering;

namespace Game.Scripts
{
    [ExecuteInEditMode]
    public class ZIndexSortingGroup : MonoBehaviour, IZIndexAdjuster 
    {
        public SortingGroup sortingGroup;
        public int delta;

        private Transform _tr;
        private GameObject _gameObject;

        /// <summary>
        /// Exposed through IZIndexAdjuster, with float values truncated to int.
        /// </summary>
        public float deltaSortingOrder
        {
            get => this.delta;
            set => this.delta = (int) value;
        }
        
        public void Enable()
        {
            enabled = true;
        }

        public void Disable()
        {
            enabled = false;
        }

        private void Awake()
        {
            _tr = transform;
            _gameObject = gameObject;
        }

        /// <summary>
        /// OnEnable runs before Start, so with no assigned group it does nothing yet.
        /// </summary>
        private void OnEnable()
        {
            SetOrderInLayer();
            DisableIfStatic();
        }

        private void Start()
        {
            if (!sortingGroup)
            {
                sortingGroup = GetComponent<SortingGroup>();
            }

            if (!sortingGroup)
            {
                enabled = false;
                return;
            }
            
            SetOrderInLayer();
            DisableIfStatic();
        }

        private void Update()
        {
            SetOrderInLayer();
            DisableIfStatic();
        }

        private void SetOrderInLayer()
        {            
            if (!sortingGroup)
            {
                return;
            }

            var sortingOrder = ZSorting.GetSortingOrderForPosition(_tr.position.y, delta);
            sortingGroup.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Checked after each sort, so a static object's group is ordered once.
        /// </summary>
        private void DisableIfStatic()
        {
            if (_gameObject.isStatic)
            {
                enabled = false;
            }
        }
    }
}

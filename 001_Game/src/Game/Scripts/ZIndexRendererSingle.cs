/*
 * Sets one renderer's sorting order from this object's y position and delta through ZSorting on
 * enable, on start and every frame, including in edit mode. It disables itself once its GameObject
 * is static. Start falls back to a SpriteRenderer on the same object when no renderer is assigned,
 * and disables itself if there is none.
 */
using Game.Common.Helpers;
using UnityEngine;
using UnityEngine.Rendering;

namespace Game.Scripts
{
    [ExecuteInEditMode]
    public class ZIndexRendererSingle : MonoBehaviour, IZIndexAdjuster
    {
        public Renderer render;
        public int delta;

        private Transform _tr;
        private GameObject _gameObject;

        public float deltaSortingOrder
        {
            get => this.delta;
            // Floats are truncated to int, so setting 3.9 stores 3.
            set => this.delta = (int) value;
        }

        public void Enable()
        {
            this.enabled = true;
        }

        public void Disable()
        {
            this.enabled = false;
        }

        private void Awake()
        {
            _tr = transform;
            _gameObject = gameObject;
        }

        private void OnEnable()
        {
            // This runs before Start's fallback, so it skips quietly when no renderer was
            // assigned.
            SetOrderInLayer();
            DisableIfStatic();
        }

        private void Start()
        {
            if (!render)
            {
                render = GetComponent<SpriteRenderer>();
            }

            if (!render)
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
            if (!render)
            {
                return;
            }

            var sortingOrder = ZSorting.GetSortingOrderForPosition(_tr.position.y, delta);
            render.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Checked after each sort, so a static object keeps the order set once.
        /// </summary>
        private void DisableIfStatic()
        {
            if (_gameObject.isStatic)
            {
                this.enabled = false;
            }
        }
    }
}

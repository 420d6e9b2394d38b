/*
 * Sets the sorting order of a list of renderers from this object's y position through ZSorting,
 * adding a shared baseDelta and a per-entry delta. It runs in edit mode, and when no renderers are
 * configured, OnEnable fills the list with every Renderer on this object and its children. Updates
 * happen on enable, on start and every frame. Once the GameObject is marked static, the component
 * turns itself off after setting the order, so static objects are sorted once. deltaSortingOrder
 * exposes baseDelta through IZIndexAdjuster.
 */
using System;
using Game.Common.Helpers;
using UnityEngine;
using UnityEngine.Rendering;

namespace Game.Scripts
{
    [ExecuteInEditMode]
    public class ZIndexRenderer : MonoBehaviour, IZIndexAdjuster
    {
        public Element[] renderers;
        public int baseDelta;

        private Transform _tr;
        private GameObject _gameObject;

        /// <summary>
        /// The setter truncates floats, so setting 2.7 stores 2.
        /// </summary>
        public float deltaSortingOrder
        {
            get => this.baseDelta;
            set => this.baseDelta = (int) value;
        }

        public void Enable()
        {
            this.enabled = true;
        }

        public void Disable()
        {
            this.enabled = false;
        }

        /// <summary>
        /// Awake runs before OnEnable, so these caches are ready when sorting first runs.
        /// </summary>
        private void Awake()
        {
            _tr = transform;
            _gameObject = gameObject;
        }

        private void OnEnable()
        {
            // Loading renderers first means an empty list is populated before the first sort.
            AutoLoadRenderers();
            SetOrderInLayer();
            DisableIfStatic();
        }

        private void Start()
        {
            // Reached only when auto-loading found no renderers, in which case the component
            // switches off.
            if (renderers == null || renderers.Length == 0)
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

        private void AutoLoadRenderers()
        {
            // The property pattern matches a non-null array with at least one entry, so an
            // assigned list is never replaced.
            if (renderers is {Length: > 0})
            {
                return;                
            }

            var rends = GetComponentsInChildren<Renderer>();
            renderers = new Element[rends.Length];
            
            for (var i = renderers.Length - 1; i >= 0; i--)
            {
                renderers[i] = new Element()
                {
                    renderer = rends[i],
                    delta = 0
                };
            }
        }

        private void SetOrderInLayer()
        {            
            if (renderers == null || renderers.Length == 0)
            {
                return;
            }

            // One base order is computed for the whole object, and entries keep their offsets. A
            // base of 120 with deltas 0 and 1 gives 120 and 121.
            var sortingOrder = ZSorting.GetSortingOrderForPosition(_tr.position.y, baseDelta);

            for (var i = renderers.Length - 1; i >= 0; i--)
            {
                var render = renderers[i];

                // Destroyed or unset entries are skipped.
                if (render.renderer)
                {
                    render.renderer.sortingOrder = sortingOrder + render.delta;
                }
            }
        }

        /// <summary>
        /// Checked after each sort, so a static object is sorted once before the component disables
        /// itself.
        /// </summary>
        private void DisableIfStatic()
        {
            if (_gameObject.isStatic)
            {
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// Pairs a renderer with an offset added to the shared sorting order.
    /// </summary>
    [Serializable]
    public class Element
    {
        public int delta;
        public Renderer renderer;
    }
}

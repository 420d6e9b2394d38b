/*
 * Yes/No confirmation control driven by UI navigation events. Awake finds the Options/Yes,
 * Options/No and Selector children by name. A left or right move flips Response, and its setter
 * recolours the labels and moves the selector. Submit passes the current answer to onConfirm.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Services.Input.Glyphs;
using Services.Input;

namespace Game.GUIComponents.Confirm
{
    public class Confirm : Selectable, ISubmitHandler
    {
        private TMP_Text _yes;
        private TMP_Text _no;
        private RectTransform _selector;
        private bool _response;
        public Action<bool> onConfirm;
        /// <summary>
        /// Every assignment repaints the labels, so writing _response directly would leave them
        /// stale until the next LateUpdate.
        /// </summary>
        private bool Response
        {
            get => _response;
            set
            {
                _response = value;
                FocusResponse();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            var responses = transform.Find("Options");
            _yes = responses.Find("Yes").GetComponent<TMP_Text>(); 
            _no = responses.Find("No").GetComponent<TMP_Text>();
            _selector = transform.Find("Selector").GetComponent<RectTransform>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Any time the Confirm window is opened the
            // response would be Yes
            Response = true;
        }

        /// <summary>
        /// Re-applies the highlight every frame, so the selector follows the labels' current
        /// positions even if layout moves them after a change.
        /// </summary>
        private void LateUpdate()
        {
            FocusResponse();
        }
        
        public override void OnMove(AxisEventData eventData)
        {
            
            // Up and down fall through the switch without calling the base implementation, so
            // navigation never leaves this control.
            var direction = eventData.moveDir;
            switch (direction)
            {
                case MoveDirection.Left: 
                case MoveDirection.Right:
                    Response = !Response;
                    break;
            }
        }
        
        public void OnSubmit(BaseEventData eventData)
        {
            onConfirm?.Invoke(Response);
        }

        private void FocusResponse()
        {
            if (Response)
            {
                _yes.color = Color.yellow;
                _no.color = Color.white;
                PointSelectorTo(_yes);
            }
            else
            {
                _yes.color = Color.white;
                _no.color = Color.yellow;
                PointSelectorTo(_no);
            }
        }

        private void PointSelectorTo(Component label)
        {
            _selector.position = label.GetComponent<RectTransform>().position;
        }
    }
}

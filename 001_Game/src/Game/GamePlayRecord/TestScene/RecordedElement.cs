/*
 * Test object moved by exploration input. Each fixed step it moves by the raw axes, and it triples
 * its scale while the inventory button is held. It logs its position when disabled.
 */
using Services.Input;
using Services.InputService.Handlers;
using UnityEngine;

namespace Game.GamePlayRecord.TestScene
{
    public class RecordedElement : MonoBehaviour
    {
        private IExplorationHandler _input;
        private Transform _tr;
        private float _hMove, _vMove;
        private float _scale = 1;
        private Rigidbody2D _rigidbody2D;

        private void Awake()
        {
            _tr = transform;
            _rigidbody2D = GetComponent<Rigidbody2D>();
        }

        private void Start()
        {
            _input = InputService.HandlerForExploration;
        }

        private void OnDisable()
        {
            Debug.Log($"ELEMENT POSITION {_tr.position}");
        }

        private void FixedUpdate()
        {
            _hMove = _input.GetHorizontalRawAxi;
            _vMove = _input.GetVerticalAxiRaw;

            if (_input.openInventoryIsPressedDown)
            {
                _scale = 3.0f;
            }
            if (_input.openInventoryIsPressedUp)
            {
                _scale = 1.0f;
            }
            
            if (_rigidbody2D && _rigidbody2D.simulated)
            {
                // Normalizing keeps diagonal speed at 3. With no input the vector stays zero and
                // the body stops.
                Vector2 direction = new Vector2(_hMove, _vMove).normalized;
                _rigidbody2D.velocity = direction * 3;
            }
            else
            {
                // Without simulated physics the object moves 0.125 units per axis per fixed step,
                // unnormalized, so diagonals move faster.
                _tr.position +=new Vector3(_hMove * 0.125f, _vMove * 0.125f);
            }

            _tr.localScale = new Vector3(_scale, _scale, _scale);
        }
        
    }
}

/*
 * Demo component that creates a transition once in Start. Every frame it then pushes the
 * inspector's progress and color values to that transition through chained setters.
 */
using CYVANO.FancyCameraTransitions;
using UnityEngine;

namespace FancyCameraTransitions_Demo
{
    public class Example7 : MonoBehaviour
    {
        public Color color = Color.white;
        [Range(0f, 1f)]
        public float progress;

        private Transition _transition;
        
        private void Start()
        {
            _transition = FCT.DistortionCrossingLinesThin();
        }
        
        private void Update()
        {
            _transition
                .SetProgress(progress)
                .SetColor(color);
        }
    }
}

using System;
using System.Linq;
using System.Reflection;
using CYVANO.FancyCameraTransitions;
using CYVANO.FancyCameraTransitions.Transitions;
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;
using UnityEngine.UI;

namespace FancyCameraTransitions_Demo
{
    public class Example1 : MonoBehaviour
    {
        private readonly Color color = Color.white;

        /// <summary>
        /// Scene-loading and interval types cannot be shown as standalone visual effects.
        /// </summary>
        private static readonly Type[] _excluded =
        {
            typeof(LoadSceneSync),
            typeof(LoadSceneAsync),
            typeof(Interval)
        };

        /// <summary>
        /// These are not replayed backwards in the showcase.
        /// </summary>
        private static readonly Type[] _backwardExluded =
        {
            typeof(Flash),
            typeof(FramedTransition)
        };

        public Texture texture;
        public Texture2D framedTexture;

        /// <summary>
        /// The duration of each transition in this example
        /// </summary>
        private const float duration = 1f;

        private Text _transitionName;

        private void Start()
        {
            _transitionName = GameObject.Find("Canvas/TransitionName").GetComponent<Text>();
            _transitionName.text = string.Empty;
            var allTransitions = TransitionTypes.GetList();
            var sequence = FCT.Sequence().AppendInterval(2f);
            allTransitions.ForEach(type => { AddToSequence(sequence, type); });
            sequence.OnComplete(() => { _transitionName.text = "Total:  " + allTransitions.Count + " transitions"; });
            sequence.Play();
        }

        private void AddToSequence(Sequence sequence, Type type)
        {
            // Types that match no branch below are skipped as well, so new transition types need a
            // case here.
            if (_excluded.Contains(type)) return;

            // Default constructor parameter values used by any available transition
            object[] parameters;

            // Prepara constructor parameters depending on the transition type
            if (type.BaseType == typeof(MaskedTransition)) parameters = new object[] {null, color, texture, null};
            else if (type.BaseType == typeof(DistortionTransition)) parameters = new object[] {null, color, texture, null};
            else if (type == typeof(FadeBlur) || type == typeof(Flash)) parameters = new object[] {null, color, texture, null};
            else if (type == typeof(Pixelate)) parameters = new object[] {null, color, null};
            else if (type == typeof(Negative)) parameters = new object[2];
            else if (type == typeof(FramedTransition)) parameters = new object[] {4, 3, 1f, framedTexture, null, color, null};
            else return;

            // Create the transition instance
            var constructorInfo = type.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            // Most constructors are internal and some public, so reflection asks for both; the
            // first constructor is assumed to match the parameter array exactly.
            var transition = constructorInfo[0].Invoke(parameters) as Transition;

            // Applied again after construction so every transition in the showcase uses the same
            // color.
            transition.SetColor(color);

            // Add the callback to know what transition will be used
            sequence.AppendCallback(() => { _transitionName.text = type.Name; });

            // Each type adds 1 s forward, 0.5 s pause, 1 s backward where allowed, then 0.5 s
            // pause: 3 s per type.
            sequence.Append(transition, duration);

            // We add a small interval for the showcase
            sequence.AppendInterval(0.5f);

            // Add the inverted transition
            if (!_backwardExluded.Contains(transition.GetType()))
            {
                // A fresh instance is needed because the forward one is already queued in the
                // sequence.
                var invertedTransition = (constructorInfo[0].Invoke(parameters) as Transition).SetBackwards(true);
                sequence.Append(invertedTransition, duration);
            }

            // Add the callback to know that no transition is being used
            sequence.AppendCallback(() => { _transitionName.text = string.Empty; });

            // We add a small interval for the showcase
            sequence.AppendInterval(0.5f);
        }
    }
}

/*
 * Plays a hologram fade on a material. Operation.Execute swaps the material's shader for one of
 * three hologram shaders looked up by name and sets alpha, distortion and size. It waits 0.1 s,
 * then tweens alpha to 0 over duration, after which the original shader comes back and onComplete
 * runs. Cancel puts the original shader back early. HologramComponent reads MaterialType to pick a
 * shared or a per-renderer material.
 */
using System;

using DG.Tweening;

using UnityEngine;

namespace Game.Common.Shaders
{
    public static class Hologram
    {
        private static readonly int Alpha = Shader.PropertyToID("_Alpha");
        private static readonly int Distortion = Shader.PropertyToID("_Distortion");
        private static readonly int Size = Shader.PropertyToID("_Size");

        public enum HologramType
        {
            Hologram1,
            Hologram2,
            Hologram3,
        }
        
        
        public enum MaterialType { Instance, Shared }
        public class Operation
        {
            private readonly Material _material;
            private readonly HologramType _hologramType;
            private readonly float _duration;
            private readonly Action _onComplete;

            /// <summary>
            /// Set by Execute; the whole run lasts 0.1 s plus duration.
            /// </summary>
            private Sequence _sequence;
            /// <summary>
            /// Captured at Execute so that both completion and Cancel can restore it.
            /// </summary>
            private Shader _previousShader;
            private bool _running;
        
            public Operation(Material material, HologramType hologramType, float duration, Action onComplete = null)
            {
                _material = material;
                _hologramType = hologramType;
                _duration = duration;
                _onComplete = onComplete;
            }
        
            public void Execute()
            {
                _running = true;
            
                _previousShader = _material.shader;

                var shader = Shader.Find(GetResurrectionShaderName(_hologramType));

                _material.shader = shader;
                _material.SetFloat(Alpha, .9f);
                _material.SetFloat(Distortion, 1);
                _material.SetFloat(Size, 1);

                _sequence = DOTween.Sequence()
                    .AppendInterval(.1f)
                    .Append(DOTween.To(() => _material.GetFloat(Alpha), alpha => _material.SetFloat(Alpha, alpha), 0, _duration)
                        .OnComplete(() =>
                        {
                            _material.shader = _previousShader;
                            _running = false;
                            _onComplete?.Invoke();
                        }));
            }
        
            /// <summary>
            /// Does nothing before Execute or after the fade has completed. Killing the sequence
            /// skips its OnComplete, so onComplete is not invoked on cancel.
            /// </summary>
            public void Cancel()
            {
                if(!_running)
                    return;

                if(_sequence != null && _sequence.IsPlaying())
                    _sequence.Kill();
            
                _material.shader = _previousShader;
            }

            /// <summary>
            /// Any unlisted value falls back to the first hologram shader.
            /// </summary>
            private static string GetResurrectionShaderName(HologramType type)
            {
                switch(type)
                {
                    case HologramType.Hologram1:
                        return "2DxFX/Standard/Hologram";
                    case HologramType.Hologram2:
                        return "2DxFX/Standard/Hologram2";
                    case HologramType.Hologram3:
                        return "2DxFX/Standard/Hologram3";
                    default:
                        return "2DxFX/Standard/Hologram";
                }
            }
        }
    }
}

/*
 * Flashes a renderer's material with an override colour for a set time, toggling its
 * OverrideActivated value and setting ColorOverride. The timer is counted down by the owner
 * calling Update each frame. Because this is a mutable struct, it must be held in a non-readonly
 * field and called in place; calls on a copy change only the copy's timer.
 */
using System;
using Game.Common.Materials;
using static Game.Common.Materials.MaterialProperties;
using UnityEngine;

namespace Game.Combat.Common
{
    public struct FlashHandler
    {
        private Material _material;
        private float _timeToFlash;
        private float _flashedTime;
        private Color _flashColor;
        private readonly bool _managedMaterial;

        public FlashHandler(Renderer meshRenderer, Color color, Material managedMaterial = null)
        {
            // A supplied material is used as is and never destroyed by Dispose. Otherwise the
            // renderer's own material instance is used, preferring one with the blend-override
            // shader, and Dispose destroys it.
            if (managedMaterial)
            {
                _managedMaterial = true;
                _material = managedMaterial;
            }
            else
            {
                _managedMaterial = false;
                
                var blendMaterial = Array.Find(meshRenderer.materials, 
                    material => material.shader.name == "scrapriders/BlendVertexOverrideColor");

                _material = blendMaterial ? blendMaterial : meshRenderer.material;
            }
             
            _timeToFlash = 0;
            _flashedTime = 0;
            _flashColor = color;
        }

        public void Update(float deltaTime)
        {
            // Runs only while a timed flash is armed. The override is switched off on the first
            // Update whose total reaches the flash time, so at about 60 updates per second a 0.1 s
            // flash lasts around six frames.
            if (!IsFlashing()) return;
            
            _flashedTime += deltaTime;

            if (_flashedTime < _timeToFlash) return;
            
            _timeToFlash = 0;
            ToggleColorOverride(false);
        }

        public void Flash(float time = 0.1f)
        {
            // A flash in progress is neither restarted nor extended. A time of zero or less turns
            // the override on without arming the timer, so Update never turns it off.
            if (IsFlashing()) return;
            
            _timeToFlash = time;
            _flashedTime = 0f;
            ToggleColorOverride(true);
            _material.SetColor(CharacterMaterials.ColorOverride, _flashColor);
        }

        public void ManualFlash(float flashValue, Color flashColor)
        {
            // Sets the override directly and bypasses the timer entirely; only a later Stop or an
            // expiring flash turns it off.
            _material.SetFloat(CharacterMaterials.OverrideActivated, flashValue);
            _material.SetColor(CharacterMaterials.ColorOverride, flashColor);
        }

        public void UpdateColor(Color color)
        {
            _flashColor = color;
        }

        public void Stop()
        {
            // _timeToFlash stays set, so IsFlashing remains true and new Flash calls are ignored
            // until Update counts the full time again.
            _flashedTime = 0;
            ToggleColorOverride(false);
        }
        
        public void Dispose()
        {
            if (!_material || _managedMaterial) return;
            
            UnityEngine.Object.Destroy(_material);
            _material = null;
        }

        private void ToggleColorOverride(bool enabled)
        {
            _material.SetInt(CharacterMaterials.OverrideActivated, enabled ? 1 : 0);
        }
        
        private bool IsFlashing() => _timeToFlash > 0;
    }
}

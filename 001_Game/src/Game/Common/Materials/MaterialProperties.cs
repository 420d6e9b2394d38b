/*
 * Caches shader property ids for character material fields, so callers set those properties by
 * integer id rather than by name string.
 */
using UnityEngine;

namespace Game.Common.Materials
{
    public static class MaterialProperties
    {
        public static class CharacterMaterials
        {
            public static readonly int ColorOverride = Shader.PropertyToID("_bright_color");
            public static readonly int OverrideActivated = Shader.PropertyToID("_bright_value");
        }
    }
}

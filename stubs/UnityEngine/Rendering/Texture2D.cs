// Stand-in for the Unity engine's Texture2D: an image of a given size; textures whose art is not
// here load from Resources as blank placeholders.
using System;

namespace UnityEngine
{
    /// <summary>A 2D image.</summary>
    public class Texture2D : Texture
    {
        /// <summary>The width and height of a blank placeholder for missing art.</summary>
        internal const int PlaceholderSize = 32;

        /// <summary>Resources.Load of a texture that the start did not register gives a blank one named after its path.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterPlaceholder()
        {
            Resources.AddPlaceholder((path, type) => typeof(Texture).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(Texture2D))
                ? new Texture2D(PlaceholderSize, PlaceholderSize) { name = path.Substring(path.LastIndexOf('/') + 1) } : null);
        }

        public Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture dimensions must be positive.");
            this.width = width;
            this.height = height;
        }
    }
}

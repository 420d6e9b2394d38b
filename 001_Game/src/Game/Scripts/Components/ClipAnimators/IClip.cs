/*
 * Describes an animation clip by its name, frame rate and frame count.
 */
namespace Game.Scripts.Components.ClipAnimators
{
    public interface IClip
    {
        string Name { get; }

        int Fps { get; }

        int Frames { get; }
    }
}

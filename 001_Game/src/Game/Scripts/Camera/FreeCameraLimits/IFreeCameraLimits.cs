/*
 * Holds read-write left, right, top and bottom bounds for a free camera.
 */
namespace Game.Scripts.Camera.FreeCameraLimits
{
    public interface IFreeCameraLimits
    {
        float Left { get; set; }

        float Right { get; set; }

        float Top { get; set; }

        float Bottom { get; set; }
    }
}

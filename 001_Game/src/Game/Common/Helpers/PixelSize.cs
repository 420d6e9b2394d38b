/*
 * Converts pixels to world units: 25 pixels at 10 per unit give 2.5.
 */
namespace Game.Common.Helpers
{
    public static class PixelSize
    {
        public static float InUnityUnits(int numPixels, int ppu = 10)
        {
            return (1f / ppu) * numPixels;
        } 
    }
}

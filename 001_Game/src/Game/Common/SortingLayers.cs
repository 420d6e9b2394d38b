/*
 * Holds the GUI and scenario sorting layer names as string constants.
 */
namespace Game.Common
{
    public static class SortingLayers
    {
        public const string GUI = "GUI";
        public const string SCENARIO = "Scenario";
    }
}

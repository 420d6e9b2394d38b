/*
 * Holds scene names as string constants, grouped by area: menu and title, Clay Bar, early levels,
 * subway boss, vikings, AIRS with its terminal and labyrinth, and Black Warriors. Several constant
 * names differ from their values, for example VIKINGS_TAVERN is UberCityTabern and
 * BLACK_WARRIOS_BOSS is BW_Boss, so search by value when matching a scene.
 */
namespace Game.Scene
{
    public static class Definition
    {
        public const string MAIN_MENU = "MainMenu";
        public const string GAME_TITLE = "ScrapRidersTitle";
        public const string CLAY_BAR_OUTDOOR = "ClayBarDesert";
        public const string CLAY_BAR_INDOOR = "ClayBarIndoor";
        
        public const string SUBWAY_FIGHT = "SubwayCombat";
        public const string SR_BASE_DESERT = "SRBaseDesert";
        public const string BAKERS_DUMP_BIRDGE = "BakersDumpBridge";
        public const string BAKERS_DUMP_FARM = "BakersDumpFarm";
        public const string UBER_CITY_GATES = "UberCityGates";
        public const string PINUPS_CITY_SCENE = "UberCityIronPinUps";
        
        public const string SUBWAY_BOSS = "SubwayCombatBoss";
        public const string SUBWAY_BOSS_ROOF = "SubwayCombatBosRoof";

        public const string UBER_CITY_VIKINGS = "UberCityVikings";
        public const string VIKINGS_TAVERN = "UberCityTabern";
        
        public const string UBER_CITY_AIRS = "UberCityAIRS";
        public const string UBER_CITY_BW = "BlackWarriorsEntrance";
        public const string TERMINAL = "Terminal";
        public const string UBER_CITY_AIRS_LABYRINTH = "Labyrinth";
        /// <summary>
        /// The labyrinth values have no UberCity prefix, unlike the AIRS entry above them.
        /// </summary>
        public const string UBER_CITY_AIRS_LABYRINTH_BOSS ="LabyrinthCombatBoss";

        public const string BLACK_WARRIORS_OFFICE = "BlackWarriorsOffice";
        public const string BLACK_WARRIORS_BUILDING = "BlackWarriorsBuilding";

        public const string BLACK_WARRIOS_BOSS = "BW_Boss";
    }
}

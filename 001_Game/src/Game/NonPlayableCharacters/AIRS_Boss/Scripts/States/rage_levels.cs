/*
 * Fixed settings for the boss's three rage tiers. AirsBossCombatFsm picks one by health, and Brain
 * reads it every frame.
 */
namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts.States
{
    public struct Level1 : IRageConfiguration
    {
        /// <summary>
        /// AdjustRageLevel compares this to detect a tier change, and ApplyEffectsBasedOnRageLevel
        /// uses it to pick the idle parameters.
        /// </summary>
        public int level => 1;
        
        public bool disKetEnabled => true;
        public float timeBetweenDisketRounds => 10.0f;
        public float timeBetweenDiskets => 1.0f;
        public int amountOfDisketsPerRound => 1;

        public float timeBetweenHandAttacks => 5.0f;
        public bool minionSpawningEnabled => false;
    }
    
    public struct Level2 : IRageConfiguration
    {
        public int level => 2;
        
        public bool disKetEnabled => true;
        public float timeBetweenDisketRounds => 10.0f;
        public float timeBetweenDiskets => 1.0f;
        public int amountOfDisketsPerRound => 2;

        /// <summary>
        /// Hand attacks come half as often as at level 1 (every 10 s instead of 5). In exchange,
        /// minions are enabled and diskets per round double from 1 to 2.
        /// </summary>
        public float timeBetweenHandAttacks => 10.0f;
        public bool minionSpawningEnabled => true;
        
    }
    
    public struct Level3 : IRageConfiguration
    {
        public int level => 3;
        
        public bool disKetEnabled => true;
        public float timeBetweenDisketRounds => 10.0f;
        public float timeBetweenDiskets => 3.0f;
        public int amountOfDisketsPerRound => 4;
        
        public float timeBetweenHandAttacks => 10.0f;
        public bool minionSpawningEnabled => true;
    }
}

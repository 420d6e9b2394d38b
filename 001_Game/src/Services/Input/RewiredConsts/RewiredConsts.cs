/*
 * Gives names to the integer ids that Rewired uses for input actions and players, so callers can
 * ask for an action or player by constant instead of by a bare number. Each action constant
 * carries an ActionIdFieldInfo attribute with its category and display name, and each player
 * constant carries a PlayerIdFieldInfo attribute. The actions are grouped by game state
 * (exploring, interacting, choices, inventory, UI, melee, gun and bike combat, and the map), but
 * their values do not follow declaration order.
 */
namespace Services.Input.RewiredConsts
{
    /// <summary>
    /// The values are const, so C# copies them into every call site at compile time. Each value
    /// must keep matching its action id in the Rewired input data, and changing one means
    /// rebuilding everything that references it.
    /// </summary>
    public static class Action
    {
        /// <summary>
        /// Id 0 sits in the Default category outside any game-state group. Id 4 is absent, so Run
        /// below jumps from 3 to 5, and code must not treat these ids as a dense range or index
        /// arrays by them.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Action0")]
        public const int Action0 = 0;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for explore state", friendlyName = "Horizontal movement")]
        public const int Horizontal_movement = 1;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for explore state", friendlyName = "Vertical movement")]
        public const int Vertical_movement = 2;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for explore state", friendlyName = "Open interaction")]
        public const int Open_interaction = 3;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for explore state", friendlyName = "Run")]
        public const int Run = 5;
        /// <summary>
        /// Open_inventory is listed with the exploration inputs but takes 21, past the UI block of
        /// 17 to 20, so category and numeric range do not line up.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for explore state", friendlyName = "Open inventory")]
        public const int Open_inventory = 21;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for a basic interaction", friendlyName = "Close interaction")]
        public const int Close_interaction = 6;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for a basic interaction", friendlyName = "Talk to")]
        public const int Talk_to = 7;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for a basic interaction", friendlyName = "Look at")]
        public const int Look_at = 8;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for a basic interaction", friendlyName = "Touch")]
        public const int Touch = 9;
        /// <summary>
        /// The four options are declared from Option4 down, yet their ids rise with the option
        /// number: Option1 is 10 and Option4 is 13, so option n has id 9 + n.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Choice", friendlyName = "Option4")]
        public const int Option4 = 13;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Choice", friendlyName = "Option3")]
        public const int Option3 = 12;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Choice", friendlyName = "Option2")]
        public const int Option2 = 11;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Choice", friendlyName = "Option1")]
        public const int Option1 = 10;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inventory", friendlyName = "Cancel")]
        public const int Cancel = 14;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inventory", friendlyName = "Combine")]
        public const int Combine = 15;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inventory", friendlyName = "Use")]
        public const int Use = 16;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Action1")]
        public const int UIHorizontal = 17;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "UIVertical")]
        public const int UIVertical = 18;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "UISubmit")]
        public const int UISubmit = 19;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "UICancel")]
        public const int UICancel = 20;
        /// <summary>
        /// UIPause shares the UI category but takes 38, outside the 17 to 20 run of the other UI
        /// actions.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Action1")]
        public const int UIPause = 38;
        /// <summary>
        /// Melee ids run from 24 to 26 and then 28 and 29, with 27 unused; the later melee actions
        /// sit at 39 and at 45 to 49.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "PrimaryAttack")]
        public const int MeleePrimaryAttack = 24;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Run for combat")]
        public const int MeleeRun = 25;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Jump button for combat")]
        public const int MeleeJump = 26;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Melee grab action")]
        public const int MeleeGrab = 28;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Change between melee and gunfight")]
        public const int ChangeFightMode = 29;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Strong attack")]
        public const int MeleeStrongAttack = 39;
        /// <summary>
        /// Melee movement uses four separate directional actions, 45 to 48. Exploration and gun
        /// combat instead each use one horizontal and one vertical axis action.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Horizontal move to left")]
        public const int MeleeMoveLeft = 45;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Horizontal move to right")]
        public const int MeleeMoveRight = 46;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Vertical move to up")]
        public const int MeleeMoveUp = 47;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Vertical move to down")]
        public const int MeleeMoveDown = 48;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Inputs for melee combat", friendlyName = "Special attack")]
        public const int MeleeSpecialAttack = 49;
        /// <summary>
        /// Gun combat has its own movement and mode-switch ids, 33 to 35, apart from the melee
        /// ChangeFightMode at 29, so looking up one fight mode never returns the other's action.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat with guns", friendlyName = "Shot a bullet")]
        public const int CombatGun_Shot = 32;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat with guns", friendlyName = "Horizontal movement in gun fight")]
        public const int CombatGun_HorizontalMovement = 33;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat with guns", friendlyName = "Vertical movement in gun fight")]
        public const int CombatGun_VerticalMovement = 34;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat with guns", friendlyName = "Change to gun fight")]
        public const int CombatGun_ChangeFightMode = 35;
        /// <summary>
        /// The bike combat actions take the contiguous ids 40 to 44.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat in bikes", friendlyName = "Action1")]
        public const int HorizontalBike = 40;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat in bikes", friendlyName = "Action1")]
        public const int VerticalBike = 41;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat in bikes", friendlyName = "Action1")]
        public const int ShootLeft = 42;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat in bikes", friendlyName = "Action1")]
        public const int ShootRight = 43;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Combat in bikes", friendlyName = "Action1")]
        public const int Turbo = 44;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Category for map actions", friendlyName = "Open a map")]
        public const int OpenMap = 50;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Category for map actions", friendlyName = "Close the map")]
        public const int CloseMap = 51;
    }

    /// <summary>
    /// Player ids are a separate space from action ids, and Player0 and Action0 are both 0, so each
    /// value must go to the matching kind of Rewired lookup.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// System is set far from Player0's 0, so it cannot collide with a low player index.
        /// </summary>
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
        public const int System = 9999999;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player0")]
        public const int Player0 = 0;
    }
}

/*
 * Holds feature switches as const bools; the compiler bakes their values into the code that reads
 * them, so changing one takes a rebuild. Three of the ten are on: COMBAT_CAMERA,
 * DIAGONAL_MOVEMENT_CHECK_LIMIT and SHOW_PICK_ITEM_HINT.
 */
namespace Game.Scripts.Development
{
    public static class FeatureFlag
    {
        public const bool EFFECT_CHANGE_SCENE_SCENES_DROPDOWN = false;
        public const bool COMBAT_CAMERA = true;
        public const bool COMBAT_CAMERA_ZOOM = false;
        public const bool LANDING_FAST_TRANSITIONS = false;
        public const bool RUN_WHILE_COMBAT = false;
        public const bool DIAGONAL_MOVEMENT_CHECK_LIMIT = true;
        public const bool POISON_ENEMY_LOOP_SOUND = false;
        public const bool NOTIFY_COMPLETED_OBJECTIVES = false;
        
        public const bool EXPLODE_AND_SHOW_BONES = false;
        public const bool SHOW_PICK_ITEM_HINT = true;
    }
}

/*
 * Gives combat code Unity layer indices and layer masks, looked up by name the first time each is
 * read and then served from a private static field. Every property compares its field with the
 * NO_VALUE sentinel, calls LayerMask.NameToLayer for an index or LayerMask.GetMask for a mask,
 * stores the result and returns it, so later reads skip the name lookup. Index properties give a
 * layer number to compare with GameObject.layer, while mask properties give a bit mask for
 * Physics2D queries and contact filters. Nested classes hold plain sorting layer and tag names.
 */
using UnityEngine;

namespace Game.Combat.Common
{
    public static class CombatLayers
    {
        /// <summary>
        /// These strings must match the layer names in the project's settings. For a name that
        /// doesn't match, NameToLayer returns -1 and GetMask leaves that layer out of the mask.
        /// </summary>
        public const string DEFAULT_NAME = "Default";
        public const string SCENARIO_NAME = "Scenario";
        public const string HURTBOX_NAME = "HurtBox";
        public const string INTERACTIVE_ELEMENTS = "InteractiveElements";
        public const string FEET = "Feet";
        public const string SHADOW_NAME = "Shadow";
        public const string CLIFF_NAME = "Cliff";
        private const string OBJECT_REFLECT = "ObjectReflect";
        private const string REFLECTING_SURFACE = "ReflectingSurface";
        private const string PICKABLE_NAME = "Pickable";
        private const string INVISIBLE_WALL = "InvisibleAirHitWall";
        /// <summary>
        /// Sentinel meaning "not looked up yet". No lookup here can return it: NameToLayer yields 0
        /// to 31, or -1 for an unknown name, and these masks have only a few bits set. A missing
        /// layer is therefore cached as -1 or 0 and not looked up again.
        /// </summary>
        private const int NO_VALUE = -999;
        
        /// <summary>
        /// Returns an index, not a mask. For a layer at position 9 this returns 9, while the
        /// matching mask would be 1 &lt;&lt; 9 = 512.
        /// </summary>
        public static int DEFAULT_INDEX
        {
            get
            {
                if (_defaultIndex == NO_VALUE)
                {
                    _defaultIndex = LayerMask.NameToLayer(DEFAULT_NAME);
                }

                return _defaultIndex;
            }
        }

        /// <summary>
        /// Despite its name, this is a layer index. HitBox.GetCollidingHurtBox compares it with
        /// gameObject.layer, while HURTBOX_MASK feeds the Physics2D casts.
        /// </summary>
        public static int HURT_BOX_MASK_INDEX
        {
            get
            {
                if (_hurtBoxMaskIndex == NO_VALUE)
                {
                    _hurtBoxMaskIndex = LayerMask.NameToLayer(HURTBOX_NAME);
                }

                return _hurtBoxMaskIndex;
            }
        }
        
        public static int SHADOW_LAYER_INDEX
        {
            get
            {
                if (_shadowIndex == NO_VALUE)
                {
                    _shadowIndex = LayerMask.NameToLayer(SHADOW_NAME);
                }

                return _shadowIndex;
            }
        }
        
        public static int OBJECT_REFLECT_LAYER
        {
            get
            {
                if (_objectReflectIndex == NO_VALUE)
                {
                    _objectReflectIndex = LayerMask.NameToLayer(OBJECT_REFLECT);
                }

                return _objectReflectIndex;
            }
        }
        
        public static int SCENARIO_LAYER_INDEX
        {
            get
            {
                if (_scenarioIndex == NO_VALUE)
                {
                    _scenarioIndex = LayerMask.NameToLayer(SCENARIO_NAME);
                }

                return _scenarioIndex;
            }
        }
        
        public static int CLIFF_LAYER_INDEX
        {
            get
            {
                if (_cliffIndex == NO_VALUE)
                {
                    _cliffIndex = LayerMask.NameToLayer(CLIFF_NAME);
                }

                return _cliffIndex;
            }
        }
        
        public static int PICKABLE_LAYER_INDEX
        {
            get
            {
                if (_pickableIndex == NO_VALUE)
                {
                    _pickableIndex = LayerMask.NameToLayer(PICKABLE_NAME);
                }

                return _pickableIndex;
            }
        }
        
        public static int INVISIBLE_WALL_INDEX
        {
            get
            {
                if (_invisibleWallIndex == NO_VALUE)
                {
                    _invisibleWallIndex = LayerMask.NameToLayer(INVISIBLE_WALL);
                }

                return _invisibleWallIndex;
            }
        }
        
        /// <summary>
        /// Bit mask for the hurt box layer alone. HitBox.OverlappingHurtBoxesFor uses it as the
        /// layerMask of its box cast.
        /// </summary>
        public static int HURTBOX_MASK
        {
            get
            {
                if (_hurtBoxMask == NO_VALUE)
                {
                    _hurtBoxMask = LayerMask.GetMask(HURTBOX_NAME);
                }

                return _hurtBoxMask;
            }
        }
        
        /// <summary>
        /// Used by HitBox.GetOverlappingFootFor in a ContactFilter2D. Colliders found there must
        /// also carry the Tags.FEET tag to count.
        /// </summary>
        public static int FEET_MASK
        {
            get
            {
                if (_feetMask == NO_VALUE)
                {
                    _feetMask = LayerMask.GetMask(FEET);
                }

                return _feetMask;
            }
        }

        /// <summary>
        /// GetMask ORs the bits of both names, so a query with this mask hits colliders on either
        /// layer. With layers 9 and 12, the value would be 512 | 4096 = 4608.
        /// </summary>
        public static int HURTBOX_PLUS_INTERACTIVE_ELEMENTS_MASK
        {
            get
            {
                if (_hurtBoxPlusInteractiveElementsMask == NO_VALUE)
                {
                    _hurtBoxPlusInteractiveElementsMask = LayerMask.GetMask(HURTBOX_NAME, INTERACTIVE_ELEMENTS);
                }

                return _hurtBoxPlusInteractiveElementsMask;
            }
        }
        
        /// <summary>
        /// Built from the WALL name array. The static initializer sets that array before any static
        /// member of this class is used, so it is never read empty here.
        /// </summary>
        public static int WALL_MASK
        {
            get
            {
                if (_wallMask == NO_VALUE)
                {
                    _wallMask = LayerMask.GetMask(WALL);
                }

                return _wallMask;
            }
        }
        
        public static int WALL_PLUS_SCENARIO_MASK
        {
            get
            {
                if (_wallPlusScenarioMask == NO_VALUE)
                {
                    _wallPlusScenarioMask = LayerMask.GetMask(WALL_PLUS_SCENARIO);
                }

                return _wallPlusScenarioMask;
            }
        }
        
        /// <summary>
        /// SceneLimits picks this mask when invisible walls should also stop a linecast. It is
        /// WALL_PLUS_SCENARIO's three names plus InvisibleAirHitWall.
        /// </summary>
        public static int INVISIBLE_PLUS_ALL_WALLS_MASK
        {
            get
            {
                if (_invisibleAirWallHitPlusOtherOnes == NO_VALUE)
                {
                    _invisibleAirWallHitPlusOtherOnes = LayerMask.GetMask(INVISIBLE_PLUS_ALL_WALLS);
                }

                return _invisibleAirWallHitPlusOtherOnes;
            }
        }

        public static int REFLECTING_SURFACE_LAYER_MASK
        {
            get
            {
                if (_reflectingSurfaceMask == NO_VALUE)
                {
                    _reflectingSurfaceMask = LayerMask.GetMask(REFLECTING_SURFACE);
                }

                return _reflectingSurfaceMask;
            }
        }
        
        public static int CLIFF_LAYER_MASK
        {
            get
            {
                if (_cliffMask == NO_VALUE)
                {
                    _cliffMask = LayerMask.GetMask(CLIFF_NAME);
                }

                return _cliffMask;
            }
        }
        
        public static int PICKABLE_LAYER_MASK
        {
            get
            {
                if (_pickableMask == NO_VALUE)
                {
                    _pickableMask = LayerMask.GetMask(PICKABLE_NAME);
                }

                return _pickableMask;
            }
        }
        
        
        /// <summary>
        /// Name arrays passed to GetMask; their order doesn't matter because GetMask only combines
        /// bits. The two longer lists repeat these names rather than referring to this array, so a
        /// new wall layer has to be added to each list.
        /// </summary>
        private static readonly string[] WALL = {
            "Wall",
            "WallPlayer"
        };
        
        private static readonly string[] WALL_PLUS_SCENARIO  = {
            "WallPlayer",
            "Wall",
            "Scenario"
        };
        
        private static readonly string[] INVISIBLE_PLUS_ALL_WALLS = {
            "WallPlayer",
            "Wall",
            "Scenario",
            "InvisibleAirHitWall"
        };
        
        /// <summary>
        /// One cache per property, each starting at NO_VALUE and overwritten on the first read of
        /// its property. Nothing in this class resets them.
        /// </summary>
        private static int _defaultIndex = NO_VALUE;
        private static int _scenarioIndex = NO_VALUE;
        private static int _hurtBoxMaskIndex = NO_VALUE;
        private static int _objectReflectIndex = NO_VALUE;
        private static int _shadowIndex = NO_VALUE;
        private static int _cliffIndex = NO_VALUE;
        private static int _pickableIndex = NO_VALUE;
        private static int _invisibleWallIndex = NO_VALUE;
        
        private static int _hurtBoxMask = NO_VALUE;
        private static int _reflectingSurfaceMask = NO_VALUE;
        private static int _hurtBoxPlusInteractiveElementsMask = NO_VALUE;
        private static int _wallMask = NO_VALUE;
        private static int _wallPlusScenarioMask = NO_VALUE;
        private static int _invisibleAirWallHitPlusOtherOnes = NO_VALUE;
        private static int _feetMask = NO_VALUE;
        private static int _cliffMask = NO_VALUE;
        private static int _pickableMask = NO_VALUE;

        /// <summary>
        /// Sorting layer names, kept as plain strings. Unlike the physics layers above, they are
        /// not looked up or cached.
        /// </summary>
        public static class SortingLayers
        {
            public  const string DEFAULT = "Default";
            public  const string BACKGROUND = "Background";
            public  const string BACK_SCENARIO = "BackScenario";
            public  const string SCENARIO = "Scenario";
            public  const string FRONT_SCENARIO = "FrontScenario";
            public const string CINEMATICS = "Cinematics";
            public  const string GUI = "GUI";
        }

        /// <summary>
        /// FEET is checked by HitBox.GetOverlappingFootFor on top of the FEET_MASK layer filter.
        /// </summary>
        public static class Tags
        {
            public const string FEET = "Feet";
            public const string AIRS_LABYRINTH_DOOR = "Airs_Labyrinth_Door";
        }
    }
}

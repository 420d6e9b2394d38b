/*
 * Drives a corridor of combat blocks as a state machine that is also the director the blocks
 * report to. Initialize builds two invisible trigger walls, links the children of "Blocks" into a
 * chain and picks the starting block. Start rescans navigation, sets the camera size and may move
 * the player in debug builds. Blocks call OnReachedNextBlock to enter "Combating" and OnCompleted
 * to advance, which goes back to "ReadyToNext" or ends the level after the last block. Each late
 * update keeps the walls and camera limits in step with the current block.
 */
using Game.NonPlayableCharacters;
using Game.Scripts.Camera;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class CombatCorridorFlow : StateMachineMB, ICorridorCombatDirector
    {
        /// <summary>
        /// Read only by GetInitialBlockIndex, in debug builds with no checkpoint, and clamped to
        /// the last block index.
        /// </summary>
        [HideInInspector]
        [Tooltip("Only work in editor mode")]
        [Range(0, 10)]
        public int testInitialBlockIndex;
        
        private const float INITIAL_ORTHOGRAPHIC_SIZE = 11.25f;
        
        public CorridorBlock CurrentBlock { get; private set; } 
        /// <summary>
        /// Null while the first block is current, since its previous link is null.
        /// </summary>
        public CorridorBlock PreviousBlock => CurrentBlock.previous;
        
        /// <summary>
        /// Optional component on this object; every call through it is null-checked, so the flow
        /// runs without one.
        /// </summary>
        private ICorridorBlockCallback _corridorCallback;

        private BoxCollider2D _invisibleLeftWall;
        private BoxCollider2D _invisibleRightWall;

        /// <summary>
        /// Order matters here. The callback must be fetched before the blocks are linked, because
        /// picking the first block asks it for a reached checkpoint. The walls must exist before
        /// any late update uses them.
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            GenerateInvisibleWalls();
            _corridorCallback = GetComponent<ICorridorBlockCallback>();
            InitializeLinkedCorridorBlocks();
            SetCurrentState("ReadyToNext");
        }

        protected override void Start()
        {
            base.Start();
            ConfigureNavigationGraph();
            CameraGroup freeCamera = SelectorsManager.CameraGroup;

            if (freeCamera)
            {
                freeCamera.OrthographicSize = INITIAL_ORTHOGRAPHIC_SIZE;
            }

            _corridorCallback?.OnStarted();
            
            // True in release builds or after a checkpoint, and then Start ends here; the debug
            // jump below runs only in a debug build with no checkpoint.
            var continueDebug = !Debug.isDebugBuild || (_corridorCallback != null && _corridorCallback.ReachedACheckpoint());
            if (continueDebug)
            {
                return;
            }
            
            Debug.Log("[COMBAT CORRIDOR] CONTINUE WITH DEBUG SETTING");
            
            // Index 0 means a normal start, so the player stays where the scene placed them.
            if (GetInitialBlockIndex() == 0)
            {
                return;
            }
                
            var playerTr = SelectorsManager.Player.transform;
            Transform debugStartingPoint = CurrentBlock.transform.Find("DebugStartingPoint");
            // Without a "DebugStartingPoint" child, the player goes 5 units left of and 20 units
            // below the block's top-left anchor.
            Vector3 newPlayerPosition = debugStartingPoint ? debugStartingPoint.position : CurrentBlock.TopLeftAnchor.position + new Vector3(-5, -20);
            playerTr.position = newPlayerPosition;

            SelectorsManager.CameraGroup.Position = playerTr.position;
            _corridorCallback?.OnDebugInitializationDone();
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);
            // Any added state that can be configured with a director gets this flow, which lets
            // states drive the blocks through it.
            if (state is IConfigurable<ICorridorCombatDirector> configurable)
            {
                configurable.Configure(this);
            }
        }

        /// <summary>
        /// Expects a "Blocks" child whose children each carry a CorridorBlock, in play order. With
        /// three blocks, block 0 gets no previous and block 1 as next, and block 2 gets block 1 and
        /// no next. The current block is set directly here, without the callback or a state change.
        /// </summary>
        private void InitializeLinkedCorridorBlocks()
        {
            Transform corridorBlocks = transform.Find("Blocks");
            var totalCorridorBlock = corridorBlocks.childCount;

            for (int i = 0; i < totalCorridorBlock; i++)
            {
                var corridorBlock = corridorBlocks.GetChild(i).GetComponent<CorridorBlock>();

                var next = i < totalCorridorBlock - 1 ? corridorBlocks.GetChild(i + 1).GetComponent<CorridorBlock>() : null;

                var previous = i == 0 ? null : corridorBlocks.GetChild(i - 1).GetComponent<CorridorBlock>();

                corridorBlock.Initialize(this, previous, next);
            }

            Debug.Log("[COMBAT CORRIDOR] Current block set at initialize");
            
            CurrentBlock = corridorBlocks.GetChild(GetInitialBlockIndex()).GetComponent<CorridorBlock>();
        }

        /// <summary>
        /// Both walls are triggers 3 wide and 100 tall on the invisible wall layer, created as new
        /// root objects. RefreshCameraLimits places them and ExtendedLateUpdate switches them on or
        /// off.
        /// </summary>
        private void GenerateInvisibleWalls()
        {
            var left = new GameObject("LeftInvisibleWall");
            left.layer = CombatLayers.INVISIBLE_WALL_INDEX;
            
            var leftInvisibleWall = left.AddComponent<BoxCollider2D>();
            leftInvisibleWall.isTrigger = true;
            leftInvisibleWall.size = new Vector2(3, 100);
            
            var right = new GameObject("RightInvisibleWall");
            right.layer = CombatLayers.INVISIBLE_WALL_INDEX;
            
            var rightInvisibleWall = right.AddComponent<BoxCollider2D>();
            rightInvisibleWall.isTrigger = true;
            rightInvisibleWall.size = new Vector2(3, 100);

            _invisibleLeftWall = leftInvisibleWall;
            _invisibleRightWall = rightInvisibleWall;
        }

        /// <summary>
        /// A reached checkpoint wins, then the inspector index in debug builds, else 0. With four
        /// blocks and testInitialBlockIndex 7, the clamp gives 3.
        /// </summary>
        private int GetInitialBlockIndex()
        {
            if (_corridorCallback != null && _corridorCallback.ReachedACheckpoint())
            {
                return _corridorCallback.ReachedCheckpointIndex();
            }
            
            if (Debug.isDebugBuild)
            {
                Transform corridorBlocks = transform.Find("Blocks");
                var corridorBlocksTotal = corridorBlocks.childCount;
                return Mathf.Clamp(testInitialBlockIndex, 0, corridorBlocksTotal - 1);
            }

            return 0;
        }

        /// <summary>
        /// Wall activity follows the current block's flags on each late update; limits and wall
        /// positions refresh only while the block asks for it.
        /// </summary>
        protected override void ExtendedLateUpdate()
        {
            base.ExtendedLateUpdate();

            _invisibleLeftWall.gameObject.SetActive(CurrentBlock.needsLeftInvisibleWalls);
            _invisibleRightWall.gameObject.SetActive(CurrentBlock.needsRightInvisibleWalls);

            if (!CurrentBlock.NeedsToUpdateCameraBounds)
            {
                return;
            }
            
            RefreshCameraLimits();
        }

        /// <summary>
        /// The index must point at an existing child of "Blocks".
        /// </summary>
        public void SetCurrentBlock(int blockIndex)
        {
            var corridorBlock = transform.Find("Blocks").GetChild(blockIndex).GetComponent<CorridorBlock>();
            SetCurrentBlock(corridorBlock);
        }
        
        /// <summary>
        /// Only swaps the reference, notifies the callback and re-enters "ReadyToNext"; preparing
        /// the block is left to that state.
        /// </summary>
        public void SetCurrentBlock(CorridorBlock corridorBlock)
        {
            CurrentBlock = corridorBlock;
            _corridorCallback?.OnCurrentBlockChanged(CurrentBlock);
            Debug.Log($"SET CURRENT BLOCK {corridorBlock}");
            SetCurrentState("ReadyToNext");
        }

        /// <summary>
        /// Left and Bottom take the lower, and Top the higher, of the block anchor and what the
        /// screen shows now, so the limits never cut off the area already in view. Right is not set
        /// here; StartPrepare sets it. The walls sit just outside the limits: with Left at 10, the
        /// 3-wide left wall is centered at 8.5, so its inner edge lies on 10.
        /// </summary>
        public void RefreshCameraLimits()
        {
            var freeCameraLimits = SelectorsManager.FreeCameraLimits;
            var topLeftCorner = CurrentBlock.TopLeftAnchor.position;
            var bottomRightCorner = CurrentBlock.BottomRightAnchor.position;
            var screenBounds = ScreenBounds.Get(true);
            var cameraLeftLimit = screenBounds.left;
            var cameraBottomLimit = screenBounds.bottom;
            var cameraTopLimit = screenBounds.top;

            var newCameraLeftLimit = Mathf.Min(topLeftCorner.x, cameraLeftLimit);
            freeCameraLimits.Left = newCameraLeftLimit;
            var newTopLimit = Mathf.Max(topLeftCorner.y, cameraTopLimit);
            freeCameraLimits.Top = newTopLimit;
            var newBottomLimit = Mathf.Min(bottomRightCorner.y, cameraBottomLimit);
            freeCameraLimits.Bottom = newBottomLimit;

            _invisibleLeftWall.transform.position = new Vector3(freeCameraLimits.Left - _invisibleLeftWall.size.x * 0.5f,
                screenBounds.center.y);

            _invisibleRightWall.transform.position = new Vector3(freeCameraLimits.Right + _invisibleRightWall.size.x * 0.5f,
                screenBounds.center.y);
        }

        /// <summary>
        /// Rescans navigation only for blocks flagged to need it, before the callback and the
        /// switch into "Combating".
        /// </summary>
        public void OnReachedNextBlock(CorridorBlock corridorBlock)
        {
            if (corridorBlock.needsPathFindingScan)
            {
                ConfigureNavigationGraph();
            }
            
            _corridorCallback?.OnBlockReached(corridorBlock);
            SetCurrentState("Combating");
        }

        /// <summary>
        /// Disables the block before the finished one, so the block that just finished stays active
        /// while the next one is prepared. After the last block, the level-finished event goes out,
        /// the callback is told, and the state is left as it is.
        /// </summary>
        public void OnCompleted()
        {
            if (PreviousBlock)
            {
                PreviousBlock.Dispose();
            }

            if (CurrentBlock.next)
            {
                SetCurrentBlock(CurrentBlock.next);
            }
            else
            {
                EventQueue.instance.NotifyEventAsync("Combat_Level_Finished", null);
                _corridorCallback?.OnFinished();
            }
        }

        /// <summary>
        /// Linear search over the children of "Blocks", matched by GameObject; returns -1 for a
        /// block that is not a child.
        /// </summary>
        public int GetCorridorBlockIndex(CorridorBlock corridorBlock)
        {
            Transform corridorBlocks = transform.Find("Blocks");
            var corridorBlocksTotal = corridorBlocks.childCount;
            for (int i = 0; i < corridorBlocksTotal; i++)
            {
                var block = corridorBlocks.GetChild(i).gameObject;
                if (corridorBlock.gameObject == block.gameObject)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Shared by Start and OnReachedNextBlock.
        /// </summary>
        private static void ConfigureNavigationGraph()
        {
            SelectorsManager.navigationGraph.Scan();
        }
    }
}

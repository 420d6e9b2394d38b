/*
 * Base for one section of a combat corridor: a rectangle given by two camera anchor children, plus
 * an ordered list of waves fought one after another. The director links blocks through Initialize.
 * StartPrepare sets the right camera limit, prepares the current wave and shows the block, and
 * StartFight starts that wave. UpdateFight, called repeatedly, advances through the waves and
 * tells the director when none remain. The block hides itself in Awake and again in Dispose.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public abstract class CorridorBlock : MonoBehaviour
    {
        public const string CAMERA_ANCHORS_NAME = "CameraAnchors";
        public const string TOP_LEFT_ANCHOR_NAME = "TopLeft";
        public const string BOTTOM_RIGHT_ANCHOR_NAME = "BottomRight";
        public const string ENEMIES_NAME = "Enemies";

        /// <summary>
        /// Looked up by path on every access, so a block needs "CameraAnchors/TopLeft" and
        /// "CameraAnchors/BottomRight" children.
        /// </summary>
        public Transform TopLeftAnchor => transform.Find($"{CAMERA_ANCHORS_NAME}/{TOP_LEFT_ANCHOR_NAME}");
        public Transform BottomRightAnchor => transform.Find($"{CAMERA_ANCHORS_NAME}/{BOTTOM_RIGHT_ANCHOR_NAME}");

        /// <summary>
        /// Width and height come out positive when top-left is above and left of bottom-right:
        /// anchors at (0,10) and (40,0) give (40,10).
        /// </summary>
        public Vector2 Size
        {
            get
            {
                Vector3 topLeftPosition = TopLeftAnchor.position;
                Vector3 bottomRightPosition = BottomRightAnchor.position;
                
                return new Vector2(bottomRightPosition.x - topLeftPosition.x, topLeftPosition.y - bottomRightPosition.y);
            }
        }

        /// <summary>
        /// The midpoint of the anchors: with (0,10) and (40,0), a width of 40 and a height of -10
        /// give (0+20, 0+5) = (20,5).
        /// </summary>
        public Vector2 CenterPos
        {
            get
            {
                Vector3 topLeftPosition = TopLeftAnchor.position;
                Vector3 bottomRightPosition = BottomRightAnchor.position;

                var width = bottomRightPosition.x - topLeftPosition.x;
                var height = bottomRightPosition.y - topLeftPosition.y;
                
                return new Vector2(topLeftPosition.x + width * 0.5f,bottomRightPosition.y - height * 0.5f);
            }
        }

        /// <summary>
        /// Null when there are no waves or the index has passed the end; with an empty array,
        /// UpdateFight completes the block at once.
        /// </summary>
        public CorridorWave CurrentWave
        {
            get
            {
                if (corridorWaves == null || _currentWaveIndex > corridorWaves.Length - 1)
                {
                    return null;
                }
                
                return corridorWaves[_currentWaveIndex];
            }
        } 

        public CorridorWave[] corridorWaves;
        
        public bool needsPathFindingScan;
        
        /// <summary>
        /// Set by Initialize; null at the ends of the corridor.
        /// </summary>
        internal CorridorBlock previous;
        internal CorridorBlock next;
        internal ICorridorCombatDirector director;

        public bool NeedsToUpdateCameraBounds { get; set; } = true;

        public bool isCheckpoint;
        public bool needsLeftInvisibleWalls = true;
        public bool needsRightInvisibleWalls = true;

        private int _currentWaveIndex;

        /// <summary>
        /// Blocks start hidden until StartPrepare, and each wave gets this block as its parent.
        /// This relies on corridorWaves having been filled by OnValidate in the editor.
        /// </summary>
        private void Awake()
        {
            gameObject.SetActive(false);
            
            foreach (var corridorWave in corridorWaves)
            {
                corridorWave.SetParentBlock(this);
            }
        }

        /// <summary>
        /// Collects every wave below this block in hierarchy order, which becomes the fight order.
        /// </summary>
        private void OnValidate()
        {
            corridorWaves = GetComponentsInChildren<CorridorWave>();
        }

        public virtual void Initialize(ICorridorCombatDirector director, CorridorBlock previous, CorridorBlock next)
        {
            this.director = director;
            this.previous = previous;
            this.next = next;
        }

        /// <summary>
        /// The right camera limit becomes the block's right edge. Only the current wave is prepared
        /// here; later waves are prepared when UpdateFight reaches them.
        /// </summary>
        public virtual void StartPrepare()
        {
            SelectorsManager.FreeCameraLimits.Right = BottomRightAnchor.position.x;

            var corridorWave = CurrentWave;
            if (corridorWave)
            {
                corridorWave.Prepare();
            }
            
            GetComponent<ICorridorBlockListener>()?.OnStartPrepare();

            gameObject.SetActive(true);
        }

        public virtual void UpdatePrepare()
        {
        }

        public virtual void StartFight()
        {
            var corridorWave = CurrentWave;
            if (corridorWave)
            {
                corridorWave.StartWave();
            }

            GetComponent<ICorridorBlockListener>()?.OnStartFight();

        }

        /// <summary>
        /// With waves A and B: when A completes, it is finished and B is prepared and started in
        /// the same call. When B completes, the index stays on B, OnCompleted runs and the director
        /// advances.
        /// </summary>
        public void UpdateFight()
        {
            var corridorWave = CurrentWave;
            
            if (corridorWave == null)
            {
                this.director.OnCompleted();
                return;
            }
            
            corridorWave.PerformUpdate();
            
            if (!corridorWave.IsCompleted())
            {
                return;
            }
            
            CurrentWave.OnFinished();
            
            if (_currentWaveIndex < corridorWaves.Length - 1)
            {
                _currentWaveIndex++;
                
                CurrentWave.Prepare();
                CurrentWave.StartWave();
                return;
            }

            this.OnCompleted();
            director.OnCompleted();
        }

        protected virtual void OnCompleted()
        {
        }

        /// <summary>
        /// Only hides the block; its wave index and links stay as they are.
        /// </summary>
        public void Dispose()
        {
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Uses a "CheckpointPosition" child if there is one, else the center with z 0.
        /// </summary>
        public Vector3 GetCheckpointPosition()
        {
            var greyBall = transform.Find("CheckpointPosition");
            if (greyBall)
            {
                return greyBall.position;
            }
            
            return CenterPos;
        }

        /// <summary>
        /// Falls back to the player's current position when there is no "CheckpointCameraPosition"
        /// child.
        /// </summary>
        public Vector3 GetCheckpointCameraPosition()
        {
            var checkpointCameraTr = transform.Find("CheckpointCameraPosition");
            if (!checkpointCameraTr)
            {
                return SelectorsManager.Player.transform.position;
            }
            return checkpointCameraTr.position;
        }

        /// <summary>
        /// Draws the four edges of the rectangle spanned by the two anchors in the editor.
        /// </summary>
        private void OnDrawGizmos()
        {
            var color = new Color(0.98f, 0.72f, 0.34f);
            Vector3 topLeftPosition = TopLeftAnchor.position;
            Vector3 bottomRightPosition = BottomRightAnchor.position;
            var bottomLeftPosition = bottomRightPosition - new Vector3(0, bottomRightPosition.y - topLeftPosition.y);
            var topRightPosition = topLeftPosition + new Vector3(0,  bottomRightPosition.y - topLeftPosition.y);
            
            Gizmos.color = color;
            Gizmos.DrawLine(topLeftPosition, bottomLeftPosition);
            Gizmos.DrawLine(bottomLeftPosition, bottomRightPosition);
            Gizmos.DrawLine(bottomRightPosition, topRightPosition);
            Gizmos.DrawLine(topRightPosition, topLeftPosition);
        }
    }
}

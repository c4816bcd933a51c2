using Lightning.Enums;
using Lightning.Utils;
using UnityEngine;
using System.Collections.Generic;
using System;
using Lightning.Strike;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Lightning.Interfaces;

namespace Lightning
{
    /// <summary>
    /// This class encapsulate Unity3d - specific functionality like MonoBehaviour,
    /// mesh creation and so on.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class LightningObject : MonoBehaviour
    {
        #region Gizmos helper
        internal delegate UnityEngine.GameObject GetSelectionFunc();
        /// <summary>
        /// Defaults to returning null, so gizmo selection checks simply fail unless a helper
        /// replaces this.
        /// </summary>
        internal static GetSelectionFunc GetSelection = delegate() { return null; };
        internal static IGizmosHelper GizmosHelper = null;

        internal const string DefaultGizmoIconPath = "../Lightning/Resources/Gizmos/LightningObject Icon.png";

        internal static string GizmoIconPath
        {
            get { return GizmosHelper == null ? DefaultGizmoIconPath : GizmosHelper.GizmosIconPath; }
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Lightning remaining time (in seconds). Reaches zero - lightning becomes invisible (or respawn again in case of second mode)
        /// </summary>
        private float   currentTime = 1;

        /// <summary>
        /// Strike segments generations count.
        /// 3 of complexity - is quiet fast to calculate (8 struct size elements, ~52 vertices), suitable for gameplay
        /// 4 - visually reliable (~108 elements, ~201 vertices), suitable for offline renders and video content
        /// </summary>
        [SerializeField]
        internal int    complexityLevel = 5;

        /// <summary>
        /// Sub-generation spawning rate. If equals 1, then all segments will be divided into fork-like childs.
        /// 3..5 works better, it's the best tradeoff at a visual appearance of the lightning between
        /// the number of primitives and the amount of computations
        /// </summary>
        [SerializeField]
        internal int    generationsCount;

        /// <summary>
        /// Offset strength amount. (0, 1) range.
        /// 0.35 - 0.4 works fine for large scale scenes, 0.1 - 0.2 is perfect for small and/or complex procedural scenes
        /// </summary>
        [SerializeField]
        public float    NormalOffsetAmountFactor    = 0.1F;

        /// <summary>
        /// Determines small sub-childs forks length. (0,1) range. 0.6 to 0.7741 were found experimentally, as perfect 
        /// </summary>
        [SerializeField]
        public float    SubGenerationMagnitude      = 0.7F;

        /// <summary>
        /// Determines how long will the lightning is visible to viewer (in seconds)
        /// </summary>
        [SerializeField]
        public float    LightningDuration           = 1;

        [SerializeField]
        public Transform            Target;

        /// <summary>
        /// Should the electric arc rotate so that it always looks at the camera
        /// </summary>
        [SerializeField]
        public bool                 OrientUpToCamera;

        /// <summary>
        /// Lightning delay timer update type (StandartTime recommended equals standart Unity Time.deltaTime)
        /// </summary>
        [SerializeField]
        public UpdateType           UpdateTimeMethodType;

        /// <summary>
        /// Used if you call Update(deltaTime) with own deltaTime (in case of UpdateTimeMethodType == CustomTimer)
        /// </summary>
        [SerializeField]
        public BaseLightningTimer   LightningTimer;

        /// <summary>
        /// Deactivates the game object when the lightning times out
        /// </summary>
        [SerializeField]
        internal bool                       deactivateObjectAfterTimeout = true;

        /// <summary>
        /// Emits lightning strike once (usually as a visual inner element of the VFX), or shutters constantly
        /// (as an autonomous element of atmospheric lighting). Constant shuttering is having more performance costs, 
        /// because of per-frame updates and FPS limitation restrictions. One-time strike is generated at current
        /// frame, and does not retain separate performance costs.
        /// </summary>
        public enum LightningRenderingType
        {
            /// <summary>
            /// Strike is emitted only once, at current frame (consumes slightly processing time). Used as a visual inner element of the VFX effects.
            /// </summary>
            SimpleAndKeepPosition = 0,

            /// <summary>
            /// Constant shuttering strike (each frame lightning emitting - but consumes more CG processing time). Used for dynamic lighting.
            /// </summary>
            ContinuousRestrikeAndFollow = 1,
        }

        [SerializeField]
        internal LightningRenderingType lightningRenderingType;
        [SerializeField]
        internal Transform              mainCameraTransform;

        #endregion

        #region Public properties
        
        public int GenerationCount
        {
            get { return complexityLevel; }
        }

        public int SubGenerationRate
        {
            get { return generationsCount; }
        }

        public LightningRenderingType LightningType
        {
            get { return lightningRenderingType; }
        }

        public Renderer Renderer
        {
            get
            {
                if (cachedRenderer == null)
                    cachedRenderer = gameObject.GetComponent<Renderer>();
                return cachedRenderer;
            }
        }

        public Transform OrientUpTarget
        {
            get { return mainCameraTransform; }
            set { mainCameraTransform = value; }
        }
        #endregion

        #region Public and Unity3d-specific messages
        
        /// <summary>
        /// Start lightning visual effect to target position.
        /// </summary>
        /// <param name="target"></param>
        public void Show(Transform target)
        {
            Target = target;
            ShowFromMeToTarget(Target.position);
        }

        /// <summary>
        /// Start lightning visual effect to world-space position.
        /// </summary>
        /// <param name="wsTarget"></param>
        public void Show(Vector3 wsTarget)
        {
            Target = null;
            ShowFromMeToTarget(wsTarget);
        }

        private void Awake()
        {
            Init();

            // Auto-fires once on load when a Target is already assigned and Show has not been
            // called.
            if (!showCalled && Target != null) Show(Target);
        }

        private void Update()
        {
            // Init runs until it succeeds. The frame that initialises draws nothing.
            if (!isEditorValuesValid || lMesh == null)
            {
                Init();
                return;
            }

            switch (lightningRenderingType)
            {
                case LightningRenderingType.SimpleAndKeepPosition:
                    // A strike that timed out and was left active stays hidden until the next Show.
                    if (positionReturned && !deactivateObjectAfterTimeout) break;

                    // UpdateFading is true once per expiry; for a single strike that ends the
                    // effect.
                    if (UpdateFading())
                    {
                        // Restore must happen before deactivation so the object is back at its
                        // pre-show local pose.
                        RestorePositionAfterShow();
                        NeedDeactivation(this);
                        if (deactivateObjectAfterTimeout) gameObject.SetActive(false);
                        else lMesh.Alpha = 0;
                        return;
                    }

                    // Pins the world pose taken at Show, so a moving parent does not drag the
                    // finished bolt.
                    KeepWorldSpacePositionAndRotation();
                    FadeMesh();
                    break;

                case LightningRenderingType.ContinuousRestrikeAndFollow:
                    // Follows the target each frame, but only rebuilds the mesh when the timer
                    // expires, so LightningDuration is the re-strike interval.
                    if (Target != null) wsEndPoint = Target.position;
                    if (UpdateFading()) GenerateMeshStrike();
                    break;
            }

            // Honest stats calculation. In case when external object, like LightningTimer,
            // is a one-per-project entity (like a singleton) and uses for different external purposes.
            // In case when LightningObject should calculate own Time.deltaTime (for clean standart
            // Unity API), i recommend to use generic delta time calculation and encapsulation,
            // like in UpdatableObject.

            timeUtility.Update();
        }

        #endregion

        #region Private utility methods
        
        internal void Init()
        {
            if (!isEditorValuesValid)
            {
                // Init's procedural lightning object from scratch
                myTransform     = transform;
                lightningMeshFilter     = gameObject.GetComponent<MeshFilter>();
                lightningMeshFilter.hideFlags = HideFlags.NotEditable;

                lMesh = new LightningMesh(lightningMeshFilter, complexityLevel, 
                    generationsCount, NormalOffsetAmountFactor, SubGenerationMagnitude);

                if (mainCameraTransform == null)
                {
                    if (Camera.main == null)
                    {
                        Debug.LogError("Error: there is no main camera at current scene. Please specify main camera transform manually");
                        // Disables the component; isEditorValuesValid stays false, so Init is
                        // retried if the component is enabled again.
                        base.enabled = false;
                        return;
                    }
                    mainCameraTransform = Camera.main.transform;
                }

                // Negative so the first UpdateFading call in continuous mode strikes immediately.
                currentTime         = -1;
                positionReturned    = true;
                isEditorValuesValid = true;
            }
        }
        
        private void GenerateMeshStrike()
        {        	  
        	// The local end point is recomputed only when the transform has moved; otherwise the
        	// cached value is reused.
        	if(myTransform.hasChanged)
            	lsEndPoint = myTransform.InverseTransformPoint(wsEndPoint);
        	
            if (OrientUpToCamera)
            {
                // The camera position is taken into local space because the mesh is built in local
                // space.
                Vector3 cameraDirection = myTransform.InverseTransformPoint(mainCameraTransform.position);
                MathUtils.FastNormalize(ref cameraDirection);
                lMesh.Update(lsStartPoint, lsEndPoint, cameraDirection, NormalOffsetAmountFactor, SubGenerationMagnitude);
            }
            else
            {
                lMesh.Update(lsStartPoint, lsEndPoint, NormalOffsetAmountFactor, SubGenerationMagnitude);
            }
        }

        private void FadeMesh()
        {
            // Alpha runs from 1 down toward 0 over LightningDuration; a duration of 0 divides by
            // zero.
            lMesh.Alpha = currentTime/LightningDuration;
        }

        private bool UpdateFading()
        {
            switch (UpdateTimeMethodType)
            {
                case UpdateType.StandartTime:       currentTime -= Time.deltaTime;             break;
                case UpdateType.UnscaledTime:       currentTime -= Time.unscaledDeltaTime;     break;
                case UpdateType.System:             currentTime -= timeUtility.DeltaTime;      break;

                case UpdateType.CustomTimer:
                    if (LightningTimer != null)
                    {
                        currentTime -= LightningTimer.GetDeltaTime();
                    }
                    else
                    {
                        Debug.LogWarning("Error: You have not set LightningTimer object and select CustomTimer update" +
                                         " type. Using UnityEngine.Time.DeltaTime");
                        currentTime -= Time.deltaTime;
                    }
                    break;
            }

            // Resets to the full duration on expiry, so the next cycle starts at once.
            if (currentTime <= 0)
            {
                currentTime = LightningDuration;
                return true;
            }

            return false;
        }

        private void RememberPositionBeforeShow()
        {
            worldPositionBeforeShow = myTransform.position;
            worldRotationBeforeShow = myTransform.rotation;

            localPositionBeforeShow = myTransform.localPosition;
            localRotationBeforeShow = myTransform.localRotation;

            // Marks that a pose was saved, so RestorePositionAfterShow restores it exactly once.
            positionReturned        = false;
        }
        private void RestorePositionAfterShow()
        {
            // Only the local pose is restored, so the object returns to its place under its
            // parent.
            if (!positionReturned)
            {
                myTransform.localPosition  = localPositionBeforeShow;
                myTransform.localRotation  = localRotationBeforeShow;
                positionReturned         = true;
            }
        }
        private void KeepWorldSpacePositionAndRotation()
        {
            myTransform.position       = worldPositionBeforeShow;
            myTransform.rotation       = worldRotationBeforeShow;
        }

        /// <summary>
        /// Order matters: restore the old pose, compute the local end point, rotate toward the
        /// target, then save the new pose that Update will keep.
        /// </summary>
        private void ShowFromMeToTarget(Vector3 wsTarget)
        {
            showCalled = true;

            gameObject.SetActive(true);
            RestorePositionAfterShow();

            lsStartPoint.Set(0, 0, 0);
            // The end point is captured before PointToTargetIfChild rotates the object.
            lsEndPoint = myTransform.worldToLocalMatrix.MultiplyPoint(wsTarget);  
            wsEndPoint = wsTarget;

            currentTime = LightningDuration;
            PointToTargetIfChild();

            RememberPositionBeforeShow();
           
            GenerateMeshStrike();
        }

        internal void PointToTargetIfChild()
        {
            if (Target != null && OrientUpToCamera)
            {
                if (myTransform == null) myTransform = transform;
                // A target under this object would turn with LookAt, so children are detached
                // during the rotation and reattached afterwards.
                if (Target.IsChildOf(myTransform))
                {
                    // Exclude childs from transform pointing (or rotation will be affected)
                    List<Transform> childsList = new List<Transform>();

                    int childsCount = myTransform.childCount;
                    // Iterates backwards because unparenting removes children from the list being
                    // walked.
                    for (int i = childsCount - 1; i >= 0; i--)
                    {
                        Transform child = myTransform.GetChild(i);
                        childsList.Add(child);
                        child.parent = null;
                    }

                    myTransform.LookAt(Target);

                    for (int i = 0; i < childsList.Count; i++) childsList[i].parent = myTransform;
                }
                else
                {
                    myTransform.LookAt(Target);
                }
            }
        }
        #endregion

        #region Debug methods

        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, GizmoIconPath, true);
         
            // Shows the strike preview also while the target, not this object, is selected.
            if (Target != null && Target.gameObject == GetSelection())
                OnDrawGizmosSelected();
        }

        private void OnDrawGizmosSelected()
        {
            if (Target != null)
                DrawStrikeGizmos(transform.position, Target.position);
        }

        private void DrawStrikeGizmos(Vector3 from, Vector3 to)
        {
            if (lightningRenderingType == LightningRenderingType.ContinuousRestrikeAndFollow)
                Gizmos.color = Color.cyan;
            else Gizmos.color = Color.yellow;
            Vector3 dir = to - from;
            float mag = dir.magnitude;
            // Zero length when the direction is parallel to transform.up, and then the preview has
            // no sideways spread.
            Vector3 perp =  Vector3.Cross(dir, transform.up).normalized;
            Vector3 dirN = dir.normalized;
            Vector3 middle = (from + to)/2;

            Vector3 offseted1 = middle + (perp + dirN)*mag*NormalOffsetAmountFactor*0.5f;
            Vector3 offseted2 = middle - (perp + dirN)*mag*NormalOffsetAmountFactor*0.5f;

            Gizmos.DrawLine(from, offseted1);
            Gizmos.DrawLine(offseted1, offseted2);
            Gizmos.DrawLine(offseted2, to);

            // Builds an arrowhead near 'to', a tenth of the way back along the last line.
            Vector3 end1 = to + (offseted2 - to)/10;

            Gizmos.DrawLine(to, end1 + perp*mag*0.033f);
            Gizmos.DrawLine(to, end1 - perp*mag*0.033f);
        }

        #endregion

        #region Private fields and properties
        
        internal bool isEditorValuesValid;

        private MeshFilter lightningMeshFilter;
        
        private LightningMesh lMesh;

        private Renderer cachedRenderer;

        internal MeshFilter LightningMeshFilter
        {
            get
            {
                if (lightningMeshFilter == null)
                    lightningMeshFilter = gameObject.GetComponent<MeshFilter>();
                return lightningMeshFilter;
            }
        }

        #endregion

        #region Lightning segments representation

        private TimeUtility timeUtility = new TimeUtility();

        /// <summary>
        /// Local-space parameters
        /// </summary>
        private Vector3     lsStartPoint = Vector3.zero;
        private Vector3     lsEndPoint = Vector3.zero;

        /// <summary>
        /// World-space parameters
        /// </summary>
        private Vector3     wsEndPoint = Vector3.zero;
        
        /// <summary>
        /// We remember transform position (e.g. for 'OnDestroy'), because when lightning becomes disabled,
        /// it retains it's last position after disabling.
        /// </summary>
        private bool        positionReturned = true;
        private Vector3     worldPositionBeforeShow = Vector3.zero;
        private Vector3     localPositionBeforeShow = Vector3.zero;
        
        private Quaternion  worldRotationBeforeShow = Quaternion.identity;
        private Quaternion  localRotationBeforeShow = Quaternion.identity;
        private Transform   myTransform;

        private bool        showCalled = false;

        #endregion

        #region Finalize procedures

        /// <summary>
        /// Starts with an empty handler so raising it needs no null check.
        /// </summary>
        public event Action<LightningObject> NeedDeactivation = delegate(LightningObject sender) { };

        #endregion
    }
}

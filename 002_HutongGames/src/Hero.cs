/*
 * Controls a player character that moves through a RichAIHitPoint path agent and throws bombs
 * taken from a pool under Scene/Bombs. BeginThrow turns on aim mode, shows the throw ray and plays
 * the aim sound. While aiming, UpdateThrowTarget turns the hero and sets the ray length.
 * AcceptThrow starts ThrowRoutine, or CancelThrow ends the aim; both return early unless aim mode
 * is on. Used and allowed bomb counts are PlayMaker global ints that other FSM logic also reads.
 * The hero counts as dead while its LightRed child is active, and SetDestination ignores requests
 * then.
 */
using System;
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;


[RequireComponent(typeof(AudioSource))]
public class Hero : MonoBehaviour
{
    #region Public Types

    [Serializable]
    public class HeroSettings
    {
        public float MaxThrowDistance = 30;
    }

    [Serializable]
    public class Sounds
    {
        public AudioClip AimSound;
        public AudioClip ThrowSound;
        public AudioClip CancelSound;
    }

    #endregion



    #region Properties

    public HeroSettings Settings
    {
        get { return settings; }
    }

    public Sounds AudioClips
    {
        get { return sounds; }
    }

    public bool IsThrowMode { get; private set; }
    public bool IsThrowing { get; private set; }

    public bool CanThrowBomb
    {
        // Compares the global BombsUsed with Bombs2UseInScene: 2 used of 3 allowed gives true, and
        // 3 of 3 gives false.
        get { return GetUsedBombs() < FsmVariables.GlobalVariables.GetFsmInt("Bombs2UseInScene").Value; }
    }

    public bool IsDead
    {
        // Death is read only from whether the LightRed child is active, so whatever activates that
        // object makes this class treat the hero as dead.
        get { return deathLight.gameObject.activeSelf; }
    }
    #endregion



    #region Fields

    [SerializeField]
    private HeroSettings settings;
    [SerializeField]
    private Sounds sounds = new Sounds();

    private AudioSource audioSource;
    private RichAIHitPoint navAgent;
    private Animator animator;
    private Animator mainAnimator;

    private Transform deathLight;
    private ArcReactor_Launcher ray;
    private LaunchRay rayLauncher;
    private GameObject rayObj;
    private GameObject throwEndObj;
    private GameObject lookObj;
    private DestroyRay rayDestroyer;
    /// <summary>
    /// Children of Scene/Bombs, taken once in Awake in child order; stays null if that object is
    /// not found.
    /// </summary>
    private Transform[] bombs;

    /// <summary>
    /// throwAnimHash and throwParamHash hash the same name, but the first is used as a state
    /// crossfaded on mainAnimator and the second as a bool parameter on animator.
    /// </summary>
    private int throwStartParamHash = Animator.StringToHash("Zamach");
    private int throwAnimHash = Animator.StringToHash("Throw");
    private int throwParamHash = Animator.StringToHash("Throw");

    #endregion



    #region Events

    public event UnityAction<Vector3> DestinationRecalculated;

    #endregion



    #region Methods

    private void Awake()
    {
        navAgent = GetComponent<RichAIHitPoint>();
        animator = GetComponent<Animator>();
        mainAnimator = transform.Find("HeroR").GetComponent<Animator>();

        rayObj = transform.Find("Helpers/Ray").gameObject;
        throwEndObj = transform.Find("Helpers/ThrowEnd").gameObject;
        lookObj = transform.Find("Helpers/ThrowDirection").gameObject;

        deathLight = transform.Find("LightRed");
        ray = GetComponentInChildren<ArcReactor_Launcher>(true);
        rayLauncher = GetComponentInChildren<LaunchRay>(true);
        rayDestroyer = GetComponentInChildren<DestroyRay>(true);

        audioSource = GetComponent<AudioSource>();

        var bombsObj = GameObject.Find("Scene/Bombs");
        if (bombsObj != null)
        {
            var bombsRoot = bombsObj.transform;
            bombs = new Transform[bombsRoot.childCount];
            for (int i = 0; i < bombs.Length; i++)
            {
                bombs[i] = bombsRoot.GetChild(i);
            }
        }
    }

    public void SetDestination(Vector3 position, bool updateImmediately = true)
    {
        if (IsDead)
            return;

        navAgent.RequestedDestination = position;
        // When false, only the destination is stored, and DestinationRecalculated is not raised
        // for this request.
        if (updateImmediately)
        {
            // Removing the handler before adding it keeps a single subscription across repeated
            // calls; the handler then removes itself after the first recalculation, so each
            // request raises DestinationRecalculated once.
            navAgent.PathRecalculated -= NavAgent_PathRecalculated;
            navAgent.PathRecalculated += NavAgent_PathRecalculated;
            navAgent.UpdatePath();
        }
    }

    public void Stop()
    {
        var pos = transform.position;
        // Stopping means targeting the hero's own point flattened to y = 0.
        pos.y = 0;
        navAgent.RequestedDestination = pos;
    }

    public void Teleport(Vector3 position)
    {
        navAgent.Teleport(position);
        // Stop after teleporting, so the agent does not walk back toward the destination it had
        // before.
        Stop();
    }

    public void BeginThrow()
    {
        IsThrowMode = true;
        rayObj.SetActive(true);
        throwEndObj.SetActive(true);
        rayLauncher.Launch();
        animator.SetBool(throwStartParamHash, true);
        audioSource.PlayOneShot(sounds.AimSound);
    }

    public void UpdateThrowTarget(Vector3 throwPosition)
    {
        LookAt(throwPosition);
        var distance = Vector3.Distance(throwPosition, transform.position);
        // A target 45 units away with MaxThrowDistance 30 gives a ray length of 30, and a target
        // under the hero gives 0.
        ray.Distance = Mathf.Clamp(distance, 0, settings.MaxThrowDistance);
    }

    public void AcceptThrow()
    {
        if (!IsThrowMode)
            return;

        // The ray is updated by hand so that its EndThrowTarget reflects the latest Distance
        // before the ray objects are hidden; ThrowRoutine reads that point later.
        ray.LateUpdate();
        rayObj.SetActive(false);
        throwEndObj.SetActive(false);
        throwEndObj.transform.position = transform.position;
        rayDestroyer.DestroyRays();
        audioSource.PlayOneShot(sounds.ThrowSound);

        // IsThrowMode stays set while the routine runs and is cleared at its end.
        StartCoroutine(ThrowRoutine());
    }

    public void CancelThrow()
    {
        if (!IsThrowMode)
            return;

        IsThrowMode = false;

        animator.SetBool(throwStartParamHash, false);
        rayObj.SetActive(false);
        throwEndObj.SetActive(false);
        throwEndObj.transform.position = transform.position;
        rayDestroyer.DestroyRays();
        audioSource.PlayOneShot(sounds.CancelSound);
    }

    private void NavAgent_PathRecalculated()
    {
        navAgent.PathRecalculated -= NavAgent_PathRecalculated;
        if (DestinationRecalculated != null)
            DestinationRecalculated(navAgent.DestinationPoint);
    }


    private int GetUsedBombs()
    {
        return FsmVariables.GlobalVariables.GetFsmInt("BombsUsed").Value;
    }

    private void LookAt(Vector3 position)
    {
        // The target height is forced to 0, the same ground plane that Stop uses.
        position.y = 0;
        transform.LookAt(position);
    }

    private System.Collections.IEnumerator ThrowRoutine()
    {
        // A zero-length crossfade switches state at once, and the end-of-frame wait lets it take
        // effect before the throw bool is set.
        mainAnimator.CrossFade(throwAnimHash, 0);
        yield return new WaitForEndOfFrame();

        IsThrowing = true;
        animator.SetBool(throwParamHash, true);

        // Show bomb
        Transform bomb = bombs[GetUsedBombs() % 8];
        // The pool slot wraps every 8 throws: with BombsUsed at 10 it picks child 2. Child 0 is
        // shown and child 1 hidden before the bomb is placed at the hero and activated.
        bomb.GetChild(0).gameObject.SetActive(true);
        bomb.GetChild(1).gameObject.SetActive(false);
        bomb.position = transform.position;
        bomb.gameObject.SetActive(true);


        // Render one frame and reset throw param
        yield return new WaitForSeconds(0.2f);
        // After 0.2 seconds both bools are cleared, so the animator leaves the aim and throw
        // states.
        animator.SetBool(throwParamHash, false);
        animator.SetBool(throwStartParamHash, false);

        // Publishes the aimed point: the end of the throw ray as AcceptThrow last traced it.
        FsmVariables.GlobalVariables.GetFsmVector3("ThrowTarget").Value = ray.EndThrowTarget;

        // Cleared last, so IsThrowing covers the whole 0.2 second window.
        IsThrowing = false;
        IsThrowMode = false;
    }

    #endregion
}

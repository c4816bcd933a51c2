/*
 * Overrides a robot's hero-following while it can see a thrown bomb. Each Update scans the bombs
 * under Scene/Bombs, picks the nearest one that is down and in direct line of sight, and steers
 * the Robot's AI toward it. Within ShockDistance, a coroutine freezes the robot in a shocked state
 * until that bomb is no longer down or becomes inactive, then returns it to following. A bomb that
 * drops out of sight while still down is chased for BombMemoryTime more seconds. Once the Robot
 * reports itself destroyed, the component stops the robot, disables its colliders and disables
 * itself. A teleport clears all bomb memory.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using Pathfinding;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Robot))]
public class RobotFollowBomb : MonoBehaviour, IOnTeleportedListener
{
    /// <summary>
    /// Wraps one child of the bomb pool and reads its down state from two FSMs on that child.
    /// </summary>
    private class Bomb
    {
        public readonly int Index;
        public readonly Transform Transform;

        private PlayMakerFSM throwBombFSM;
        private PlayMakerFSM afterPortalFSM;
        private FsmBool isNormalBombDown;
        private FsmBool isAfterPortalBombDown;


        public Bomb(int index, Transform transform)
        {
            Index = index;
            Transform = transform;
            var fsms = transform.GetComponents<PlayMakerFSM>();
            throwBombFSM = fsms.Where(x => x.FsmName == "ThrowBomb").First();
            afterPortalFSM = fsms.Where(x => x.FsmName == "AfterPortalBomb").First();
            // The variable name is one-based: child 0 reads Bomb1Down in both FSMs.
            var variableName = "Bomb" + (index + 1) + "Down";
            isNormalBombDown = throwBombFSM.FsmVariables.GetFsmBool(variableName);
            isAfterPortalBombDown = afterPortalFSM.FsmVariables.GetFsmBool(variableName);
        }

        public bool IsDown
        {
            // Down counts a bomb dropped by a normal throw or after a portal.
            get { return isNormalBombDown.Value || isAfterPortalBombDown.Value; }
        }

        public bool IsAfterPortal
        {
            get { return isAfterPortalBombDown.Value; }
        }
    }

    [UnityEngine.Tooltip("Moze byc null - wtedy nie wysylany jest zaden event.")]
    public GameEvent KilledByPortalBombEvent;

    /// <summary>
    /// Seconds a bomb that went out of sight but is still down keeps being chased.
    /// </summary>
    private const float BombMemoryTime = 5;
    private const float ShockDistance = 5;

    private Robot robot;
    private int bombScanMask;
    private bool wasBombVisible;

    private Bomb activeBomb;
    private Coroutine shockCR;
    private float scanTimer;

    private List<Bomb> bombs = new List<Bomb>();


    private void Start()
    {
        robot = GetComponent<Robot>();
        InitializeFields();
        ResetRobot();
    }

    private void InitializeFields()
    {
        // The ray hits every layer except these four, so units, helper objects and trigger volumes
        // do not block the line of sight to a bomb.
        bombScanMask = ~(1 << LayerMask.NameToLayer("TransparentFX") | 1 << LayerMask.NameToLayer("Units")
                        | 1 << LayerMask.NameToLayer("TeslaCoil")
                        | 1 << LayerMask.NameToLayer("Ignore Raycast"));

        // The bomb list is built once; without a Bombs child the list stays empty and the robot
        // never stops following the hero.
        var sceneGo = GameObject.Find("Scene");
        var bombsTransform = sceneGo.transform.Find("Bombs");
        if (bombsTransform != null)
        {
            for (var i = 0; i < bombsTransform.transform.childCount; i++)
            {
                bombs.Add(new Bomb(i, bombsTransform.transform.GetChild(i)));
            }
        }
    }

    private void Update()
    {
        // Sampled before the scan, so losing the bomb this frame returns a robot that is not
        // destroyed to following.
        var hadActiveBomb = activeBomb != null;

        FindNearestActiveBomb();
        GoToActiveBomb();

        if (hadActiveBomb && activeBomb == null && !robot.IsRobotDestroyed())
        {
            ResetRobot();
        }
    }

    private void GoToActiveBomb()
    {
        if (robot.IsRobotDestroyed())
        {
            // StopBehaviour disables this component, so this branch runs once unless something
            // enables it again.
            if (activeBomb != null && activeBomb.IsAfterPortal && KilledByPortalBombEvent != null)
                GameEventBroadcaster.Broadcast(KilledByPortalBombEvent);

            StopBehaviour();
            return;
        }

        // No steering happens while a shock is in progress or when no bomb is down.
        if (activeBomb == null || !activeBomb.IsDown || shockCR != null)
            return;

        // Path searching is turned on and the target is refreshed every frame, so a moved bomb is
        // still tracked.
        robot.FollowHero = false;
        robot.Ai.canSearchPath = true;
        robot.Ai.targetPosition = activeBomb.Transform.position;

        if (shockCR == null
            && Vector3.Distance(transform.position, activeBomb.Transform.position) < ShockDistance)
        {
            shockCR = StartCoroutine(ShockCoroutine());
        }
    }

    private void StopBehaviour()
    {
        if (robot.Ai != null)
        {
            robot.Ai.targetPosition = robot.Ai.transform.position;
        }

        robot.SetBombShockVisuals(false);

        // Every collider on this object is disabled, so the destroyed robot no longer collides.
        var cols = GetComponents<Collider>();
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].enabled = false;
        }

        shockCR = null;
        enabled = false;
    }

    private void FindNearestActiveBomb()
    {
        Bomb newActive = null;
        float dist = float.MaxValue;

        for (int i = 0; i < bombs.Count; i++)
        {
            var bomb = bombs[i];
            if (!bomb.IsDown)
                continue;

            // The ray starts just above the robot's pivot, and the bomb counts as seen only if the
            // first transform hit is the bomb's own; any obstacle in between, or a hit on a child
            // collider, hides it.
            var ray = new Ray(transform.position + Vector3.up * 0.05f, bomb.Transform.position - transform.position);
            Debug.DrawRay(ray.origin, ray.direction * 1000, Color.yellow);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000, bombScanMask))
            {
                if (hit.transform == bomb.Transform) // widzimy bombe
                {
                    var curDist = Vector3.Distance(transform.position, bomb.Transform.position);
                    if (curDist < dist)
                    {
                        newActive = bomb;
                        dist = curDist;
                    }
                }
            }
        }

        var justBecomesInvisible = wasBombVisible && activeBomb == null;

        // jesli to ta sama bomba, to wychodzimy
        if (newActive == activeBomb && !justBecomesInvisible)
            return;

        // jesli przedtem wiedzielismy o bombie, gdzies idziemy
        // teraz nie wiemy, wiec przez pewien czas pamietamy poprzednia bombe
        if (newActive == null && activeBomb != null && activeBomb.IsDown)
        {
            // The timer only grows while the bomb is out of sight but still down: at 60 fps about
            // 300 frames pass before it is dropped. A bomb that is no longer down is cleared at
            // once by the other branch.
            scanTimer += Time.deltaTime;
            if (scanTimer > BombMemoryTime)
            {
                scanTimer = 0;
                activeBomb = newActive;
            }
        }
        else
        {
            scanTimer = 0;
            activeBomb = newActive;
        }

        wasBombVisible = activeBomb != null;
    }

    private IEnumerator ShockCoroutine()
    {
        // Captured so the waits keep watching this bomb even if activeBomb changes meanwhile.
        var shockBomb = activeBomb;

        robot.SetBombShockVisuals(true);
        robot.StopMovement();

        if (robot.Ai != null)
        {
            // Teleporting to its own position and then disabling the AI pins the robot in place.
            robot.Ai.Teleport(transform.position);
            robot.Ai.enabled = false;
        }

        if (robot.RobotType != Robot.Type.Flying)
        {
            // A robot that is not Flying turns kinematic, gets a DynamicGridObstacle, moves to the
            // Ground layer and gets a taller capsule, so it acts as an obstacle while shocked; all
            // of these are undone after the wait.
            GetComponent<Rigidbody>().isKinematic = true;
            var obstacle = gameObject.AddComponent<DynamicGridObstacle>();
            gameObject.layer = LayerMask.NameToLayer("Ground");
            var capsule = GetComponent<CapsuleCollider>();
            var prevHeight = capsule.height;
            capsule.height = 10;

            yield return new WaitUntil(() => !shockBomb.IsDown || !shockBomb.Transform.gameObject.activeSelf);

            GetComponent<Rigidbody>().isKinematic = false;
            Destroy(obstacle);
            gameObject.layer = LayerMask.NameToLayer("Units");
            capsule.height = prevHeight;
        }
        else
        {
            // Flying robots keep their physics and layer and only wait.
            yield return new WaitUntil(() => !shockBomb.IsDown || !shockBomb.Transform.gameObject.activeSelf);
        }

        if (robot.Ai != null)
        {
            robot.Ai.enabled = true;
        }


        robot.SetBombShockVisuals(false);

        // Clearing the handle lets GoToActiveBomb start a new shock later.
        shockCR = null;

        // A destroyed robot is left as it is; GoToActiveBomb's destroyed branch handles it.
        if (robot.IsRobotDestroyed())
            yield break;

        ResetRobot();
    }

    private void ResetRobot()
    {
        // Turns path search off, turns following back on and stops movement, but only for a robot
        // that is not destroyed.
        if (!robot.IsRobotDestroyed())
        {
            robot.Ai.canSearchPath = false;
            robot.FollowHero = true;
            robot.StopMovement();
        }
    }

    void IOnTeleportedListener.OnTeleported()
    {
        // All bomb memory is dropped, so a teleported robot does not keep chasing a bomb from
        // where it was.
        scanTimer = 0;
        activeBomb = null;
        wasBombVisible = false;
        robot.StopMovement();
        robot.FollowHero = true;
        robot.Ai.canSearchPath = false;

    }
}

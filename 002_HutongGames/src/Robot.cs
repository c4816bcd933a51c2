/*
 * Holds per-robot state for other components to use. It exposes the path AI, switches the
 * FollowHero PlayMaker FSM on and off, and takes an index and a type from its RobotPosition FSM
 * and its object name. Start holds both the AI and following off for one second. Each LateUpdate
 * writes the robot's speed to a global float named after its index and to the animator. The robot
 * counts as destroyed while its ShockDead or RobotRays child is active. Being disabled after more
 * than 3 seconds of life broadcasts RobotKilledEvent, and teleport callbacks broadcast
 * RobotTeleportedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine.Events;


[DisallowMultipleComponent]
public class Robot : MonoBehaviour, IOnTeleportedListener
{
    public enum Type
    {
        Normal,
        Fast,
        Flying,
        Radar,
    }

    public GameEvent RobotKilledEvent;
    public GameEvent RobotTeleportedEvent;

    private RichAITarget ai;
    private Animator animator;
    private PlayMakerFSM followHeroFsm;

    private Transform shockTransform;
    private Transform shockDeadTransform;
    private Transform raysTransform;

    private float lifetime;
    private string stopEventName;
    private string robotSpeedGlobalName;

    public Type RobotType { get; private set; }
    public int Index { get; private set; }

    public bool FollowHero
    {
        // Maps directly to the enabled flag of the FSM named FollowHero found in Awake.
        get { return followHeroFsm.enabled; }
        set { followHeroFsm.enabled = value; }
    }

    public RichAITarget Ai
    {
        get { return ai; }
    }

    public void StopMovement()
    {
        Ai.targetPosition = Ai.transform.position;
        // The target becomes the robot's own position, and the per-index event, for example
        // StopRobot2 for index 2, is broadcast to all PlayMaker FSMs.
        PlayMakerFSM.BroadcastEvent(stopEventName);
    }

    public void SetBombShockVisuals(bool visible)
    {
        shockTransform.gameObject.SetActive(visible);
    }

    public bool IsRobotDestroyed()
    {
        // Either child being active counts as destroyed.
        return shockDeadTransform.gameObject.activeSelf || raysTransform.gameObject.activeSelf;
    }


    private void Awake()
    {
        ai = GetComponent<RichAITarget>();

        var child = transform.Find("FightBot1");
        // The animator is optional; LateUpdate skips it when none was found.
        if (child != null)
            animator = child.GetComponent<Animator>();

        var fsms = GetComponents<PlayMakerFSM>();
        followHeroFsm = fsms.Where(x => x.FsmName == "FollowHero").FirstOrDefault();
        shockTransform = transform.Find("Shock");
        shockDeadTransform = transform.Find("ShockDead");
        raysTransform = transform.Find("RobotRays");

        // Path searching starts off; RobotFollowBomb turns it on only while chasing a bomb.
        ai.canSearchPath = false;
        followHeroFsm.enabled = true;
        shockTransform.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // if bot has lived for more than a few seconds, consider him as killed
        if (lifetime > 3 && RobotKilledEvent != null)
            GameEventBroadcaster.Broadcast(RobotKilledEvent);
    }

    private void AutoIdentifyIndexAndType()
    {
        var fsm = GetComponents<PlayMakerFSM>().Where(x => x.FsmName == "RobotPosition").FirstOrDefault();
        if (fsm != null)
        {
            // Only the first state of the RobotPosition FSM is searched for a GetPosition action.
            var action = fsm.FsmStates[0].Actions.Where(x => x is GetPosition).FirstOrDefault() as GetPosition;
            if (action != null)
            {
                var vectorName = action.vector.Name;
                // Index is the first digit in the vector variable's name: Robot3Pos gives 3, and a
                // name with 12 in it gives 1.
                Index = int.Parse(vectorName.Where(char.IsNumber).First().ToString());
            }
        }

        // The name checks run in order, and a name matching none of them makes the robot Normal.
        if (name.Contains("Robot R"))
            RobotType = Type.Radar;
        else if (name.Contains("Robot F"))
            RobotType = Type.Flying;
        else if (name.Contains("Robot S"))
            RobotType = Type.Fast;
        else
            RobotType = Type.Normal;
    }

    private IEnumerator Start()
    {
        AutoIdentifyIndexAndType();

        stopEventName = "StopRobot" + Index;
        robotSpeedGlobalName = "Robot" + Index + "Speed";

        // A one-second hold with both the AI and following off; both come back on afterwards.
        ai.enabled = false;
        FollowHero = false;
        yield return new WaitForSeconds(1);
        ai.enabled = true;
        FollowHero = true;
    }

    private void LateUpdate()
    {
        var speed = ai != null && ai.isActiveAndEnabled ?  ai.Velocity.magnitude : 0;
        // The global is looked up by name every frame, and the speed is 0 when the AI is missing
        // or inactive.
        var global = PlayMakerGlobals.Instance.Variables.FindFsmFloat(robotSpeedGlobalName);
        global.Value = speed;

        if (animator != null)
        {
            animator.SetFloat("speed", speed);
        }

        // lifetime only accumulates while LateUpdate runs, that is, while the component is enabled
        // and active.
        lifetime += Time.deltaTime;
    }

    void IOnTeleportedListener.OnTeleported()
    {
        if (RobotTeleportedEvent != null)
            GameEventBroadcaster.Broadcast(RobotTeleportedEvent);
    }
}

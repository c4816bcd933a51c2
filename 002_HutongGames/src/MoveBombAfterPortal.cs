/*
 * PlayMaker action that moves a game object in a straight line at speed units per second during
 * FixedUpdate. It sends onFinished once the object is distanceToTravel from where the state was
 * entered, or when a ray finds layer 10 ahead.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class MoveBombAfterPortal : FsmStateAction
{
    public FsmGameObject gameObject;
    public FsmVector3 direction;
    public FsmFloat distanceToTravel;
    public FsmFloat speed;
    public FsmEvent onFinished;
    Vector3 startPos;

    public override void Awake()
    {
        base.Awake();
        // PlayMaker calls OnFixedUpdate only while this flag is set.
        Fsm.HandleFixedUpdate = true;
    }

    public override void Reset()
    {
        base.Reset();

        speed = new FsmFloat
        {
            Value = 30f
        };
    }

    public override void OnEnter()
    {
        base.OnEnter();
        startPos = gameObject.Value.transform.position;
    }
    public override void OnFixedUpdate()
    {
        Vector3 dir = direction.Value.normalized;

        Ray ray = new Ray(gameObject.Value.transform.position + Vector3.up * 0.1f, dir);
        // The ray looks two steps ahead, for example 1.2 units at speed 30 and fixedDeltaTime
        // 0.02. It starts 0.1 above the object's position.
        float dist = speed.Value * Time.fixedDeltaTime * 2;
        if (Physics.Raycast(ray, dist, 1 << 10))
        {
            Fsm.Event(onFinished);
            return;
        }

        gameObject.Value.transform.Translate(dir * speed.Value * Time.fixedDeltaTime, Space.World);

        // This measures straight-line distance from startPos, not the distance added up over
        // steps.
        if (Vector3.Distance(startPos, gameObject.Value.transform.position) >= distanceToTravel.Value)
        {
            Fsm.Event(onFinished);
        }
    }
}

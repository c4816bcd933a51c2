/*
 * Measures the straight-line distance between two points and sends one of three state-machine
 * events, depending on whether it is below, exactly equal to, or above a threshold. OnEnter always
 * compares once and, unless everyFrame is set, finishes the action. OnUpdate repeats the same
 * comparison each frame while everyFrame is true.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
[ActionCategory(ActionCategory.Math), HutongGames.PlayMaker.Tooltip("本脚本挂载的游戏物体到目标物体的距离 与你设置的距离的比较.")]
public class CompareDistance : FsmStateAction
{
    public FsmVector3 pointA;
    public FsmVector3 pointB;
    /// <summary>
    /// Starts at 20. For example, points 15 apart send lower and points 25 apart send greater.
    /// </summary>
    public FsmFloat compareTo = new FsmFloat
    {
        Value = 20f
    };
    public FsmEvent lower;
    public FsmEvent equal;
    public FsmEvent greater;
    public FsmBool everyFrame;
    public override void OnEnter()
    {
        float distance = Vector3.Distance(this.pointA.Value, this.pointB.Value);
        if (distance < this.compareTo.Value)
        {
            if (this.lower != null)
            {
                base.Fsm.Event(this.lower);
            }
        }
        else if (distance == this.compareTo.Value)
        {
            // Exact float equality, so this branch fires only on an exact match; nearly equal
            // distances go to lower or greater.
            if (this.equal != null)
            {
                base.Fsm.Event(this.equal);
            }
        }
        else if (this.greater != null)
        {
            // A null event is skipped, so an unassigned outcome sends nothing.
            base.Fsm.Event(this.greater);
        }
        // Skipping Finish keeps the action active so that OnUpdate goes on running.
        if (!this.everyFrame.Value)
        {
            base.Finish();
        }
    }
    public override void OnUpdate()
    {
        if (this.everyFrame.Value)
        {
            float distance = Vector3.Distance(this.pointA.Value, this.pointB.Value);
            if (distance < this.compareTo.Value)
            {
                if (this.lower != null)
                {
                    base.Fsm.Event(this.lower);
                }
            }
            else if (distance == this.compareTo.Value)
            {
                if (this.equal != null)
                {
                    base.Fsm.Event(this.equal);
                }
            }
            else if (this.greater != null)
            {
                base.Fsm.Event(this.greater);
            }
        }
    }
}

/*
 * Copies the current values of an ArcReactor_Launcher component into FSM variables: a throw
 * target, an integer length and nine reflection vectors. OnEnter does the copy once and finishes
 * the action unless everyFrame is set. With everyFrame set, OnUpdate repeats the same copy each
 * frame, so the variables follow the component while the state is active.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
  [ActionCategory(ActionCategory.Math)]
  [Tooltip("Sets the value of a Vector3 Variable.")]
  public class SetArcReactorValues : FsmStateAction {

    [RequiredField]
    public FsmGameObject arcReactorGO;

    [RequiredField]
    public FsmVector3 EndThrowTarget;

    [RequiredField]
    public FsmInt posArrayLen;

    [RequiredField]
    public FsmVector3 Reflection0;

    [RequiredField]
    public FsmVector3 Reflection1;

    [RequiredField]
    public FsmVector3 Reflection2;

    [RequiredField]
    public FsmVector3 Reflection3;

    [RequiredField]
    public FsmVector3 Reflection4;

    [RequiredField]
    public FsmVector3 Reflection5;

    [RequiredField]
    public FsmVector3 Reflection6;

    [RequiredField]
    public FsmVector3 Reflection7;

    [RequiredField]
    public FsmVector3 Reflection8;

    /// <summary>
    /// When true, the action stays running after OnEnter and OnUpdate keeps refreshing the
    /// variables.
    /// </summary>
    public bool everyFrame;

    /// <summary>
    /// Every reference is cleared to null, so each variable must be assigned before the action
    /// runs.
    /// </summary>
    public override void Reset() {
      arcReactorGO = null;
      EndThrowTarget = null;
      posArrayLen = null;
      Reflection0 = null;
      Reflection1 = null;
      Reflection2 = null;
      Reflection3 = null;
      Reflection4 = null;
      Reflection5 = null;
      Reflection6 = null;
      Reflection7 = null;
      Reflection8 = null;
      everyFrame = false;
    }

    public override void OnEnter() {
      // The component is fetched again on each call rather than cached; if it is absent, the reads
      // below fail.
      ArcReactor_Launcher ArcReactor = arcReactorGO.Value.GetComponent<global::ArcReactor_Launcher>();

      EndThrowTarget.Value = ArcReactor.EndThrowTarget;
      posArrayLen.Value = ArcReactor.posArrayLen;
      Reflection0.Value = ArcReactor.Reflection0;
      Reflection1.Value = ArcReactor.Reflection1;
      Reflection2.Value = ArcReactor.Reflection2;
      Reflection3.Value = ArcReactor.Reflection3;
      Reflection4.Value = ArcReactor.Reflection4;
      Reflection5.Value = ArcReactor.Reflection5;
      Reflection6.Value = ArcReactor.Reflection6;
      Reflection7.Value = ArcReactor.Reflection7;
      Reflection8.Value = ArcReactor.Reflection8;

      if (!everyFrame) {
        Finish();
      }
    }

    /// <summary>
    /// This repeats the copy in OnEnter line for line, so any added or renamed field must be
    /// changed in both places.
    /// </summary>
    public override void OnUpdate() {
      ArcReactor_Launcher ArcReactor = arcReactorGO.Value.GetComponent<global::ArcReactor_Launcher>();

      EndThrowTarget.Value = ArcReactor.EndThrowTarget;
      posArrayLen.Value = ArcReactor.posArrayLen;
      Reflection0.Value = ArcReactor.Reflection0;
      Reflection1.Value = ArcReactor.Reflection1;
      Reflection2.Value = ArcReactor.Reflection2;
      Reflection3.Value = ArcReactor.Reflection3;
      Reflection4.Value = ArcReactor.Reflection4;
      Reflection5.Value = ArcReactor.Reflection5;
      Reflection6.Value = ArcReactor.Reflection6;
      Reflection7.Value = ArcReactor.Reflection7;
      Reflection8.Value = ArcReactor.Reflection8;
    }
  }
}

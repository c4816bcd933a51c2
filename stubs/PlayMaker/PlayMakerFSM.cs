// Stand-in for the state machine library's components (PlayMakerFSM, PlayMakerGlobals, PlayMakerGUI, the GetPosition action): written from this project's callers.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    internal static readonly List<PlayMakerFSM> FsmList = new List<PlayMakerFSM>();

    Fsm fsm;
    public Fsm Fsm => fsm ??= new Fsm { Owner = this };
    public string FsmName { get => Fsm.Name; set => Fsm.Name = value; }
    public FsmVariables FsmVariables => Fsm.Variables;
    public FsmState[] FsmStates => Fsm.States.ToArray();
    public string ActiveStateName => Fsm.ActiveStateName;

    public void SendEvent(string eventName) => Fsm.Event(eventName);

    public static void BroadcastEvent(string eventName)
    {
        foreach (var f in FsmList.ToArray()) f.Fsm.Event(eventName);
    }

    void Awake() { if (!FsmList.Contains(this)) FsmList.Add(this); }
    void Start() => Fsm.Start();
    void OnEnable() { if (Fsm.Started) Fsm.Start(); }
    void OnDisable() => Fsm.Stop();
    void Update() => Fsm.Update();
    void FixedUpdate() => Fsm.FixedUpdate();
    void OnDestroy() => FsmList.Remove(this);

    internal static void ResetStatics() => FsmList.Clear();
}

public class PlayMakerGlobals
{
    static PlayMakerGlobals instance;
    public static PlayMakerGlobals Instance => instance ??= new PlayMakerGlobals();
    public FsmVariables Variables { get; } = new FsmVariables();

    internal static void ResetStatics() => instance = null;
}

public static class PlayMakerGUI
{
    public static bool HideCursor { get; set; }

    internal static void ResetStatics() => HideCursor = false;
}

namespace HutongGames.PlayMaker.Actions
{
    public class GetPosition : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmVector3 vector;
        public bool everyFrame;

        public override void Reset()
        {
            gameObject = null;
            vector = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            Store();
            if (!everyFrame) Finish();
        }

        public override void OnUpdate() => Store();

        void Store()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go != null) vector.Value = go.transform.position;
        }
    }
}

// Stand-in for the state machine library (HutongGames.PlayMaker Fsm, FsmState, FsmStateAction, FsmEvent): written from this project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        public static readonly FsmEvent Finished = new FsmEvent("FINISHED");
        public string Name { get; set; }
        public FsmEvent(string name) { Name = name; }
    }

    public class FsmState
    {
        public string Name { get; internal set; }
        public Fsm Fsm { get; internal set; }
        public FsmStateAction[] Actions { get; internal set; }
        internal readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();
    }

    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public bool Finished { get; internal set; }

        protected FsmStateAction() { Reset(); }
        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnExit() { }
        public void Finish() { Finished = true; }
    }

    public class Fsm
    {
        public string Name { get; set; } = "FSM";
        internal MonoBehaviour Owner;
        public GameObject GameObject => Owner ? Owner.gameObject : null;
        public FsmVariables Variables { get; } = new FsmVariables();
        public List<FsmState> States { get; } = new List<FsmState>();
        public string StartState { get; set; }
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName => ActiveState?.Name;
        public bool HandleFixedUpdate { get; set; }
        internal bool Started;

        readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
        FsmState pending;
        int depth;
        bool awoken, finishedSent;

        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            var s = new FsmState { Name = name, Fsm = this, Actions = actions };
            foreach (var a in actions) { a.Fsm = this; SerializedDefaults(a); }
            States.Add(s);
            StartState ??= name;
            return s;
        }

        public void AddTransition(string state, string eventName, string toState) => GetState(state).Transitions[eventName] = toState;
        public void AddGlobalTransition(string eventName, string toState) => globalTransitions[eventName] = toState;
        internal FsmState GetState(string name) => States.Find(s => s.Name == name);

        // Fsm fields an action leaves null are filled as the library's serializer does; events stay null (unset).
        static void SerializedDefaults(FsmStateAction a)
        {
            foreach (var f in a.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(a) != null) continue;
                var t = f.FieldType;
                if (typeof(NamedVariable).IsAssignableFrom(t) || t == typeof(FsmOwnerDefault)) f.SetValue(a, Activator.CreateInstance(t));
                else if (t.IsArray) f.SetValue(a, Array.CreateInstance(t.GetElementType(), 0));
            }
        }

        public void Start()
        {
            if (!awoken)
            {
                awoken = true;
                foreach (var s in States) foreach (var a in s.Actions) a.Awake();
            }
            Started = true;
            ActiveState = null;
            SwitchTo(GetState(StartState));
        }

        public void Stop()
        {
            var s = ActiveState;
            ActiveState = null;
            pending = null;
            if (s != null) foreach (var a in s.Actions) a.OnExit();
        }

        public void Event(FsmEvent fsmEvent) { if (fsmEvent != null) Event(fsmEvent.Name); }

        public void Event(string eventName)
        {
            if (ActiveState == null || eventName == null) return;
            var to = Target(ActiveState, eventName);
            if (to == null) return;
            if (depth > 0) pending = to; else SwitchTo(to);
        }

        public void BroadcastEvent(FsmEvent fsmEvent, bool excludeSelf = false)
        {
            if (fsmEvent == null) return;
            foreach (var f in PlayMakerFSM.FsmList.ToArray())
                if (!(excludeSelf && f.Fsm == this)) f.Fsm.Event(fsmEvent.Name);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault) =>
            ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;

        public void Update() { if (ActiveState != null) SwitchTo(Run(ActiveState, a => a.OnUpdate(), true)); }
        public void FixedUpdate() { if (HandleFixedUpdate && ActiveState != null) SwitchTo(Run(ActiveState, a => a.OnFixedUpdate(), true)); }

        FsmState Target(FsmState s, string eventName)
        {
            if (!s.Transitions.TryGetValue(eventName, out var to) && !globalTransitions.TryGetValue(eventName, out to)) return null;
            return GetState(to) ?? throw new InvalidOperationException($"FSM {Name}: no state {to}");
        }

        void SwitchTo(FsmState s)
        {
            for (int loops = 0; s != null; loops++)
            {
                if (loops > 1000) throw new InvalidOperationException($"FSM {Name}: endless transitions at {s.Name}");
                var old = ActiveState;
                pending = null;
                if (old != null) { depth++; try { foreach (var a in old.Actions) a.OnExit(); } finally { depth--; } }
                pending = null;
                ActiveState = s;
                finishedSent = false;
                foreach (var a in s.Actions) a.Finished = false;
                s = Run(s, a => a.OnEnter(), false);
            }
        }

        FsmState Run(FsmState s, Action<FsmStateAction> call, bool unfinishedOnly)
        {
            depth++;
            try
            {
                foreach (var a in s.Actions)
                {
                    if (unfinishedOnly && a.Finished) continue;
                    call(a);
                    if (pending != null || ActiveState != s) break;
                }
            }
            finally { depth--; }
            if (ActiveState != s) return null;
            if (pending != null) return pending;
            if (finishedSent || !Array.TrueForAll(s.Actions, a => a.Finished)) return null;
            finishedSent = true;
            return Target(s, FsmEvent.Finished.Name);
        }
    }
}

// Stand-in for the state machine library's variables (HutongGames.PlayMaker FsmVariables, Fsm* types, FsmOwnerDefault): written from this project's callers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name { get; set; } = "";
    }

    public abstract class FsmVar<T> : NamedVariable
    {
        public virtual T Value { get; set; }
    }

    public class FsmInt : FsmVar<int> { public static implicit operator FsmInt(int v) => new FsmInt { Value = v }; }
    public class FsmFloat : FsmVar<float> { public static implicit operator FsmFloat(float v) => new FsmFloat { Value = v }; }
    public class FsmBool : FsmVar<bool> { public static implicit operator FsmBool(bool v) => new FsmBool { Value = v }; }
    public class FsmVector2 : FsmVar<Vector2> { public static implicit operator FsmVector2(Vector2 v) => new FsmVector2 { Value = v }; }
    public class FsmVector3 : FsmVar<Vector3> { public static implicit operator FsmVector3(Vector3 v) => new FsmVector3 { Value = v }; }
    public class FsmGameObject : FsmVar<GameObject> { public static implicit operator FsmGameObject(GameObject v) => new FsmGameObject { Value = v }; }

    public class FsmString : FsmVar<string>
    {
        string value = "";
        public override string Value { get => value; set => this.value = value ?? ""; }
        public static implicit operator FsmString(string v) => new FsmString { Value = v };
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
    }

    public class FsmVariables
    {
        public static FsmVariables GlobalVariables => PlayMakerGlobals.Instance.Variables;

        readonly List<NamedVariable> variables = new List<NamedVariable>();

        T Find<T>(string name) where T : NamedVariable => (T)variables.Find(v => v is T && v.Name == name);
        T Get<T>(string name) where T : NamedVariable, new()
        {
            var v = Find<T>(name);
            if (v == null) variables.Add(v = new T { Name = name });
            return v;
        }

        public FsmInt[] IntVariables => variables.OfType<FsmInt>().ToArray();
        public FsmInt GetFsmInt(string name) => Get<FsmInt>(name);
        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);
        public FsmBool GetFsmBool(string name) => Get<FsmBool>(name);
        public FsmString GetFsmString(string name) => Get<FsmString>(name);
        public FsmVector3 GetFsmVector3(string name) => Get<FsmVector3>(name);
        public FsmFloat FindFsmFloat(string name) => Find<FsmFloat>(name);
        public FsmBool FindFsmBool(string name) => Find<FsmBool>(name);
        public FsmVector3 FindFsmVector3(string name) => Find<FsmVector3>(name);
    }
}

// Stand-in for the state machine library's action attributes and enums (HutongGames.PlayMaker): written from this project's callers.
using System;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory { GameObject, Input, Math }
    public enum UIHint { Variable }
    public enum MouseButton { LeftMouse, RightMouse, MiddleMouse }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategory Category { get; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public string Section { get; }
        public ActionSectionAttribute(string section) { Section = section; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHint Hint { get; }
        public UIHintAttribute(UIHint hint) { Hint = hint; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public string Text { get; }
        public TooltipAttribute(string text) { Text = text; }
    }
}

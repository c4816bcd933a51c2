// Stand-in for the engine's UI system (RectTransform, Canvas, UnityEngine.UI): written from this project's callers.
// Screen-space model: a root canvas covers the screen, pixel (0,0) at its rect's lower left corner.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100f, 100f);
        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorPoint { get { var r = ParentRect; return r.min + Vector2.Scale(anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot), r.size); } }
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorPoint;
            set { var a = AnchorPoint; localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
        }
        public Rect rect
        {
            get
            {
                var c = GetComponent<Canvas>();
                var size = c != null && c.isRootCanvas && c.renderMode != RenderMode.WorldSpace
                    ? new Vector2(Screen.width, Screen.height) / c.scaleFactor
                    : sizeDelta + Vector2.Scale(ParentRect.size, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public float scaleFactor = 1f;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas => isRootCanvas ? this : transform.parent.GetComponentInParent<Canvas>().rootCanvas;
        public int renderedFrames { get; private set; }
        public static void ForceUpdateCanvases() { foreach (var c in FindObjectsOfType<Canvas>()) c.renderedFrames++; }
        internal Vector3 ScreenToWorld(Vector2 screen)
        {
            var root = rootCanvas; var r = root.GetComponent<RectTransform>().rect;
            return root.transform.TransformPoint(new Vector3(r.xMin + screen.x / root.scaleFactor, r.yMin + screen.y / root.scaleFactor, 0));
        }
    }
}

namespace UnityEngine.UI
{
    // No layout groups here and rects are computed when read: a rebuild has nothing left to do.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => GetComponent<RectTransform>();
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual bool Raycast(Vector2 screenPoint)
        {
            var c = canvas;
            if (c == null || !isActiveAndEnabled || !raycastTarget) return false;
            return rectTransform.rect.Contains((Vector2)transform.InverseTransformPoint(c.ScreenToWorld(screenPoint)));
        }
    }
    public abstract class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic { }
    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14, resizeTextMinSize = 10, resizeTextMaxSize = 40;
        public bool resizeTextForBestFit;
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>
        /// Hits are appended in hierarchy order, and depth counts every graphic visited, hit or
        /// not. Unity's raycaster takes each graphic's render depth and returns the hits sorted
        /// front to back.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.enabled) return;
            int depth = 0;
            foreach (var g in canvas.GetComponentsInChildren<Graphic>())
            {
                depth++;
                if (g.canvas == canvas && g.Raycast(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this, depth = depth, sortingOrder = canvas.sortingOrder });
            }
        }
    }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Navigation navigation = Navigation.defaultNavigation;
        /// <summary>
        /// Only the flag counts in this stub. Unity's IsInteractable also folds in any enclosing
        /// CanvasGroup that blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
        public Selectable FindSelectableOnUp() => Find(Vector3.up, navigation.selectOnUp, Navigation.Mode.Vertical);
        public Selectable FindSelectableOnDown() => Find(Vector3.down, navigation.selectOnDown, Navigation.Mode.Vertical);
        public Selectable FindSelectableOnLeft() => Find(Vector3.left, navigation.selectOnLeft, Navigation.Mode.Horizontal);
        public Selectable FindSelectableOnRight() => Find(Vector3.right, navigation.selectOnRight, Navigation.Mode.Horizontal);
        Selectable Find(Vector3 dir, Selectable explicitTarget, Navigation.Mode axis)
        {
            var m = navigation.mode;
            if (m == Navigation.Mode.Explicit) return explicitTarget;
            if (m != Navigation.Mode.Automatic && m != axis) return null;
            // This takes the nearest candidate by pivot position anywhere in the forward
            // half-space. Unity scores candidates by how well they line up with the direction
            // against their squared distance, so a near but off-axis neighbour can lose there.
            return FindObjectsOfType<Selectable>().Where(s => s != this && s.isActiveAndEnabled && s.IsInteractable() && s.navigation.mode != Navigation.Mode.None && Vector3.Dot(s.transform.position - transform.position, dir) > 0)
                .OrderBy(s => (s.transform.position - transform.position).sqrMagnitude).FirstOrDefault();
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        void Press() { if (isActiveAndEnabled && IsInteractable()) onClick.Invoke(); }
        /// <summary>
        /// Any pointer button presses the button here, whereas Unity's Button reacts only to the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float min, max = 1f, current;
        [SerializeField] bool whole;
        public SliderEvent onValueChanged = new SliderEvent();
        public float maxValue { get => max; set { max = value; Set(current); } }
        public bool wholeNumbers { get => whole; set { whole = value; Set(current); } }
        public float value { get => current; set => Set(value); }
        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (whole) v = Mathf.Round(v);
            if (current == v) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }
}

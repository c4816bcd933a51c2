// Stand-in for the engine's event system (UnityEngine.EventSystems, with the standalone input module's work):
// written from this project's callers. Pointer is touch 0 when touching, else the mouse; navigation by the
// "Vertical"/"Horizontal" axes, "Submit" button.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        protected readonly EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public GameObject selectedObject => eventSystem != null ? eventSystem.currentSelectedGameObject : null;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId = -1;
        public Vector2 position, delta, pressPosition;
        public GameObject pointerEnter, pointerPress;
        public RaycastResult pointerCurrentRaycast;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public int depth, sortingOrder;
        public Vector2 screenPosition;
        public bool isValid => module != null && gameObject != null;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;
        GameObject selected;
        PointerEventData pointer;
        Vector2 lastMove;
        public GameObject currentSelectedGameObject => selected;

        void OnEnable() => systems.Add(this);
        void OnDisable() => systems.Remove(this);
        internal static void ResetStatics() => systems.Clear();

        public void SetSelectedGameObject(GameObject go)
        {
            if (go == selected) return;
            var old = selected; selected = go;
            var data = new BaseEventData(this);
            Send<IDeselectHandler>(old, h => h.OnDeselect(data));
            Send<ISelectHandler>(go, h => h.OnSelect(data));
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in FindObjectsOfType<BaseRaycaster>()) if (r.IsActive()) r.Raycast(eventData, raycastResults);
            var sorted = raycastResults.OrderByDescending(r => r.sortingOrder).ThenByDescending(r => r.depth).ToList();
            raycastResults.Clear(); raycastResults.AddRange(sorted);
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 pos = Input.mousePosition;
            if (pointerId >= 0) { var t = Input.touches.Where(x => x.fingerId == pointerId).ToList(); if (t.Count == 0) return false; pos = t[0].position; }
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = pos, pointerId = pointerId }, hits);
            return hits.Count > 0;
        }

        static void Send<T>(GameObject go, Action<T> f) where T : class
        {
            if (go == null) return;
            foreach (var c in go.GetComponents<T>().ToList()) if (!(c is Behaviour b) || b.isActiveAndEnabled) f(c);
        }
        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (t.GetComponents<T>().Any(c => !(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }
        static List<GameObject> Chain(GameObject go)
        {
            var l = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) l.Add(t.gameObject);
            return l;
        }

        void Update()
        {
            if (current != this) return;
            ProcessPointer();
            ProcessNavigation();
        }

        void ProcessPointer()
        {
            Vector2 pos; bool down, up;
            if (Input.touchCount > 0)
            {
                var t = Input.GetTouch(0);
                pos = t.position; down = t.phase == TouchPhase.Began; up = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            }
            else { pos = Input.mousePosition; down = Input.GetMouseButtonDown(0); up = Input.GetMouseButtonUp(0); }
            pointer ??= new PointerEventData(this);
            pointer.delta = pos - pointer.position; pointer.position = pos;
            var hits = new List<RaycastResult>();
            RaycastAll(pointer, hits);
            pointer.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : default;
            var target = hits.Count > 0 ? hits[0].gameObject : null;

            if (target != pointer.pointerEnter)
            {
                var oldChain = Chain(pointer.pointerEnter); var newChain = Chain(target);
                foreach (var g in oldChain.Where(g => g && !newChain.Contains(g))) Send<IPointerExitHandler>(g, h => h.OnPointerExit(pointer));
                pointer.pointerEnter = target;
                foreach (var g in newChain.Where(g => !oldChain.Contains(g))) Send<IPointerEnterHandler>(g, h => h.OnPointerEnter(pointer));
            }
            if (down)
            {
                pointer.pressPosition = pos;
                Send<IPointerDownHandler>(Handler<IPointerDownHandler>(target), h => h.OnPointerDown(pointer));
                pointer.pointerPress = Handler<IPointerClickHandler>(target);
            }
            if (up)
            {
                Send<IPointerUpHandler>(Handler<IPointerUpHandler>(target), h => h.OnPointerUp(pointer));
                var press = pointer.pointerPress; pointer.pointerPress = null;
                if (press != null && press == Handler<IPointerClickHandler>(target)) Send<IPointerClickHandler>(press, h => h.OnPointerClick(pointer));
            }
        }

        void ProcessNavigation()
        {
            var move = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            bool fresh = move.magnitude >= 0.5f && lastMove.magnitude < 0.5f;
            lastMove = move;
            var s = selected != null ? selected.GetComponent<Selectable>() : null;
            if (fresh && s != null)
            {
                var next = Mathf.Abs(move.y) >= Mathf.Abs(move.x)
                    ? (move.y > 0 ? s.FindSelectableOnUp() : s.FindSelectableOnDown())
                    : (move.x > 0 ? s.FindSelectableOnRight() : s.FindSelectableOnLeft());
                if (next != null && next.IsActive()) SetSelectedGameObject(next.gameObject);
            }
            if (selected != null && Input.GetButtonDown("Submit")) Send<ISubmitHandler>(selected, h => h.OnSubmit(new BaseEventData(this)));
        }
    }
}

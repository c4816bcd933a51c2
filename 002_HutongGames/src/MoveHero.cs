/*
 * Handles clicks that send a hero toward clickable triggers and drops a particle marker at the
 * path destination. However, Awake logs a notice and removes the component at once, and because of
 * ExecuteInEditMode it does so in the editor as well as in play mode. The intended flow is as
 * follows. Pointer-down stores the screen position. Go raycasts from that position for a
 * ClickableTrigger. Movement_PathRecalculated places the marker, and a stored trigger's action
 * fires once the hero is close enough.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine.EventSystems;
using Pathfinding;

[ExecuteInEditMode]
[RequireComponent(typeof(GameInput))]
public class MoveHero : MonoBehaviour
{

    /// <summary>
    /// Horizontal distance in world units within which the pending trigger's action is used.
    /// </summary>
    private const float MinDistanceToTrigger = 5;

    public Vector3 HitPoint;

    private PlayMakerFSM goFsm;
    private Camera mainCamera;

    private PointerEventData rcPointer;
    private Collider[] rcResult = new Collider[8];
    private List<RaycastResult> uiRaycasts = new List<RaycastResult>();
    private bool wasOverUI;

    private GameObject hitPointParticles;

    private RichAIHitPoint movement;
    private CapsuleCollider playerCollider;
    private Vector3 lastMarkerPos;
    private ClickableTrigger targetTrigger;
    private Vector2 lastPointerDownPos;


    public void Go()
    {
        // On mobile, multi-touch gestures do not count as a move request.
        if (Application.isMobilePlatform && Input.touchCount > 1)
            return;

        if (!GameInput.IsOverUI(0))
        {
            OnClicked();

            // listen for changed target position
            movement.PathRecalculated -= Movement_PathRecalculated;
            // Paired with the removal above, so repeated Go calls keep one handler; the handler
            // removes itself once it places a marker.
            movement.PathRecalculated += Movement_PathRecalculated;
        }
    }

    public void Stop()
    {
        HitPoint = transform.position;
        HitPoint.y = 0;
    }

    private void Awake()
    {
        Debug.Log("MoveHero script is obsolete. It has been automatically removed from the Hero");
        // DestroyImmediate rather than Destroy, because Destroy cannot be used in edit mode, where
        // this also runs.
        DestroyImmediate(this);
    }

    private void OnEnable()
    {
        GameInput.PointerDown += GameInput_PointerDown;
    }

    private void OnDisable()
    {
        GameInput.PointerDown -= GameInput_PointerDown;
    }



    private void Update()
    {
    }


    private void OnClicked()
    {
        targetTrigger = null;
        Ray ray = mainCamera.ScreenPointToRay(new Vector3(lastPointerDownPos.x, lastPointerDownPos.y, 0));
        RaycastHit hit;

        // The mask holds only the Ignore Raycast layer, so only colliders on that layer, up to
        // 1000 units away, can be hit.
        if (Physics.Raycast(ray, out hit, 1000, 1 << LayerMask.NameToLayer("Ignore Raycast")))
        {
            var clickable = hit.transform.GetComponent<IClickable>();
            // Only a ClickableTrigger is acted on; other IClickable types and objects without one
            // are ignored.
            var trigger = clickable as ClickableTrigger;
            if (trigger != null)
                OnClickedOnTrigger(trigger);
        }
    }

    private void GameInput_PointerDown(Vector2 pointerPosition, int pointerID)
    {

        // While goFsm is disabled, presses are ignored and lastPointerDownPos keeps the last
        // accepted position.
        if (!goFsm.enabled)
            return;
        lastPointerDownPos = pointerPosition;
    }

    private void OnClickedOnTrigger(ClickableTrigger trigger)
    {
        // A trigger without an action still moves HitPoint but is not remembered as pending.
        if (trigger.HasAction())
            targetTrigger = trigger;

        HitPoint = trigger.ClickedTransform.position;
    }

    private void UpdatePendingTriggerInteraction()
    {
        if (targetTrigger != null)
        {
            var triggerPos = targetTrigger.ClickedTransform.position;
            // The distance is measured at the hero's height: a trigger 4 units away horizontally
            // and 3 units higher counts as 4, which is within 5.
            triggerPos.y = transform.position.y;
            var distance = Vector3.Distance(triggerPos, transform.position);
            if (distance <= MinDistanceToTrigger)
            {
                targetTrigger.UseAction();
                targetTrigger = null;
            }
        }
    }

    private void CheckForUIClicks()
    {
        if (Application.isMobilePlatform)
        {
            // On mobile the pointer is never treated as being over UI.
            wasOverUI = false;
            return;
        }

        rcPointer.position = InputUtils.GetPointerPosition();
        uiRaycasts.Clear();
        EventSystem.current.RaycastAll(rcPointer, uiRaycasts);
        wasOverUI = uiRaycasts.Count != 0;
    }

    private void Movement_PathRecalculated()
    {
        // A marker is placed when the destination differs from the last marker or lies within 1
        // unit of HitPoint; otherwise the handler stays subscribed for the next recalculation.
        if (lastMarkerPos != movement.DestinationPoint || Vector3.Distance(HitPoint, movement.DestinationPoint)   <1)
        {
            movement.PathRecalculated -= Movement_PathRecalculated;
            Instantiate(hitPointParticles, movement.DestinationPoint, Quaternion.identity);
            lastMarkerPos = movement.DestinationPoint;
        }
    }
}

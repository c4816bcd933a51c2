using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tap moves the hero or walks to a clicked trigger; dragging from a press above the hero aims, and
/// the bomb lands on the side opposite the pointer.
/// </summary>
public class TouchDragInput : PlayerInputModule
{
    private const float MinDistanceToTrigger = 5f;
    private const float DragThreshold = 20f;

    private GameObject clickEffectPrefab;
    private ClickableTrigger clickedTrigger;
    private bool isAiming;
    private float dragAmount;

    /// <summary>
    /// Counts frames after an aim was canceled so the tap that ends the same press does not also
    /// move the hero.
    /// </summary>
    private float justCanceledFrames;
    private bool justCanceled = true;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);

        clickEffectPrefab = Resources.Load<GameObject>("Particles/HitPoint");

        GameInput.PointerDown += GameInput_PointerDown;
        GameInput.PointerDrag += GameInput_PointerDrag;
        GameInput.PointerUp += GameInput_PointerUp;
        GameInput.PointerTap += GameInput_PointerTap;       
    }    

    public override void OnFrameUpdate()
    {
        base.OnFrameUpdate();

        //Check if trigger was clicked and we are near
        if (clickedTrigger != null)
		{
			// Height is flattened to the hero's so only horizontal distance decides when the
			// trigger is reached.
			Vector3 pos = clickedTrigger.ClickedTransform.position;
			pos.y = Hero.transform.position.y;
			float dist = Vector3.Distance(pos, Hero.transform.position);
			// The trigger fires once when within 5 units and is then cleared, so it cannot fire
			// again on later frames.
			if (dist <= MinDistanceToTrigger)
			{
                clickedTrigger.UseAction();
                clickedTrigger = null;
            }
		}

        // Checks if just canceled to prevent accidental actions
        if(justCanceled)
		{
            justCanceledFrames++;
            // Cleared on the second frame after cancel; one frame alone may still see the tap from
            // the canceling press.
            if(justCanceledFrames > 1)
			{
                justCanceled = false;
                justCanceledFrames = 0;
            }                
        }
    }    

	public override void Destroy()
    {
        GameInput.PointerDown -= GameInput_PointerDown;
        GameInput.PointerDrag -= GameInput_PointerDrag;
        GameInput.PointerUp -= GameInput_PointerUp;
        GameInput.PointerTap -= GameInput_PointerTap;
    }

    private void GameInput_PointerDown(Vector2 pointerPosition, int pointerID)
    {
        // A press while already in throw mode cancels the aim instead of starting a new one.
        if(Hero.IsThrowing || !InputEnabled || GameInput.IsOverUI(pointerID))
            return;

        // Reset per press so PointerUp ignores short presses that never passed the drag threshold.
        dragAmount = 0;

        if (Hero.IsThrowMode)
        {
            CancelAiming();
            Hero.Stop();
            justCanceled = true;
            isAiming = false;
        }

        // Should throw only with one finger
        if (GameInput.PointerDownCount > 1)
            return;

        //Start screen dragging if pointer pos is higher than player on screen
        if (IsPointerAbovePlayer(pointerPosition) && ThrowingEnabled && Hero.CanThrowBomb) {
            Hero.Stop();
            isAiming = true;
        }
    }

    /// <summary>
    /// Aiming starts only once the accumulated drag reaches DragThreshold, so small finger jitter
    /// does not enter throw mode.
    /// </summary>
    private void GameInput_PointerDrag(Vector2 previousPosition, Vector2 position, int pointerID)
    {
        if (!InputEnabled)
            return;

        //If pointer is not above player, don't start the hold
        if (!isAiming)
            return;

        // Don't start aiming until drag won't surpass the threshold
        Vector2 screenScale = GameInput.GetScreenScale(1920f, 1080f);
        Vector2 delta = position - previousPosition;
        // Divides by the vertical scale against 1080p so the threshold is in reference pixels; on
        // a 2160-high screen, a 40-pixel move counts as 20.
        delta /= screenScale.y;
        dragAmount += delta.magnitude;
        if (dragAmount < DragThreshold)
            return;

        // Update hero throw mode and target position
        if (!Hero.IsThrowMode)
            Hero.BeginThrow();
        Hero.UpdateThrowTarget(CalculateThrowTarget(position));
    }

	private void GameInput_PointerUp(Vector2 pointerPosition, int pointerID)
    {
        // Every release ends the aiming; presses that never dragged past the threshold are left to
        // the tap handler.
        isAiming = false;
        if (Hero.IsThrowing || dragAmount < DragThreshold)
            return;

        //Update target and throw
        Hero.UpdateThrowTarget(CalculateThrowTarget(pointerPosition));
        // Releasing back over the hero acts as cancel; releasing elsewhere throws.
        if (Hero.IsThrowMode)
        {
            // Cancel throw if pointer is above player
            if (IsPointerAbovePlayer(pointerPosition))
            {
                Hero.CancelThrow();
                Hero.Stop();
            }
            else
                Hero.AcceptThrow();
        }
    }

    private void GameInput_PointerTap(Vector2 pointerPosition, int pointerID)
    {
        if (Hero.IsThrowing || !InputEnabled || GameInput.IsOverUI(pointerID))
            return;

        if (!MovementEnabled)
            return;

        // Do not move on first click after we have canceled aiming
        if (justCanceled)
            return;

        // Pointer has been released with other finger, cancel everything
        if (GameInput.PointerDownCount > 0)
            return;

        // A new tap drops a pending trigger; tapping a trigger sets it again below.
        clickedTrigger = null;

        // Stop moving if pointer over player
        if(IsPointerAbovePlayer(pointerPosition))
        {
            Hero.Stop();
            return;
        }

        // If pointer position is over a clickable trigger
        if (IsPointerOverTrigger(pointerPosition, out ClickableTrigger trigger))
        {
           // Triggers without an action neither move the hero nor fall through to a ground move.
           if (trigger.HasAction())
           {
               clickedTrigger = trigger;
               SetDestination(trigger.ClickedTransform.position);
               return;
           }
        }
        else
            SetDestination(ScreenToWorldPosition(pointerPosition));
    }

    private void CancelAiming()
    {
        Hero.CancelThrow();
    }

    /// <summary>
    /// Calculates opposite position to current pointer position
    /// </summary>
    private Vector3 CalculateThrowTarget(Vector3 pointerPos)
    {
        Vector3 toMouseWorldPos = ScreenToWorldPosition(pointerPos);

        // Y is zeroed after normalizing, so a pointer below or above the hero's height shortens
        // the horizontal offset slightly.
        Vector3 dirFromPlayerToPointer = (toMouseWorldPos - Hero.transform.position).normalized;
        dirFromPlayerToPointer.y = 0;
        float distance = Vector3.Distance(toMouseWorldPos, Hero.transform.position);

        // Opposite to pointer
        return Hero.transform.position - dirFromPlayerToPointer * distance;
    }

    private void SetDestination(Vector3 position)
    {
        // Removed first so repeated taps never leave more than one handler subscribed.
        Hero.DestinationRecalculated -= Hero_DestinationRecalculated;
        Hero.SetDestination(position);
        Hero.DestinationRecalculated += Hero_DestinationRecalculated;
    }

    private void Hero_DestinationRecalculated(Vector3 position)
    {
        // One-shot: unsubscribes itself so the effect is shown once per tap.
        Hero.DestinationRecalculated -= Hero_DestinationRecalculated;

        // If pointer is inside NavMesh, show clicking effect
        if (Vector3.SqrMagnitude(Hero.transform.position - position) > 0.1f)
            Object.Instantiate(clickEffectPrefab, position, Quaternion.identity);
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tap moves or uses a trigger; holding longer than ThrowHoldTime aims, and the bomb lands in the
/// pointer's direction.
/// </summary>
public class TouchHoldInput : PlayerInputModule
{
    private const float MinDistanceToTrigger = 5f;
    private const float ThrowHoldTime = 0.35f;
    private const int MoveButton = 0;
    private const int ThrowButton = 1;

    private GameObject clickEffectPrefab;
    private ClickableTrigger clickedTrigger;
    private bool isHolding;
    private float holdTimer;
    private float justCanceledFrames;
    /// <summary>
    /// Starts true so the first tap after creation is swallowed for two frames.
    /// </summary>
    private bool justCanceled = true;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);

        clickEffectPrefab = Resources.Load<GameObject>("Particles/HitPoint");

        GameInput.PointerDown += GameInput_PointerDown;
        GameInput.PointerUp += GameInput_PointerUp;
        GameInput.PointerTap += GameInput_PointerTap;
        GameInput.PointerHold += GameInput_PointerHold;
    }

    public override void Destroy()
    {
        GameInput.PointerDown -= GameInput_PointerDown;
        GameInput.PointerUp -= GameInput_PointerUp;
        GameInput.PointerTap -= GameInput_PointerTap;
        GameInput.PointerHold -= GameInput_PointerHold;
    }

    public override void OnFrameUpdate()
    {
        base.OnFrameUpdate();

        //Check if trigger was clicked and we are near
        if (clickedTrigger != null)
        {
            // Height is ignored so only horizontal distance to the trigger counts.
            Vector3 pos = clickedTrigger.ClickedTransform.position;
            pos.y = Hero.transform.position.y;
            float dist = Vector3.Distance(pos, Hero.transform.position);
            if (dist <= MinDistanceToTrigger)
            {
                clickedTrigger.UseAction();
                clickedTrigger = null;
            }
        }

        // Checks if just canceled to prevent accidental actions
        if (justCanceled)
        {
            justCanceledFrames++;
            // Cleared on the second frame, so the tap ending a canceling press is ignored.
            if (justCanceledFrames > 1)
            {
                justCanceled = false;
                justCanceledFrames = 0;
            }
        }
    }

    private void GameInput_PointerDown(Vector2 pointerPosition, int pointerID)
    {
        if (Hero.IsThrowing || !InputEnabled || GameInput.IsOverUI(pointerID))
            return;

        // A new press while aiming cancels that aim rather than throwing.
        if (Hero.IsThrowMode)
        {
            CancelAiming();
            Hero.Stop();
            justCanceled = true;
        }

        // Hold timing starts only for the first finger; extra fingers do not reset it.
        if (GameInput.PointerDownCount <= 1)
        {
            holdTimer = 0;
            isHolding = true;
        }
    }

    private void GameInput_PointerHold(Vector2 pointerPosition, float holdTime, int pointerID)
    {
        if (Hero.IsThrowing || !InputEnabled || GameInput.IsOverUI(pointerID))
            return;

        if (!ThrowingEnabled)
            return;

        // If user holds pointer with other finger, cancel everything
        if (GameInput.PointerDownCount > 1)
        {
            justCanceled = true;
            isHolding = false;
        }

        //If pointer if not being holded, cancel the throw
        if (!isHolding)
        {
            CancelAiming();
            return;
        }

        //Increment hold timer while the pointer is held
        holdTimer += Time.deltaTime;
        if (holdTimer > ThrowHoldTime && Hero.CanThrowBomb)
        {
            // Start throw mode
            if(!Hero.IsThrowMode)
            {
                Hero.Stop();
                Hero.BeginThrow();
            }
            Hero.UpdateThrowTarget(CalculateThrowTarget(pointerPosition));
        }
    }

    private void GameInput_PointerUp(Vector2 pointerPosition, int pointerID)
    {
        // Cleared first so it is reset even when the release is otherwise ignored.
        isHolding = false;

        if (Hero.IsThrowing)
            return;

        //If pointer is above player, cancel throw
        if (IsPointerAbovePlayer(pointerPosition))
        {
            Hero.CancelThrow();
            Hero.Stop();
        }

        //Update target and throw, if not aborted
        if (Hero.IsThrowMode)
        {
            Hero.UpdateThrowTarget(CalculateThrowTarget(pointerPosition));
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
        if (IsPointerAbovePlayer(pointerPosition))
        {
            Hero.Stop();
            return;
        }

        // If pointer position is over a clickable trigger
        if (IsPointerOverTrigger(pointerPosition, out ClickableTrigger trigger))
        {
            // Triggers without an action are ignored rather than treated as a ground tap.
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

    /// <summary>
    /// Calculates target position in the direction of current pointer position
    /// </summary>
    private Vector3 CalculateThrowTarget(Vector3 pointerPos)
    {
        // Try to maintain absolute distance
        Vector3 toMouseWorldPos = ScreenToWorldPosition(pointerPos);

        Vector3 dirFromPlayerToPointer = (toMouseWorldPos - Hero.transform.position).normalized;
        dirFromPlayerToPointer.y = 0;
        float distance = Vector3.Distance(toMouseWorldPos, Hero.transform.position);

        // Same direction as the pointer, at the pointer's distance from the hero.
        return Hero.transform.position + dirFromPlayerToPointer * distance;
    }

    private void CancelAiming()
    {
        Hero.CancelThrow();
    }

    private void SetDestination(Vector3 position)
    {
        // Unsubscribe before subscribing keeps exactly one handler per pending destination.
        Hero.DestinationRecalculated -= Hero_DestinationRecalculated;
        Hero.SetDestination(position);
        Hero.DestinationRecalculated += Hero_DestinationRecalculated;
    }

    private void Hero_DestinationRecalculated(Vector3 position)
    {
        // One-shot handler; shows the effect at most once per tap.
        Hero.DestinationRecalculated -= Hero_DestinationRecalculated;

        // If pointer is inside NavMesh, show clicking effect
        if (Vector3.SqrMagnitude(Hero.transform.position - position) > 0.1f)
            Object.Instantiate(clickEffectPrefab, position, Quaternion.identity);
    }
}

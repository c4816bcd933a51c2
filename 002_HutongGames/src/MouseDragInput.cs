using UnityEngine;

/// <summary>
/// Wejście działające na zasadzie podążania do celu wybranego przyciśnięciem lewego przycisku myszy (zwykła gra logiczna) i rzucania bomb przeciągając od postaci gracza (drag).
/// </summary>
public class MouseDragInput : PlayerInputModule
{
    private GameObject clickEffectPrefab;
    private const float MinDistanceToTrigger = 5f;
    private ClickableTrigger clickedTrigger;

    private const float DragThreshold = 20f;
    private bool isAiming = false;
    private float dragAmount = 0f;

    /// <summary>
    /// Inicjalizacja modułu - tworzy obiekt wizualizujący miejsce docelowe po kliknięciu na mapę i subskrybuje do zdarzeń GameInput.
    /// </summary>
    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);

        // Wczytaj prefab do tworzenia obiektów wizualizujących cel ruchu bohatera.
        clickEffectPrefab = Resources.Load<GameObject>("Particles/HitPoint");

        GameInput.PointerDown += GameInput_PointerDown;
        GameInput.PointerDrag += GameInput_PointerDrag;
        GameInput.PointerUp += GameInput_PointerUp;
    }

    public override void OnFrameUpdate()
    {
        base.OnFrameUpdate();

        // The trigger action fires only once the hero walks within 5 units horizontally, then the
        // pending trigger is cleared.
        if (clickedTrigger != null)
        {
            var pos = clickedTrigger.ClickedTransform.position;
            pos.y = Hero.transform.position.y;

            var dist = Vector3.Distance(pos, Hero.transform.position);
            if (dist <= MinDistanceToTrigger)
            {
                clickedTrigger.UseAction();
                clickedTrigger = null;
            }
        }
    }

    /// <summary>
    /// Czyści stan modułu i odpina eventy.
    /// </summary>
    public override void Destroy()
    {
        GameInput.PointerDown -= GameInput_PointerDown;
        GameInput.PointerDrag -= GameInput_PointerDrag;
        GameInput.PointerUp -= GameInput_PointerUp;
    }

    /// <summary>
    /// Po wciśnięciu myszy ustaw nowy cel translacji bohatera.
    /// </summary>
    private void GameInput_PointerDown(Vector2 pointerPosition, int pointerID)
    {
        // Auto ruch postaci i spanie na przycisk.
        if (pointerID == 0)
        {
            if (Hero.IsThrowing)
                return;

            if (!InputEnabled)
                return;

            if (GameInput.IsOverUI(pointerID))
                return;

            // Every new left press resets drag distance and drops a pending trigger.
            dragAmount = 0f;
            clickedTrigger = null;

            // Jeżeli kliknięto na postać gracza to zatrzymaj ją.
            var clickedOverHero = IsPointerAbovePlayer(pointerPosition);
            if (clickedOverHero)
            {
                Hero.Stop();

                // Aiming is armed here but throw mode begins only after the drag passes
                // DragThreshold.
                if (ThrowingEnabled && Hero.CanThrowBomb)
                    isAiming = true;
            }

            // Jeżeli uruchomiono spanie użytkownik i nie kliknięto na postaać gracza - rozpocznij sen gracza i jego przygotowania.
            if (!clickedOverHero && MovementEnabled)
            {
                if (IsPointerOverTrigger(pointerPosition, out var trigger) && trigger.HasAction())
                {
                    clickedTrigger = trigger;

                    SetDestination(trigger.ClickedTransform.position);
                }
                else if(MovementEnabled)
                {
                    SetDestination(ScreenToWorldPosition(pointerPosition));
                }
            }
        }
        // Anulacja celowania.
        else if (pointerID == 1)
        {
            if (Hero.IsThrowMode && !Hero.IsThrowing)
            {
                Hero.Stop();
                Hero.CancelThrow();
                isAiming = false;
            }
        }
    }

    private void GameInput_PointerDrag(Vector2 previousPosition, Vector2 position, int pointerID)
    {
        if (!InputEnabled)
            return;

        if (pointerID != 0)
            return;

        if (!isAiming)
            return;

        var movementDelta = position - previousPosition;
        // Drag is measured in 1080-height reference units, so the 20 unit threshold feels the same
        // at any resolution.
        movementDelta /= GameInput.GetScreenScale(1920, 1080).y;
        dragAmount += movementDelta.magnitude;

        if (dragAmount < DragThreshold)
            return;

        if (!Hero.IsThrowMode)
            Hero.BeginThrow();

        Hero.UpdateThrowTarget(CalculateThrowTarget(position));
    }

    /// <summary>
    /// Wysyła bombę w kierunku, w którym kliknięto.
    /// Jeżeli zostało to zrobione na postaci gracza, rzucanie jest anulowane.
    /// </summary>
    private void GameInput_PointerUp(Vector2 pointerPosition, int pointerID)
    {
        if (pointerID != 0)
            return;

        if (!isAiming)
            return;

        // A short drag from the hero is not treated as a throw; it ends the aiming.
        if (dragAmount < DragThreshold)
        {
            isAiming = false;
            return;
        }

        if (Hero.IsThrowing)
            return;

        isAiming = false;

        Hero.UpdateThrowTarget(CalculateThrowTarget(pointerPosition));
        if (Hero.IsThrowMode)
        {
            // Releasing back over the hero cancels the throw.
            if (IsPointerAbovePlayer(pointerPosition))
                Hero.CancelThrow();
            else
                Hero.AcceptThrow();
        }
    }

    /// <summary>
    /// Zwraca cel, w który bohater ma rzucić bombę.
    /// </summary>
    private Vector3 CalculateThrowTarget(Vector3 pointerPos)
    {
        var target = ScreenToWorldPosition(pointerPos);
        var dir = (target - Hero.transform.position).normalized;
        dir.y = 0;
        var dist = Vector3.Distance(target, Hero.transform.position);

        // Subtracts the direction, so the target mirrors the pointer through the hero: dragging 4
        // units east aims 4 units west, a slingshot pull.
        return Hero.transform.position - dir * dist;
    }

    /// <summary>
    /// Ustawia punkt docelowy.
    /// </summary>
    private void SetDestination(Vector3 position)
    {
        // Unsubscribe first so repeated clicks never stack handlers and only one effect spawns per
        // recalculation.
        Hero.DestinationRecalculated -= Hero_DestinationRecalculated;
        Hero.SetDestination(position, true);
        Hero.DestinationRecalculated += Hero_DestinationRecalculated;
    }

    /// <summary>
    /// Tworzy obiekt graficzny wskazujący miejsce docelowe po kliknięciu na scenę, jeżeli da się to wykonać.
    /// </summary>
    /// <param name="position">Pozycja do której trzeba ustawić efekt.</param>
    private void Hero_DestinationRecalculated(Vector3 position)
    {
        // One-shot handler: it removes itself so later recalculations not caused by a click spawn
        // no effect.
        Hero.DestinationRecalculated -= Hero_DestinationRecalculated;

        // Tworzymy efekt tylko wtedy, gdy potencjalna pozycja docelowa nie odbiega od do bohatera.
        if (Vector3.SqrMagnitude(Hero.transform.position - position) > 0.1f)
        {
            Object.Instantiate(clickEffectPrefab, position, Quaternion.identity);
        }
    }
}

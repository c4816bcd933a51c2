using UnityEngine;

/// <summary>
/// Wejście działające na zasadzie podążania do celu wybranego przyciśnięciem lewego przycisku myszy
/// (zwykła gra logiczna) i rzucania bomb przytrzymując prawy (holding).
/// </summary>
public class MouseTwoButtonsInput : PlayerInputModule
{
    private const int MoveButton = 0;
    private const int ThrowButton = 1;

    private GameObject clickEffectPrefab;
    private const float MinDistanceToTrigger = 5f;
    private ClickableTrigger clickedTrigger;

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
        // Any press, of either button, drops a pending trigger walk.
        clickedTrigger = null;
        // Auto ruch postaci i spanie na przycisk.
        if (pointerID == MoveButton)
        {
            if (Hero.IsThrowing)
                return;

            if (!InputEnabled)
                return;

            if (GameInput.IsOverUI(pointerID))
                return;

            // Jeżeli aktywny jest tryb rzucania, anuluj go.
            if (Hero.IsThrowMode)
            {
                CancelAiming();
                return;
            }

            // Ustawianie celu ruchu i preparowanie bomby do rzutu.
            // Jeżeli nie można ruszać bohaterem na tym etapie, zakończ wykonywanie metody.
            if (!MovementEnabled)
            {
                return;
            }

            // Jeżeli kliknięto na postać gracza to zatrzymaj ją.
            var clickedOverHero = IsPointerAbovePlayer(pointerPosition);
            if (clickedOverHero)
            {
                Hero.Stop();
            }

            // Jeżeli uruchomiono spanie użytkownik i nie kliknięto na postaać gracza - rozpocznij sen gracza i jego przygotowania.
            if (!clickedOverHero)
            {
                if (IsPointerOverTrigger(pointerPosition, out var trigger))
                {
                    if (trigger.HasAction())
                    {
                        clickedTrigger = trigger;
                        SetDestination(trigger.ClickedTransform.position);
                    }
                }
                else
                {
                    SetDestination(ScreenToWorldPosition(pointerPosition));
                }
            }
        }
        // Przygotowanie bomby do rzutu.
        // W tej chwili wyłącznie włączenie przycisku celowania.
        else if (pointerID == ThrowButton && InputEnabled)
        {
            if (!ThrowingEnabled)
                return;

            if (!Hero.CanThrowBomb)
                return;

            // The hero stops on every throw-button press, even when already in throw mode.
            Hero.Stop();

            if (!Hero.IsThrowMode)
            {
                Hero.BeginThrow();
                Hero.UpdateThrowTarget(CalculateThrowTarget(pointerPosition));
            }
        }
    }

    /// <summary>
    /// Jezeli celowany jest rzut bombą aktualizuje cel rzutu.
    /// </summary>
    private void GameInput_PointerDrag(Vector2 previousPosition, Vector2 position, int pointerID)
    {
        if (pointerID == ThrowButton && Hero.IsThrowMode)
        {
            Hero.UpdateThrowTarget(CalculateThrowTarget(position));
        }
    }

    /// <summary>
    /// Wysyła bombę w kierunku, w którym kliknięto.
    /// </summary>
    private void GameInput_PointerUp(Vector2 pointerPosition, int pointerID)
    {
        if (pointerID == ThrowButton && Hero.IsThrowMode && !Hero.IsThrowing)
        {
            Hero.UpdateThrowTarget(CalculateThrowTarget(pointerPosition));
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

        // Unlike the drag scheme the target lies toward the pointer, at the pointer's distance.
        return Hero.transform.position + dir * dist;
    }

    /// <summary>
    /// Cancels target mode.
    /// </summary>
    private void CancelAiming()
    {
        Hero.CancelThrow();
    }

    /// <summary>
    /// Ustawia punkt docelowy.
    /// </summary>
    private void SetDestination(Vector3 position)
    {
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
        // One-shot handler removed on first call so only the click's recalculation spawns an
        // effect.
        Hero.DestinationRecalculated -= Hero_DestinationRecalculated;

        // Tworzymy efekt tylko wtedy, gdy potencjalna pozycja docelowa nie odbiega od do bohatera.
        if (Vector3.SqrMagnitude(Hero.transform.position - position) > 0.1f)
        {
            Object.Instantiate(clickEffectPrefab, position, Quaternion.identity);
        }
    }
}

using UnityEngine;


/// <summary>
/// Base for the input schemes: holds hero and camera references, scans for nearby usable triggers
/// and tracks whether a UI panel has focus.
/// </summary>
public abstract class PlayerInputModule
{
    const float TriggerDetectionRadius = 9f;

    int triggerLayerMask;
    GameObject canvasRoot;
    bool wasFocusOnUI;
    /// <summary>
    /// At most 4 colliders are examined per scan; beyond that OverlapSphereNonAlloc drops extras,
    /// so the nearest may be missed in crowded spots.
    /// </summary>
    Collider[] overlappingTriggers = new Collider[4];

    protected Camera Camera { get; private set; }
    protected Hero Hero { get; private set; }

    // Ustaw czy moduł wejścia ma obsługiwać input gracza.
    public bool InputEnabled { get; set; }
    // Ustaw, czy moduł wejścia ma obsługiwać poruszanie się.
    public bool MovementEnabled { get; set; }
    // Ustaw, czy moduł wejścia ma obsługiwać rzucanie materiałem wybuchowym.
    public bool ThrowingEnabled { get; set; }
    // Pobierz, czy obecnie wykryto trigger na tyle blisko, że może być interakcja.
    public ClickableTrigger NearestTrigger { get; private set; }

    
    public virtual void Initialize(Hero hero)
    {
        Camera = Camera.main;
        Hero = hero;

        canvasRoot = GameObject.FindGameObjectWithTag("CanvasRoot");

        // Triggers are found on the built-in Ignore Raycast layer, so trigger colliders must sit
        // on that layer.
        triggerLayerMask = (1 << LayerMask.NameToLayer("Ignore Raycast"));
    }

    public abstract void Destroy();

    public virtual void OnFrameUpdate()
    {
        // Scans every third frame to save physics queries; NearestTrigger can be up to two frames
        // stale.
        if (Time.frameCount % 3 == 0)
        {
            SearchForTriggers();
        }

        // UI has focus when the top of the focus stack is anything other than the
        // CanvasRoot-tagged object; an empty stack means no focus.
        wasFocusOnUI = InputFocus.Stack.Count > 0 && InputFocus.Stack[InputFocus.Stack.Count - 1].gameObject != canvasRoot;
    }

    /// <summary>
    /// Searches for triggers around player and then returns the nearest one. Layers that should be detected can be modified in project settings.
    /// </summary>
    private void SearchForTriggers()
    {
        var count = Physics.OverlapSphereNonAlloc(Hero.transform.position, TriggerDetectionRadius, overlappingTriggers, triggerLayerMask);

        ClickableTrigger nearestTrigger = null;
        float nearestTriggerSqrDistance = float.MaxValue;

        for (int i = 0; i < count; i++)
        {
            var trigger = overlappingTriggers[i].GetComponent<ClickableTrigger>();

            // Triggers without an action are skipped even if nearer.
            if (trigger && trigger.HasAction())
            {
                var sqrDistance = (Hero.transform.position - trigger.transform.position).sqrMagnitude;
                if (sqrDistance < nearestTriggerSqrDistance)
                {
                    nearestTrigger = trigger;
                    nearestTriggerSqrDistance = sqrDistance;
                }
            }
        }

        NearestTrigger = nearestTrigger;
    }

    /// <summary>
    /// Wykrywa, czy pozycja myszy leży nad postacią gracza.
    /// </summary>
    /// <param name="pointerPos">Pozycja myszy w pikselach.</param>
    /// <returns>Czy mysz leży nad postacią.</returns>
    protected bool IsPointerAbovePlayer(Vector3 pointerPos)
    {
        var ray = Camera.ScreenPointToRay(pointerPos);
        // The hero is detected only on the TransparentFX layer and must also be tagged Player.
        var onPlayer = Physics.Raycast(ray, out var info, 1000, 1 << LayerMask.NameToLayer("TransparentFX"));

        return onPlayer && info.transform.CompareTag("Player");
    }

    /// <summary>
    /// Wykrywa, czy pozycja myszy leży nad triggerem.
    /// </summary>
    /// <param name="pointerPos">Pozycja myszy w pikselach.</param>
    /// <returns>Czy mysz leży nad triggerem.</returns>
    protected bool IsPointerOverTrigger(Vector3 pointerPos, out ClickableTrigger trigger)
    {
        var ray = Camera.ScreenPointToRay(pointerPos);
        var hitObject = Physics.Raycast(ray, out var info, 1000, 1 << LayerMask.NameToLayer("Ignore Raycast"));

        if (hitObject)
        {
            var clickable = info.transform.GetComponent<IClickable>();
            if (clickable != null)
            {
                var clickableTrigger = clickable as ClickableTrigger;
                if (clickableTrigger != null && clickableTrigger.HasAction())
                {
                    trigger = clickableTrigger;
                    return true;
                }
            }
        }

        trigger = null;
        return false;
    }

    /// <summary>
    /// Zwraca pozycję w grze na podstawie pozycji myszy na ekranie.
    /// </summary>
    /// <param name="screenPos">Pozycja myszy w pikselach.</param>
    /// <returns>Pozycja w świecie gry.</returns>
    protected Vector3 ScreenToWorldPosition(Vector2 screenPos)
    {
        Plane playerMovementPlane = new Plane(Vector3.up, Vector3.zero);
        Ray camRay = Camera.ScreenPointToRay(screenPos);
        // Intersects with the y = 0 plane; if the ray misses, distance is 0 and the camera ray
        // origin is returned.
        playerMovementPlane.Raycast(camRay, out var distance);

        return camRay.GetPoint(distance);
    }

    /// <summary>
    /// Metoda zwracająca, czy scena wewnątrz UI ma obecnie fokus.
    /// To określenie bierze na uwagę głównie panel ekwipunku i jest to właściwie jedna zmienna uzależniona od tego panelu.
    /// </summary>
    protected bool IsFocusOnUIPanel()
    {
        return wasFocusOnUI;
    }
}

/*
 * Drives the hero from a single stick, which both moves and aims. Initialize subscribes to
 * GameInput button events and Destroy unsubscribes them, so the two calls must be paired. Each
 * frame, OnFrameUpdate handles throwing before movement. Holding Throw enters throw mode and the
 * stick aims; releasing Throw throws if the stick is deflected and cancels otherwise. The pickedUp
 * flag stops an Interact press that is still held from also starting a throw.
 */
using UnityEngine;

// Wejście joystickowe, gdzie joystick lewo-prawo/WSAD ustawia cel ruchu a Select interakcje.
public class JoystickOneStickInput : PlayerInputModule
{
    /// <summary>
    /// Turns stick axes into world directions: stick straight up (0,0,1) becomes roughly
    /// (0.707,0,0.707).
    /// </summary>
    static Quaternion AxisRotation = Quaternion.Euler(0f, 45f, 0f);
    const float MovementSensitivity = 20f;

    /// <summary>
    /// Used as the mask 1 &lt;&lt; 10 = 1024 in the movement raycast.
    /// </summary>
    const int ObstacleLayer = 10;

    /// <summary>
    /// Set when Interact uses a trigger and cleared on any button release.
    /// </summary>
    bool pickedUp = false;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);

        GameInput.ButtonDown += GameInput_ButtonDown;
        GameInput.ButtonUp += GameInput_ButtonUp;
    }

    public override void Destroy()
    {
        GameInput.ButtonDown -= GameInput_ButtonDown;
        GameInput.ButtonUp -= GameInput_ButtonUp;
    }

    public override void OnFrameUpdate()
    {
        base.OnFrameUpdate();

        if (!InputEnabled)
            return;

        ////////////////////////////////////////////////////////AKCJA////////////////////////////////////////////////////////

        var aim = GameInput.GetButton(InputAction.Throw);
        // Left unnormalized so throw distance scales with deflection: half deflection aims at half
        // of MaxThrowDistance.
        var inputVec = new Vector3(GameInput.AxisInputOne.x, 0f, GameInput.AxisInputOne.y);

        // Przytrzymanie uruchamia tryb rzucania tylko wtedy, gdy nie podnoszono aktualnie żadnego przedmiotu.
        if (!pickedUp && ThrowingEnabled && aim && !Hero.IsThrowMode && !Hero.IsThrowing && Hero.CanThrowBomb)
        {
            Hero.Stop();
            Hero.BeginThrow();

            // Celowanie do gracza.
            var delta = AxisRotation * (inputVec * Hero.Settings.MaxThrowDistance);

            Hero.UpdateThrowTarget(Hero.transform.position + delta);
        }
        else if (Hero.IsThrowMode && !Hero.IsThrowing)
        {
            // Celowanie do gracza.
            var delta = AxisRotation * (inputVec * Hero.Settings.MaxThrowDistance);

            Hero.UpdateThrowTarget(Hero.transform.position + delta);

            // Throw has been released, so this frame either throws or cancels.
            if (!aim)
            {
                // Rzucanie, gdy zostanie wychylony drążek.
                if (inputVec.sqrMagnitude > 0.1f)
                {
                    Hero.AcceptThrow();
                }
                else // Anulacja rzucania gdy użytkownik zostawi drążek.
                {
                    Hero.CancelThrow();
                }
            }
        }

        ////////////////////////////////////////////////////////RUCH////////////////////////////////////////////////////////        
        if (MovementEnabled && !Hero.IsThrowMode)
        {
            // A centered stick normalizes to zero, so the destination becomes the hero's own
            // position.
            inputVec.Normalize();
            var movement = AxisRotation * (inputVec * MovementSensitivity);

            // Sprawdź, czy dojdzie do kolizji z czymś w kierunku wychylenia drążka i odpowiednio dostosuj długość wychylenia.
            if (Physics.Raycast(Hero.transform.position + Vector3.up * 0.5f, movement, out var hit, MovementSensitivity, 1 << ObstacleLayer))
            {
                var hitPoint = hit.point;
                hitPoint.y = 0;
                // Stops the destination 0.3 units short of the flattened hit point, keeping the
                // hero off the obstacle.
                movement = hitPoint - (movement.normalized * 0.3f) - Hero.transform.position;
            }

            Debug.DrawRay(Hero.transform.position + Vector3.up * 0.5f, movement);
            Hero.SetDestination(Hero.transform.position + movement, false);
        }
    }

    private void GameInput_ButtonDown(InputAction action)
    {
        if (action == InputAction.Interact)
        {
            if (NearestTrigger != null && !IsFocusOnUIPanel())
            {
                NearestTrigger.UseAction();

                pickedUp = true;
            }
        }
    }

    private void GameInput_ButtonUp(InputAction action)
    {
        // Clears on any released button, not only Interact.
        pickedUp = false;
    }
}

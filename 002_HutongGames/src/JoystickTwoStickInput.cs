using UnityEngine;


/// <summary>
/// Wejście joystickowe, gdzie lewa gałka ustawia cel ruchu, prawa cel rzucania a przycisk Select wykonuje akcje.
/// </summary>
public class JoystickTwoStickInput : PlayerInputModule
{
    static Quaternion AxisRotation = Quaternion.Euler(0f, 45f, 0f);
    const float TriggerDetectionRadius = 9f;
    const float MovementSensitivity = 12f;

    const int ObstacleLayer = 10;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);

        GameInput.ButtonDown += GameInput_ButtonDown;
    }

    public override void Destroy()
    {
        GameInput.ButtonDown -= GameInput_ButtonDown;
    }

    public override void OnFrameUpdate()
    {
        base.OnFrameUpdate();

        if (!InputEnabled)
            return;

        ////////////////////////////////////////////////////////RUCH////////////////////////////////////////////////////////        
        if (MovementEnabled && !Hero.IsThrowMode)
        {
            // Wejście z lewego drążka jako wektor kierunku gracza.
            var inputVec = new Vector3(GameInput.AxisInputOne.x, 0f, GameInput.AxisInputOne.y);
            // Fixed 12 unit look-ahead regardless of tilt; zero input gives zero movement.
            inputVec.Normalize();
            // Kierunek ruchu po przeskalowaniu do wybranej wartości tak, aby był spójny.
            var movement = AxisRotation * (inputVec * MovementSensitivity);

            //Sprawdź, czy dojdzie do kolizji z czymś w kierunku wychylenia drążka i odpowiednio dostosuj długość wychylenia.
            if (Physics.Raycast(Hero.transform.position + Vector3.up * 0.5f, movement, out var hit, MovementSensitivity, 1 << ObstacleLayer))
            {
                var hitPoint = hit.point;
                hitPoint.y = 0f;
                // Stops 0.3 units short of the obstacle hit point.
                movement = hitPoint - (movement.normalized * 0.3f) - Hero.transform.position;
            }

            Debug.DrawRay(Hero.transform.position + Vector3.up * 0.5f, movement);
            Hero.SetDestination(Hero.transform.position + movement, false);
        }

        ////////////////////////////////////////////////////////AKCJA////////////////////////////////////////////////////////

        // Wejście z prawego drążka jako wektor celu rzucania.
        if (ThrowingEnabled && Hero.CanThrowBomb && !Hero.IsThrowing)
        {
            var throwVec = new Vector3(GameInput.AxisInputTwo.x, 0f, GameInput.AxisInputTwo.y);

            // Celowanie do gracza.
            var delta = AxisRotation * (throwVec * Hero.Settings.MaxThrowDistance);
            var magnitude = delta.magnitude;
            
            // Right stick above a tiny deadzone enters aim mode and keeps updating the target;
            // releasing it below the deadzone cancels instead of throwing.
            if(magnitude > 0.05f)
            {
                if(!Hero.IsThrowMode)
                {
                    Hero.Stop();
                    Hero.BeginThrow();
                }

                Hero.UpdateThrowTarget(Hero.transform.position + delta);
            }
            else if(Hero.IsThrowMode)
            {
                Hero.CancelThrow();
            }
        }
    }

    private void GameInput_ButtonDown(InputAction action)
    {
        if (action != InputAction.Interact)
            return;

        if (IsFocusOnUIPanel())
            return;

        // Obsługa interakcji z triggerami.
        if (NearestTrigger != null)
        {
            NearestTrigger.UseAction();
        }
        // Oddanie strzału.
        else if (Hero.IsThrowMode && !Hero.IsThrowing)
        {
            Hero.AcceptThrow();
        }
    }
}

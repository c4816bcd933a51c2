/*
 * Drives the hero's input stack with simulated mouse, touch, key, button and stick input and
 * checks the results frame by frame. GameInput turns raw input into pointer, gesture and button
 * events and queries. The hero's control schemes turn those into walking, trigger use and aiming,
 * throwing or cancelling a bomb, and InputSwapListener and BunkerInput are checked alongside them.
 * Each test first calls Level.Build to set up the scene and scheme, then advances time with Frames
 * or Seconds at Level.Dt, so hold and tap timers see fixed steps. Assertions read the hero's
 * position, FSM globals, spawned objects and the sounds it played.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;
using T = PlayerInput.EInputType;
using static Level;

public class HeroInputTests : EngineTest
{
    static bool Mobile => Application.isMobilePlatform;
    static void Frames(int n = 1) => Engine.RunFrames(n, Level.Dt);
    static void Seconds(float s) => Engine.RunSeconds(s, Level.Dt);
    static Vector3 HeroPos => Level.Hero.transform.position;
    /// <summary>
    /// Every one-shot clip the hero's AudioSource has played, in order; some tests check membership
    /// and others the full sequence.
    /// </summary>
    static List<AudioClip> Sounds => Level.Hero.GetComponent<AudioSource>().playedOneShots;
    /// <summary>
    /// Passes when the two points are closer than tol, which is 0.15 units unless given.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tol = 0.15f) => Assert.True(Vector3.Distance(want, got) < tol, $"want {want}, got {got}");


    [Fact]
    public void GameInputTurnsMouseKeysButtonsAndAxesIntoEventsAndQueries()
    {
        Level.Build();
        var log = new List<string>();
        float held = 0;
        bool queried = false;
        // This runs inside the down handler, so it checks that IsDown and the per-frame GetDown
        // already report pointer 1 at that moment, while pointer 0 stays up.
        GameInput.PointerDown += (p, id) => { log.Add("down" + id); queried |= GameInput.IsDown(1) && GameInput.GetDown(1) && !GameInput.IsDown(0); };
        GameInput.PointerUp += (p, id) => log.Add("up" + id);
        GameInput.PointerClick += (p, id) => log.Add("click" + id);
        GameInput.PointerTap += (p, id) => log.Add("tap" + id);
        GameInput.PointerHold += (p, t, id) => held = t;
        GameInput.PointerDrag += (a, b, id) => log.Add($"drag{a.x}>{b.x}");
        GameInput.ZoomGesture += d => log.Add("zoom" + d);
        GameInput.ButtonDown += a => log.Add("bd" + a + GameInput.GetButtonDown(a));
        GameInput.ButtonUp += a => log.Add("bu" + a + GameInput.GetButtonUp(a));

        Press(new Vector2(100, 100), 1);
        Assert.True(queried && GameInput.IsDown(1));
        Assert.Equal(1, GameInput.PointerDownCount);
        // Holding for half a second must report a hold time of 0.5 to two decimals.
        Seconds(0.5f);
        Assert.Equal(0.5f, held, 2);
        MoveTo(new Vector2(150, 100));
        Release(1);
        // The 50 px move reaches listeners as five 10 px drag steps, all before up. No click or
        // tap follows a drag this long.
        Assert.Equal(new[] { "down1", "drag100>110", "drag110>120", "drag120>130", "drag130>140", "drag140>150", "up1" }, log);
        log.Clear();
        Tap(new Vector2(150, 100));
        // A quick release in place gives up, then click, then tap.
        Assert.Equal(new[] { "down0", "up0", "click0", "tap0" }, log);
        log.Clear();

        GameInput.KeyPressed += k => log.Add("key" + k);
        Input.SetScroll(new Vector2(0, 2));
        Input.SetKey(KeyCode.Space, true);
        Input.SetButton("Submit", true);
        Input.SetAxis("Analog_Left_H", 1);
        Input.SetAxis("Analog_Left_V", 1);
        Input.SetAxis("Analog_Right_H", 0.5f);
        Frames();
        // One frame turns a scroll of 2 into a zoom of 60, Space into a key event and the Submit
        // button into Interact. Inside the ButtonDown handler, GetButtonDown already returns true.
        Assert.Equal(new[] { "zoom60", "keySpace", "bdInteractTrue" }, log);
        Assert.True(GameInput.GetButton(InputAction.Interact) && !GameInput.GetButton(InputAction.Throw));
        // The full left-stick diagonal (1,1) comes back scaled to unit length, 0.7071 on each
        // axis. The half-deflected right stick (0.5,0) is returned as set.
        Near(new Vector3(0.7071f, 0.7071f), GameInput.AxisInputOne, 0.001f);
        Assert.Equal(new Vector2(0.5f, 0), GameInput.AxisInputTwo);
        Input.SetButton("Submit", false);
        Frames();
        // Releasing Submit raises ButtonUp for Interact, with GetButtonUp already true inside the
        // handler.
        Assert.Equal("buInteractTrue", log[^1]);
    }

    [Fact]
    public void GameInputReadsTwoFingerPinchAndTwistOnMobile()
    {
        Level.Build(T.TouchDrag, mobile: true);
        float zoom = 0, angle = 0;
        GameInput.ZoomGesture += d => zoom = d;
        GameInput.RotateGesture += a => angle = a;
        // The two touches start 300 px apart on one horizontal line.
        Input.SetTouches(new Touch(0, new Vector2(800, 500), TouchPhase.Began), new Touch(1, new Vector2(1100, 500), TouchPhase.Began));
        Frames();
        Input.SetTouches(new Touch(0, new Vector2(800, 500), TouchPhase.Stationary), new Touch(1, new Vector2(1100, 800), TouchPhase.Moved));
        Frames();
        Assert.Equal(2, GameInput.PointerDownCount);
        // Moving the second touch to (1100,800) makes the gap the diagonal of a 300 px square,
        // about 424.26 px. The zoom therefore reports a change of 124.26, and the line between the
        // touches turns 45 degrees.
        Assert.Equal(124.26f, zoom, 1);
        Assert.Equal(45f, angle, 1);
        // each frame reports its own change: back to 300 px apart, a further quarter turn
        Input.SetTouches(new Touch(0, new Vector2(800, 500), TouchPhase.Stationary), new Touch(1, new Vector2(800, 800), TouchPhase.Moved));
        Frames();
        Assert.Equal(-124.26f, zoom, 1);
        Assert.Equal(45f, angle, 1);
    }

    /// <summary>
    /// At a height of 1080 px, a 9 px move still clicks and taps while an 11 px move does neither.
    /// At 2160 px the limit doubles to between 19 and 21 px. Holding 0.25 s without moving still
    /// clicks but no longer taps.
    /// </summary>
    [Theory]
    [InlineData(1080, 9, 0.1f, true, true)]
    [InlineData(1080, 11, 0.1f, false, false)]
    [InlineData(2160, 19, 0.1f, true, true)]
    [InlineData(2160, 21, 0.1f, false, false)]
    [InlineData(1080, 0, 0.25f, true, false)]
    public void ClickAndTapThresholdsScaleWithScreenHeight(int height, float move, float hold, bool click, bool tap)
    {
        // Gives a 16:9 screen of the given height, for example 1920 x 1080.
        Screen.SetResolution(height * 16 / 9, height, true);
        Level.Build();
        bool clicked = false, tapped = false;
        GameInput.PointerClick += (p, id) => clicked = true;
        GameInput.PointerTap += (p, id) => tapped = true;
        Press(new Vector2(300, 300));
        Seconds(hold - Level.Dt);
        Input.SetMousePosition(new Vector2(300 + move, 300));
        Release();
        Assert.Equal(click, clicked);
        Assert.Equal(tap, tapped);
    }

    /// <summary>
    /// Runs once per pointer scheme; the touch schemes run as a mobile build.
    /// </summary>
    [Theory]
    [InlineData(T.MouseDrag, false)]
    [InlineData(T.MouseTwoButtons, false)]
    [InlineData(T.TouchDrag, true)]
    [InlineData(T.TouchHold, true)]
    public void PointerSchemesMoveToTappedPointStopOnHeroAndUseTriggerWithinFiveUnits(T scheme, bool mobile)
    {
        Level.Build(scheme, mobile);
        Assert.Equal(scheme, Level.Player.InputType);
        // The trigger stands at ground point (0,-12), and its sibling Action object turns active
        // once the hero uses it.
        var trigger = Level.Trigger(0, -12);
        var action = trigger.transform.parent.Find("Action").gameObject;

        // A tap on open ground walks the hero there and leaves a HitPoint marker at the tapped
        // point.
        Tap(Level.Px(6, 4));
        Seconds(2);
        Near(new Vector3(6, 0, 4), HeroPos, 0.25f);
        Near(new Vector3(6, 0, 4), GameObject.Find("HitPoint(Clone)").transform.position);

        // The hero heads from x 6 toward (-6,4). Tapping the hero's own position 0.4 s later stops
        // it, so it rests still with x above 2 instead of reaching -6.
        Tap(Level.Px(-6, 4));
        Seconds(0.4f);
        Tap(Level.Px(HeroPos.x, HeroPos.z));
        Seconds(1.2f);
        var stopped = HeroPos;
        Seconds(0.5f);
        Near(stopped, HeroPos, 0.01f);
        Assert.True(stopped.x > 2);
        Press(Level.Px(-6, 4)); // after a plain tap on the hero, a drag from elsewhere does not aim
        MoveTo(Level.Px(-6, 10));
        Assert.False(Level.HeroScript.IsThrowMode);
        Release();

        // Tapping the trigger sends the hero toward it. The loop waits up to 600 frames for Action
        // to turn on, and the hero must then stand about 5 units from the trigger, between 4.8 and
        // 5.01.
        Tap(Level.Px(0, -12));
        for (int i = 0; i < 600 && !action.activeSelf; i++) Frames();
        Assert.True(action.activeSelf);
        Assert.InRange(Vector3.Distance(HeroPos, trigger.transform.position), 4.8f, 5.01f);
    }

    /// <summary>
    /// side is the sign of the landing z when aiming at ground (0,6) from the hero at the origin.
    /// The drag schemes mirror the aim through the hero and land at z -6, while MouseTwoButtons and
    /// TouchHold aim straight at z 6.
    /// </summary>
    [Theory]
    [InlineData(T.MouseDrag, false, -1, false)]
    [InlineData(T.MouseDrag, false, -1, true)]
    [InlineData(T.MouseTwoButtons, false, 1, false)]
    [InlineData(T.MouseTwoButtons, false, 1, true)]
    [InlineData(T.TouchDrag, true, -1, false)]
    [InlineData(T.TouchDrag, true, -1, true)]
    [InlineData(T.TouchHold, true, 1, false)]
    [InlineData(T.TouchHold, true, 1, true)]
    public void PointerSchemesAimMirroredOrDirectThenThrowOrCancel(T scheme, bool mobile, int side, bool cancel)
    {
        Level.Build(scheme, mobile);
        var target = FsmVariables.GlobalVariables.GetFsmVector3("ThrowTarget");
        // The global is preset to an unlikely value, so a cancel can show it was left untouched.
        target.Value = Vector3.one * 99;
        var aim = Level.Px(0, 6);
        // Each scheme enters aiming its own way: MouseTwoButtons with a press of pointer 1,
        // TouchHold with a 0.5 s hold, and the drag schemes with a drag that starts at the hero.
        if (scheme == T.MouseTwoButtons) Press(aim, 1);
        else if (scheme == T.TouchHold) { Press(aim); Seconds(0.5f); }
        else { Press(Level.Px(0, 0)); MoveTo(aim); }
        Frames();
        Assert.True(Level.HeroScript.IsThrowMode);
        // While aiming, exactly one object tagged Ray must exist.
        Assert.Single(GameObject.FindGameObjectsWithTag("Ray"));
        Assert.Contains(Level.Aim, Sounds);
        Near(new Vector3(0, 1, 6 * side), Level.Launcher.EndThrowTarget);

        // The first child of the bomb holder is the bomb a throw should activate.
        var bomb = Level.Bombs.transform.GetChild(0).gameObject;
        if (cancel)
        {
            // The cancel gesture differs per scheme. MouseDrag presses pointer 1, MouseTwoButtons
            // presses pointer 0, and the touch schemes slide back next to the hero and lift.
            if (scheme == T.MouseDrag) Press(aim, 1);
            else if (scheme == T.MouseTwoButtons) Press(aim, 0);
            else { MoveTo(Level.Px(0.3f, 0)); Release(); }
            Seconds(0.5f);
            Assert.False(bomb.activeSelf);
            Assert.Equal(Vector3.one * 99, target.Value);
            Assert.Contains(Level.Cancel, Sounds);
        }
        else
        {
            // Releasing the pointer that started the aim throws the bomb.
            Release(scheme == T.MouseTwoButtons ? 1 : 0);
            Seconds(0.5f);
            Assert.True(bomb.activeSelf);
            Near(new Vector3(0, 1, 6 * side), bomb.transform.position);
            Near(new Vector3(0, 1, 6 * side), target.Value);
            Assert.Contains(Level.Throw, Sounds);
        }
        // Whether the bomb was thrown or cancelled, aiming ends and the ray is hidden and no
        // longer found by tag.
        Assert.False(Level.HeroScript.IsThrowMode);
        Assert.False(Level.RayObject.activeSelf);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Ray"));
    }

    [Theory]
    [InlineData(T.TouchDrag)]
    [InlineData(T.TouchHold)]
    public void TouchSchemesDropATappedTriggerWhenTheGroundIsTappedBeforeReachingIt(T scheme)
    {
        // The hero walks toward the tapped trigger, but a ground tap 0.2 s later replaces that
        // goal. It ends at (3.5,-9.5), and the trigger's Action never turns on.
        Level.Build(scheme, true);
        var action = Level.Trigger(0, -12).transform.parent.Find("Action").gameObject;
        Tap(Level.Px(0, -12));
        Seconds(0.2f);
        Tap(Level.Px(3.5f, -9.5f));
        Seconds(4);
        Near(new Vector3(3.5f, 0, -9.5f), HeroPos, 0.25f);
        Assert.False(action.activeSelf);
    }

    [Theory]
    [InlineData(0.3f, false)]
    [InlineData(0.4f, true)]
    public void TouchHoldAimsOnlyAfterHoldingLongerThanThreshold(float hold, bool aiming)
    {
        // These two cases place the hold threshold between 0.3 and 0.4 s.
        Level.Build(T.TouchHold, true);
        Press(Level.Px(4, 0));
        Seconds(hold);
        Assert.Equal(aiming, Level.HeroScript.IsThrowMode);
    }

    [Theory]
    [InlineData(T.JoystickOneStick, 10, true)]
    [InlineData(T.JoystickTwoStick, 10, true)]
    [InlineData(T.JoystickOneStick, 0, false)]
    [InlineData(T.JoystickTwoStick, 0, false)]
    public void JoystickPathStopsShortOfObstacleOnLayerTen(T scheme, int layer, bool stops)
    {
        // Stick up maps to +x+z and stick right to +x-z, so this full diagonal walks straight
        // along +x with z staying at 0. The wall spans x 6 to 7. On layer 10 the hero stops
        // between 5.45 and 5.71, and on layer 0 it walks past x 9.
        Level.Build(scheme);
        Level.Wall(new Vector3(6.5f, 1, 0), new Vector3(1, 2, 4), layer);
        Input.SetAxis("Analog_Left_H", 0.7071f);
        Input.SetAxis("Analog_Left_V", 0.7071f);
        Seconds(3);
        Assert.Equal(0, HeroPos.z, 1);
        if (stops) Assert.InRange(HeroPos.x, 5.45f, 5.71f);
        else Assert.True(HeroPos.x > 9);
    }

    [Fact]
    public void JoystickOneStickAimsWhileThrowHeldThrowsWhenStickDeflectedCancelsWhenCentred()
    {
        // A half-deflected stick pointing up aims at (10.61,1,10.61), which is 15 units out along
        // +x+z. The aim distance therefore does not follow the stick's deflection.
        Level.Build(T.JoystickOneStick);
        Input.SetAxis("Analog_Left_V", 0.5f);
        Input.SetButton("Fire1", true);
        Frames(2);
        Assert.True(Level.HeroScript.IsThrowMode);
        Near(new Vector3(10.61f, 1, 10.61f), Level.Launcher.EndThrowTarget);
        Input.SetButton("Fire1", false);
        Seconds(0.5f);
        Near(new Vector3(10.61f, 1, 10.61f), Level.Bombs.transform.GetChild(0).position);

        // With the stick centred, releasing Fire1 cancels instead of throwing.
        Input.SetAxis("Analog_Left_V", 0);
        Input.SetButton("Fire1", true);
        Frames(2);
        Assert.True(Level.HeroScript.IsThrowMode);
        Input.SetButton("Fire1", false);
        Frames(2);
        Assert.False(Level.HeroScript.IsThrowMode);
        Assert.Contains(Level.Cancel, Sounds);

        // With a trigger at (3,0), pressing Submit and Fire1 in the same frames uses the trigger
        // and does not start aiming.
        var action = Level.Trigger(3, 0).transform.parent.Find("Action").gameObject;
        Frames(3);
        Input.SetButton("Submit", true);
        Input.SetButton("Fire1", true);
        Frames(2);
        Assert.True(action.activeSelf);
        Assert.False(Level.HeroScript.IsThrowMode);
    }

    [Fact]
    public void JoystickTwoStickAimsWithRightStickThrowsOnInteractCancelsWhenReleased()
    {
        // The right stick at 0.5 right aims at (10.61,1,-10.61), again 15 units out. Submit
        // throws, and centring the right stick afterwards cancels.
        Level.Build(T.JoystickTwoStick);
        Input.SetAxis("Analog_Right_H", 0.5f);
        Frames(2);
        Assert.True(Level.HeroScript.IsThrowMode);
        Near(new Vector3(10.61f, 1, -10.61f), Level.Launcher.EndThrowTarget);
        Input.SetButton("Submit", true);
        Seconds(0.5f);
        Near(new Vector3(10.61f, 1, -10.61f), Level.Bombs.transform.GetChild(0).position);
        Input.SetButton("Submit", false);
        Assert.True(Level.HeroScript.IsThrowMode);
        Input.SetAxis("Analog_Right_H", 0);
        Frames();
        Assert.False(Level.HeroScript.IsThrowMode);
        Assert.Contains(Level.Cancel, Sounds);

        var action = Level.Trigger(2, 2).transform.parent.Find("Action").gameObject;
        Frames(3);
        Input.SetButton("Submit", true);
        Frames();
        Assert.True(action.activeSelf);
    }

    [Fact]
    public void BunkerInputUsesTheTouchedObjectsAction_NotOnAReleaseOverUI()
    {
        Level.Build();
        var trigger = Level.Trigger(1, 0);
        var action = trigger.transform.parent.Find("Action").gameObject;
        Object.DestroyImmediate(trigger); // only BunkerInput uses the Action here
        new GameObject("Bunker").AddComponent<BunkerInput>();
        // A canvas with a raycastable image. While it is active, the tap counts as over UI and
        // Action stays off.
        var panel = new GameObject("Panel", typeof(Canvas), typeof(UnityEngine.UI.GraphicRaycaster), typeof(UnityEngine.UI.Image));
        Tap(Level.Px(1, 0));
        Assert.False(action.activeSelf);
        panel.SetActive(false);
        Tap(Level.Px(1, 0));
        Assert.True(action.activeSelf);
    }

    [Fact]
    public void InputSwapListenerSwitchesToSavedJoystickSchemeAndBackAfterEnoughMouseTravel()
    {
        Level.Build(T.MouseDrag);
        // The saved joystick scheme is the one the listener switches to.
        PlayerPrefs.SetInt(PlayerInput.JoystickPrefsKey, (int)T.JoystickTwoStick);
        var swap = new GameObject("InputSwap").AddComponent<InputSwapListener>();
        var blocker = swap.transform.Find("UI Blocker").gameObject;
        // A stick push while the mouse sits still switches to joystick control. That means
        // TwoStick, a hidden cursor, and the UI blocker making IsOverUI true.
        Input.SetMousePosition(new Vector2(500, 500));
        Input.SetAxis("Analog_Left_V", 1);
        Frames(2);
        Input.SetAxis("Analog_Left_V", 0);
        Frames();
        Assert.Equal(PlayerInput.EControlType.Joystick, PlayerInput.ControlType);
        Assert.Equal(T.JoystickTwoStick, Level.Player.InputType);
        Assert.False(Cursor.visible || !PlayMakerGUI.HideCursor);
        Assert.True(GameInput.IsOverUI());

        // Mouse travel of 40 px, a 1.1 s pause, then 30 px does not switch back. A further 40 px
        // right after does, so travel from before the pause is not added to later travel.
        Input.SetMousePosition(new Vector2(540, 500));
        Seconds(1.1f);
        Input.SetMousePosition(new Vector2(570, 500));
        Frames();
        Assert.Equal(PlayerInput.EControlType.Joystick, PlayerInput.ControlType);
        Input.SetMousePosition(new Vector2(610, 500));
        Frames(2);
        Assert.Equal(PlayerInput.EControlType.Pointer, PlayerInput.ControlType);
        Assert.Equal(T.MouseDrag, Level.Player.InputType);
        Assert.True(Cursor.visible);
        Assert.False(GameInput.IsOverUI() || blocker.activeSelf);
    }

    [Theory]
    [InlineData(false, 0, T.MouseTwoButtons)]
    [InlineData(false, 1, T.MouseDrag)]
    [InlineData(true, 1, T.TouchHold)]
    public void UnsavedPointerSchemeDefaultsByPlatformAndFirstGlobal(bool mobile, int first, T expected)
    {
        // Without a saved scheme, desktop picks MouseTwoButtons when first is 0 and MouseDrag when
        // it is 1. Mobile picks TouchHold.
        Level.Build(mobile: mobile, save: false, first: first);
        Assert.Equal(expected, Level.Player.InputType);
    }

    [Fact]
    public void HeroWalksStopsTeleportsThrowsCancelsAndIgnoresDestinationsWhenDead()
    {
        Level.Build();
        var hero = Level.HeroScript;
        var reported = new List<Vector3>();
        // SetDestination raises DestinationRecalculated exactly once, with its point.
        hero.DestinationRecalculated += reported.Add;
        hero.SetDestination(new Vector3(4, 0, 3));
        Seconds(1.5f);
        Assert.Equal(new[] { new Vector3(4, 0, 3) }, reported);
        Near(new Vector3(4, 0, 3), HeroPos, 0.21f);
        hero.SetDestination(new Vector3(-6, 0, 3));
        Seconds(0.4f);
        hero.Stop();
        Seconds(1.2f);
        var stopped = HeroPos;
        Seconds(0.5f);
        Near(stopped, HeroPos, 0.01f);
        hero.Teleport(new Vector3(10, 0, 10));
        Seconds(1);
        Near(new Vector3(10, 0, 10), HeroPos, 0.01f);

        // With BombsUsed at 1, the throw must use child 1 of the bomb holder.
        FsmVariables.GlobalVariables.GetFsmInt("BombsUsed").Value = 1;
        hero.BeginThrow();
        Assert.True(Level.RayObject.activeSelf && Level.Hero.transform.Find("Helpers/ThrowEnd").gameObject.activeSelf);
        Assert.Equal(new[] { Level.Aim }, Sounds);
        // The target (55,0,10) is 45 units from the hero at (10,0,10). The launcher distance
        // clamps to 30, the hero turns to face +x, and the bomb lands at (40,1,10).
        hero.UpdateThrowTarget(new Vector3(55, 0, 10));
        Assert.Equal(30, Level.Launcher.Distance);
        Near(Vector3.right, Level.Hero.transform.forward, 0.001f);
        hero.AcceptThrow();
        Seconds(0.5f);
        var bomb = Level.Bombs.transform.GetChild(1);
        Assert.True(bomb.gameObject.activeSelf && bomb.GetChild(0).gameObject.activeSelf && !bomb.GetChild(1).gameObject.activeSelf);
        Near(new Vector3(40, 1, 10), bomb.position);
        Assert.True(bomb.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmBool("Bomb2Down").Value);
        Near(new Vector3(40, 1, 10), FsmVariables.GlobalVariables.GetFsmVector3("ThrowTarget").Value);
        Assert.False(hero.IsThrowMode || Level.RayObject.activeSelf);

        hero.BeginThrow();
        hero.CancelThrow();
        Frames();
        Assert.False(hero.IsThrowMode || Level.RayObject.activeSelf);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Ray"));
        // Each aim plays Aim, and each ends with Throw or Cancel, in that order.
        Assert.Equal(new[] { Level.Aim, Level.Throw, Level.Aim, Level.Cancel }, Sounds);

        // CanThrowBomb holds with 1 bomb used and fails with 3.
        Assert.True(hero.CanThrowBomb);
        FsmVariables.GlobalVariables.GetFsmInt("BombsUsed").Value = 3;
        Assert.False(hero.CanThrowBomb);

        // With its LightRed child active, the hero ignores SetDestination and stays at (10,0,10).
        Level.Hero.transform.Find("LightRed").gameObject.SetActive(true);
        hero.SetDestination(new Vector3(0, 0, 0));
        Seconds(1);
        Near(new Vector3(10, 0, 10), HeroPos, 0.01f);
    }
}

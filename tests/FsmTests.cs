/*
 * Drives the project's PlayMaker actions and game-event pieces through small hand-built state
 * machines on the engine host. Machine puts the action under test in a Run state with transitions
 * out on yes, no and FINISHED, so each test reads the outcome from ActiveStateName after running
 * frames. The constructor subscribes heard to the static GameEventBroadcaster.EventBroadcasted.
 * Dispose removes that subscription and clears debug mode before the base reset, so neither leaks
 * into later tests. Event builds GameEvent assets the way the editor would, and Box places
 * collider targets for the ray and obstacle checks.
 */
using System.Collections.Generic;
using System.Reflection;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FsmTests : EngineTest
{
    /// <summary>
    /// These are shared because Machine's transitions match the names yes and no, and the tests
    /// hand these same events to their actions.
    /// </summary>
    static readonly FsmEvent Yes = new FsmEvent("yes"), No = new FsmEvent("no");
    readonly List<GameEvent> heard = new List<GameEvent>();
    /// <summary>
    /// The handler is kept in a field so that Dispose unsubscribes the same handler the constructor
    /// added to the static event.
    /// </summary>
    readonly GameEventBroadcaster.BroadcasterEventHandler listener;

    public FsmTests()
    {
        listener = heard.Add;
        GameEventBroadcaster.EventBroadcasted += listener;
    }

    public override void Dispose()
    {
        GameEventBroadcaster.EventBroadcasted -= listener;
        // The debug flag is static, and the cheating test sets it, so it is cleared before the
        // next test runs.
        DebugShortcuts.DebugModeEnabled = false;
        base.Dispose();
    }

    // An FSM whose "Run" state holds the action; "yes"/"no" lead to states of those names, FINISHED to "Done".
    static PlayMakerFSM Machine(GameObject owner, FsmStateAction action)
    {
        var pm = owner.AddComponent<PlayMakerFSM>();
        // Run is added first, and the tests expect each machine to begin there, so the action
        // enters on the first frame.
        pm.Fsm.AddState("Run", action);
        foreach (var s in new[] { "Yes", "No", "Done" }) pm.Fsm.AddState(s);
        pm.Fsm.AddTransition("Run", "yes", "Yes");
        pm.Fsm.AddTransition("Run", "no", "No");
        pm.Fsm.AddTransition("Run", "FINISHED", "Done");
        return pm;
    }

    static PlayMakerFSM Machine(FsmStateAction action) => Machine(new GameObject("Owner"), action);

    // The asset as the editor leaves it after its id is typed in the inspector.
    static GameEvent Event(string id)
    {
        var e = ScriptableObject.CreateInstance<GameEvent>();
        Engine.SetField(e, "uniqueEventID", id);
        // OnValidate is non-public, so reflection calls it after the id field is set, as the
        // editor would. The id tests rely on it deriving UniqueEventID from that string.
        typeof(GameEvent).GetMethod("OnValidate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(e, null);
        return e;
    }

    static GameObject Box(string name, Vector3 pos, int layer = 0)
    {
        var go = new GameObject(name);
        go.transform.position = pos;
        go.layer = layer;
        // The tests treat this collider as a unit box: the arc test expects a wall centred at z 5
        // to stop the ray at z 4.5.
        go.AddComponent<BoxCollider>();
        return go;
    }

    [Fact]
    public void ActivateUIButtonsSetsEveryButtonThenFinishes()
    {
        var buttons = new[] { new GameObject("A").AddComponent<Button>(), new GameObject("B").AddComponent<Button>() };
        // With Activate false, both buttons must lose interactable, and the action must then
        // finish, so the machine ends in Done.
        var pm = Machine(new ActivateUIButtons { Buttons = buttons, Activate = false });
        Engine.RunFrame();
        Assert.All(buttons, b => Assert.False(b.interactable));
        Assert.Equal("Done", pm.ActiveStateName);
    }

    [Fact]
    public void RedrawCanvasesUpdatesEveryCanvasAndFinishes()
    {
        var canvases = new[] { new GameObject("Menu").AddComponent<Canvas>(), new GameObject("Hud").AddComponent<Canvas>() };
        var pm = Machine(new RedrawCanvases());
        Engine.RunFrame();
        // Each canvas goes from 0 to 1 rendered frames, so the action forces exactly one canvas
        // update.
        Assert.All(canvases, c => Assert.Equal(1, c.renderedFrames));
        Assert.Equal("Done", pm.ActiveStateName);
    }

    [Theory, InlineData(false, "Yes"), InlineData(true, "No")]
    public void IsMouseButtonUpSendsItsEventOnEnter(bool held, string state)
    {
        // Mouse button 1 is the right button, which the action checks. A held button is not up, so
        // the false event leads to No.
        Input.SetMouseButton(1, held);
        var pm = Machine(new IsMouseButtonUp { button = MouseButton.RightMouse, sendEventIfTrue = Yes, sendEventIfFalse = No });
        Engine.RunFrame();
        Assert.Equal(state, pm.ActiveStateName);
    }

    [Theory, InlineData(false, "Run"), InlineData(true, "Yes")]
    public void IsMouseButtonUpChecksAgainOnlyEveryFrame(bool everyFrame, string state)
    {
        Input.SetMouseButton(0, true);
        var pm = Machine(new IsMouseButtonUp { sendEventIfTrue = Yes, everyFrame = everyFrame });
        Engine.RunFrame();
        // While the button is held and no false event is set, both cases stay in Run. Only an
        // action that checks every frame sees the later release and moves to Yes.
        Assert.Equal("Run", pm.ActiveStateName);
        Input.SetMouseButton(0, false);
        Engine.RunFrames(2);
        Assert.Equal(state, pm.ActiveStateName);
    }

    [Fact]
    public void ReloadSceneKeepsTheLevelNameAndLoadsTheReloadingScene()
    {
        SceneManager.RegisterScene("Level3", null);
        SceneManager.RegisterScene("Reloading", () => new GameObject("Loader"));
        // Level3 has no builder and is made active by hand as the running level. The action is
        // expected to store its name and load the Reloading scene.
        SceneManager.SetActiveScene("Level3");
        var pm = Machine(new ReloadScene());
        // The scene switch is queued for the end of the frame, so a single RunFrame both runs the
        // action and swaps the scene.
        Engine.RunFrame();
        Assert.Equal("Level3", PlayMakerGlobals.Instance.Variables.GetFsmString("LoadLevel").Value);
        Assert.Equal("Reloading", SceneManager.GetActiveScene().name);
        // The machine's owner is a root, non-persistent object, so the load destroys it and it
        // reads as false.
        Assert.False(pm);
        Assert.NotNull(GameObject.Find("Loader"));
    }

    [Theory, InlineData(false, 1f), InlineData(true, -3f)]
    public void SetArcReactorValuesCopiesTheLaunchersRayOnceOrEveryFrame(bool everyFrame, float endAfterWallMoves)
    {
        var launcher = new GameObject("Launcher").AddComponent<ArcReactor_Launcher>();
        launcher.Distance = 8;
        var wall = Box("Wall", new Vector3(0, 0, 5));
        // The launcher casts 8 units along +z from the origin. It meets the wall's near face at z
        // 4.5, reflects back, and spends the remaining 3.5 units to end at z 1, which makes three
        // points.
        launcher.LaunchRay();
        FsmVector3 end = new FsmVector3(), r1 = new FsmVector3();
        var len = new FsmInt();
        var pm = Machine(new SetArcReactorValues { arcReactorGO = launcher.gameObject, EndThrowTarget = end, posArrayLen = len, Reflection1 = r1, everyFrame = everyFrame });
        Engine.RunFrame();
        Assert.Equal(3, len.Value);
        Assert.Equal(4.5f, r1.Value.z, 3);
        Assert.Equal(1f, end.Value.z, 2);
        Assert.Equal(everyFrame ? "Run" : "Done", pm.ActiveStateName);

        // The near face moves to z 2.5, which leaves 5.5 units after the bounce, so a copy taken
        // after the move ends at z -3. Copying once keeps the old value of 1.
        wall.transform.position = new Vector3(0, 0, 3);
        Engine.RunFrames(2);
        Assert.Equal(endAfterWallMoves, end.Value.z, 2);
    }

    [Theory, InlineData(false, 0.3f), InlineData(true, 0.7f)]
    public void SetSpriteAlphaChangesOnlyAlphaOnceOrEveryFrame(bool everyFrame, float alphaAfter)
    {
        var owner = new GameObject("Sprite");
        var sprite = owner.AddComponent<SpriteRenderer>();
        sprite.color = new Color(1, 0.5f, 0.25f, 1);
        var alpha = new FsmFloat { Value = 0.3f };
        var pm = Machine(owner, new SetSpriteAlpha { alpha = alpha, everyFrame = everyFrame });
        Engine.RunFrame();
        // Only alpha changes here; red, green and blue keep the values set before.
        Assert.Equal(new Color(1, 0.5f, 0.25f, 0.3f), sprite.color);
        Assert.Equal(everyFrame ? "Run" : "Done", pm.ActiveStateName);
        // A later change to the FsmFloat reaches the sprite only if the action keeps running every
        // frame.
        alpha.Value = 0.7f;
        Engine.RunFrame();
        Assert.Equal(alphaAfter, sprite.color.a);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void TurnOnBoxColliderAppliesBothFlags_EveryFrameOnlyWhenAsked(bool everyFrame)
    {
        var target = Box("Door", Vector3.zero);
        var collider = target.GetComponent<Collider>();
        var pm = Machine(new TurnOnBoxCollider
        {
            target = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = target },
            enabledValue = false, triggerValue = true, everyFrame = everyFrame
        });
        Engine.RunFrame();
        Assert.False(collider.enabled);
        Assert.True(collider.isTrigger);
        // Re-enabling the collider by hand is undone on the next frame only while the action
        // applies its flags every frame.
        collider.enabled = true;
        Engine.RunFrame();
        Assert.Equal(!everyFrame, collider.enabled);
        Assert.Equal(everyFrame ? "Run" : "Done", pm.ActiveStateName);
    }

    [Theory, InlineData(19.9f, "Lower"), InlineData(20f, "Equal"), InlineData(25f, "Greater")]
    public void CompareDistanceSendsTheEventOfItsOutcome(float distance, string state)
    {
        // Both points share x and y, so their distance is exactly the z offset. The expected
        // outcomes put the threshold at 20 when no compare distance is set: 19.9 is lower, 20 is
        // equal and 25 is greater.
        var pm = Machine(new CompareDistance
        {
            pointA = new Vector3(1, 2, 3), pointB = new Vector3(1, 2, 3 + distance),
            lower = new FsmEvent("lower"), equal = new FsmEvent("equal"), greater = new FsmEvent("greater")
        });
        foreach (var s in new[] { "Lower", "Equal", "Greater" })
        {
            // The outcome states and their transitions are added after Machine but before the
            // first frame, so they exist when the action enters.
            pm.Fsm.AddState(s);
            pm.Fsm.AddTransition("Run", s.ToLower(), s);
        }
        Engine.RunFrame();
        Assert.Equal(state, pm.ActiveStateName);
    }

    [Theory, InlineData(false, "Done"), InlineData(true, "Yes")]
    public void CompareDistanceWithAnUnsetEventFinishesOrKeepsChecking(bool everyFrame, string state)
    {
        var b = new FsmVector3 { Value = new Vector3(0, 0, 10) };
        // pointA stays at the origin, so the first distance is 10, which is lower. With no lower
        // event, a one-shot action finishes, while an every-frame one stays in Run until pointB at
        // 30 reads greater.
        var pm = Machine(new CompareDistance { pointB = b, greater = Yes, everyFrame = everyFrame });
        Engine.RunFrame();
        Assert.Equal(everyFrame ? "Run" : "Done", pm.ActiveStateName);
        b.Value = new Vector3(0, 0, 30);
        Engine.RunFrame();
        Assert.Equal(state, pm.ActiveStateName);
    }

    [Theory]
    [InlineData(false, true, false, 960f, 540f)]
    [InlineData(false, false, false, 480f, 270f)]
    [InlineData(true, true, true, 200f, 100f)]
    [InlineData(true, true, false, 0f, 0f)]
    public void GetPointerPositionReadsMouseOrFirstLiveTouchAndScalesToTheReference(bool mobile, bool scaled, bool liveTouch, float x, float y)
    {
        // The screen is 960 by 540, and scaling to the reference doubles each reading here. The
        // mouse at 480,270 becomes 960,540, and the touch at 100,50 becomes 200,100.
        Screen.SetResolution(960, 540, true);
        Application.SetPlatform(mobile ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer, mobile);
        Input.SetMousePosition(new Vector3(480, 270));
        // The first touch has ended and is skipped. On mobile with no live touch the result is
        // zero, and the mouse position plays no part.
        var touches = new List<Touch> { new Touch(0, new Vector2(300, 300), TouchPhase.Ended) };
        if (liveTouch) touches.AddRange(new[] { new Touch(1, new Vector2(100, 50), TouchPhase.Stationary), new Touch(2, new Vector2(7, 7), TouchPhase.Began) });
        Input.SetTouches(touches.ToArray());
        var store = new FsmVector3();
        var pm = Machine(new GetPointerPosition { storeVector = store, scaledByReference = scaled });
        Engine.RunFrame();
        Assert.Equal(new Vector3(x, y, 0), store.Value);
        Assert.Equal("Done", pm.ActiveStateName);
    }

    [Fact]
    public void GetTotalEnergySumsGlobalSceneEnergyInts()
    {
        var globals = FsmVariables.GlobalVariables;
        // The expected 7 is 3 + 4, which leaves out the bare Energy int and the Bombs scene int.
        // The total starts at -1, so the action must overwrite it rather than add to it.
        globals.GetFsmInt("Level_Scene1_Energy").Value = 3;
        globals.GetFsmInt("Energy_Scene2").Value = 4;
        globals.GetFsmInt("Energy").Value = 100;
        globals.GetFsmInt("Bombs_Scene3").Value = 50;
        var total = new FsmInt { Value = -1 };
        var pm = Machine(new GetTotalEnergy { storeInt = total });
        Engine.RunFrame();
        Assert.Equal(7, total.Value);
        Assert.Equal("Done", pm.ActiveStateName);
    }

    [Theory, InlineData(true, "Yes", "Yes"), InlineData(false, "No", "Idle")]
    public void IsCheatingEnabledBroadcastsItsEventToEveryFsm(bool debug, string state, string otherState)
    {
        DebugShortcuts.DebugModeEnabled = debug;
        // The other machine starts in Idle and has only a global yes transition. It moves only
        // when the action's yes event reaches every FSM, and no has no transition there.
        var other = new GameObject("Other").AddComponent<PlayMakerFSM>();
        other.Fsm.AddState("Idle");
        other.Fsm.AddState("Yes");
        other.Fsm.AddGlobalTransition("yes", "Yes");
        var pm = Machine(new IsCheatingEnabled { sendEventIfTrue = Yes, sendEventIfFalse = No });
        Engine.RunFrame();
        Assert.Equal((state, otherState), (pm.ActiveStateName, other.ActiveStateName));
    }

    [Theory, InlineData(0, 2.4f), InlineData(10, 1.8f)]
    public void MoveBombAfterPortalSlidesInTheWorldDirectionUntilItsDistanceOrAnObstacleOnLayer10(int wallLayer, float endZ)
    {
        var bomb = new GameObject("Bomb");
        // The bomb is turned a quarter turn about y while direction points along world z. The only
        // difference between the cases is the wall's layer: 0 does not stop the bomb, but 10 does.
        bomb.transform.rotation = Quaternion.Euler(0, 90, 0);
        Box("Wall", new Vector3(0, 0, 3.4f), wallLayer);
        var pm = Machine(new MoveBombAfterPortal { gameObject = bomb, direction = new Vector3(0, 0, 5), distanceToTravel = 2, onFinished = Yes });
        Engine.RunFrames(3, 0.02f);
        Assert.Equal("Run", pm.ActiveStateName);
        Engine.RunFrames(3, 0.02f);
        Assert.Equal("Yes", pm.ActiveStateName);
        Assert.Equal(endZ, bomb.transform.position.z, 3);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void BroadcastGameEventActionBroadcastsItsEventAndFinishes(bool withEvent)
    {
        // With no GameEvent set nothing is broadcast, yet the action still finishes.
        var e = withEvent ? Event("door") : null;
        var pm = Machine(new HutongGames.PlayMaker.Actions.BroadcastGameEvent { GameEvent = e });
        Engine.RunFrame();
        Assert.Equal(withEvent ? new[] { e } : new GameEvent[0], heard);
        Assert.Equal("Done", pm.ActiveStateName);
    }

    [Fact]
    public void GameEventIdsHashTheirStringAndReachEveryListenerInOrder()
    {
        GameEvent a = Event("door"), b = Event("door"), c = Event("key");
        // Equal id strings must give equal ids and different strings different ones, and a copy
        // made by Instantiate keeps its id.
        Assert.Equal(a.UniqueEventID, b.UniqueEventID);
        Assert.NotEqual(a.UniqueEventID, c.UniqueEventID);
        Assert.Equal(a.UniqueEventID, UnityEngine.Object.Instantiate(a).UniqueEventID);
        var order = new List<string>();
        GameEventBroadcaster.BroadcasterEventHandler first = ev => order.Add("first " + ev.UniqueEventID), second = ev => order.Add("second");
        GameEventBroadcaster.EventBroadcasted += first;
        GameEventBroadcaster.EventBroadcasted += second;
        // The finally block removes the test's own handlers even if Broadcast throws. heard was
        // subscribed earlier in the constructor and also receives the event, once.
        try { GameEventBroadcaster.Broadcast(c); }
        finally { GameEventBroadcaster.EventBroadcasted -= first; GameEventBroadcaster.EventBroadcasted -= second; }
        Assert.Equal(new[] { "first " + c.UniqueEventID, "second" }, order);
        Assert.Equal(new[] { c }, heard);
    }

    /// <summary>
    /// global:: selects the component type rather than the PlayMaker action of the same name from
    /// HutongGames.PlayMaker.Actions.
    /// </summary>
    [Theory]
    [InlineData(global::BroadcastGameEvent.BroadcastMethod.OnEnable, 2, new[] { 2, 2, 2, 4 })]
    [InlineData(global::BroadcastGameEvent.BroadcastMethod.Start, 2, new[] { 0, 2, 2, 2 })]
    [InlineData(global::BroadcastGameEvent.BroadcastMethod.OnDisable, 2, new[] { 0, 0, 2, 2 })]
    [InlineData(global::BroadcastGameEvent.BroadcastMethod.OnEnable, 0, new[] { 0, 0, 0, 0 })]
    public void BroadcastGameEventComponentBroadcastsCountTimesOnItsMethod(global::BroadcastGameEvent.BroadcastMethod method, int count, int[] heardAfter)
    {
        // Make leaves the object inactive, so the method, count and event are all set before
        // OnEnable can run.
        var go = Make("Trigger", null, typeof(global::BroadcastGameEvent));
        var b = go.GetComponent<global::BroadcastGameEvent>();
        b.Method = method;
        b.BroadcastCount = count;
        b.GameEvent = Event("mission");
        // Counts are read after enabling, after a frame, after disabling, and after re-enabling
        // plus a frame. OnEnable fires on both enables, Start only on the first frame, OnDisable
        // on the disable, and a count of 0 sends nothing.
        var counts = new List<int>();
        go.SetActive(true); counts.Add(heard.Count);
        Engine.RunFrame(); counts.Add(heard.Count);
        go.SetActive(false); counts.Add(heard.Count);
        go.SetActive(true); Engine.RunFrame(); counts.Add(heard.Count);
        Assert.Equal(heardAfter, counts);
    }
}

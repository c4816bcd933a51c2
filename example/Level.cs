/*
 * Assembles a test level in code and offers pointer helpers that drive it frame by frame. Build
 * must run first: it resets PlayMaker globals and the input focus stack, stores the chosen scheme,
 * registers the hit-point prefab and creates camera, EventSystem, GameInput, hero and bombs,
 * running two frames after GameInput and again after the hero. Px reads Camera and Robot reads
 * Hero, both filled by Build. Press, MoveTo and Release share the pointer position in cur and
 * advance frames themselves, so a gesture is a sequence of these calls.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Pathfinding;
using UnityEngine;
using UnityEngine.EventSystems;
using Lightning;

// A small level built in code as a scene would load it: top-down camera (screen up = world +z), EventSystem,
// GameInput with its action map, the hero at the origin with its children and "Go or Throw" FSM, "Scene/Bombs", globals.
public static class Level
{
    /// <summary>
    /// One simulated frame at 60 frames per second; every helper here advances time in steps of
    /// this size.
    /// </summary>
    public const float Dt = 1f / 60f;
    public static Camera Camera;
    public static GameInput Inputs;
    public static GameObject Hero, Scene, Bombs, HitPointPrefab, RayObject;
    public static global::Hero HeroScript;
    public static PlayerInput Player;
    public static RichAIHitPoint Agent;
    public static PlayMakerFSM GoOrThrow;
    public static ArcReactor_Launcher Launcher;
    public static AudioClip Aim, Throw, Cancel;

    /// <summary>
    /// The object is switched off while parent and layer are set, then turned on only if active is
    /// true; callers passing false add components first and activate it themselves, so those
    /// components are enabled on a finished object.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true, int layer = 0)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        go.layer = layer;
        if (active) go.SetActive(true);
        return go;
    }

    static GameInput.ActionMapping Map(InputAction a, params string[] buttons) => new GameInput.ActionMapping { Action = a, Buttons = buttons };

    // scheme: saved under the pointer or joystick key (and the control type set to match) unless save is false.
    public static void Build(PlayerInput.EInputType scheme = PlayerInput.EInputType.MouseDrag, bool mobile = false, bool save = true, int first = 1, int bombs = 8)
    {
        // The pointer helpers check Application.isMobilePlatform to choose touches over the mouse,
        // so the platform is set first.
        if (mobile) Application.SetPlatform(RuntimePlatform.Android, true);
        var g = FsmVariables.GlobalVariables;
        // Globals the level's FSMs share are reset, so a rebuilt level does not keep the previous
        // run's counts.
        g.GetFsmInt("Bombs2UseInScene").Value = 3;
        g.GetFsmInt("BombsUsed").Value = 0;
        g.GetFsmInt("First").Value = first;
        g.GetFsmInt("EnemiesKilled").Value = 0;
        bool joy = scheme == PlayerInput.EInputType.JoystickOneStick || scheme == PlayerInput.EInputType.JoystickTwoStick;
        if (save) PlayerPrefs.SetInt(joy ? PlayerInput.JoystickPrefsKey : PlayerInput.InputPrefsKey, (int)scheme);
        // With save false the control type stays Pointer even for a joystick scheme, and
        // PlayerPrefs keep whatever was stored before.
        PlayerInput.SetControlType(joy && save ? PlayerInput.EControlType.Joystick : PlayerInput.EControlType.Pointer);
        // Focus entries left on the stack by an earlier build are dropped.
        InputFocus.Stack.Clear();

        HitPointPrefab = Obj("HitPoint", null);
        // Parked 50 units below the ground plane and registered under Particles/HitPoint, the path
        // it is loaded from.
        HitPointPrefab.transform.position = new Vector3(0, -50, 0);
        Resources.Register("Particles/HitPoint", HitPointPrefab);
        // Each clip is 4410 mono samples at 44100 Hz, a tenth of a second.
        Aim = AudioClip.Create("Aim", 4410, 1, 44100, false);
        Throw = AudioClip.Create("Throw", 4410, 1, 44100, false);
        Cancel = AudioClip.Create("Cancel", 4410, 1, 44100, false);

        var cam = Obj("Main Camera", null, false);
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 30, 0);
        // A pitch of 90 at height 30 looks straight down on the origin; Px depends on this view to
        // turn ground points into screen points.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera = cam.AddComponent<Camera>();
        cam.SetActive(true);
        Obj("EventSystem", null, false).AddComponent<EventSystem>().gameObject.SetActive(true);

        var gi = Obj("GameInput", null, false);
        Inputs = gi.AddComponent<GameInput>();
        // Set before the object is activated, so GameInput starts with the map in place; Interact
        // answers to two buttons.
        Engine.SetField(Inputs, "ActionMap", new[] { Map(InputAction.Throw, "Fire1"), Map(InputAction.Back, "Cancel"),
            Map(InputAction.Inventory, "Inventory"), Map(InputAction.Interact, "Submit", "Interact") });
        gi.SetActive(true);
        Engine.RunFrames(2, Dt);

        // The hero goes on the TransparentFX layer and stays inactive until every child and
        // component below exists.
        Hero = Obj("Hero", null, false, LayerMask.NameToLayer("TransparentFX"));
        Hero.tag = "Player";
        Hero.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        Hero.AddComponent<AudioSource>();
        Hero.AddComponent<Animator>();
        Agent = Hero.AddComponent<RichAIHitPoint>();
        GoOrThrow = Hero.AddComponent<PlayMakerFSM>();
        GoOrThrow.FsmName = "Go or Throw";
        GoOrThrow.Fsm.AddState("Go");
        Obj("HeroR", Hero.transform).AddComponent<Animator>();
        var helpers = Obj("Helpers", Hero.transform);
        helpers.AddComponent<DestroyRay>();
        // Ray sits 1 unit above the hero's feet and stays inactive; its launcher casts from this
        // object's position along its forward axis.
        RayObject = Obj("Ray", helpers.transform, false);
        RayObject.transform.localPosition = new Vector3(0, 1, 0);
        Launcher = RayObject.AddComponent<ArcReactor_Launcher>();
        RayObject.AddComponent<LaunchRay>().launchers = new[] { Launcher };
        Obj("ThrowEnd", helpers.transform, false);
        Obj("ThrowDirection", helpers.transform);
        Obj("LightRed", Hero.transform, false).AddComponent<Light>();
        // Hero and PlayerInput are added after all the children they sit above exist, while the
        // object is still inactive.
        HeroScript = Hero.AddComponent<global::Hero>();
        // Sounds are set by field name before activation, as an inspector value would be.
        Engine.SetField(HeroScript, "sounds", new global::Hero.Sounds { AimSound = Aim, ThrowSound = Throw, CancelSound = Cancel });
        Player = Hero.AddComponent<PlayerInput>();
        Scene = Obj("Scene", null);
        Bombs = Obj("Bombs", Scene.transform);
        // Each bomb i is built inactive with a ThrowBomb FSM whose Fly state gets the launcher
        // object and then lands the bomb at Target, setting Bomb{i}Down; its AfterPortalBomb FSM
        // only looks up a bool of that name in its own variables.
        for (int i = 1; i <= bombs; i++)
        {
            var b = Obj("Bomb" + i, Bombs.transform, false);
            Obj("Model", b.transform);
            Obj("Explosion", b.transform);
            var fly = b.AddComponent<PlayMakerFSM>();
            fly.FsmName = "ThrowBomb";
            var target = fly.FsmVariables.GetFsmVector3("Target");
            // SetArcReactorValues and Land receive the same FsmVector3 object, Target.
            fly.Fsm.AddState("Fly", new SetArcReactorValues { arcReactorGO = RayObject, EndThrowTarget = target },
                new Land { at = target, down = fly.FsmVariables.GetFsmBool("Bomb" + i + "Down") });
            var portal = b.AddComponent<PlayMakerFSM>();
            portal.FsmName = "AfterPortalBomb";
            portal.FsmVariables.GetFsmBool("Bomb" + i + "Down");
            portal.Fsm.AddState("Idle");
        }

        // Activating the hero last enables all its components together, then two frames run.
        Hero.SetActive(true);
        Engine.RunFrames(2, Dt);
    }

    /// <summary>
    /// Screen position of a ground point at y = 0; with the camera straight above the origin, Px(0,
    /// 0) is the centre of the view.
    /// </summary>
    public static Vector2 Px(float x, float z) => Camera.WorldToScreenPoint(new Vector3(x, 0, z));

    /// <summary>
    /// Last pointer position, shared by Press, MoveTo and Release and used for the touch they
    /// report.
    /// </summary>
    static Vector2 cur;
    static bool Mobile => Application.isMobilePlatform;
    static void Frames(int n = 1) => Engine.RunFrames(n, Dt);
    /// <summary>
    /// Replaces every current touch with finger 0 at cur in the given phase.
    /// </summary>
    static void Finger(TouchPhase ph) => Input.SetTouches(new Touch(0, cur, ph));

    // Mouse button b (after a hover frame, as a real cursor arrives) or finger 0 on mobile.
    public static void Press(Vector2 p, int b = 0)
    {
        cur = p;
        Input.SetMousePosition(p);
        if (Mobile) Finger(TouchPhase.Began); else { Frames(); Input.SetMouseButton(b, true); }
        Frames();
        // After the press frame the finger is set Stationary, so later frames do not see a second
        // Began.
        if (Mobile) Finger(TouchPhase.Stationary);
    }

    public static void MoveTo(Vector2 p)
    {
        var from = cur;
        // Five equal steps of one frame each: from (0, 0) to (100, 50) the pointer passes (20,
        // 10), (40, 20) and so on to (100, 50).
        for (int i = 1; i <= 5; i++)
        {
            cur = Vector2.Lerp(from, p, i / 5f);
            Input.SetMousePosition(cur);
            if (Mobile) Finger(TouchPhase.Moved);
            Frames();
        }
        // Ends with the finger held still at the target.
        if (Mobile) Finger(TouchPhase.Stationary);
    }

    public static void Release(int b = 0)
    {
        if (Mobile) Finger(TouchPhase.Ended); else Input.SetMouseButton(b, false);
        Frames();
        // Touches are cleared after the release frame, so the finger is gone from later frames.
        Input.SetTouches();
    }

    /// <summary>
    /// A full click: on desktop a hover frame, a press frame and a release frame; on mobile two
    /// frames.
    /// </summary>
    public static void Tap(Vector2 p) { Press(p); Release(); }


    /// <summary>
    /// Drops the height, so positions compare on the ground plane.
    /// </summary>
    public static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

    // A usable trigger: "Door" at (x, 0, z) holding the trigger (Ignore Raycast layer) and its inactive "Action".
    public static ClickableTrigger Trigger(float x, float z)
    {
        var door = Obj("Door", null);
        door.transform.position = new Vector3(x, 0, z);
        // The trigger stays off until its collider and ClickableTrigger exist; the Ignore Raycast
        // layer keeps it out of Unity's default raycast mask.
        var t = Obj("Trigger", door.transform, false, LayerMask.NameToLayer("Ignore Raycast"));
        var c = t.AddComponent<SphereCollider>();
        c.isTrigger = true;
        c.radius = 1;
        var trigger = t.AddComponent<ClickableTrigger>();
        t.SetActive(true);
        Obj("Action", door.transform, false);
        return trigger;
    }

    /// <summary>
    /// Layer defaults to 10; the box is axis-aligned and centred on center.
    /// </summary>
    public static GameObject Wall(Vector3 center, Vector3 size, int layer = 10)
    {
        var w = Obj("Wall", null, false, layer);
        w.transform.position = center;
        w.AddComponent<BoxCollider>().size = size;
        w.SetActive(true);
        return w;
    }

    // A ground robot as a level holds one: "RobotPosition" and "FollowHero" FSMs and the children Robot.Awake looks up.
    public static Robot Robot(Vector3 at, int index = 1)
    {
        // index names the object and the FSM variables Robot{index}Position and Robot{index}Speed,
        // so two robots need different indices.
        var go = Obj("Robot " + index, null, false, LayerMask.NameToLayer("Units"));
        go.transform.position = at;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>().center = Vector3.up;
        go.AddComponent<RichAITarget>();
        var position = go.AddComponent<PlayMakerFSM>();
        position.FsmName = "RobotPosition";
        // Copies the robot's own position into Robot{index}Position every frame, Robot1Position
        // for index 1.
        position.Fsm.AddState("Store", new GetPosition { vector = position.FsmVariables.GetFsmVector3("Robot" + index + "Position"), everyFrame = true });
        var follow = go.AddComponent<PlayMakerFSM>();
        follow.FsmName = "FollowHero";
        var last = follow.FsmVariables.GetFsmVector3("LastHeroPosition");
        // Each frame the hero's position goes into LastHeroPosition and WalkTo steers the robot
        // there; Hero must already exist, so Build comes first.
        var hero = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = Hero };
        follow.Fsm.AddState("Follow", new GetPosition { gameObject = hero, vector = last, everyFrame = true }, new WalkTo { target = last });
        foreach (var n in new[] { "Shock", "ShockDead", "RobotRays" }) Obj(n, go.transform, false);
        PlayMakerGlobals.Instance.Variables.GetFsmFloat("Robot" + index + "Speed");
        var robot = go.AddComponent<global::Robot>();
        go.AddComponent<RobotFollowBomb>();
        go.SetActive(true);
        return robot;
    }

    // A tesla coil whose spark strikes the target, drawn on the coil's plane.
    public static LightningObject Coil(Vector3 at, Transform target)
    {
        // The coil itself is active; its Spark child stays inactive until the caller enables the
        // returned bolt's object.
        var coil = Obj("TeslaCoil", null, true, LayerMask.NameToLayer("TeslaCoil"));
        coil.transform.position = at;
        var spark = Obj("Spark", coil.transform, false);
        spark.transform.localPosition = new Vector3(0, 3, 0);
        spark.AddComponent<ShowLightningTargetOnCoilPlane>().HitGlowPrefab = Obj("HitGlow", null, false);
        var bolt = spark.GetComponent<LightningObject>();
        // Private settings are set by name before the spark is switched on: three generations,
        // restriking continuously and following the target.
        Engine.SetField(bolt, "generationsCount", 3);
        Engine.SetField(bolt, "lightningRenderingType", LightningObject.LightningRenderingType.ContinuousRestrikeAndFollow);
        bolt.LightningDuration = 0.1f;
        bolt.Target = target;
        return bolt;
    }

    // The level's "FollowHero" FSM walks the robot to the hero's last position.
    class WalkTo : FsmStateAction
    {
        public FsmVector3 target;
        public override void OnUpdate()
        {
            // Sets the target and requests a path on every frame the state runs, so the robot
            // tracks a moving hero; the object needs a RichAITarget.
            var ai = Fsm.GameObject.GetComponent<RichAITarget>();
            ai.targetPosition = target.Value;
            ai.UpdatePath();
        }
    }

    // The bomb lands at the end of the throw ray and reports itself down, as the level's "ThrowBomb" FSM does.
    class Land : FsmStateAction
    {
        public FsmVector3 at;
        public FsmBool down;
        public override void OnEnter()
        {
            // Runs once on entering the state: the bomb jumps straight to the point with no
            // flight, its down flag is set, and Finish lets the FSM leave the state.
            Fsm.GameObject.transform.position = at.Value;
            down.Value = true;
            Finish();
        }
    }
}

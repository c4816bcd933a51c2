/*
 * Drives the level's robots through the real level build. This covers the newer Robot with its
 * pathfinding AI and PlayMaker FSMs, and the older robot scripts (Follow, seeing,
 * FollowRadarRobot, MessangerRobot), which OldBot assembles into the child hierarchy they are
 * wired with. Scene builds the level and gives its bombs colliders, Throw and Down take the first
 * bomb through its thrown and picked-up states, and Run advances time in the level's fixed step.
 * Each broadcast GameEvent is recorded in heard and passed to the replaceable onHeard hook, so a
 * test can snapshot state at the instant an event fires. The constructor subscribes to the static
 * broadcaster and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Pathfinding;
using UnityEngine;
using Xunit;

public class RobotTests : EngineTest
{
    GameObject hero, bomb;
    /// <summary>
    /// Event assets are fresh per test, and xUnit builds a new instance of the class for every
    /// test, so an event heard in one test never matches another test's.
    /// </summary>
    readonly GameEvent killed = ScriptableObject.CreateInstance<GameEvent>(), teleported = ScriptableObject.CreateInstance<GameEvent>();
    /// <summary>
    /// Two shader-less materials. OldBot puts the first on the body mesh, and the Follow test
    /// expects the second while the bot is shocked.
    /// </summary>
    readonly Material[] mats = { new Material((Shader)null), new Material((Shader)null) };
    readonly List<GameEvent> heard = new List<GameEvent>();
    /// <summary>
    /// A test that needs to act at the instant an event fires replaces this hook. The default does
    /// nothing.
    /// </summary>
    Action<GameEvent> onHeard = e => { };

    public RobotTests() { GameEventBroadcaster.EventBroadcasted += Heard; }
    void Heard(GameEvent e) { heard.Add(e); onHeard(e); }
    public override void Dispose() { GameEventBroadcaster.EventBroadcasted -= Heard; base.Dispose(); }

    /// <summary>
    /// Runs whole seconds of frames in the level's fixed step, so the positions the tests compare
    /// are reproducible.
    /// </summary>
    static void Run(float s) => Engine.RunSeconds(s, Level.Dt);

    /// <summary>
    /// Creates a child with the given components and then sets its active flag. Passing false
    /// builds the dormant effect objects that scripts or tests switch on later.
    /// </summary>
    static GameObject Part(Transform parent, string name, bool active = true, params Type[] types)
    {
        var g = Make(name, parent, types);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Assigns only when the object has a public field of that name (GetField with default flags).
    /// One wiring list can then serve scripts that declare different fields, and a missing field is
    /// skipped silently.
    /// </summary>
    static void Set(object c, string field, object v) { if (c.GetType().GetField(field) != null) Engine.SetField(c, field, v); }

    static GameObject Box(string name, Vector3 at, Vector3 size, Type script = null)
    {
        // A plain box is a solid wall on layer 0. A box with a script becomes a trigger with a
        // Rigidbody on layer 2 (Ignore Raycast), which default raycasts skip.
        var g = script == null ? Make(name, null, typeof(BoxCollider)) : Make(name, null, typeof(BoxCollider), typeof(Rigidbody), script);
        g.transform.position = at;
        g.layer = script == null ? 0 : 2;
        g.GetComponent<BoxCollider>().size = size;
        g.GetComponent<BoxCollider>().isTrigger = script != null;
        return g;
    }

    // The level, its bombs solid and tagged as the robots' rays expect.
    void Scene()
    {
        Level.Build();
        hero = Level.Hero;
        foreach (Transform b in Level.Bombs.transform)
        {
            // Each bomb's tag is set to its own name, such as Bomb1.
            b.tag = b.name;
            b.gameObject.AddComponent<SphereCollider>().radius = 1.5f;
        }
        // This first child is the bomb that Throw and Down act on.
        bomb = Level.Bombs.transform.GetChild(0).gameObject;
    }

    // The hero throws the first bomb toward the point; it lands at the throw ray's end.
    void Throw(Vector3 at)
    {
        // Begin, aim and accept run in the same call, and control returns only after a quarter
        // second of frames, so callers already see the bomb thrown.
        Level.HeroScript.BeginThrow();
        Level.HeroScript.UpdateThrowTarget(at);
        Level.HeroScript.AcceptThrow();
        Run(0.25f);
    }

    /// <summary>
    /// Writes the Bomb1Down flag on the chosen one of the bomb's PlayMakerFSM components. Clearing
    /// it on index 0 marks the bomb as picked up. The kill test sets it on index 0 or 1 to choose
    /// the kind of bomb being chased.
    /// </summary>
    void Down(int fsm, bool down) => bomb.GetComponents<PlayMakerFSM>()[fsm].FsmVariables.GetFsmBool("Bomb1Down").Value = down;

    Robot NewRobot(Vector3 at, float speed = 5)
    {
        var robot = Level.Robot(at, 3);
        robot.Ai.maxSpeed = speed;
        // Speed and both events are set before the test runs any frame.
        Engine.SetField(robot, "RobotKilledEvent", killed);
        Engine.SetField(robot, "RobotTeleportedEvent", teleported);
        return robot;
    }

    GameObject OldBot(string tag, Vector3 at, params Type[] brains)
    {
        // The root carries the body, capsule, AI target, audio and FSM, and the brain scripts are
        // added after them.
        var go = Make("Bot", null, new[] { typeof(Rigidbody), typeof(CapsuleCollider), typeof(RichAITarget), typeof(AudioSource), typeof(PlayMakerFSM) }.Concat(brains).ToArray());
        go.tag = tag;
        go.layer = 8;
        go.transform.position = at;
        go.GetComponent<CapsuleCollider>().center = Vector3.up;
        // FightBot1 with an Animator is handed to the brains as the animated body, and its
        // FBotmesh is the renderer whose material is swapped. Shock, ShockDead, Dead and Explosion
        // start inactive for scripts and tests to switch on.
        var body = Part(go.transform, "FightBot1", true, typeof(Animator));
        var mesh = Part(body.transform, "FBotmesh", true, typeof(MeshRenderer));
        Part(Part(body.transform, "rc12").transform, "FBotmesh", true, typeof(MeshRenderer));
        Part(Part(go.transform, "P_SlicerDicer", true, typeof(Animator)).transform, "LowPolySlicerDicer", true, typeof(MeshRenderer));
        var shock = Part(go.transform, "Shock", false);
        foreach (var n in new[] { "ShockDead", "Dead", "Explosion" }) Part(go.transform, n, false);
        mesh.GetComponent<Renderer>().sharedMaterial = mats[0];
        // Each brain gets the hero, the level's eight bombs in child order, its parts and the two
        // materials. Set skips any field a given brain lacks.
        foreach (var brain in brains.Select(t => go.GetComponent(t)))
        {
            Set(brain, "Hero", hero);
            for (int i = 1; i <= 8; i++) Set(brain, "Bomb" + i, Level.Bombs.transform.GetChild(i - 1).gameObject);
            Set(brain, "_AnimatorGameObject", body);
            Set(brain, "_MeshRenderer", mesh);
            Set(brain, "_Shock", shock);
            Set(brain, "_mat", mats);
        }
        // Activation comes last, so every reference is already assigned when the scripts wake.
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void Robot_FollowsHero_ChasesSeenBomb_IsShockedNear_ThenResumes()
    {
        Scene();
        var robot = NewRobot(new Vector3(20, 0, 0));
        var speed = PlayMakerGlobals.Instance.Variables.FindFsmFloat("Robot3Speed");
        // At 0.9 s the robot has not left x = 20. By 1.5 s it follows the hero and is below x =
        // 19, and the global Robot3Speed mirrors its AI's max speed.
        Run(0.9f);
        Assert.Equal(20, robot.transform.position.x, 3);
        Run(0.6f);
        Assert.True(robot.FollowHero && robot.transform.position.x < 19);
        Assert.Equal(robot.Ai.maxSpeed, speed.Value, 2);

        // A bomb thrown to (0, 0, −12) draws the robot off the hero within a quarter second.
        Throw(new Vector3(0, 0, -12));
        Run(0.25f);
        Assert.False(robot.FollowHero);
        Run(4);
        var shock = robot.transform.Find("Shock").gameObject;
        var capsule = robot.GetComponent<CapsuleCollider>();
        var p = robot.transform.position;
        // After 4 s the robot is within 5 units of the bomb and held by a shock: effect on, AI
        // off, body kinematic.
        Assert.True(Vector3.Distance(p, bomb.transform.position) < 5 && shock.activeSelf && !robot.Ai.enabled && robot.GetComponent<Rigidbody>().isKinematic);
        // While shocked it is on layer 10, its capsule grows to height 10, the global speed reads
        // 0, and a DynamicGridObstacle is added for the pathfinding graph.
        Assert.Equal((10, 10f, 0f), (robot.gameObject.layer, capsule.height, speed.Value));
        Assert.NotNull(robot.GetComponent<DynamicGridObstacle>());
        Run(1);
        // Exact equality a second later shows that the shocked robot does not drift at all.
        Assert.Equal(p, robot.transform.position);

        // Clearing Bomb1Down on the first FSM marks the bomb as picked up. Within a second the
        // robot follows again with its shock off, and it is more than 2 units nearer the origin.
        Down(0, false);
        Run(1);
        Assert.True(robot.FollowHero && !shock.activeSelf && robot.transform.position.magnitude < p.magnitude - 2);
        // Layer, capsule height and the obstacle all revert.
        Assert.Equal((8, 2f), (robot.gameObject.layer, capsule.height));
        Assert.Null(robot.GetComponent<DynamicGridObstacle>());
    }

    [Theory]
    [InlineData(4f, false)]
    [InlineData(6f, true)]
    public void Robot_RemembersAHiddenBombForFiveSeconds(float hidden, bool followsHero)
    {
        Scene();
        // The robot at x = 10 sees the bomb land at z = −30, and then a wall at z = −25 hides it.
        // After 4 s hidden it still chases, and after 6 s it is back on the hero, so the memory of
        // the bomb ends between the two.
        var robot = NewRobot(new Vector3(10, 0, 0), 2);
        Run(1);
        Throw(new Vector3(0, 0, -30));
        Assert.False(robot.FollowHero);
        Box("Wall", new Vector3(0, 0, -25), new Vector3(10, 10, 1)).SetActive(true);
        Run(hidden);
        Assert.Equal(followsHero, robot.FollowHero);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void Robot_KilledWhileChasingABomb_StaysStopped_WithEventOnlyForAPortalBomb(int fsm, bool sent)
    {
        Scene();
        var robot = NewRobot(new Vector3(10, 0, 0));
        var portalKill = ScriptableObject.CreateInstance<GameEvent>();
        // A separate event for the bomb kill, wired into RobotFollowBomb.
        Engine.SetField(robot.GetComponent<RobotFollowBomb>(), "KilledByPortalBombEvent", portalKill);
        Run(1);
        Throw(new Vector3(0, 0, -25));
        // Exactly one of the two FSM flags is set. Only the index-1 case, which the test name
        // calls a portal bomb, is expected to broadcast portalKill.
        Down(0, fsm == 0);
        Down(1, fsm == 1);
        Run(0.1f);
        Assert.False(robot.FollowHero);
        // Activating the ShockDead child is how this test kills the robot. One frame later any
        // event has been heard, and both the bomb-chasing script and the capsule are off.
        robot.transform.Find("ShockDead").gameObject.SetActive(true);
        Engine.RunFrame(Level.Dt);
        Assert.Equal(sent, heard.Contains(portalKill));
        Assert.False(robot.GetComponent<RobotFollowBomb>().enabled || robot.GetComponent<CapsuleCollider>().enabled);
        Run(1);
        // Two snapshots a second apart show that the dead robot no longer moves.
        var p = robot.transform.position;
        Run(1);
        Assert.Equal(p, robot.transform.position);
    }

    [Theory]
    [InlineData(2f, 0)]
    [InlineData(4f, 1)]
    public void Robot_CountsAsKilledOnlyAfterThreeSecondsOfLife(float life, int events)
    {
        Scene();
        var robot = NewRobot(new Vector3(10, 0, 0));
        Run(life);
        // Deactivating the robot after 2 s of life raises no kill event, while after 4 s it raises
        // exactly one, matching the three-second threshold in the test name.
        robot.gameObject.SetActive(false);
        Assert.Equal(events, heard.Count(e => e == killed));
    }

    [Theory]
    [InlineData(typeof(Teleport3Enemies))]
    [InlineData(typeof(Teleport2Enemies))]
    [InlineData(typeof(TeleportHero))]
    public void Teleport_MovesRobot_ResetsLastHeroPositionAndBombChase(Type kind)
    {
        Scene();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(0, 0, 60);
        // The wall across z = 40 is 200 units wide, so reaching z = 60 can only come from the
        // teleport.
        Box("Wall", new Vector3(0, 0, 40), new Vector3(200, 10, 1)).SetActive(true);
        var tp = Box("Teleport", new Vector3(-6, 0, 20), new Vector3(1, 4, 6), kind);
        Engine.SetField(tp.GetComponent(kind), "Target", target);
        tp.SetActive(true);
        var robot = NewRobot(new Vector3(0, 0, 20));
        // LastHeroPosition lives on the robot's second PlayMakerFSM.
        var last = robot.GetComponents<PlayMakerFSM>()[1].FsmVariables.FindFsmVector3("LastHeroPosition");
        Vector3? at = null, lastAt = null;
        // The callback snapshots position and LastHeroPosition while the teleport event is being
        // broadcast, before any later frame can change them.
        onHeard = e => { if (e == teleported) { at = robot.transform.position; lastAt = last.Value; } };
        Run(1.1f);
        // The bomb at x = −25 on the line z = 20 lies past the trigger at x = −6, so chasing it
        // takes the robot through the trigger.
        Throw(new Vector3(-25, 0, 20));
        Run(2.5f);
        // The robot lands exactly on the target with LastHeroPosition reset to the same point. A
        // second later it follows the hero, so the bomb chase was dropped.
        Assert.Equal(target.transform.position, at);
        Assert.Equal(at, lastAt);
        Run(1);
        Assert.True(robot.FollowHero);
    }

    [Fact]
    public void TeleportHero_MovesTheWalkingHeroToTargetAndStopsIt()
    {
        Scene();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(0, 0, 30);
        // The trigger at x = 5 lies on the hero's walk from the origin toward x = 10.
        var tp = Box("Teleport", new Vector3(5, 0, 0), new Vector3(1, 4, 4), typeof(TeleportHero));
        var ev = ScriptableObject.CreateInstance<GameEvent>();
        Engine.SetField(tp.GetComponent<TeleportHero>(), "Target", target);
        Engine.SetField(tp.GetComponent<TeleportHero>(), "HeroTeleportedEvent", ev);
        tp.SetActive(true);
        // −1 means the event has not been heard yet. From the frame it is heard, drift keeps the
        // largest distance between hero and target over the rest of the 150 frames. A result of 0
        // shows that the hero landed on the target and stayed there despite its unfinished walk.
        float drift = -1;
        onHeard = e => { if (e == ev) drift = 0; };
        Level.HeroScript.SetDestination(new Vector3(10, 0, 0));
        for (int i = 0; i < 150; i++)
        {
            Engine.RunFrame(Level.Dt);
            if (drift >= 0) drift = Mathf.Max(drift, Vector3.Distance(target.transform.position, hero.transform.position));
        }
        Assert.Equal(0, drift, 3);
    }

    [Fact]
    public void Follow_ChasesSeenHeroThenSeenBomb_ShocksUntilPickedUp()
    {
        Scene();
        var bot = OldBot("EnemyS", new Vector3(0, 0.5f, 12), typeof(Follow), typeof(seeing));
        var f = bot.GetComponent<Follow>();
        var see = bot.GetComponent<seeing>();
        var mesh = f._MeshRenderer.GetComponent<Renderer>();
        Run(1);
        // Within a second both brains report seeing the player, and the bot has walked from z = 12
        // to below 9.
        Assert.True(f.SeePlayer && see.SeePlayer && bot.transform.position.z < 9);

        Throw(new Vector3(6, 0, 7));
        // Right after the throw to (6, 0, 7) both brains register Bomb1: Follow as SeeBomb = 1 and
        // seeing as SeeBomb1.
        Assert.True(f.SeeBomb == 1 && see.SeeBomb1);
        Run(2);
        // Two seconds on, the bot is shocked and its mesh wears the second material.
        Assert.True(f._Shock.activeSelf);
        Assert.Same(mats[1], mesh.sharedMaterial);

        // Within two frames of the pickup the sighting, the shock and the material all clear and
        // the bomb object is inactive. In the next second the bot closes more than a unit on the
        // hero.
        Down(0, false);
        Engine.RunFrames(2, Level.Dt);
        Assert.True(f.SeeBomb == 0 && !f._Shock.activeSelf && !bomb.activeSelf);
        Assert.Same(mats[0], mesh.sharedMaterial);
        var d = Vector3.Distance(bot.transform.position, hero.transform.position);
        Run(1);
        Assert.True(Vector3.Distance(bot.transform.position, hero.transform.position) < d - 1);
    }

    [Fact]
    public void RadarAndMessangerRobots_WalkOnlyWhileHeroMoves_ElseFaceHero()
    {
        Scene();
        // HeroMoving is a global FsmBool. While it is true, these robots are expected to walk.
        var moving = FsmVariables.GlobalVariables.GetFsmBool("HeroMoving");
        moving.Value = true;
        var bot = OldBot("EnemyR", new Vector3(-20, 0, 0), typeof(FollowRadarRobot), typeof(MessangerRobot));
        // Set before the first frame so the test can see it cleared within a second.
        bot.GetComponent<MessangerRobot>()._Destination = true;
        Run(1);
        Assert.False(bot.GetComponent<MessangerRobot>()._Destination);
        Assert.True(bot.transform.position.x > -18);

        // With HeroMoving false and the hero placed 20 units ahead along +z, the bot stays within
        // 0.2 of where it stood but turns to face +z, toward the hero.
        moving.Value = false;
        var p = bot.transform.position;
        Level.HeroScript.Teleport(p + new Vector3(0, 0, 20));
        Run(1);
        Assert.True(Vector3.Distance(p, bot.transform.position) < 0.2f);
        Assert.True(Vector3.Angle(bot.transform.forward, Vector3.forward) < 1);
    }

    [Fact]
    public void RobotRotatorEasesAndLookAtPlayerSnaps_TowardTheHeroOnTheGround()
    {
        Scene();
        var rot = Make("Rotator", null, typeof(RobotRotator));
        rot.transform.position = new Vector3(-10, -5, 0);
        Engine.SetField(rot.GetComponent<RobotRotator>(), "Hero", hero);
        var look = Make("Looker", null, typeof(LookAtPlayer));
        look.transform.position = new Vector3(-10, 3, 0);
        Engine.SetField(look.GetComponent<LookAtPlayer>(), "myTarget", hero.transform);
        rot.SetActive(true);
        look.SetActive(true);
        Engine.RunFrame(Level.Dt);
        // After one frame the rotator is still more than 60° off, so it eases. The looker already
        // points along (10, −2.9, 0), height included, so it snaps.
        Assert.True(Vector3.Angle(rot.transform.forward, Vector3.right) > 60);
        Assert.True(Vector3.Angle(look.transform.forward, new Vector3(10, -2.9f, 0)) < 0.1f);
        Run(2);
        // The rotator ends within 1° of flat +x even though it sits 5 units low, so it turns only
        // in the horizontal plane.
        Assert.True(Vector3.Angle(rot.transform.forward, Vector3.right) < 1);
    }

    [Theory]
    [InlineData(typeof(TeslaCoil_EnemyDead), "EnemyS", 3f)]
    [InlineData(typeof(TeslaCoil_EnemyDead_2), "Enemy", 3f)]
    [InlineData(typeof(TeslaCoil_EnemyDead_2), "EnemyS", 3f)]
    [InlineData(typeof(TeslaCoil_EnemyDead_3), "Enemy", 3f)]
    [InlineData(typeof(TeslaCoil_EnemyDead_3), "EnemyS", 3f)]
    [InlineData(typeof(TeslaCoil_EnemyRDead_3), "Enemy", 3f)]
    [InlineData(typeof(TeslaCoil_EnemyRDead_3), "EnemyS", 3f)]
    [InlineData(typeof(TeslaCoil_EnemyRDead_3), "EnemyR", 3f)]
    [InlineData(typeof(TeslaCoil_EnemyFDead_4), "EnemyF", 3f)]
    [InlineData(typeof(EnemyR_EnemyDestroyer_3), "Enemy", 1f)]
    [InlineData(typeof(EnemyR_EnemyDestroyer_3), "EnemyS", 1f)]
    [InlineData(typeof(EnemyR_EnemyDestroyer_3), "EnemyF", 1f)]
    public void CoilOrDestroyer_StopsEnteringRobot_ShowsShock_ThenCountsAndRemovesIt(Type kind, string tag, float wait)
    {
        Scene();
        var kills = FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled");
        // The count starts at 4, so the 5 at the end means one kill counted once.
        kills.Value = 4;
        // HeroMoving is set so that the radar bot walks as well.
        FsmVariables.GlobalVariables.GetFsmBool("HeroMoving").Value = true;
        // EnemyR bots get the radar brain, and every other tag gets Follow.
        var brainName = tag == "EnemyR" ? "FollowRadarRobot" : "Follow";
        var bot = OldBot(tag, new Vector3(0, 0.5f, 12), brainName == "Follow" ? typeof(Follow) : typeof(FollowRadarRobot));
        // The short wait marks the destroyer cases, whose effect is the Explosion child. Coils
        // show ShockDead.
        var shock = bot.transform.Find(wait < 2 ? "Explosion" : "ShockDead").gameObject;
        // The coil at z = 9 lies on the bot's way from z = 12 toward the hero.
        var coil = Box("Coil", new Vector3(0, 0, 9), new Vector3(2, 4, 1), kind);
        var c = coil.GetComponent(kind);
        var parts = new Dictionary<string, GameObject>();
        // Each child is created and stored with the given active state before Set runs. A
        // destroyer, which lacks _SparkRobot1 and _SphereX, therefore leaves both inactive, and
        // the later assertions rely on that.
        foreach (var (n, on) in new[] { ("_SparkRobot1", false), ("_FX", true), ("_Sphere", true), ("_SphereX", false), ("_EnemyCollider", true), ("_BlockCollider", false) })
            Set(c, n, parts[n] = Part(coil.transform, n, on));
        Set(c, "_Enemy1", bot);
        Set(c, "_mat", mats);
        coil.SetActive(true);

        Run(0.8f);
        // A script counts as a coil when it declares _SparkRobot1.
        var isCoil = kind.GetField("_SparkRobot1") != null;
        // After 0.8 s the robot's brain is off and its death effect shows, but the robot is still
        // active and the kill count has not moved.
        Assert.False(((Behaviour)bot.GetComponent(brainName)).enabled);
        Assert.True(shock.activeSelf && bot.activeSelf);
        Assert.Equal((isCoil, 4), (parts["_SparkRobot1"].activeSelf, kills.Value));

        // After the wait (3 s for coils, 1 s for destroyers) kills reach 5, the robot is gone, and
        // coils have switched _SphereX on.
        Run(wait);
        Assert.Equal((5, false, isCoil), (kills.Value, bot.activeSelf, parts["_SphereX"].activeSelf));
    }

    [Fact]
    public void TeslaCoil_EnemyDead_CountsAndRemovesEachRobotEnteringDuringItsWait_Once()
    {
        Scene();
        var kills = FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled");
        FsmVariables.GlobalVariables.GetFsmBool("HeroMoving").Value = true;
        var first = OldBot("EnemyS", new Vector3(0, 0.5f, 12), typeof(Follow));
        var second = OldBot("EnemyS", new Vector3(0.8f, 0.5f, 13), typeof(Follow));
        // The second bot carries a sphere as well as its capsule, so two of its colliders can
        // enter the trigger. The count still ends at 2, one per robot.
        second.AddComponent<SphereCollider>();
        var coil = Box("Coil", new Vector3(0, 0, 9), new Vector3(2, 4, 1), typeof(TeslaCoil_EnemyDead));
        foreach (var n in new[] { "_SparkRobot1", "_FX", "_Sphere", "_SphereX", "_EnemyCollider", "_BlockCollider" })
            Set(coil.GetComponent<TeslaCoil_EnemyDead>(), n, Part(coil.transform, n));
        coil.SetActive(true);

        Run(5);
        Assert.Equal((2, false, false), (kills.Value, first.activeSelf, second.activeSelf));
    }
}

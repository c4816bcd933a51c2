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
    const float dt = 0.02f;

    // The level's FollowHero FSM walks the robot to LastHeroPosition.
    class GoTo : FsmStateAction
    {
        public FsmVector3 target;
        public override void OnUpdate() { var ai = Owner.GetComponent<RichAITarget>(); ai.targetPosition = target.Value; ai.UpdatePath(); }
    }

    GameObject hero, bombs;
    readonly GameEvent killed = ScriptableObject.CreateInstance<GameEvent>(), teleported = ScriptableObject.CreateInstance<GameEvent>();
    readonly Material[] mats = { new Material((Shader)null), new Material((Shader)null) };
    readonly List<GameEvent> heard = new List<GameEvent>();
    Action<GameEvent> onHeard = e => { };

    public RobotTests() { GameEventBroadcaster.EventBroadcasted += Heard; }
    void Heard(GameEvent e) { heard.Add(e); onHeard(e); }
    public override void Dispose() { GameEventBroadcaster.EventBroadcasted -= Heard; base.Dispose(); }

    static GameObject Part(Transform parent, string name, bool active = true, params Type[] types)
    {
        var g = Make(name, parent, types);
        g.SetActive(active);
        return g;
    }

    static void Set(object c, string field, object v) { if (c.GetType().GetField(field) != null) Engine.SetField(c, field, v); }

    static GameObject Box(string name, Vector3 at, Vector3 size, Type script = null, int layer = 0)
    {
        var g = script == null ? Make(name, null, typeof(BoxCollider)) : Make(name, null, typeof(BoxCollider), script);
        g.transform.position = at;
        g.layer = layer;
        g.GetComponent<BoxCollider>().size = size;
        g.GetComponent<BoxCollider>().isTrigger = script != null;
        return g;
    }

    void Scene(Vector3 heroAt)
    {
        hero = Make("Hero", null, typeof(CapsuleCollider));
        hero.tag = "Player";
        hero.transform.position = heroAt;
        hero.GetComponent<CapsuleCollider>().height = 4;
        hero.SetActive(true);
        bombs = new GameObject("Bombs");
        bombs.transform.SetParent(new GameObject("Scene").transform);
        for (int i = 1; i <= 8; i++)
        {
            var b = Make("Bomb" + i, bombs.transform, typeof(SphereCollider), typeof(PlayMakerFSM), typeof(PlayMakerFSM));
            b.tag = "Bomb" + i;
            b.GetComponent<SphereCollider>().radius = 1.5f;
            b.GetComponents<PlayMakerFSM>()[0].FsmName = "ThrowBomb";
            b.GetComponents<PlayMakerFSM>()[1].FsmName = "AfterPortalBomb";
        }
    }

    GameObject Throw(int i, Vector3 at, bool down = true, int fsm = 0)
    {
        var b = bombs.transform.GetChild(i - 1).gameObject;
        b.transform.position = at;
        b.SetActive(true);
        b.GetComponents<PlayMakerFSM>()[fsm].FsmVariables.GetFsmBool("Bomb" + i + "Down").Value = down;
        return b;
    }

    Robot NewRobot(Vector3 at)
    {
        var go = Make("Robot S", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(RichAITarget), typeof(PlayMakerFSM), typeof(PlayMakerFSM), typeof(Robot), typeof(RobotFollowBomb));
        go.layer = 8;
        go.transform.position = at;
        go.GetComponent<CapsuleCollider>().center = Vector3.up;
        foreach (var n in new[] { "Shock", "ShockDead", "RobotRays" }) Make(n, go.transform);
        var fsms = go.GetComponents<PlayMakerFSM>();
        fsms[0].FsmName = "RobotPosition";
        fsms[0].Fsm.AddState("Store", new GetPosition { vector = fsms[0].FsmVariables.GetFsmVector3("Robot3Position"), everyFrame = true });
        fsms[1].FsmName = "FollowHero";
        var last = fsms[1].FsmVariables.GetFsmVector3("LastHeroPosition");
        var heroRef = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = hero };
        fsms[1].Fsm.AddState("Follow", new GetPosition { gameObject = heroRef, vector = last, everyFrame = true }, new GoTo { target = last });
        var robot = go.GetComponent<Robot>();
        Engine.SetField(robot, "RobotKilledEvent", killed);
        Engine.SetField(robot, "RobotTeleportedEvent", teleported);
        PlayMakerGlobals.Instance.Variables.GetFsmFloat("Robot3Speed");
        go.SetActive(true);
        return robot;
    }

    GameObject OldBot(string tag, Vector3 at, params Type[] brains)
    {
        var go = Make("Bot", null, new[] { typeof(Rigidbody), typeof(CapsuleCollider), typeof(RichAITarget), typeof(AudioSource), typeof(PlayMakerFSM) }.Concat(brains).ToArray());
        go.tag = tag;
        go.layer = 8;
        go.transform.position = at;
        go.GetComponent<CapsuleCollider>().center = Vector3.up;
        var body = Part(go.transform, "FightBot1", true, typeof(Animator));
        var mesh = Part(body.transform, "FBotmesh", true, typeof(MeshRenderer));
        Part(Part(body.transform, "rc12").transform, "FBotmesh", true, typeof(MeshRenderer));
        Part(Part(go.transform, "P_SlicerDicer", true, typeof(Animator)).transform, "LowPolySlicerDicer", true, typeof(MeshRenderer));
        var shock = Part(go.transform, "Shock", false);
        foreach (var n in new[] { "ShockDead", "Dead", "Explosion" }) Part(go.transform, n, false);
        mesh.GetComponent<Renderer>().sharedMaterial = mats[0];
        foreach (var brain in brains.Select(t => go.GetComponent(t)))
        {
            Set(brain, "Hero", hero);
            for (int i = 1; i <= 8; i++) Set(brain, "Bomb" + i, bombs.transform.GetChild(i - 1).gameObject);
            Set(brain, "_AnimatorGameObject", body);
            Set(brain, "_MeshRenderer", mesh);
            Set(brain, "_Shock", shock);
            Set(brain, "_mat", mats);
        }
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void Robot_FollowsHero_ChasesSeenBomb_IsShockedNear_ThenResumes()
    {
        Scene(new Vector3(30, 0, 0));
        var robot = NewRobot(Vector3.zero);
        var speed = PlayMakerGlobals.Instance.Variables.FindFsmFloat("Robot3Speed");
        Engine.RunSeconds(0.9f, dt);
        Assert.Equal(0, robot.transform.position.x, 3);
        Engine.RunSeconds(0.6f, dt);
        Assert.True(robot.FollowHero && robot.transform.position.x > 1);
        Assert.Equal(robot.Ai.maxSpeed, speed.Value, 2);

        var bomb = Throw(1, new Vector3(-12, 0, 0));
        Engine.RunSeconds(0.5f, dt);
        Assert.False(robot.FollowHero);
        Engine.RunSeconds(3.5f, dt);
        var shock = robot.transform.Find("Shock").gameObject;
        var capsule = robot.GetComponent<CapsuleCollider>();
        var x = robot.transform.position.x;
        Assert.True(x < -7 && shock.activeSelf && !robot.Ai.enabled && robot.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal((10, 10f, 0f), (robot.gameObject.layer, capsule.height, speed.Value));
        Assert.NotNull(robot.GetComponent<DynamicGridObstacle>());
        Engine.RunSeconds(1, dt);
        Assert.Equal(x, robot.transform.position.x);

        Throw(1, bomb.transform.position, false);
        Engine.RunSeconds(1, dt);
        Assert.True(robot.FollowHero && !shock.activeSelf && robot.transform.position.x > x + 2);
        Assert.Equal((8, 2f), (robot.gameObject.layer, capsule.height));
        Assert.Null(robot.GetComponent<DynamicGridObstacle>());
    }

    [Theory]
    [InlineData(4f, false)]
    [InlineData(6f, true)]
    public void Robot_RemembersAHiddenBombForFiveSeconds(float hidden, bool followsHero)
    {
        Scene(new Vector3(3, 0, 0));
        var robot = NewRobot(Vector3.zero);
        Engine.RunSeconds(1.2f, dt);
        Throw(1, new Vector3(-60, 0, 0));
        Engine.RunSeconds(0.2f, dt);
        Assert.False(robot.FollowHero);
        Box("Wall", new Vector3(-50, 0, 0), new Vector3(1, 10, 10)).SetActive(true);
        Engine.RunSeconds(hidden, dt);
        Assert.Equal(followsHero, robot.FollowHero);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void Robot_KilledWhileChasingABomb_StaysStopped_WithEventOnlyForAPortalBomb(int fsm, bool sent)
    {
        Scene(new Vector3(3, 0, 0));
        var robot = NewRobot(Vector3.zero);
        var portalKill = ScriptableObject.CreateInstance<GameEvent>();
        Engine.SetField(robot.GetComponent<RobotFollowBomb>(), "KilledByPortalBombEvent", portalKill);
        Engine.RunSeconds(1.2f, dt);
        Throw(1, new Vector3(-20, 0, 0), true, fsm);
        Engine.RunSeconds(0.3f, dt);
        Assert.False(robot.FollowHero);
        robot.transform.Find("ShockDead").gameObject.SetActive(true);
        Engine.RunFrame(dt);
        Assert.Equal(sent, heard.Contains(portalKill));
        Assert.False(robot.GetComponent<RobotFollowBomb>().enabled || robot.GetComponent<CapsuleCollider>().enabled);
        Engine.RunSeconds(1, dt);
        var p = robot.transform.position;
        Engine.RunSeconds(1, dt);
        Assert.Equal(p, robot.transform.position);
    }

    [Theory]
    [InlineData(2f, 0)]
    [InlineData(4f, 1)]
    public void Robot_CountsAsKilledOnlyAfterThreeSecondsOfLife(float life, int events)
    {
        Scene(new Vector3(3, 0, 0));
        var robot = NewRobot(Vector3.zero);
        Engine.RunSeconds(life, dt);
        robot.gameObject.SetActive(false);
        Assert.Equal(events, heard.Count(e => e == killed));
    }

    [Theory]
    [InlineData(typeof(Teleport3Enemies))]
    [InlineData(typeof(Teleport2Enemies))]
    [InlineData(typeof(TeleportHero))]
    public void Teleport_MovesRobot_ResetsLastHeroPositionAndBombChase(Type kind)
    {
        Scene(new Vector3(30, 0, 0));
        var target = new GameObject("Target");
        target.transform.position = new Vector3(0, 0, 60);
        Box("Wall", new Vector3(0, 0, 30), new Vector3(200, 10, 1)).SetActive(true);
        var tp = Box("Teleport", new Vector3(-4, 0, 0), new Vector3(1, 4, 4), kind, 2);
        Engine.SetField(tp.GetComponent(kind), "Target", target);
        tp.SetActive(true);
        var robot = NewRobot(Vector3.zero);
        var last = robot.GetComponents<PlayMakerFSM>()[1].FsmVariables.FindFsmVector3("LastHeroPosition");
        Vector3? at = null, lastAt = null;
        onHeard = e => { if (e == teleported) { at = robot.transform.position; lastAt = last.Value; } };
        Engine.RunSeconds(1.1f, dt);
        Throw(1, new Vector3(-20, 0, 0));
        Engine.RunSeconds(2.5f, dt);
        Assert.Equal(target.transform.position, at);
        Assert.Equal(at, lastAt);
        Engine.RunSeconds(1, dt);
        Assert.True(robot.FollowHero);
    }

    [Fact]
    public void Follow_ChasesSeenHeroThenSeenBomb_ShocksUntilPickedUp()
    {
        Scene(new Vector3(0, 0, 12));
        var bot = OldBot("EnemyS", Vector3.zero, typeof(Follow), typeof(seeing));
        var f = bot.GetComponent<Follow>();
        var see = bot.GetComponent<seeing>();
        var mesh = f._MeshRenderer.GetComponent<Renderer>();
        Engine.RunSeconds(1, dt);
        Assert.True(f.SeePlayer && see.SeePlayer && bot.transform.position.z > 3);

        var bomb = Throw(1, bot.transform.position + new Vector3(6, 0, 0));
        Engine.RunSeconds(0.2f, dt);
        Assert.True(f.SeeBomb == 1 && see.SeeBomb1);
        Engine.RunSeconds(2, dt);
        Assert.True(f._Shock.activeSelf);
        Assert.Same(mats[1], mesh.sharedMaterial);

        Throw(1, bomb.transform.position, false);
        Engine.RunFrames(2, dt);
        Assert.True(f.SeeBomb == 0 && !f._Shock.activeSelf && !bomb.activeSelf);
        Assert.Same(mats[0], mesh.sharedMaterial);
        var d = Vector3.Distance(bot.transform.position, hero.transform.position);
        Engine.RunSeconds(1, dt);
        Assert.True(Vector3.Distance(bot.transform.position, hero.transform.position) < d - 1);
    }

    [Fact]
    public void RadarAndMessangerRobots_WalkOnlyWhileHeroMoves_ElseFaceHero()
    {
        Scene(new Vector3(10, 0, 0));
        var moving = FsmVariables.GlobalVariables.GetFsmBool("HeroMoving");
        moving.Value = true;
        var bot = OldBot("EnemyR", Vector3.zero, typeof(FollowRadarRobot), typeof(MessangerRobot));
        bot.GetComponent<MessangerRobot>()._Destination = true;
        Engine.RunSeconds(1, dt);
        Assert.False(bot.GetComponent<MessangerRobot>()._Destination);
        Assert.True(bot.transform.position.x > 2);

        moving.Value = false;
        var p = bot.transform.position;
        hero.transform.position = p + new Vector3(0, 3, 20);
        Engine.RunSeconds(1, dt);
        Assert.True(Vector3.Distance(p, bot.transform.position) < 0.2f);
        Assert.True(Vector3.Angle(bot.transform.forward, Vector3.forward) < 1);
    }

    [Fact]
    public void RobotRotatorEasesAndLookAtPlayerSnaps_TowardTheHeroOnTheGround()
    {
        Scene(new Vector3(10, 5, 0));
        var rot = Make("Rotator", null, typeof(RobotRotator));
        Engine.SetField(rot.GetComponent<RobotRotator>(), "Hero", hero);
        var look = Make("Looker", null, typeof(LookAtPlayer));
        look.transform.position = new Vector3(0, 3, 0);
        Engine.SetField(look.GetComponent<LookAtPlayer>(), "myTarget", hero.transform);
        rot.SetActive(true);
        look.SetActive(true);
        Engine.RunFrame(dt);
        Assert.True(Vector3.Angle(rot.transform.forward, Vector3.right) > 60);
        Assert.True(Vector3.Angle(look.transform.forward, new Vector3(10, -2.9f, 0)) < 0.1f);
        Engine.RunSeconds(2, dt);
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
        Scene(new Vector3(0, 0, 12));
        var kills = FsmVariables.GlobalVariables.GetFsmInt("EnemiesKilled");
        kills.Value = 4;
        FsmVariables.GlobalVariables.GetFsmBool("HeroMoving").Value = true;
        var brainName = tag == "EnemyR" ? "FollowRadarRobot" : "Follow";
        var bot = OldBot(tag, Vector3.zero, brainName == "Follow" ? typeof(Follow) : typeof(FollowRadarRobot));
        var shock = bot.transform.Find(wait < 2 ? "Explosion" : "ShockDead").gameObject;
        var coil = Box("Coil", new Vector3(0, 0, 3), new Vector3(2, 4, 1), kind, 2);
        var c = coil.GetComponent(kind);
        var parts = new Dictionary<string, GameObject>();
        foreach (var (n, on) in new[] { ("_SparkRobot1", false), ("_FX", true), ("_Sphere", true), ("_SphereX", false), ("_EnemyCollider", true), ("_BlockCollider", false) })
            Set(c, n, parts[n] = Part(coil.transform, n, on));
        Set(c, "_Enemy1", bot);
        Set(c, "_mat", mats);
        coil.SetActive(true);

        Engine.RunSeconds(0.8f, dt);
        var isCoil = kind.GetField("_SparkRobot1") != null;
        Assert.False(((Behaviour)bot.GetComponent(brainName)).enabled);
        Assert.True(shock.activeSelf && bot.activeSelf);
        Assert.Equal((isCoil, 4), (parts["_SparkRobot1"].activeSelf, kills.Value));

        Engine.RunSeconds(wait, dt);
        Assert.Equal((5, false, isCoil), (kills.Value, bot.activeSelf, parts["_SphereX"].activeSelf));
    }
}

/*
 * Checks LightningObject, which draws a bolt as a mesh of one quad per segment from its origin to
 * a target. It fades the bolt over its duration and, in continuous mode, restrikes toward a moving
 * target on a chosen clock. Helpers build a tagged main camera, plain points, and an inactive bolt
 * whose private inspector fields are set through Engine.SetField. Each segment's start and end are
 * read as the midpoints of its quad's first and second vertex pairs.
 * ShowLightningTargetOnCoilPlane and TeslaCoilGlowOverlay are checked with a spark parented to a
 * coil. The component needs a main camera, so most tests create one first.
 */
using System;
using System.Linq;
using System.Threading;
using Lightning;
using Lightning.Enums;
using UnityEngine;
using Xunit;
using Kind = Lightning.LightningObject.LightningRenderingType;

public class LightningTests : EngineTest
{
    static Transform MainCamera(Vector3 position, Vector3 euler)
    {
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = position;
        go.transform.eulerAngles = euler;
        go.AddComponent<Camera>();
        return go.transform;
    }

    static Transform Point(string name, Vector3 position)
    {
        var t = new GameObject(name).transform;
        t.position = position;
        return t;
    }

    // An inactive bolt with its inspector values, as a scene holds it.
    static LightningObject Bolt(GameObject go, int complexity = 3, int rate = 0, float duration = 1, Kind kind = Kind.SimpleAndKeepPosition)
    {
        var lo = go.GetComponent<LightningObject>() ?? go.AddComponent<LightningObject>();
        Engine.SetField(lo, "complexityLevel", complexity);
        Engine.SetField(lo, "generationsCount", rate);
        Engine.SetField(lo, "lightningRenderingType", kind);
        lo.LightningDuration = duration;
        return lo;
    }

    static Mesh MeshOf(LightningObject lo) => lo.GetComponent<MeshFilter>().sharedMesh;
    /// <summary>
    /// Each quad has four vertices; the first pair sits at the segment's start and the second at
    /// its end. Their midpoints give the segment's endpoints in the bolt's local space.
    /// </summary>
    static Vector3 QuadStart(Mesh m, int q) => (m.vertices[q * 4] + m.vertices[q * 4 + 1]) * 0.5f;
    static Vector3 QuadEnd(Mesh m, int q) => (m.vertices[q * 4 + 2] + m.vertices[q * 4 + 3]) * 0.5f;
    static bool Near(Vector3 a, Vector3 b, float eps = 1e-3f) => (a - b).magnitude < eps;
    /// <summary>
    /// True when any segment's end, converted to world space, lies within 0.001 of the point. Tests
    /// use it to tell which target the current mesh was struck toward.
    /// </summary>
    static bool Reaches(LightningObject lo, Vector3 world)
    {
        var m = MeshOf(lo);
        return Enumerable.Range(0, m.vertexCount / 4).Any(q => Near(lo.transform.TransformPoint(QuadEnd(m, q)), world));
    }

    [Fact]
    public void Show_DrawsBoltToTarget_FadesThenDeactivatesBackAtItsPose()
    {
        MainCamera(new Vector3(0, 1, -10), Vector3.zero);
        var coil = Point("Coil", new Vector3(1, 2, 3));
        var lo = Bolt(Make("Spark", coil), complexity: 3);
        lo.OrientUpToCamera = true;
        // The spark sits one unit above the coil, at world (1,3,3), so the first quad must start
        // there.
        lo.transform.localPosition = new Vector3(0, 1, 0);
        var target = Point("Robot", new Vector3(4, 7, 3));
        int raised = 0;
        lo.NeedDeactivation += s => raised++;

        lo.Show(target);
        var mesh = MeshOf(lo);
        Assert.True(lo.gameObject.activeSelf);
        // Complexity 3 without forks gives 8 segments, each with 4 vertices and 6 triangle
        // indices.
        Assert.Equal(8 * 4, mesh.vertexCount);
        Assert.Equal(8 * 6, mesh.triangles.Length);
        Assert.True(Near(lo.transform.TransformPoint(QuadStart(mesh, 0)), new Vector3(1, 3, 3)));
        Assert.True(Near(lo.transform.TransformPoint(QuadEnd(mesh, 7)), target.position));
        // Consecutive quads share endpoints, so the segments form one unbroken line.
        for (int q = 1; q < 8; q++) Assert.True(Near(QuadStart(mesh, q), QuadEnd(mesh, q - 1)));
        Assert.True(Near(lo.transform.forward, (target.position - lo.transform.position).normalized));

        var held = lo.transform.position;
        var turned = lo.transform.localRotation;
        // Over a 1 s duration, each 0.25 s frame lowers alpha by a quarter of 255, to about 191,
        // 128 and 64. Moving the coil each frame checks that the bolt keeps its world position in
        // this mode.
        foreach (int alpha in new[] { 191, 128, 64 })
        {
            coil.position += Vector3.right;
            Engine.RunFrame(0.25f);
            Assert.InRange(MeshOf(lo).colors32[0].a, alpha - 1, alpha + 1);
            Assert.True(Near(lo.transform.position, held));
            Assert.Equal(0, raised);
        }
        // The fourth quarter ends the strike. NeedDeactivation fires once, the object turns off,
        // its local position returns to (0,1,0) under the moved coil, and its rotation stays the
        // one Show set.
        Engine.RunFrame(0.25f);
        Assert.Equal(1, raised);
        Assert.False(lo.gameObject.activeSelf);
        Assert.True(Near(lo.transform.localPosition, new Vector3(0, 1, 0)));
        Assert.True(Quaternion.Angle(lo.transform.localRotation, turned) < 0.01f);

        // Left active after its timeout, the one strike ends once and stays hidden.
        Engine.SetField(lo, "deactivateObjectAfterTimeout", false);
        lo.Show(target);
        Engine.RunFrames(8, 0.25f);
        Assert.Equal(2, raised);
        Assert.True(lo.gameObject.activeSelf);
        Assert.Equal(0, MeshOf(lo).colors32[0].a);
    }

    [Fact]
    public void WithoutMainCamera_LogsErrorAndDisablesItself()
    {
        var lo = Bolt(Make("Spark"));
        lo.gameObject.SetActive(true);
        Engine.RunFrame(0.1f);
        Assert.False(lo.enabled);
        Assert.Contains(Debug.Logs, l => l.type == LogType.Error && l.message.Contains("no main camera"));
    }

    /// <summary>
    /// A 0.25 s duration with 0.1 s frames restrikes on the third frame, at 0.3 s, so frames 1 and
    /// 2 still reach the old point. UnscaledTime keeps counting with timeScale at 0. CustomTimer
    /// advances only through the timer's Update, which is why the engine frames are 0. Without a
    /// timer, CustomTimer logs a warning naming LightningTimer and still restrikes on that same
    /// frame.
    /// </summary>
    [Theory]
    [InlineData(UpdateType.StandartTime, true)]
    [InlineData(UpdateType.UnscaledTime, true)]
    [InlineData(UpdateType.CustomTimer, true)]
    [InlineData(UpdateType.CustomTimer, false)]
    public void Continuous_RestrikesEveryDurationTowardMovingTarget(UpdateType time, bool withTimer)
    {
        MainCamera(new Vector3(0, 0, -10), Vector3.zero);
        var target = Point("Robot", new Vector3(0, 5, 0));
        var lo = Bolt(Make("Spark"), rate: 4, duration: 0.25f, kind: Kind.ContinuousRestrikeAndFollow);
        lo.Target = target;
        lo.UpdateTimeMethodType = time;
        var timer = withTimer && time == UpdateType.CustomTimer ? new GameObject("Timer").AddComponent<BaseLightningTimer>() : null;
        lo.LightningTimer = timer;
        lo.gameObject.SetActive(true);
        // Activating the bolt strikes toward the target at once.
        Assert.True(Reaches(lo, target.position));

        var a = target.position;
        target.position = new Vector3(3, 4, 1);
        for (int frame = 1; frame <= 3; frame++)
        {
            if (time == UpdateType.UnscaledTime) Time.timeScale = 0;
            if (timer != null) timer.Update(0.1f);
            Engine.RunFrame(timer != null ? 0 : 0.1f);
            Assert.Equal(frame == 3, Reaches(lo, target.position));
            Assert.Equal(frame < 3, Reaches(lo, a));
        }
        Assert.Equal(time == UpdateType.CustomTimer && !withTimer, Debug.Logs.Any(l => l.type == LogType.Warning && l.message.Contains("LightningTimer")));
    }

    [Fact]
    public void Continuous_SystemTime_RestrikesOnTheRealClock()
    {
        MainCamera(new Vector3(0, 0, -10), Vector3.zero);
        var target = Point("Robot", new Vector3(0, 5, 0));
        var lo = Bolt(Make("Spark"), duration: 0.5f, kind: Kind.ContinuousRestrikeAndFollow);
        lo.Target = target;
        lo.UpdateTimeMethodType = UpdateType.System;
        lo.gameObject.SetActive(true);
        target.position = new Vector3(2, 5, 0);
        // Engine frames here carry zero time, so only real time passing between them can restrike.
        // That happens once three 300 ms sleeps exceed the 0.5 s duration.
        Engine.RunFrame(0);
        Assert.False(Reaches(lo, target.position));
        for (int i = 0; i < 3; i++) { Thread.Sleep(300); Engine.RunFrame(0); }
        Assert.True(Reaches(lo, target.position));
        Engine.RunFrame(0);
        target.position = new Vector3(-2, 5, 0);
        Engine.RunFrames(2, 0);
        Assert.False(Reaches(lo, target.position));
        // time spent inactive does not count
        lo.gameObject.SetActive(false);
        Thread.Sleep(400);
        Engine.RunFrame(0);
        lo.gameObject.SetActive(true);
        Engine.RunFrames(2, 0);
        Assert.False(Reaches(lo, target.position));
    }

    [Fact]
    public void CoilSpark_TargetsTheCoilPlaneAndLightsTheGlowWhileActive()
    {
        var cam = MainCamera(new Vector3(-10, 12, -10), new Vector3(35, 45, 0));
        var coil = Point("Coil", new Vector3(2, 0, 1));
        var robot = Point("Robot", new Vector3(6, 0, 4));
        var glowPrefab = new GameObject("HitGlow");
        var spark = Make("Spark", coil, typeof(ShowLightningTargetOnCoilPlane));
        spark.transform.localPosition = new Vector3(0, 3, 0);
        spark.GetComponent<ShowLightningTargetOnCoilPlane>().HitGlowPrefab = glowPrefab;
        var lo = Bolt(spark, rate: 3, duration: 0.1f, kind: Kind.ContinuousRestrikeAndFollow);
        lo.Target = robot;
        Bolt(Make("Spark2", coil));
        var overlay = Make("Glow", coil, typeof(TeslaCoilGlowOverlay));
        overlay.SetActive(true);
        var sprite = overlay.GetComponent<SpriteRenderer>();
        Engine.RunFrame(0.1f);
        // With no spark active yet, the glow sprite stays off.
        Assert.False(sprite.enabled);
        Assert.True(Near(overlay.transform.localPosition, new Vector3(-0.36f, 3.05f, -0.36f)));

        spark.SetActive(true);
        // The proxy target must lie on the plane through the spark that faces along the camera's
        // forward axis, and on the camera's line of sight through the robot. The hit glow sits 10
        // units back toward the camera from the proxy.
        var f = cam.forward;
        var glow = spark.transform.Find("HitGlow(Clone)");
        for (int i = 0; i < 2; i++)
        {
            robot.position += new Vector3(1, 0, -2);
            Engine.RunFrames(2, 0.1f);
            var proxy = lo.Target.position;
            Assert.True(Mathf.Abs(Vector3.Dot(proxy - spark.transform.position, f)) < 1e-3f);
            Assert.True(Vector3.Cross(proxy - robot.position, f).magnitude < 1e-3f);
            Assert.True(Near(glow.position, proxy - f * 10));
            Assert.True(Quaternion.Angle(glow.rotation, Quaternion.Euler(45, 45, 0)) < 0.01f);
            Assert.True(Reaches(lo, proxy));
            Assert.True(sprite.enabled);
        }

        spark.SetActive(false);
        Engine.RunFrame(0.1f);
        Assert.False(sprite.enabled);

        spark.SetActive(true); // enabled again: one glow, and the proxy follows the robot, not the old proxy
        robot.position += new Vector3(1, 0, -2);
        Engine.RunFrames(2, 0.1f);
        Assert.True(Vector3.Cross(lo.Target.position - robot.position, f).magnitude < 1e-3f);
        Assert.Single(spark.GetComponentsInChildren<Transform>(true), t => t.name == "HitGlow(Clone)");
    }

    /// <summary>
    /// With rate 4, complexities 0 to 4 give 1, 3, 7, 16 and 36 quads. With rate 0, complexity 4
    /// gives 16, that is 2 to the 4th, a plain subdivision without forks.
    /// </summary>
    [Theory]
    [InlineData(0, 4, 1)]
    [InlineData(1, 4, 3)]
    [InlineData(2, 4, 7)]
    [InlineData(3, 4, 16)]
    [InlineData(4, 4, 36)]
    [InlineData(4, 0, 16)]
    public void Strike_DrawsOneQuadPerSegmentOfTheLastGeneration(int complexity, int rate, int quads)
    {
        MainCamera(new Vector3(0, 0, -10), Vector3.zero);
        var lo = Bolt(Make("Spark"), complexity, rate);
        lo.gameObject.SetActive(true);
        lo.Show(new Vector3(0, 10, 0));
        Assert.Equal(quads * 4, MeshOf(lo).vertexCount);
        Assert.Equal(quads * 6, MeshOf(lo).triangles.Length);
    }

    [Theory]
    [InlineData(2, new byte[] { 255, 255, 187, 255, 255, 187, 187, 153 }, new[] { 2, 7 })]
    [InlineData(1, new byte[] { 255, 255, 187, 255, 255, 187, 187, 187, 153 }, new[] { 2, 5, 8 })]
    public void Forks_GrowOnlyOnEveryRateThParent_FromItsJoint(int rate, byte[] brightness, int[] forks)
    {
        MainCamera(new Vector3(0, 0, -10), Vector3.zero);
        var lo = Bolt(Make("Spark"), complexity: 2, rate: rate);
        lo.OrientUpToCamera = true;
        lo.gameObject.SetActive(true);
        lo.Show(new Vector3(0, 10, 0));
        var m = MeshOf(lo);
        // The red channel of each quad's first vertex must match the listed values, which gives 8
        // quads for rate 2 and 9 for rate 1.
        Assert.Equal(brightness, Enumerable.Range(0, brightness.Length).Select(q => m.colors32[q * 4].r).ToArray());
        Assert.Equal(brightness.Length * 4, m.vertexCount);
        // Each quad listed in forks starts where the quad two places before it ends.
        foreach (int q in forks) Assert.True(Near(QuadStart(m, q), QuadEnd(m, q - 2)));
        // At least one joint must be pushed off the straight x = 0 line.
        Assert.Contains(Enumerable.Range(0, brightness.Length), q => Mathf.Abs(QuadEnd(m, q).x) > 1e-3f);
    }

    /// <summary>
    /// The bolt runs straight up the y axis. Every joint must stay within 2 units along the given
    /// horizontal axis and not move across it. That axis is x for an unoriented bolt with the
    /// camera at (0,0,-10). It is the diagonal (0.7071,-0.7071) in x,z when the bolt faces a camera
    /// at (10,0,10), being perpendicular to both the bolt and the view.
    /// </summary>
    [Theory]
    [InlineData(false, 0, -10, 1, 0)]
    [InlineData(true, 10, 10, 0.7071f, -0.7071f)]
    public void Joints_ScatterAcrossTheViewWithinTheirBudget(bool orientToCamera, float camX, float camZ, float axisX, float axisZ)
    {
        MainCamera(new Vector3(camX, 0, camZ), Vector3.zero);
        var lo = Bolt(Make("Spark"), complexity: 4);
        lo.NormalOffsetAmountFactor = 0.1f;
        lo.OrientUpToCamera = orientToCamera;
        lo.gameObject.SetActive(true);
        lo.Show(new Vector3(10, 0, 0));
        // The second Show replaces the first mesh, so only the upward bolt is measured.
        lo.Show(new Vector3(0, 10, 0));
        // Complexity 4 without forks gives 16 segments and so 15 inner joints, the ends of quads 0
        // to 14.
        var joints = Enumerable.Range(0, 15).Select(q => QuadEnd(MeshOf(lo), q)).ToArray();
        Assert.All(joints, j => Assert.True(Mathf.Abs(j.x * axisX + j.z * axisZ) <= 2f && Mathf.Abs(j.x * axisZ - j.z * axisX) < 1e-4f));
        Assert.Contains(joints, j => Mathf.Abs(j.x * axisX + j.z * axisZ) > 1e-3f);
    }

    [Fact]
    public void ZeroLengthStrike_CollapsesOntoItsPoint()
    {
        MainCamera(new Vector3(0, 0, -10), Vector3.zero);
        var lo = Bolt(Make("Spark"), complexity: 3);
        lo.OrientUpToCamera = true;
        lo.gameObject.SetActive(true);
        lo.transform.position = new Vector3(1, 2, 3);
        // With start and target both at (1,2,3), every vertex collapses onto the bolt's local
        // origin.
        lo.Show(new Vector3(1, 2, 3));
        Assert.All(MeshOf(lo).vertices, v => Assert.True(Near(v, Vector3.zero, 1e-4f)));
    }
}

using System.Collections.Generic;
using System.Linq;
using Analytics;
using UnityEngine;
using Xunit;

public class SortingServicesTests : EngineTest
{
    static Camera MainCamera()
    {
        Screen.SetResolution(800, 600, false);
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static LayerTester Tester(string name, float x, float y, Vector3? lineEnd = null)
    {
        var go = Make(name);
        go.transform.position = new Vector3(x, y, 0);
        var t = go.AddComponent<LayerTester>();
        if (lineEnd.HasValue) { t.testerType = LayerTester.TesterType.Line; t.secondPoint = lineEnd.Value; }
        Make(name + " sprite", go.transform, typeof(SpriteRenderer)).SetActive(true);
        go.SetActive(true);
        return t;
    }

    static int Order(LayerTester t) => t.GetComponentInChildren<SpriteRenderer>().sortingOrder;

    static LayerManager Manager(LayerTester[] statics, LayerTester[] movers)
    {
        var go = Make("Layers");
        var m = go.AddComponent<LayerManager>();
        go.SetActive(true);
        m.layerObjectsStatic.AddRange(statics);
        m.layerObjectsMoving.AddRange(movers);
        Engine.RunFrame(0.02f);
        return m;
    }

    [Fact]
    public void S1_LayerManager_orders_movers_against_sorted_statics_and_drops_destroyed_ones()
    {
        MainCamera();
        LayerTester low = Tester("Low", 0, 0), high = Tester("High", 0, 2), wall = Tester("Wall", -1, 4, new Vector3(2, 0, 0));
        LayerTester between = Tester("Between", 0, 1), front = Tester("Front", 0, -1), beside = Tester("Beside", 3, 5);
        var manager = Manager(new[] { wall, high, low }, new[] { between, front, beside });

        Assert.Equal(new[] { 1000, 970, 940 }, new[] { low, high, wall }.Select(Order));
        Assert.Equal(new[] { 995, 1005, 965 }, new[] { between, front, beside }.Select(Order));
        Assert.All(new[] { low, between }, t => Assert.Equal("Units", t.GetComponentInChildren<Renderer>().sortingLayerName));

        var hit = Tester("HitPoint", 0, 3);
        hit.gameObject.AddComponent<HitPointEffect>();
        Engine.RunFrame(0.02f);
        Assert.Equal(965, Order(hit));

        Object.Destroy(high.gameObject);
        Engine.RunFrames(2, 0.02f);
        Assert.Equal(new[] { low, wall }, manager.layerObjectsStatic);
        Assert.Equal(new[] { 995, 995, 995 }, new[] { between, beside, hit }.Select(Order));
    }

    [Theory]
    [InlineData(0f, -1f, 1005)]
    [InlineData(2f, 0f, 1000)]
    [InlineData(0f, 1f, 995)]
    [InlineData(0f, 3.5f, 965)]
    [InlineData(1f, 3.2f, 995)]
    [InlineData(3f, 5f, 995)]
    public void LayerManager_compares_a_mover_with_points_and_with_sloped_lines_only_inside_their_span(float x, float y, int order)
    {
        MainCamera();
        LayerTester point = Tester("Point", 0, 0), line = Tester("Line", -2, 2, new Vector3(4, 2, 0)), mover = Tester("Mover", x, y);
        Manager(new[] { line, point }, new[] { mover });
        Assert.Equal(new[] { 1000, 970 }, new[] { point, line }.Select(Order));
        Assert.Equal(order, Order(mover));
    }

    [Fact]
    public void S1_sorter_components_set_layers_orders_and_visibility()
    {
        MainCamera();
        var hero = new GameObject("Hero");
        var sprites = Make("Sprites", null, typeof(SpriteRenderer), typeof(IsoLevelSorter));
        var iso = sprites.GetComponent<IsoLevelSorter>();
        iso.Hero = hero; iso._Hor = iso._Vert = true; iso._X = 1; iso._Z = 1;
        var over = new GameObject("Override", typeof(MeshRenderer)).AddComponent<OverrideSortingLayer>();
        over.layerName = "FX"; over.order = 7;
        var source = new GameObject("Source", typeof(MeshRenderer)).GetComponent<Renderer>();
        source.sortingLayerName = "Units"; source.sortingOrder = 40;
        var copy = Make("Copy", null, typeof(MeshRenderer), typeof(CopyLayerMeshRenderer)).GetComponent<CopyLayerMeshRenderer>();
        copy.rendererToCopyFrom = source; copy._renderer = copy.GetComponent<Renderer>(); copy.ordrerChange = 2;
        var coil = new GameObject("Coil", typeof(MeshRenderer), typeof(MeshRendererSorter));
        var wire = new GameObject("Wire", typeof(LineRenderer), typeof(LineRendererSorter));
        var glow = new GameObject("Glow", typeof(LineRenderer), typeof(LineRendererSorterLight));
        sprites.SetActive(true); copy.gameObject.SetActive(true);

        hero.transform.position = new Vector3(2, 0, 2);
        Engine.RunFrame(0.02f);
        Assert.True(sprites.GetComponent<SpriteRenderer>().enabled);
        var overridden = over.GetComponent<Renderer>();
        Assert.Equal(("FX", 7), (overridden.sortingLayerName, overridden.sortingOrder));
        Assert.Equal(("Units", 42, 42), (copy._renderer.sortingLayerName, copy._renderer.sortingOrder, copy._Order));
        Assert.Equal(new[] { "TeslaCoil", "Wires", "Particles" }, new[] { coil, wire, glow }.Select(g => g.GetComponent<Renderer>().sortingLayerName));

        hero.transform.position = new Vector3(2, 0, 0);
        source.sortingOrder = 50;
        Engine.RunFrame(0.02f);
        Assert.False(sprites.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(52, copy._renderer.sortingOrder);

        var ts = new List<Transform> { new GameObject("B").transform, new GameObject("A").transform, new GameObject("C").transform };
        ts[0].position = new Vector3(1, 1, 0); ts[2].position = new Vector3(2, 2, 0);
        ts.Sort(new TransformComparer());
        Assert.Equal("ABC", string.Concat(ts.Select(t => t.name)));
    }

    [Theory]
    [InlineData("com.studio.game.amazon", "iPad8,1", "AMZ", "id876873887")]
    [InlineData("com.studio.game", "Pixel 6", "GP", "id927359460")]
    public void X1_services_keep_their_state_and_send_nothing(string identifier, string device, string key, string storeId)
    {
        Application.identifier = identifier;
        SystemInfo.deviceModel = device;
        var go = Make("Services", null, typeof(FlurryStarter), typeof(SteamTester), typeof(Steampunker));
        var flurry = go.GetComponent<FlurryStarter>();
        flurry.GooglePlayKey = "GP"; flurry.AmazonKey = "AMZ"; flurry.IOSKey = "IOS";
        go.SetActive(true);
        Engine.RunFrame(0.02f);

        Assert.Equal(key, Flurry.Instance.ApiKey);
        Assert.True(FlurryAndroid.IsSessionActive());
        Assert.Contains(Debug.Logs, l => l.message == "Steam is not initialized.");
        Assert.Contains(storeId, Application.lastOpenedURL);

        IStatsAPIHandler stats = new StubAPIHandler();
        var achievements = new List<Achievement>();
        stats.InitializeAPI(achievements);
        stats.UpdateFrame(); stats.UploadAchievements(); stats.ClearAllAchievements();
        Assert.Empty(achievements);
    }
}

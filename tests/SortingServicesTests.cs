/*
 * Checks sorting, rendering, service and input components by building scenes in code with the Make
 * and Engine helpers inherited from EngineTest, stepping frames and reading back renderer,
 * material, global and log state. Most tests build inactive objects through Make, wire fields
 * first, and only then activate the objects and run frames. The early helpers build the
 * layer-sorting scenes. Test groups are prefixed S1, X1 and X2.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Analytics;
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Xunit;

public class SortingServicesTests : EngineTest
{
    /// <summary>
    /// Sets an 800×600 windowed screen and a camera at z = -10 tagged MainCamera so that code
    /// looking up the main camera finds it. Every test that converts screen points or needs a
    /// camera calls this first.
    /// </summary>
    static Camera MainCamera()
    {
        Screen.SetResolution(800, 600, false);
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    /// <summary>
    /// Builds a LayerTester at (x, y, 0) with a child sprite whose sortingOrder is what the
    /// assertions read. Passing lineEnd turns the tester into a line with that secondPoint. The
    /// child is activated before its parent, so activating the parent brings the whole pair up.
    /// </summary>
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

    /// <summary>
    /// Reads the order from the child sprite, not from the tester object itself.
    /// </summary>
    static int Order(LayerTester t) => t.GetComponentInChildren<SpriteRenderer>().sortingOrder;

    /// <summary>
    /// Fills both lists only after the manager is active, then runs one 0.02 s frame so that orders
    /// are already assigned when this returns.
    /// </summary>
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

    /// <summary>
    /// Statics are passed out of order (wall, high, low) yet are expected to get 1000, 970 and 940
    /// by rising y, in steps of 30. A mover is expected to sit 5 below the static it is behind or 5
    /// above the one it is in front of. For example, between (y=1) gets 995, front (y=-1) gets
    /// 1005, and beside (x=3, outside the wall's span) gets 970-5=965.
    /// </summary>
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

        // HitPoint is never added to the manager's lists, yet it is expected to get an order and
        // the Units layer once it carries HitPointEffect.
        var hit = Tester("HitPoint", 0, 3);
        hit.gameObject.AddComponent<HitPointEffect>();
        Engine.RunFrame(0.02f);
        Assert.Equal(965, Order(hit));
        Assert.Equal("Units", hit.GetComponentInChildren<Renderer>().sortingLayerName);

        // Destroying high must remove it from the static list within two frames. Without it,
        // beside and hit fall back to ranking against low (1000-5=995).
        Object.Destroy(high.gameObject);
        Engine.RunFrames(2, 0.02f);
        Assert.Equal(new[] { low, wall }, manager.layerObjectsStatic);
        Assert.Equal(new[] { 995, 995, 995 }, new[] { between, beside, hit }.Select(Order));
    }

    /// <summary>
    /// The expected orders fit a line from (-2,2) to (2,4), that is secondPoint added to the
    /// tester's position. At x=1 the line is at y=3.5, so (1,3.2) is in front of it and gets 995.
    /// At x=0 it is at y=3, so (0,3.5) is behind it and gets 965. (3,5) lies outside x -2..2, so
    /// only the point counts. (2,0), level with the point, keeps the point's 1000.
    /// </summary>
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

    /// <summary>
    /// The copy is expected to take the source's layer and its order plus ordrerChange (40+2=42).
    /// It must track the source on later frames (50+2=52). The coil, wire and glow components are
    /// expected to set fixed layer names.
    /// </summary>
    [Fact]
    public void S1_sorter_components_set_layers_and_orders()
    {
        MainCamera();
        var over = new GameObject("Override", typeof(MeshRenderer)).AddComponent<OverrideSortingLayer>();
        over.layerName = "FX"; over.order = 7;
        var source = new GameObject("Source", typeof(MeshRenderer)).GetComponent<Renderer>();
        source.sortingLayerName = "Units"; source.sortingOrder = 40;
        var copy = Make("Copy", null, typeof(MeshRenderer), typeof(CopyLayerMeshRenderer)).GetComponent<CopyLayerMeshRenderer>();
        copy.rendererToCopyFrom = source; copy._renderer = copy.GetComponent<Renderer>(); copy.ordrerChange = 2;
        var coil = new GameObject("Coil", typeof(MeshRenderer), typeof(MeshRendererSorter));
        var wire = new GameObject("Wire", typeof(LineRenderer), typeof(LineRendererSorter));
        var glow = new GameObject("Glow", typeof(LineRenderer), typeof(LineRendererSorterLight));
        copy.gameObject.SetActive(true);
        Engine.RunFrame(0.02f);
        var overridden = over.GetComponent<Renderer>();
        Assert.Equal(("FX", 7), (overridden.sortingLayerName, overridden.sortingOrder));
        Assert.Equal(("Units", 42, 42), (copy._renderer.sortingLayerName, copy._renderer.sortingOrder, copy._Order));
        Assert.Equal(new[] { "TeslaCoil", "Wires", "Particles" }, new[] { coil, wire, glow }.Select(g => g.GetComponent<Renderer>().sortingLayerName));

        source.sortingOrder = 50;
        Engine.RunFrame(0.02f);
        Assert.Equal(52, copy._renderer.sortingOrder);

        // Unset positions leave A at the origin. The expected ABCDE fits x ascending, with y
        // breaking the tie between C (2,2) and D (2,3). E at x=3 comes last despite its negative
        // y.
        var ts = new List<Transform> { new GameObject("B").transform, new GameObject("A").transform, new GameObject("C").transform, new GameObject("E").transform, new GameObject("D").transform };
        ts[0].position = new Vector3(1, 1, 0); ts[2].position = new Vector3(2, 2, 0); ts[3].position = new Vector3(3, -1, 0); ts[4].position = new Vector3(2, 3, 0);
        ts.Sort(new TransformComparer());
        Assert.Equal("ABCDE", string.Concat(ts.Select(t => t.name)));
    }

    /// <summary>
    /// The renderer starts in the opposite state of the expected one, so each row proves the
    /// component switched it. Rows 2 and 4 place the hero exactly on a bound of 1, and the sprite
    /// stays hidden, so reaching a bound does not count as past it.
    /// </summary>
    [Theory]
    [InlineData(true, true, 2f, 2f, true)]
    [InlineData(true, true, 2f, 1f, false)]
    [InlineData(true, false, 1.5f, -5f, true)]
    [InlineData(true, false, 1f, 5f, false)]
    [InlineData(false, false, -5f, 1.5f, true)]
    [InlineData(false, true, 5f, 0f, false)]
    public void IsoLevelSorter_shows_the_sprite_only_while_the_hero_is_past_the_chosen_bounds(bool hor, bool vert, float x, float z, bool shown)
    {
        var hero = new GameObject("Hero");
        hero.transform.position = new Vector3(x, 0, z);
        var iso = Make("Sprite", null, typeof(SpriteRenderer), typeof(IsoLevelSorter)).GetComponent<IsoLevelSorter>();
        iso.Hero = hero; iso._Hor = hor; iso._Vert = vert; iso._X = 1; iso._Z = 1;
        iso.GetComponent<SpriteRenderer>().enabled = !shown;
        iso.gameObject.SetActive(true);
        Engine.RunFrame(0.02f);
        Assert.Equal(shown, iso.GetComponent<SpriteRenderer>().enabled);
    }

    /// <summary>
    /// Both rows run as Android, and the expected key follows the identifier: AMZ for the one
    /// ending in .amazon, GP for the other. Each row also expects its own store id in the last
    /// opened URL.
    /// </summary>
    [Theory]
    [InlineData("com.studio.game.amazon", "iPad8,1", "AMZ", "id876873887")]
    [InlineData("com.studio.game", "Pixel 6", "GP", "id927359460")]
    public void X1_services_keep_their_state_and_send_nothing(string identifier, string device, string key, string storeId)
    {
        Application.SetPlatform(RuntimePlatform.Android, true);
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

        // The stub handler is driven through every interface call, and the achievement list it was
        // given must stay empty.
        IStatsAPIHandler stats = new StubAPIHandler();
        var achievements = new List<Achievement>();
        stats.InitializeAPI(achievements);
        stats.UpdateFrame(); stats.UploadAchievements(); stats.ClearAllAchievements();
        Assert.Empty(achievements);
    }
    /// <summary>
    /// 50 frames at 0.02 s drive the cloud scroll and bolt setup. The offset is read from the
    /// renderer's own material and must equal speed × Time.time. The shared cloud material must
    /// keep a zero offset.
    /// </summary>
    [Fact]
    public void X2_visual_behaviours_scroll_seed_and_simulate()
    {
        MainCamera();
        var cloudMat = new Material(Shader.Find("Unlit")) { name = "Clouds" };
        var clouds = Make("Clouds", null, typeof(MeshRenderer), typeof(TextureMoving));
        clouds.GetComponent<Renderer>().sharedMaterial = cloudMat;
        var mover = clouds.GetComponent<TextureMoving>();
        mover.scrollSpeedX = 1; mover.scrollSpeedY = -2;
        var boltMat = new Material(Shader.Find("Bolt"));
        var bolts = new[] { Make("Bolt1", null, typeof(MeshRenderer), typeof(LightningBolt)), Make("Bolt2", null, typeof(MeshRenderer), typeof(LightningBolt)) };
        foreach (var b in bolts) b.GetComponent<Renderer>().sharedMaterial = boltMat;
        var fx = Make("FX", null, typeof(SimulateParticlesOnPause));
        var shown = Make("Sparks", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        var hidden = Make("Hidden", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        shown.gameObject.SetActive(true);
        foreach (var g in new[] { clouds, bolts[0], bolts[1], fx }) g.SetActive(true);

        Engine.RunFrames(50, 0.02f);
        var rend = clouds.GetComponent<Renderer>();
        Assert.Equal("Clouds", rend.sortingLayerName);
        Assert.Equal(new Vector2(1, -2) * Time.time, rend.material.mainTextureOffset);
        Assert.Equal(Vector2.zero, cloudMat.mainTextureOffset);
        // Each bolt is expected to end up with its own material, distinct from the shared one and
        // from the other bolt. Each carries a _StartSeed in 0..1000, which the shared material
        // never gains.
        var seeds = bolts.Select(b => b.GetComponent<Renderer>().sharedMaterial).ToArray();
        Assert.All(seeds, m => { Assert.NotSame(boltMat, m); Assert.InRange(m.GetFloat("_StartSeed"), 0f, 1000f); });
        Assert.NotSame(seeds[0], seeds[1]);
        Assert.False(boltMat.HasProperty("_StartSeed"));

        // With timeScale 0, 25 frames of 0.02 s must still advance the active particle system by
        // 0.5 s. The child that was never activated must stay at time 0.
        Time.timeScale = 0;
        float before = shown.time;
        Engine.RunFrames(25, 0.02f);
        Assert.Equal(before + 0.5f, shown.time, 3);
        Assert.Equal(0f, hidden.time);
    }
    /// <summary>
    /// Reset is non-public, so it is reached through reflection. A 200×100 texture at 100 pixels
    /// per unit gives a 2×1 sprite, and the centred pivot puts it at x -1..1 and y -0.5..0.5. That
    /// area is extruded to z 0..1. 8 vertices and 36 indices (12 triangles, two per face) form a
    /// closed box.
    /// </summary>
    [Fact]
    public void X2_SpriteMeshColliderGenerator_reset_extrudes_the_sprite_into_a_closed_collider()
    {
        var tex = new Texture2D(200, 100) { name = "Crate" };
        var go = new GameObject("Crate", typeof(SpriteMeshColliderGenerator));
        go.GetComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f), 100);
        var reset = typeof(SpriteMeshColliderGenerator).GetMethod("Reset", BindingFlags.Instance | BindingFlags.NonPublic);
        reset.Invoke(go.GetComponent<SpriteMeshColliderGenerator>(), null);

        var mesh = go.GetComponent<MeshCollider>().sharedMesh;
        Assert.Equal("Crate-Mesh", mesh.name);
        Assert.Equal((8, 36), (mesh.vertexCount, mesh.triangles.Length));
        Assert.Equal(new Vector3(-1, -0.5f, 0), mesh.bounds.min);
        Assert.Equal(new Vector3(1, 0.5f, 1), mesh.bounds.max);
        // Rays from in front, behind and the right side must hit faces whose normals point back at
        // the ray origin.
        foreach (var (from, dir) in new[] { (new Vector3(0.5f, 0, -5), Vector3.forward), (new Vector3(0.5f, 0, 5), Vector3.back), (new Vector3(5, 0.2f, 0.5f), Vector3.left) })
        {
            Assert.True(Physics.Raycast(from, dir, out RaycastHit hit, 20, ~0));
            Assert.Equal(-dir, hit.normal);
        }

        // Resetting without a sprite must clear the collider's mesh.
        go.GetComponent<SpriteRenderer>().sprite = null;
        reset.Invoke(go.GetComponent<SpriteMeshColliderGenerator>(), null);
        Assert.Null(go.GetComponent<MeshCollider>().sharedMesh);
    }

    /// <summary>
    /// The destroy listener is attached through the component's onFocus event. Destroying an active
    /// object is expected to report a disable before the destroy, once the frame runs.
    /// </summary>
    [Fact]
    public void X2_object_events_report_enable_disable_and_destroy()
    {
        var seen = new List<string>();
        var go = Make("Watched", null, typeof(OnEnabledEvent), typeof(OnDisableEvent), typeof(OnDestroyEvent));
        go.GetComponent<OnEnabledEvent>().onEnabled.AddListener(g => seen.Add("enabled " + g.name));
        go.GetComponent<OnDisableEvent>().onDisabled.AddListener(g => seen.Add("disabled " + g.name));
        go.GetComponent<OnDestroyEvent>().onFocus.AddListener(g => seen.Add("destroyed " + g.name));
        go.SetActive(true);
        go.SetActive(false);
        go.SetActive(true);
        Object.Destroy(go);
        Engine.RunFrame(0.02f);
        Assert.Equal(new[] { "enabled Watched", "disabled Watched", "enabled Watched", "disabled Watched", "destroyed Watched" }, seen);
    }
    /// <summary>
    /// The 200 frames of 0.02 s let the shown average settle. One 0.03 s frame then yields 21 ms,
    /// which matches an average moving a tenth of the way toward each new frame time (20 + 0.1×10).
    /// 1/0.021 ≈ 47.6 is shown as 48. Font size and label height are checked at the 1080-high
    /// screen set here.
    /// </summary>
    [Fact]
    public void X2_frame_time_tools_average_the_frame_time_and_spam_per_unscaled_second()
    {
        Screen.SetResolution(1920, 1080, true);
        new GameObject("FPS", typeof(FPSDisplay));
        Engine.RunFrames(200, 0.02f);
        Engine.RunFrame(0.03f);
        var label = Assert.Single(GUI.drawnThisFrame);
        Assert.Equal(("21.0 ms (48 fps)", 21, 21f), (label.text, label.style.fontSize, label.rect.height));

        // messagesPerSecond is private, so it is set through the helper. Scaled time is frozen,
        // yet a single 1 s frame is still expected to log three warnings.
        var spam = Make("Spam", null, typeof(LowFPSTest));
        Engine.SetField(spam.GetComponent<LowFPSTest>(), "messagesPerSecond", 4f);
        spam.SetActive(true);
        Time.timeScale = 0;
        Engine.RunFrame(1f);
        Assert.Equal(3, Debug.Logs.Count(l => l.type == LogType.Warning && l.message == "Console Spam (LOW FPS TESTER)"));
    }

    /// <summary>
    /// The two bare GetFsmVector3 calls are made for their side effect only. The results match
    /// ThrowTarget = hero + (hero − hit) and Raycast = hero − hit, each with y zeroed. For example,
    /// 2×(1,5,1) − (3,7,2) = (−1,3,0) becomes (−1,0,0), and (1,5,1) − (3,7,2) becomes (−2,0,−1).
    /// </summary>
    [Fact]
    public void X2_Calculate_mirrors_the_hit_point_through_the_hero_into_the_globals()
    {
        var globals = FsmVariables.GlobalVariables;
        globals.GetFsmVector3("HeroPosition").Value = new Vector3(1, 5, 1);
        globals.GetFsmVector3("HitPoint").Value = new Vector3(3, 7, 2);
        globals.GetFsmVector3("ThrowTarget");
        globals.GetFsmVector3("Raycast");
        new GameObject("Calc", typeof(Calculate));
        Engine.RunFrame(0.02f);
        Assert.Equal(new Vector3(-1, 0, 0), globals.FindFsmVector3("ThrowTarget").Value);
        Assert.Equal(new Vector3(-2, 0, -1), globals.FindFsmVector3("Raycast").Value);
    }

    /// <summary>
    /// SpawnType is left at its default on the first object, which must spawn TextMeshPro text.
    /// SpawnType 1 must spawn legacy TextMesh objects using the given font's material.
    /// </summary>
    [Fact]
    public void X2_Benchmark03_spawns_text_mesh_pro_or_legacy_text_with_the_font_material()
    {
        var font = new Font { material = new Material(Shader.Find("GUI/Text Shader")) };
        var pro = Make("Pro", null, typeof(TMPro.Examples.Benchmark03));
        pro.GetComponent<TMPro.Examples.Benchmark03>().NumberOfNPC = 2;
        var legacy = Make("Legacy", null, typeof(TMPro.Examples.Benchmark03)).GetComponent<TMPro.Examples.Benchmark03>();
        legacy.SpawnType = 1; legacy.NumberOfNPC = 3; legacy.TheFont = font;
        pro.SetActive(true); legacy.gameObject.SetActive(true);
        Engine.RunFrame(0.02f);

        var texts = Object.FindObjectsOfType<TextMeshPro>();
        Assert.Equal(2, texts.Length);
        Assert.All(texts, t => Assert.Equal(("@", 96f, (Color)new Color32(255, 255, 0, 255)), (t.text, t.fontSize, t.color)));
        var meshes = Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(3, meshes.Length);
        Assert.All(meshes, t => Assert.Equal(("@", 96, TextAnchor.MiddleCenter, font.material), (t.text, t.fontSize, t.anchor, t.GetComponent<Renderer>().sharedMaterial)));
    }

    /// <summary>
    /// The camera looks straight down from 10 units up, and three warm-up frames run before any
    /// touch. The tap at x=600 is half the 400-pixel half-width right of centre. With a 60°
    /// vertical view, half the visible height at distance 10 is 10·tan30°, and half the width is
    /// 4/3 of that, which gives the expected x.
    /// </summary>
    [Fact]
    public void X2_PlayerMovement_walks_the_agent_to_the_tapped_ground_point()
    {
        Application.SetPlatform(RuntimePlatform.Android, true);
        var cam = MainCamera();
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("Input", typeof(GameInput));
        var player = new GameObject("Player", typeof(PlayerMovement));
        Engine.RunFrames(3, 0.02f);

        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(600, 300), phase = TouchPhase.Began });
        Engine.RunFrame(0.02f);
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(600, 300), phase = TouchPhase.Ended });
        Engine.RunFrame(0.02f);
        Input.SetTouches();
        Engine.RunSeconds(2, 0.02f);

        float x = 10 * Mathf.Tan(30 * Mathf.Deg2Rad) * 4f / 3f * 0.5f;
        var agent = player.GetComponent<NavMeshAgent>();
        Assert.True(agent.hasPath);
        Assert.True(Vector3.Distance(new Vector3(x, 0, 0), player.transform.position) < 1e-3f);

        // After the player is destroyed, a new tap must not move the agent's recorded destination.
        Object.Destroy(player);
        Engine.RunFrame(0.02f);
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 300), phase = TouchPhase.Began });
        Engine.RunFrame(0.02f);
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 300), phase = TouchPhase.Ended });
        Engine.RunFrame(0.02f);
        Assert.True(Vector3.Distance(new Vector3(x, 0, 0), agent.destination) < 1e-3f);
    }
    /// <summary>
    /// Helpers comes before its children in the path list, so Find already resolves it when the
    /// nested paths are built. The prefab's text alpha of 0.8 is the target the sign is expected to
    /// fade up to.
    /// </summary>
    [Fact]
    public void X2_VincentInteractionSign_fades_in_near_a_usable_trigger_and_stays_upright()
    {
        var hero = Make("Hero", null, typeof(PlayMakerFSM));
        hero.GetComponent<PlayMakerFSM>().FsmName = "Go or Throw";
        foreach (var path in new[] { "HeroR", "LightRed", "Helpers", "Helpers/Ray", "Helpers/ThrowEnd", "Helpers/ThrowDirection" })
        {
            int cut = path.LastIndexOf('/');
            var parent = cut < 0 ? hero.transform : hero.transform.Find(path.Substring(0, cut));
            Make(path.Substring(cut + 1), parent).SetActive(true);
        }
        hero.AddComponent<PlayerInput>();
        var prefab = new GameObject("Sign");
        Make("Text", prefab.transform, typeof(TextMeshPro)).SetActive(true);
        prefab.GetComponentInChildren<TextMeshPro>().alpha = 0.8f;
        var vincent = Make("Vincent", hero.transform, typeof(VincentInteractionSign));
        Engine.SetField(vincent.GetComponent<VincentInteractionSign>(), "signPrefab", prefab);
        vincent.SetActive(true);
        var spot = new GameObject("Door");
        spot.transform.position = new Vector3(4, 0, 0);
        new GameObject("Action").transform.SetParent(spot.transform, false);
        var trigger = Make("Trigger", spot.transform, typeof(SphereCollider), typeof(ClickableTrigger));
        trigger.layer = LayerMask.NameToLayer("Ignore Raycast");
        hero.SetActive(true);
        // The hero is yawed 90°, and the sign child must still end up with identity rotation.
        hero.transform.rotation = Quaternion.Euler(0, 90, 0);

        var text = vincent.transform.GetChild(0).GetComponentInChildren<TextMeshPro>();
        Assert.Equal(0f, text.alpha);
        trigger.SetActive(true);
        Engine.RunSeconds(1, 0.02f);
        Assert.Equal(0.8f, text.alpha, 3);
        Assert.True(Quaternion.Angle(Quaternion.identity, vincent.transform.GetChild(0).rotation) < 0.01f);
        // After the trigger is switched off, 0.3 s must leave the alpha partway down rather than
        // at zero.
        trigger.SetActive(false);
        Engine.RunSeconds(0.3f, 0.02f);
        Assert.InRange(text.alpha, 0.1f, 0.4f);
    }
}

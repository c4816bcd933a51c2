/*
 * Checks several of the game's core scripts against the engine host: a time controller's start-up
 * and speed, water rotation in scaled time, the single back-button handler, delayed invokes, a
 * mono-singleton's lifetime and the cloning of a trigger hierarchy. Each test builds its objects
 * directly, drives time with Engine.RunFrame or RunSeconds, and asserts on the results, while the
 * EngineTest base resets the engine around every test.
 */
using UnityEngine;
using Xunit;

public class CoreTests : EngineTest
{
    [Fact]
    public void TimeControllerStartsBeforeItsFirstUpdateAndFindsTheSceneAudio()
    {
        var scene = new GameObject("Scene");
        var ambience = new GameObject("Ambience", typeof(AudioSource)).GetComponent<AudioSource>();
        ambience.transform.SetParent(scene.transform);
        var tc = new GameObject("Time").AddComponent<TimeController>();
        Assert.Equal(0f, tc.SpeedMultiplier);   // Start has not run yet: it runs before the first Update
        Engine.RunFrame(0.1f);
        Assert.Equal(1f, tc.SpeedMultiplier);
        Assert.True(tc.IsSceneAudioSource(ambience));
        tc.SetSpeedMultiplier(2f);
        Engine.RunFrame(0.1f);
        // After SetSpeedMultiplier(2), a frame of 0.1 s is expected to read as 0.2 s of delta
        // time.
        Assert.Equal(0.2f, Time.deltaTime, 4);
    }

    [Fact]
    public void WaterMovementTurnsAboutItsUpAxisWithScaledTime()
    {
        var water = Make("Water", null, typeof(WaterMovement));
        // Make leaves the object inactive, so _speed is in place before the component wakes on
        // SetActive.
        Engine.SetField(water.GetComponent<WaterMovement>(), "_speed", 90f);
        water.SetActive(true);
        Engine.RunSeconds(0.5f, 0.05f);
        // At 90 degrees a second, ten 0.05 s frames turn the water 45 degrees. With timeScale at
        // 0, the next half second adds nothing.
        Assert.Equal(45f, water.transform.eulerAngles.y, 1);
        Time.timeScale = 0f;
        Engine.RunSeconds(0.5f, 0.05f);
        Assert.Equal(45f, water.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void BackButtonHandlerKeepsOneInstanceAndRaisesTheLatestAction()
    {
        int first = 0, second = 0;
        var a = new BackButtonEvent(); a.AddListener(() => first++);
        var b = new BackButtonEvent(); b.AddListener(() => second++);
        BackButtonHandler.SetBackClickedAction(a);
        new GameObject("Extra").AddComponent<BackButtonHandler>();
        // Action a is set before the extra handler exists and b after it. After one frame only one
        // handler may remain.
        BackButtonHandler.SetBackClickedAction(b);
        Engine.RunFrame();
        Assert.Single(Object.FindObjectsOfType<BackButtonHandler>());

        Input.SetKey(KeyCode.Escape, true);
        Engine.RunFrame();
        Engine.RunFrame();
        // Holding Escape across two frames is expected to count as one press, and it reaches only
        // the latest action, b.
        Assert.Equal((0, 1), (first, second));
    }

    [Fact]
    public void InvokerDelayFollowsScaledTime()
    {
        bool called = false;
        Invoker.Invoke(() => called = true, 1f);
        Time.timeScale = 0.5f;
        // At timeScale 0.5, 1.5 s of frames give 0.75 s of scaled time, short of the 1 s delay.
        // Another 0.6 s brings the total to 1.05 s, and the call fires.
        Engine.RunSeconds(1.5f, 0.1f);
        Assert.False(called);
        Engine.RunSeconds(0.6f, 0.1f);
        Assert.True(called);
    }

    /// <summary>
    /// An empty subclass gives the singleton base its own type for this test.
    /// </summary>
    class Service : Analytics.MonoSingleton<Service> { }

    [Fact]
    public void DestroyedMonoSingletonReadsAsNullForTheRestOfTheRun_ADestroyedDuplicateLeavesIt()
    {
        var s = Service.Instance;
        Assert.True(s);
        Assert.Same(s, Service.Instance);
        // Destroying a second instance must leave the first one as Instance.
        Object.Destroy(new GameObject("Duplicate").AddComponent<Service>());
        Engine.RunFrame();
        Assert.True(s);
        Assert.Same(s, Service.Instance);
        Object.Destroy(s.gameObject);
        Engine.RunFrame();
        // This comparison uses UnityEngine.Object equality, which reads a destroyed object as null
        // even though the reference remains.
        Assert.True(s == null);
        Assert.Null(Service.Instance);
    }

    [Fact]
    public void InstantiateClonesAHierarchyAndRemapsItsReferences()
    {
        var root = Make("Door");
        var point = Make("Point", root.transform);
        point.transform.localPosition = new Vector3(0, 0, 2);
        Make("Action", root.transform);
        var trigger = root.AddComponent<ClickableTrigger>();
        trigger.OverrideTargetPoint = point;
        root.transform.position = new Vector3(5, 0, 0);

        // The source point sits at local z 2. With the clone placed at (-5, 0, 0) and no rotation,
        // the clicked point is expected at (-5, 0, 2).
        var clone = Object.Instantiate(trigger, new Vector3(-5, 0, 0), Quaternion.identity);
        Assert.Equal("Door(Clone)", clone.name);
        Assert.NotSame(point, clone.OverrideTargetPoint);
        Assert.Same(clone.transform.Find("Point").gameObject, clone.OverrideTargetPoint);
        Assert.Equal(new Vector3(-5, 0, 2), clone.ClickedTransform.position);
        // The clone copies the source root's inactive state, which Make gave it.
        Assert.False(clone.gameObject.activeSelf);
    }
}

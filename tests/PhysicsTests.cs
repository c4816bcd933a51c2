/*
 * Exercises three scene components against real collider geometry: line-of-sight flags on a robot,
 * a trigger zone that raises a game event, and a light whose intensity depends on what lies
 * between it and the camera. Each test builds its objects with Obj and steps the engine in fixed
 * 0.02 s frames. It then changes the scene, by disabling a wall or moving a body, and steps again
 * to check that the component reacts to the new state.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class PhysicsTests : EngineTest
{
    /// <summary>
    /// Creates an active object at a position. A null tag leaves the default tag in place, and
    /// layer 0 is the default layer.
    /// </summary>
    static GameObject Obj(string name, Vector3 pos, string tag = null, int layer = 0)
    {
        var go = new GameObject(name);
        go.transform.position = pos;
        if (tag != null) go.tag = tag;
        go.layer = layer;
        return go;
    }

    [Fact]
    public void Seeing_FlagsABombOnlyWhenNothingStandsBetween()
    {
        var robot = Obj("Robot", Vector3.zero);
        robot.AddComponent<SphereCollider>();
        var see = robot.AddComponent<seeing>();
        Engine.SetField(see, "Hero", Obj("Hero", new Vector3(0, 0, -5)));
        // Bombs sit in a line at x = 10 with z = 0, 3, 6 … 21, each tagged with its own name, so
        // each sighting is a separate ray from the robot at the origin.
        for (int i = 1; i <= 8; i++)
        {
            var bomb = Obj("Bomb" + i, new Vector3(10, 0, 3 * (i - 1)), "Bomb" + i);
            bomb.AddComponent<SphereCollider>();
            Engine.SetField(see, "Bomb" + i, bomb);
        }
        // The wall spans x 4.5 to 5.5 and z −0.5 to 0.5, so only the ray to Bomb1 at (10, 0, 0)
        // crosses it. The ray to Bomb2 at (10, 0, 3) crosses x = 5 at z = 1.5, straight through
        // the glass box.
        var wall = Obj("Wall", new Vector3(5, 0, 0));
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1);
        // The glass is on Unity's built-in Ignore Raycast layer, so Bomb2 must still count as seen
        // even though a collider lies on its ray.
        Obj("Glass", new Vector3(5, 0, 1.5f), layer: LayerMask.NameToLayer("Ignore Raycast")).AddComponent<BoxCollider>();

        Engine.RunFrame(0.02f);
        Assert.False(see.SeeBomb1);
        Assert.True(see.SeeBomb2);
        Assert.True(see.SeeBomb8);

        // With the wall disabled, one more frame must flip Bomb1 to seen, so the flags are
        // recomputed each frame.
        wall.SetActive(false);
        Engine.RunFrame(0.02f);
        Assert.True(see.SeeBomb1);
    }

    [Fact]
    public void BroadcastGameEvent_OnTriggerEnter_BroadcastsForItsTagOncePerEntry()
    {
        var ev = ScriptableObject.CreateInstance<GameEvent>();
        int count = 0;
        // Only this event instance is counted, because the broadcaster is static and shared.
        GameEventBroadcaster.BroadcasterEventHandler h = e => { if (e == ev) count++; };
        GameEventBroadcaster.EventBroadcasted += h;
        try
        {
            var zone = Make("Zone", null, typeof(BoxCollider), typeof(BroadcastGameEvent));
            var box = zone.GetComponent<BoxCollider>();
            box.isTrigger = true;
            // A 2-unit trigger cube spans ±1 on each axis around the origin.
            box.size = new Vector3(2, 2, 2);
            var b = zone.GetComponent<BroadcastGameEvent>();
            Engine.SetField(b, "Method", BroadcastGameEvent.BroadcastMethod.OnTriggerEnter);
            Engine.SetField(b, "GameEvent", ev);
            zone.SetActive(true);
            var player = Obj("Player", new Vector3(5, 0, 0), "Player");
            player.AddComponent<CapsuleCollider>();
            // Both movers carry a Rigidbody, because Unity raises trigger messages only when one
            // of the colliders involved has one.
            player.AddComponent<Rigidbody>();
            var enemy = Obj("Enemy", new Vector3(-5, 0, 0), "Enemy");
            enemy.AddComponent<SphereCollider>();
            enemy.AddComponent<Rigidbody>();

            Engine.RunFrames(3, 0.02f);
            // The Enemy-tagged body moves right into the zone. The count staying at 0 shows that
            // its entry raises nothing.
            enemy.transform.position = Vector3.zero;
            Engine.RunFrames(3, 0.02f);
            Assert.Equal(0, count);

            // At x = 1.4 the default capsule radius of 0.5 reaches x = 0.9, inside the trigger's
            // +1 face. Five frames inside still yield a single broadcast.
            player.transform.position = new Vector3(1.4f, 0, 0);
            Engine.RunFrames(5, 0.02f);
            Assert.Equal(1, count);

            // Leaving to x = 5 and re-entering from the +z side counts as a second entry.
            player.transform.position = new Vector3(5, 0, 0);
            Engine.RunFrames(2, 0.02f);
            player.transform.position = new Vector3(0, 0, 1.4f);
            Engine.RunFrames(2, 0.02f);
            Assert.Equal(2, count);
        }
        finally { GameEventBroadcaster.EventBroadcasted -= h; }
    }

    [Theory]
    [InlineData(10, 0f)]
    [InlineData(0, 2f)]
    public void OccludedRobotFlare_FadesOutOnlyBehindAnOccludingLayer(int wallLayer, float expected)
    {
        // The camera at z = −10 faces the flare at the origin, and the wall at z = −5 sits on the
        // line between them.
        Obj("Camera", new Vector3(0, 0, -10), "MainCamera").AddComponent<Camera>();
        var flare = Obj("Flare", Vector3.zero);
        flare.AddComponent<Light>().intensity = 2;
        // The mask holds layer 10 only. A wall on layer 10 fades the intensity from 2 to 0 within
        // 20 frames, while a layer-0 wall is ignored and leaves it at 2.
        Engine.SetField(flare.AddComponent<OccludedRobotFlare>(), "OccludingLayers", new LayerMask { value = 1 << 10 });
        var wall = Obj("Wall", new Vector3(0, 0, -5), layer: wallLayer);
        wall.AddComponent<BoxCollider>();

        Engine.RunFrames(20, 0.02f);
        Assert.Equal(expected, flare.GetComponent<Light>().intensity, 3);

        // Once the wall is gone, 20 more frames bring the intensity back to 2 in both cases.
        wall.SetActive(false);
        Engine.RunFrames(20, 0.02f);
        Assert.Equal(2f, flare.GetComponent<Light>().intensity, 3);
    }
}

/*
 * Plays a scripted demo in order: reset the engine, build the level, place a robot and a coil,
 * then narrate each step through Say. Every phase advances simulated time itself, so each printed
 * state is read after the frames it describes.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

// The start: does the engine's part for one small level built from the game's real classes, then plays it
// with the mouse: a click on the ground, a drag from the hero to throw a bomb, a robot that chases it.
public static class Program
{
    /// <summary>
    /// Each line is stamped with Time.time, padded to five characters with two decimals, so 1.5
    /// seconds prints as "[ 1.50s]".
    /// </summary>
    static void Say(string what) => Console.WriteLine($"[{Time.time,5:F2}s] {what}");

    public static void Main()
    {
        Engine.Reset();
        Level.Build(PlayerInput.EInputType.MouseDrag);
        // Build leaves the bombs without colliders, so each gets a sphere collider here.
        foreach (Transform b in Level.Bombs.transform) b.gameObject.AddComponent<SphereCollider>();
        var robot = Level.Robot(new Vector3(-16, 0, 24));
        var spark = Level.Coil(new Vector3(-10, 0, 10), robot.transform);
        var hero = Level.Hero.transform;
        Level.HeroScript.DestinationRecalculated += p => Say($"hero's path recalculated toward {p}");
        Say($"level built: hero at {hero.position}, robot at {robot.transform.position}, {Level.Bombs.transform.childCount} bombs");

        Say("click on the ground at (6, 0, 3)");
        Level.Tap(Level.Px(6, 3));
        for (int i = 0; i < 4; i++) { Engine.RunSeconds(0.5f, Level.Dt); Say($"hero at {hero.position}, robot at {robot.transform.position}"); }

        // The press point is the hero's own screen position, so the drag starts on the hero.
        var from = Level.Px(hero.position.x, hero.position.z);
        Say("press on the hero and drag away from where the bomb should land");
        Level.Press(from);
        // Moves 200 pixels from the hero in the direction pointing away from the screen point of
        // (0, 0, 10).
        Level.MoveTo(from + (from - Level.Px(0, 10)).normalized * 200);
        Say($"aiming: throw mode {Level.HeroScript.IsThrowMode}, ray ends at {Level.Launcher.EndThrowTarget}");
        Level.Release();
        Engine.RunSeconds(0.5f, Level.Dt);
        var bomb = Level.Bombs.transform.GetChild(0);
        Say($"thrown: ThrowTarget global {FsmVariables.GlobalVariables.GetFsmVector3("ThrowTarget").Value}, bomb active {bomb.gameObject.activeSelf} at {bomb.position}");

        var shock = robot.transform.Find("Shock").gameObject;
        // Waits at most ten half-second steps, stopping as soon as the robot's Shock child turns
        // on.
        for (int i = 0; i < 10 && !shock.activeSelf; i++)
        {
            Engine.RunSeconds(0.5f, Level.Dt);
            Say($"robot at {robot.transform.position}, {Vector3.Distance(robot.transform.position, bomb.position):F2} from the bomb, speed {robot.Ai.Velocity.magnitude:F2}");
        }
        Say($"robot shocked: {shock.activeSelf}, on layer {robot.gameObject.layer}, following the hero: {robot.FollowHero}");

        // The spark is enabled only now, and three frames run before its mesh is read.
        spark.gameObject.SetActive(true);
        Engine.RunFrames(3, Level.Dt);
        var mesh = spark.GetComponent<MeshFilter>().sharedMesh;
        // The triangle count is the index count divided by three.
        Say($"tesla coil spark toward the robot: {mesh.vertexCount} vertices, {mesh.triangles.Length / 3} triangles, target on the coil plane at {spark.Target.position}");
    }
}

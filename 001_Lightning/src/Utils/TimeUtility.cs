using System.Diagnostics;
using UnityEngine;

namespace Lightning.Utils
{
    internal class TimeUtility
    {
        private readonly Stopwatch watch = Stopwatch.StartNew();
        private float deltaTime;
        private int lastFrame = -2;

        internal float DeltaTime { get { return deltaTime; } }

        internal void Update()
        {
            // Frames in which Update was not called (the object was inactive) do not count.
            deltaTime = Time.frameCount == lastFrame + 1 ? (float)watch.Elapsed.TotalSeconds : 0f;
            lastFrame = Time.frameCount;
            watch.Restart();
        }
    }
}

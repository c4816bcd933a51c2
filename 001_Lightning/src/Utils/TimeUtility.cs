using System.Diagnostics;

namespace Lightning.Utils
{
    internal class TimeUtility
    {
        private readonly Stopwatch watch = Stopwatch.StartNew();
        private float deltaTime;

        internal float DeltaTime { get { return deltaTime; } }

        internal void Update()
        {
            deltaTime = (float)watch.Elapsed.TotalSeconds;
            watch.Restart();
        }
    }
}

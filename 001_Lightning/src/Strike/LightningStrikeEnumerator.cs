/*
 * Walks a segment array from a chosen start index to its end. Reset parks the index one before
 * startIndex, so the first MoveNext lands on it. Past the end the index stops growing and MoveNext
 * keeps returning false.
 */
using System.Collections;
using System.Collections.Generic;

namespace Lightning.Strike
{
    internal class LightningStrikeEnumerator : IEnumerator<LightningSegment>
    {
        private readonly LightningSegment[] segments;
        private readonly int startIndex;
        private int index;

        internal LightningStrikeEnumerator(LightningSegment[] segments, int startIndex)
        {
            this.segments = segments;
            this.startIndex = startIndex;
            Reset();
        }

        public LightningSegment Current { get { return segments[index]; } }

        object IEnumerator.Current { get { return Current; } }

        public bool MoveNext()
        {
            if (index < segments.Length) index++;
            return index < segments.Length;
        }

        public void Reset()
        {
            index = startIndex - 1;
        }

        public void Dispose() { }
    }
}

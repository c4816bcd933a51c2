/*
 * Base for strikes stored as one flat array of segments, laid out generation after generation,
 * with only the last generation enumerated for drawing. Subclasses size the array, fill it in
 * Create, and report where the last generation begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lightning.Strike
{
    /// <summary>
    /// An interface that is defined by all types of strikes: with or without children
    /// </summary>
    internal abstract class BaseStrike : IEnumerable<LightningSegment>
    {
        protected LightningSegment[] segments;

        /// <summary>
        /// The size of the last generation, which is exactly the part GetEnumerator walks.
        /// </summary>
        internal int SegmentsCount { get { return segments.Length - StartOfLastGenerationIndex; } }

        /// <summary>
        /// Segment 0 is the root, reset from 'from' to 'to' at the start of each recalculation.
        /// </summary>
        internal Vector3 Direction { get { return segments[0].Direction; } }

        protected abstract int StartOfLastGenerationIndex { get; }

        internal abstract int GenerationComplexity { get; }

        internal abstract void Create(ref Vector3 from, ref Vector3 to, float normalOffsetAmountFactor, float smallBoltsOffsetValue);

        internal abstract void Create(ref Vector3 from, ref Vector3 to, ref Vector3 upVector, float normalOffsetAmountFactor, float smallBoltsOffsetValue);

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        public IEnumerator<LightningSegment> GetEnumerator()
        {
            // Only one enumerator is made per strike and rewound on every call, so two loops
            // running over the same strike at once would share its position.
            if (cachedEnumerator == null)
            {
                cachedEnumerator = new LightningStrikeEnumerator(segments, StartOfLastGenerationIndex);
            }

            cachedEnumerator.Reset();
            return cachedEnumerator;
        }

        private LightningStrikeEnumerator cachedEnumerator;
    }
}

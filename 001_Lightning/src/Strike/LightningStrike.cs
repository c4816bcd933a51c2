/*
 * Builds a branching strike in a preallocated segment array. Each generation splits every parent
 * into two halves around a randomly offset midpoint, and every subGenerationRate-th parent also
 * grows a fork. RebuildSegments sizes the array once from the generation count and fork rate.
 * RecalculateSegments then fills it on every Create, writing each generation right after the
 * previous one so the last generation ends up at the tail.
 */
using System;
using Lightning.Utils;
using UnityEngine;

namespace Lightning.Strike
{
    /// <summary>
    /// This class emits lightning 'augmented line' object, as an array of LightningSegments with their childs info.
    /// Ultimate useful at games and other performance-in-first lightning solutions
    /// </summary>
    [Obsolete("Устаревшее, теперь надо использовать LightningStrikeWithChildren")]
    internal class LightningStrike : BaseStrike
    {
        /// <summary>
        /// Index of the first segment of the final generation; it is set by RebuildSegments and
        /// read by BaseStrike for enumeration.
        /// </summary>
        private int startOfLastGenerationIndex;

        private int generationCount             = 6;
        private int subGenerationRate           = 4;

        private float normalOffsetAmountFactor  = 0.2f;
        private float smallBoltsMagnitude       = 0.7f;

        internal LightningStrike(int generationCount, int subGenerationRate, float normalOffsetAmountFactor, float smallBoltsOffsetValue)
        {
            this.generationCount        = generationCount;
            this.subGenerationRate      = subGenerationRate;
            this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            this.smallBoltsMagnitude    = smallBoltsOffsetValue;

            RebuildSegments();
        }

        protected override int StartOfLastGenerationIndex
        {
            get
            {
                return startOfLastGenerationIndex;
            }
        }

        internal override int GenerationComplexity
        {
            get { return generationCount; }
        }

        /// <summary>
        /// A default of -1 keeps the offset values stored from the constructor or from an earlier
        /// call; see CreateStrike.
        /// </summary>
        internal override void Create(ref Vector3 from, ref Vector3 to, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            Vector3 right = Vector3.right;
            CreateStrike(ref from, ref to, ref right, normalOffsetAmountFactor, smallBoltsOffsetValue);
        }

        internal override void Create(ref Vector3 from, ref Vector3 to, ref Vector3 lookAt, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            Vector3 right = Vector3.right;

            // This strike's own direction; segment 0 still holds the previous strike until
            // RecalculateSegments.
            Vector3 direction = to - from;
            MathUtils.FastNormalize(ref direction);
            MathUtils.Cross(ref direction, ref lookAt, ref right);

            CreateStrike(ref from, ref to, ref right, normalOffsetAmountFactor, smallBoltsOffsetValue);
        }

        private void CreateStrike(ref Vector3 from, ref Vector3 to, ref Vector3 right, 
            float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            // Only positive values replace the stored settings, so zero or a negative value leaves
            // them unchanged.
            if (normalOffsetAmountFactor > 0) this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            if (smallBoltsOffsetValue > 0) smallBoltsMagnitude = smallBoltsOffsetValue;

            RecalculateSegments(ref from, ref to, ref right);
        }

        private void RebuildSegments()
        {
            int segmentsCount = 1;
            int childsPerGenerationRate = 1;

            // This loop mirrors RecalculateSegments: every parent yields 2 halves, and each run of
            // subGenerationRate parents adds 1 fork, which gives (parents - 1) / rate + 1 forks.
            // With 2 generations and a rate of 4, it gives 3 and then 7 segments, an array of 11,
            // with the last generation starting at 4. subGenerationRate must be positive because
            // it is used as a divisor here.
            for (int i = 1; i <= generationCount; i++)
            {
                int parentsCount = childsPerGenerationRate;
                childsPerGenerationRate = parentsCount * 2 + ((parentsCount - 1)/ subGenerationRate + 1);

                if (i == (generationCount)) startOfLastGenerationIndex = segmentsCount;
                segmentsCount += childsPerGenerationRate;
            }

            segments = new LightningSegment[segmentsCount];

            // Every segment is created up front so that later strikes only Reset them and allocate
            // nothing.
            for (int i = 0; i < segments.Length; i++) segments[i] = new LightningSegment(Vector3.zero, Vector3.zero, 0);
        }

        private void RecalculateSegments(ref Vector3 from, ref Vector3 to, ref Vector3 rightOffsetVector)
        {
            int prevGenIterationsCount      = 0;
            int currGenIterationsCount      = 1;
            Vector3 tmpSegmentMidpoint      = Vector3.zero;

            segments[0].Reset(ref from, ref to, 0, LightningSegment.SegmentType.Full);

            // The sideways offset starts as a fraction of the strike length and is halved after
            // each generation. For a length of 10 and a factor of 0.2, that gives 2, then 1, then
            // 0.5.
            float midpointOffset = MathUtils.Distance(ref from, ref to) * normalOffsetAmountFactor;

            for (int generation = 0; generation < generationCount; generation++)
            {
                // Children are written directly after the block of their parents.
                int currentGenerationWriteLocation = prevGenIterationsCount + currGenIterationsCount;
                int newSegmentsCount = 0;

                int j = 0;
                while (j < currGenIterationsCount)
                {
                    LightningSegment parentSegment = segments[j + prevGenIterationsCount];
                    parentSegment.GetMidpoint(ref tmpSegmentMidpoint);

                    float randomizedOffsetValue = MathUtils.RandomizeOffset(midpointOffset);
                    tmpSegmentMidpoint.x += rightOffsetVector.x * randomizedOffsetValue;
                    tmpSegmentMidpoint.y += rightOffsetVector.y * randomizedOffsetValue;
                    tmpSegmentMidpoint.z += rightOffsetVector.z * randomizedOffsetValue;

                    // Reset copies the vector values, so reusing tmpSegmentMidpoint for the next
                    // parent does not disturb segments already written.
                    segments[currentGenerationWriteLocation + newSegmentsCount].Reset(ref parentSegment.start, 
                        ref tmpSegmentMidpoint, parentSegment.generation, LightningSegment.GetNewSegmentType(parentSegment, true));
                    ++newSegmentsCount;
                    segments[currentGenerationWriteLocation + newSegmentsCount].Reset(ref tmpSegmentMidpoint,
                        ref parentSegment.end, parentSegment.generation, LightningSegment.GetNewSegmentType(parentSegment, false));
                    ++newSegmentsCount;

                    // The fork condition j % subGenerationRate == 0 must match the fork count in
                    // RebuildSegments, or writes would run past the array or leave stale segments.
                    if (j % subGenerationRate == 0)
                    {
                        // The fork starts at the displaced joint shared by both halves. Its offset
                        // comes from the factor itself rather than midpointOffset, so forks do not
                        // shrink as generations get deeper.
                        parentSegment.CreateChildSegment(ref segments[currentGenerationWriteLocation + newSegmentsCount], ref tmpSegmentMidpoint, 
                            ref rightOffsetVector, smallBoltsMagnitude, MathUtils.RandomizeOffset(normalOffsetAmountFactor));
                        ++newSegmentsCount;
                    }

                    ++j;
                }

                // The block just written becomes the parent range for the next generation.
                prevGenIterationsCount = currentGenerationWriteLocation;
                currGenIterationsCount = newSegmentsCount;
                midpointOffset *= 0.5f;
            }
        }
    }
}

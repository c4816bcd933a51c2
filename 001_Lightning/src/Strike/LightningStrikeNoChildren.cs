using System;
using Lightning.Utils;
using UnityEngine;

namespace Lightning.Strike
{
    /// <summary>
    /// This class emits lightning 'augmented line' object, as an array of LightningSegments.
    /// This is a more 'natural' approach of LightningStrike, result is looks more realistically
    /// since it's affected by lighting complexity more powerfully. With each complexity level,
    /// new small procedural forks is appearing.
    /// </summary>
    [Obsolete("Устаревшее, теперь надо использовать LightningStrikeWithChildren")]
    internal class LightningStrikeNoChildren : BaseStrike
    {
        /// <summary>
        /// Complexity level is a main visual parameter, amount of procedural detail is depending on this value.
        /// Should be in range (0,7). Visually, lightning with 7 complexity (2^7 == 128 segments) goes too close to fractal 
        /// structure. 
        /// Visually best result you can get with (2..4) complexity values.
        /// </summary>
        private int complexityLevel         = 3;

        private int[] complexityLevelSegmentsCount;

        private float normalOffsetAmountFactor = 0.2f;

        internal LightningStrikeNoChildren(int generationsComplexity, float normalOffsetAmountFactor)
        {
            complexityLevel = generationsComplexity;
            this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            RebuildSegments();
        }

        protected override int StartOfLastGenerationIndex
        {
            get 
            {
                // The last table entry is the size of the final generation, so this index is where
                // it begins.
                return segments.Length - complexityLevelSegmentsCount[complexityLevelSegmentsCount.Length - 1]; 
            }
        }

        internal override int GenerationComplexity
        {
            get { return complexityLevel; }
        }

        internal override void Create(ref Vector3 from, ref Vector3 to, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            Vector3 right = Vector3.right;
            CreateStrike(ref from, ref to, ref right, normalOffsetAmountFactor);
        }

        internal override void Create(ref Vector3 from, ref Vector3 to, ref Vector3 lookAt, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            Vector3 right = Vector3.right;

            // This strike's own direction, since segment 0 still holds the previous strike here.
            Vector3 direction = to - from;
            MathUtils.FastNormalize(ref direction);
            MathUtils.Cross(ref direction, ref lookAt, ref right);

            CreateStrike(ref from, ref to, ref right, normalOffsetAmountFactor);
        }

        private void CreateStrike(ref Vector3 from, ref Vector3 to, ref Vector3 right, float normalOffsetAmountFactor = -1)
        {
            // Values of 0 or less keep the stored factor.
            if (normalOffsetAmountFactor > 0) this.normalOffsetAmountFactor = normalOffsetAmountFactor;

            RecalculateSegments(ref from, ref to, ref right);
        }

        private void RebuildSegments()
        {
            ReCalculateSegmentsTable();
            ReAllocateSegmentsTable();
        }

        private void ReCalculateSegmentsTable()
        {
            // Entry i holds the segment count of generation i, which is 2^i.
            complexityLevelSegmentsCount = new int[complexityLevel + 1];

            for (int i = 0; i <= complexityLevel; i++)
            {
                complexityLevelSegmentsCount[i] = (int)Mathf.Pow(2, i);
            }
        }

        private void ReAllocateSegmentsTable()
        {
            int segmentsCount = 0;
            for (int i = 0; i <= complexityLevel; i++) segmentsCount += (int)Mathf.Pow(2, i);

            segments = new LightningSegment[segmentsCount];

            for (int i = 0; i < segments.Length; i++) segments[i] = new LightningSegment(Vector3.zero, Vector3.zero, 0);
        }

        private void RecalculateSegments(ref Vector3 from, ref Vector3 to, ref Vector3 rightOffsetVector)
        {
            int prevGenIterationsCount          = 0;
            int currGenIterationsCount          = 1;

            // Segment 0 is the whole bolt and the only segment in generation 0.
            segments[0].Reset(ref from, ref to, 0, LightningSegment.SegmentType.Full);

            // The offset is scaled by bolt length and halved each generation, e.g. length 10 with
            // factor 0.2 gives 2, 1, 0.5.
            float currentMidpointOffset = MathUtils.Distance(ref from, ref to) * normalOffsetAmountFactor;

            for (int i = 1; i <= complexityLevel; i++)
            {
                int currentGenerationWriteLocation = prevGenIterationsCount + currGenIterationsCount;
                
                int j = 0, k = currentGenerationWriteLocation;

                while (j < currGenIterationsCount)
                {
                    int segmentArrayIterator        =  prevGenIterationsCount + j;
                    LightningSegment parentSegment  =  segments[segmentArrayIterator];

                    float finalOffset = MathUtils.RandomizeOffset(currentMidpointOffset);

                    // Each parent writes its two halves into consecutive slots k and k+1, in
                    // parent order, so neighbouring halves share joints.
                    parentSegment.DivideSegment(ref segments[k], ref segments[k + 1], 
                        ref rightOffsetVector, finalOffset);

                    ++j;
                    k = k + 2;
                }

                // Moves past the generation just read, so the next pass reads the halves written
                // here.
                prevGenIterationsCount  = prevGenIterationsCount + complexityLevelSegmentsCount[i - 1];
                currGenIterationsCount  = complexityLevelSegmentsCount[i];
                currentMidpointOffset *= 0.5f;
            }
        }
    }
}

/*
 * Holds one straight piece of a procedural strike, from start to end, with a generation depth and
 * flags saying whether it touches the strike's first or last point. The strike classes reuse a
 * fixed pool of these objects: each frame they Reset existing segments instead of allocating new
 * ones. DivideSegment splits a segment at an offset midpoint, and CreateChildSegment grows a fork
 * from a joint. The midpoint and unit direction are computed lazily and cached until the next
 * Reset.
 */
using System;
using Lightning.Utils;
using UnityEngine;

namespace Lightning
{
    /// <summary>
    /// Represents lightning 'augmented line' segment, with its divide and other methods
    /// without any allocation, any copy and so on, just operations with struct pointer
    /// WARNING! For performance reasons, this segment does not check the input value for null.
    /// Do not use a null segment pointer for recalculation procedures.
    /// </summary>
    internal class LightningSegment
    {
        private const byte MajorBolt    = 255;
        private const byte MinorBolt    = 187;
        private const byte SubMinorBolt = 153;

        /// <summary>
        /// Written directly by DivideSegment and CreateChildSegment, which always finish with
        /// Reset; any other direct write leaves Midpoint and Direction stale until Reset sets dirty
        /// again.
        /// </summary>
        internal Vector3 start;
        internal Vector3 end;

        /// <summary>
        /// Set only by Reset from generation: 0 gives MajorBolt, 1 gives MinorBolt, deeper gives
        /// SubMinorBolt.
        /// </summary>
        internal byte boltMajority = MajorBolt;

        internal int generation;
        internal SegmentType segmentType;

        /// <summary>
        /// True whenever start or end changed through Reset; every reader of the cache checks it
        /// and calls ReCache first.
        /// </summary>
        private bool    dirty           = true;
        private Vector3 cachedMidpoint  = Vector3.zero;
        private Vector3 cachedDirection = Vector3.zero;

        internal LightningSegment(Vector3 start, Vector3 end, int generation)
        {
            Reset(ref start, ref end, generation, SegmentType.Intermediate);
        }

        public override string ToString()
        {
            return string.Format("start: {0}, mid: {1}, end: {2}", start, Midpoint, end);
        }

        /// <summary>
        /// Divide segment into 2 new segments, begin and end
        /// </summary>
        internal void DivideSegment(ref LightningSegment begin, ref LightningSegment end, 
            ref Vector3 rightOffsetVector, float randomizedOffsetValue)
        {
            if (dirty) ReCache();

            // Copied first: if begin is this same object, writing begin.end overwrites this.end.
            Vector3 segmentEnd = this.end;

            // The joint is the cached midpoint pushed sideways by rightOffsetVector scaled by
            // randomizedOffsetValue. It is stored in begin.end so the two Reset calls below can
            // share it.
            begin.end.x = cachedMidpoint.x + rightOffsetVector.x * randomizedOffsetValue;
            begin.end.y = cachedMidpoint.y + rightOffsetVector.y * randomizedOffsetValue;
            begin.end.z = cachedMidpoint.z + rightOffsetVector.z * randomizedOffsetValue;
            
            begin.Reset(ref start, ref begin.end, generation, GetNewSegmentType(this, true));
            // The second half starts at the same joint the first half ends at, so the two halves
            // stay connected.
            end.Reset(ref begin.end, ref segmentEnd, generation, GetNewSegmentType(this, false));
        }

        /// <summary>
        /// Writes a fork into resultChild that starts at segmentJoint and ends at (joint - start) *
        /// childMagnitude + joint + right * offset * (generation + 1). For example, with start
        /// (0,0,0), joint (1,0,0), magnitude 0.7 and offset 0, the end is (1.7,0,0), continuing
        /// past the joint along this segment's line.
        /// </summary>
        internal void CreateChildSegment(ref LightningSegment resultChild, ref Vector3 segmentJoint,
            ref Vector3 rightOffsetVector, float childMagnitude, float randomizedOffsetValue)
        {
            if (dirty) ReCache();

            resultChild.end.x = (segmentJoint.x - start.x) * childMagnitude;
            resultChild.end.y = (segmentJoint.y - start.y) * childMagnitude;
            resultChild.end.z = (segmentJoint.z - start.z) * childMagnitude;

            // Deeper parents push forks farther sideways: generation 0 scales by 1, generation 2
            // by 3.
            randomizedOffsetValue *= generation + 1;
            resultChild.end.x += (segmentJoint.x + rightOffsetVector.x * randomizedOffsetValue);
            resultChild.end.y += (segmentJoint.y + rightOffsetVector.y * randomizedOffsetValue);
            resultChild.end.z += (segmentJoint.z + rightOffsetVector.z * randomizedOffsetValue);
            // The fork is one generation deeper than its parent and flagged Full, since it is a
            // whole branch of its own.
            resultChild.Reset(ref segmentJoint, ref resultChild.end, generation + 1, SegmentType.Full);
        }

        internal void Reset(ref Vector3 start, ref Vector3 end, int generation, SegmentType sType)
        {
            this.start.x = start.x;
            this.start.y = start.y;
            this.start.z = start.z;

            this.end.x = end.x;
            this.end.y = end.y;
            this.end.z = end.z;
            
            this.generation = generation;

            segmentType = sType;
            if (this.generation == 0)
                boltMajority = MajorBolt;
            else if (this.generation == 1)
                boltMajority = MinorBolt;
            else boltMajority = SubMinorBolt;

            dirty = true;
        }

        internal void GetSegmentRight(ref Vector3 up, ref Vector3 right)
        {
            if (dirty) ReCache();

            // Cross product of the unit direction and up, written component-wise. The result is
            // unit length only when up is a unit vector perpendicular to the segment.
            right.x = cachedDirection.y * up.z - cachedDirection.z * up.y;
            right.y = cachedDirection.z * up.x - cachedDirection.x * up.z;
            right.z = cachedDirection.x * up.y - cachedDirection.y * up.x;
        }

        internal Vector3 Midpoint
        {
            get
            {
                if (dirty) ReCache();
                return cachedMidpoint;
            }
        }

        internal Vector3 Direction
        {
            get
            {
                if (dirty) ReCache();
                return cachedDirection;
            }
        }

        internal void GetMidpoint(ref Vector3 midpoint)
        {
            if (dirty) ReCache();

            midpoint.x      = cachedMidpoint.x;
            midpoint.y      = cachedMidpoint.y;
            midpoint.z      = cachedMidpoint.z;
        }

        /// <summary>
        /// A split half keeps the parent's StartPoint flag only if it is the upper half, and the
        /// parent's EndPoint flag only if it is the lower half. A Full parent gives StartPoint and
        /// EndPoint, and an Intermediate parent gives Intermediate twice.
        /// </summary>
        internal static SegmentType GetNewSegmentType(LightningSegment parentSegment, bool upperSegment)
        {
            if (upperSegment)
            {
                if ((parentSegment.segmentType & SegmentType.StartPoint) != 0) return SegmentType.StartPoint;
            }
            else
            {
                if ((parentSegment.segmentType & SegmentType.EndPoint) != 0) return SegmentType.EndPoint;
            }

            return SegmentType.Intermediate;
        }

        private void ReCache()
        {
            // Cleared first; the cache is rebuilt from the current start and end below.
            dirty               = false;

            cachedMidpoint.x    = (end.x + start.x) * 0.5f;
            cachedMidpoint.y    = (end.y + start.y) * 0.5f;
            cachedMidpoint.z    = (end.z + start.z) * 0.5f;

            cachedDirection.x   = end.x - start.x;
            cachedDirection.y   = end.y - start.y;
            cachedDirection.z   = end.z - start.z;
            
            // The direction is normalized by multiplying with the inverse square root of its
            // squared length.
            float lenInv        = MathUtils.InvSqrt(cachedDirection.x * cachedDirection.x + cachedDirection.y * cachedDirection.y + cachedDirection.z * cachedDirection.z);

            cachedDirection.x   *= lenInv;
            cachedDirection.y   *= lenInv;
            cachedDirection.z   *= lenInv;
        }

        [Flags]
        internal enum SegmentType
        {
            Intermediate    = 0,
            /// <summary>
            /// The flags are bits 2 and 4, so Full is 6 and the &amp; tests in GetNewSegmentType
            /// can detect either end independently.
            /// </summary>
            StartPoint      = 1 << 1,
            EndPoint        = 1 << 2,
            Full            = StartPoint | EndPoint
        }
    }
}

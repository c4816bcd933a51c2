/*
 * Turns one strike into a dynamic Unity mesh. The constructor picks a branching or single strike
 * and sizes fixed vertex, colour, majority and index buffers from its SegmentsCount, then gives a
 * new mesh to the filter. Each Update regenerates the strike between two points and lets Rebuild
 * write positions and colours, uploading the unchanging indices only once. Alpha only rewrites
 * colours from the majorities kept by the last Rebuild, so fading needs no regeneration. The
 * buffers never grow, so a strike must never enumerate more segments than it reported at
 * construction.
 */
using Lightning.Strike;
using Lightning.Utils;
using UnityEngine;

namespace Lightning
{
    // Holds one strike and draws its last generation into the filter's mesh: a quad across each segment.
    internal class LightningMesh
    {
        /// <summary>
        /// Each quad reaches this far to either side of its segment, so every bolt is 0.1 units
        /// wide.
        /// </summary>
        private const float HalfWidth = 0.05f;

        private readonly BaseStrike strike;
        private readonly Mesh mesh;
        private readonly Vector3[] vertices;
        private readonly Color32[] colors;
        /// <summary>
        /// One byte per quad, copied from the segment's boltMajority; it becomes that quad's grey
        /// level and, scaled by Alpha, its opacity.
        /// </summary>
        private readonly byte[] majority;
        private readonly int[] triangles;
        /// <summary>
        /// The index buffer never changes, so it is uploaded on the first Rebuild only.
        /// </summary>
        private bool trianglesSet;
        private float alpha = 1;

        internal LightningMesh(MeshFilter meshFilter, int generationCount, int subGenerationRate,
            float normalOffsetAmountFactor, float subGenerationMagnitude)
        {
            // A positive subGenerationRate selects the branching strike; zero or a negative rate
            // gives a single bolt, and subGenerationMagnitude is then not passed on.
            if (subGenerationRate > 0)
                strike = new LightningStrike(generationCount, subGenerationRate, normalOffsetAmountFactor, subGenerationMagnitude);
            else
                strike = new LightningStrikeNoChildren(generationCount, normalOffsetAmountFactor);

            int quads = strike.SegmentsCount;
            vertices = new Vector3[quads * 4];
            colors = new Color32[quads * 4];
            majority = new byte[quads];
            triangles = new int[quads * 6];
            // Two triangles per quad over its vertices start-left, start-right, end-left,
            // end-right: for the second quad, v = 4, giving 4,6,5 and 5,6,7.
            for (int i = 0, v = 0; i < triangles.Length; i += 6, v += 4)
            {
                triangles[i] = v; triangles[i + 1] = v + 2; triangles[i + 2] = v + 1;
                triangles[i + 3] = v + 1; triangles[i + 4] = v + 2; triangles[i + 5] = v + 3;
            }

            mesh = new Mesh();
            mesh.name = "Lightning";
            // Marked dynamic because vertices and colours are replaced on every Update.
            mesh.MarkDynamic();
            meshFilter.sharedMesh = mesh;
        }

        internal float Alpha
        {
            get { return alpha; }
            set
            {
                alpha = value;
                // Before any Rebuild all majorities are zero, so every vertex gets colour and
                // alpha 0 whatever value is set.
                WriteColors();
                mesh.colors32 = colors;
            }
        }

        internal void Update(Vector3 start, Vector3 end, float normalOffset, float subGenMagnitude)
        {
            strike.Create(ref start, ref end, normalOffset, subGenMagnitude);
            // This overload has no up vector; the quads are widened using Vector3.back as up.
            Vector3 up = Vector3.back;
            Rebuild(ref up);
        }

        internal void Update(Vector3 start, Vector3 end, Vector3 up, float normalOffset, float subGenMagnitude)
        {
            strike.Create(ref start, ref end, ref up, normalOffset, subGenMagnitude);
            Rebuild(ref up);
        }

        private void Rebuild(ref Vector3 up)
        {
            Vector3 right = Vector3.zero;
            int q = 0;
            // Quads are filled in enumeration order; q counts them, so each quad's four vertices
            // begin at q * 4.
            foreach (LightningSegment segment in strike)
            {
                segment.GetSegmentRight(ref up, ref right);
                // Normalised before scaling, so the width does not depend on segment length; a
                // zero vector stays zero and that quad collapses to a line.
                MathUtils.FastNormalize(ref right);
                right *= HalfWidth;

                int v = q * 4;
                vertices[v] = segment.start - right;
                vertices[v + 1] = segment.start + right;
                vertices[v + 2] = segment.end - right;
                vertices[v + 3] = segment.end + right;
                majority[q++] = segment.boltMajority;
            }

            WriteColors();
            mesh.vertices = vertices;
            mesh.colors32 = colors;
            if (!trianglesSet)
            {
                mesh.triangles = triangles;
                trianglesSet = true;
            }
            // Bounds are recomputed because the bolt moves each time; stale bounds could get the
            // mesh culled while it is on screen.
            mesh.RecalculateBounds();
        }

        private void WriteColors()
        {
            // Clamped to 0..1, so the product below cannot leave the byte range.
            float a = Mathf.Clamp01(alpha);
            for (int q = 0; q < majority.Length; q++)
            {
                byte m = majority[q];
                // Opacity is majority times alpha, rounded half up: majority 255 at alpha 0.5
                // gives 127.5 + 0.5 = 128.
                Color32 c = new Color32(m, m, m, (byte)(m * a + 0.5f));
                for (int v = q * 4; v < q * 4 + 4; v++) colors[v] = c;
            }
        }
    }
}

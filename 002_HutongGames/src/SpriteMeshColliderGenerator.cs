/*
 * Builds the MeshCollider's shape in the editor from the sprite's own triangles, rebuilding it
 * from Reset and OnValidate. SpriteToMesh copies the sprite geometry flat at z 0, and
 * MeshExtrusion.ExtrudeMesh builds the collider mesh from it and two transforms. With no sprite,
 * the collider mesh is cleared.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer), typeof(MeshCollider))]
public class SpriteMeshColliderGenerator : MonoBehaviour
{
	private void RegenerateMesh()
	{
		MeshCollider col = GetComponent<MeshCollider>();
		Sprite sprite = GetComponent<SpriteRenderer>().sprite;

		if( sprite == null )
		{
			col.sharedMesh = null;
			return;
		}

		Mesh mesh = SpriteToMesh( sprite );
		Mesh extruded = new Mesh();
		extruded.name = sprite.name + "-Mesh";

		Matrix4x4 posTrsMatrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, Vector3.one );
		// This matrix is the first one moved one unit along forward.
		Matrix4x4 negTrsMatrix = Matrix4x4.TRS( Vector3.forward, Quaternion.identity, Vector3.one );
		MeshExtrusion.ExtrudeMesh( mesh, extruded, new Matrix4x4[] { posTrsMatrix, negTrsMatrix }, true );

		col.sharedMesh = extruded;
	}

	private Mesh SpriteToMesh( Sprite sprite )
	{
		var mesh = new Mesh();
		// Sprite vertices are 2D, so each gets z 0; triangle indices are widened from ushort to
		// int.
		mesh.vertices = System.Array.ConvertAll( sprite.vertices, i => (Vector3)i );
		mesh.uv = sprite.uv;
		mesh.triangles = System.Array.ConvertAll( sprite.triangles, i => (int)i );
		return mesh;
	}

	private void Reset()
	{
		RegenerateMesh();
	}

	private void OnValidate()
	{
		RegenerateMesh();
	}


}

/*
 * Marks an object as a sorting anchor, either a single point or a line segment given as offsets
 * from the transform's position, and draws it as green gizmos while selected.
 */
using UnityEngine;

public class LayerTester : MonoBehaviour
{
    public enum TesterType { Point, Line }

    public TesterType testerType;
    /// <summary>
    /// For a Point this is the only offset used.
    /// </summary>
    public Vector3 firstPoint;
    public Vector3 secondPoint;

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        switch (testerType)
        {
            case TesterType.Point:
                Gizmos.DrawSphere(transform.position + firstPoint, 1f);
                break;
            case TesterType.Line:
                Gizmos.DrawSphere(transform.position + firstPoint, 1);
                Gizmos.DrawSphere(transform.position + secondPoint, 1);
                Gizmos.DrawLine(transform.position + firstPoint, transform.position + secondPoint);
                break;
        }
    }
}

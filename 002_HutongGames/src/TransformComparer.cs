using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orders transforms by screen position. Pairs where one axis is larger and the other smaller
/// compare as -1 both ways, so this is not a consistent ordering.
/// </summary>
public class TransformComparer : IComparer<Transform>
{

    public int Compare(Transform x, Transform y)
    {
        Vector3 one = Camera.main.WorldToScreenPoint(x.position);
        Vector3 two = Camera.main.WorldToScreenPoint(y.position);
        if (one.x == two.x && one.y == two.y)
        {
            return 0;
        }
        else if (one.x < two.x || one.y < two.y)
        {
            return -1;
        }
        else if (one.x > two.x && one.y > two.y)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

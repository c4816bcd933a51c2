using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orders transforms by screen position: by screen x, and by screen y where x is equal.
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
        else if (one.x < two.x || (one.x == two.x && one.y < two.y))
        {
            return -1;
        }
        else if (one.x > two.x || one.y > two.y)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

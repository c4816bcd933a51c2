using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orders transforms by screen position: by screen x, and by screen y where x is equal.
/// </summary>
public class TransformComparer : IComparer<Transform>
{

    public int Compare(Transform x, Transform y)
    {
        Vector3 xScreenPos = Camera.main.WorldToScreenPoint(x.position);
        Vector3 yScreenPos = Camera.main.WorldToScreenPoint(y.position);
        if (xScreenPos.x == yScreenPos.x && xScreenPos.y == yScreenPos.y)
        {
            return 0;
        }
        else if (xScreenPos.x < yScreenPos.x || (xScreenPos.x == yScreenPos.x && xScreenPos.y < yScreenPos.y))
        {
            return -1;
        }
        else if (xScreenPos.x > yScreenPos.x || xScreenPos.y > yScreenPos.y)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

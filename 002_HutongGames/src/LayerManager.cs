/*
 * Sets sortingOrder on the Units sorting layer so that objects lower on screen draw in front. In
 * Start, static testers are sorted by the screen height of their first point and given descending
 * orders from startLayer. Each frame, every moving tester is placed 5 behind the last static it
 * stands above, or 5 in front of the lowest static when it is below it. ComparisonLayer decides
 * above or below. Destroyed testers are removed through the OnDestroyEvent listener attached to
 * each one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LayerManager : MonoBehaviour 
{
    public List<LayerTester> layerObjectsStatic;
    public List<LayerTester> layerObjectsMoving;
    private string layerName = "Units";

    private int startLayer = 1000;
    /// <summary>
    /// This is the gap between consecutive static orders, and it leaves room for the ±5 offsets
    /// given to moving objects. With three statics the orders are 1000, 970 and 940.
    /// </summary>
    private int layerDistance = 30;


    /// <summary>
    /// Renderer arrays are cached per tester. Index 0 of a static's array is read back as that
    /// static's order, so each static needs at least one child Renderer.
    /// </summary>
    public Dictionary<LayerTester, Renderer[]> renderersStatic = new Dictionary<LayerTester, Renderer[]>();
    public Dictionary<LayerTester, Renderer[]> renderers = new Dictionary<LayerTester, Renderer[]>();

    public static LayerManager Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        // Sorts by ascending screen y, so the static lowest on screen comes first and gets the
        // highest order.
        layerObjectsStatic.Sort(ComparisonLayerY);

        foreach (LayerTester tester in layerObjectsStatic)
        {
            // Each tracked object gets its own OnDestroyEvent that calls DestroyedGameObject, so a
            // destroyed tester leaves the lists before Update looks it up again.
            OnDestroyEvent destroyEvent = tester.gameObject.AddComponent<OnDestroyEvent>();
            destroyEvent.onFocus.AddListener(DestroyedGameObject);
            renderersStatic.Add(tester, tester.GetComponentsInChildren<Renderer>());
        }

        foreach (LayerTester movingTester in layerObjectsMoving)
        {
            OnDestroyEvent destroyEvent = movingTester.gameObject.AddComponent<OnDestroyEvent>();
            destroyEvent.onFocus.AddListener(DestroyedGameObject);
            renderers.Add(movingTester, movingTester.GetComponentsInChildren<Renderer>());
            foreach (var item in renderers[movingTester])
            {
                item.sortingLayerName = "Units";
            }
        }

        int layer = startLayer;
        foreach (LayerTester tester in layerObjectsStatic)
        {
            Renderer[] toPlace = renderersStatic[tester];
            foreach(Renderer renderer in toPlace)
            {
                renderer.sortingLayerName = layerName;
                renderer.sortingOrder = layer;
            }
            layer -= layerDistance;
        }
    }

    public void AddMovingObject(LayerTester tester)
    {
        layerObjectsMoving.Add(tester);
        // Passing true includes renderers on inactive children, which Start does not do. Adding a
        // tester that is already in renderers throws, because Dictionary.Add rejects duplicate
        // keys.
        renderers.Add(tester, tester.GetComponentsInChildren<Renderer>(true));
        foreach (var item in renderers[tester])
        {
            item.sortingLayerName = "Units";
        }
        OnDestroyEvent destroyEvent = tester.gameObject.AddComponent<OnDestroyEvent>();
        destroyEvent.onFocus.AddListener(DestroyedGameObject);
    }

    private void Update()
    {
        foreach (LayerTester movingTester in layerObjectsMoving)
        {
            // This order is kept when no static matches and the object is not below the first
            // static.
            int layer = startLayer;
            foreach (LayerTester staticTester in layerObjectsStatic)
            {
                // Statics are in ascending screen y, so the last match wins: the mover takes 5
                // less than that static's order and draws behind it.
                if (ComparisonLayer(movingTester, staticTester) == 1)
                {
                    // A line counts only when the mover lies strictly inside its horizontal span.
                    if (staticTester.testerType == LayerTester.TesterType.Line && !IsBetweenPointsHorizontal(movingTester, staticTester))
                    {
                        continue;
                    }
                    layer = renderersStatic[staticTester][0].sortingOrder - 5;
                }
            }
            // Below the lowest static, the mover gets 5 above that static's order and draws in
            // front of every static. The Count check keeps index 0 valid once all statics are
            // gone.
            if (layerObjectsStatic.Count > 0 && ComparisonLayer(movingTester, layerObjectsStatic[0]) == -1)
            {
                layer = renderersStatic[layerObjectsStatic[0]][0].sortingOrder + 5;
            }
            foreach (Renderer r in renderers[movingTester])
            {
                r.sortingOrder = layer;
            }
        }
    }

    /// <summary>
    /// Comparator for List.Sort that returns -1 when first's anchor is lower on screen. It returns
    /// 0 when either tester is null or there is no main camera.
    /// </summary>
    private int ComparisonLayerY(LayerTester first, LayerTester second)
    {
        if (first == null || second == null || Camera.main == null)
        {
            return 0;
        }
        Vector3 p1 = Camera.main.WorldToScreenPoint(first.transform.position + first.firstPoint);
        Vector3 p2 = Camera.main.WorldToScreenPoint(second.transform.position + second.firstPoint);
        if (p1.y < p2.y)
        {
            return -1;
        }
        else if (p1.y > p2.y)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns 1 when first is above second on screen, -1 when below, 0 when level. A line against
    /// a point uses the line's slope if the point is inside the line's span, otherwise the line's
    /// first point. Two lines give 1 only when first is both right of and above second, for example
    /// (3,20) against (3,10) gives -1.
    /// </summary>
    private int ComparisonLayer(LayerTester first, LayerTester second)
    {
        // if both are points
        if (first.testerType == LayerTester.TesterType.Point && second.testerType == LayerTester.TesterType.Point)
        {
            Vector3 p1 = Camera.main.WorldToScreenPoint(first.transform.position + first.firstPoint);
            Vector3 p2 = Camera.main.WorldToScreenPoint(second.transform.position + second.firstPoint);
            if (p1.y < p2.y)
            {
                return -1;
            }
            else if (p1.y > p2.y)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        // one point, one line
        if (first.testerType == LayerTester.TesterType.Line && second.testerType == LayerTester.TesterType.Point)
        {
            Vector3 p1f = Camera.main.WorldToScreenPoint(first.transform.position + first.firstPoint);
            Vector3 p1s = Camera.main.WorldToScreenPoint(first.transform.position + first.secondPoint);
            Vector3 p2 = Camera.main.WorldToScreenPoint(second.transform.position + second.firstPoint);

            int result = 0;
            if (IsBetweenPointsHorizontal(second, first))
            {
                // The sign is negated because CheckPointAboveLine reports the point's side, while
                // the result must describe the line, which is first here.
                result = -CheckPointAboveLine(p1f, p1s, p2);
            }
            else if (p1f.y < p2.y)
            {
                result = -1;
            }
            else if (p1f.y > p2.y)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }

            return result;
        }
        

        if(first.testerType == LayerTester.TesterType.Point && second.testerType == LayerTester.TesterType.Line)
        {
            Vector3 p1 = Camera.main.WorldToScreenPoint(first.transform.position + first.firstPoint);
            Vector3 p2f = Camera.main.WorldToScreenPoint(second.transform.position + second.firstPoint);
            Vector3 p2s = Camera.main.WorldToScreenPoint(second.transform.position + second.secondPoint);

            int result = 0;
            if (IsBetweenPointsHorizontal(first, second))
            {
                result = CheckPointAboveLine(p2f, p2s, p1);
            }
            else if (p2f.y < p1.y)
            {
                result = 1;
            }
            else if (p2f.y > p1.y)
            {
                result = -1;
            }
            else
            {
                result = 0;
            }

            return result;
        }

        Vector3 one = Camera.main.WorldToScreenPoint(first.transform.position + first.firstPoint);
        Vector3 two = Camera.main.WorldToScreenPoint(second.transform.position + second.firstPoint);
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
            Debug.Log("No Option");
            return -1;
        }
    }

    /// <summary>
    /// The bounds are strict and work in either endpoint order, so a point exactly at an endpoint's
    /// x counts as outside.
    /// </summary>
    private bool IsBetweenPointsHorizontal(LayerTester point, LayerTester line)
    {
        Vector3 p1 = Camera.main.WorldToScreenPoint(point.transform.position + point.firstPoint);
        Vector3 p2f = Camera.main.WorldToScreenPoint(line.transform.position + line.firstPoint);
        Vector3 p2s = Camera.main.WorldToScreenPoint(line.transform.position + line.secondPoint);

        return (p1.x > p2f.x && p1.x < p2s.x) || (p1.x < p2f.x && p1.x > p2s.x);
    }

    /// <summary>
    /// Builds y = m·x + b through both points and compares checkPoint.y with the line at that x: 1
    /// above, -1 below, 0 on the line. For example, line (0,0)-(10,10) and point (5,8) gives pass =
    /// 5 &lt; 8, so the result is 1. The final branch is reached only when a comparison involves
    /// NaN.
    /// </summary>
    private int CheckPointAboveLine(Vector3 firstPoint, Vector3 secondPoint, Vector3 checkPoint)
    {
        float m = (secondPoint.y - firstPoint.y) / (secondPoint.x - firstPoint.x);
        float b = firstPoint.y - (m * firstPoint.x);

        float pass = m * checkPoint.x + b;
        if (pass == checkPoint.y)
        {
            return 0;
        }
        else if (pass < checkPoint.y)
        {
            return 1;
        }
        else if (pass > checkPoint.y)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Projects P onto AB with t = dot(AP, AB) / |AB|², clamped to the segment ends. For example,
    /// A(0,0), B(10,0) and P(4,3) give t = 0.4 and return (4,0).
    /// </summary>
    private Vector2 GetClosestPointOnLineSegment(Vector2 A, Vector2 B, Vector2 P)
    {
        Vector2 AP = P - A;       //Vector from A to P   
        Vector2 AB = B - A;       //Vector from A to B  

        float magnitudeAB = AB.sqrMagnitude;     //Magnitude of AB vector (it's length squared)     
        float ABAPproduct = Vector2.Dot(AP, AB);    //The DOT product of a_to_p and a_to_b     
        float distance = ABAPproduct / magnitudeAB; //The normalized "distance" from a to your closest point  

        if (distance < 0)     //Check if P projection is over vectorAB     
        {
            return A;

        }
        else if (distance > 1)
        {
            return B;
        }
        else
        {
            return A + AB * distance;
        }

    }

    /// <summary>
    /// Removes the tester from both lists and both maps, then re-sorts the statics. The
    /// sortingOrder values set in Start stay as they were.
    /// </summary>
    private void DestroyedGameObject(GameObject go)
    {
        layerObjectsStatic.Remove(go.GetComponent<LayerTester>());
        layerObjectsMoving.Remove(go.GetComponent<LayerTester>());
        renderersStatic.Remove(go.GetComponent<LayerTester>());
        renderers.Remove(go.GetComponent<LayerTester>());
        layerObjectsStatic.Sort(ComparisonLayerY);
    }
}

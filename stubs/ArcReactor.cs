// Stand-in for the Arc Reactor asset's ray launcher (ArcReactor_Launcher): written from this project's callers; casts the throw ray with reflections and keeps its points.
using System.Collections.Generic;
using UnityEngine;

public partial class ArcReactor_Launcher : MonoBehaviour
{
    const int MaxPoints = 9;
    public float Distance = 30;
    public int reflectLayers = ~(1 << 2);
    public float rayWidth = 0.1f;
    public int posArrayLen;
    public Vector3 EndThrowTarget;
    public Vector3 Reflection0, Reflection1, Reflection2, Reflection3, Reflection4, Reflection5, Reflection6, Reflection7, Reflection8;
    GameObject[] rays = new GameObject[0];
    bool launched;

    public void LaunchRay()
    {
        launched = true;
        var ray = new GameObject("Ray");
        ray.tag = "Ray";
        ray.AddComponent<LineRenderer>().SetWidth(rayWidth, rayWidth);
        var list = new List<GameObject>(rays) { ray };
        rays = list.ToArray();
        Trace();
    }

    public void LateUpdate()
    {
        if (launched) Trace();
    }

    public void StopRays()
    {
        foreach (var r in rays) if (r != null) Destroy(r);
        rays = new GameObject[0];
        launched = false;
    }

    void Trace()
    {
        var pts = new List<Vector3> { transform.position };
        Vector3 origin = transform.position, dir = transform.forward;
        float left = Distance;
        while (left > 0 && pts.Count < MaxPoints)
        {
            if (Physics.Raycast(origin, dir, out RaycastHit hit, left, reflectLayers))
            {
                pts.Add(hit.point);
                left -= Vector3.Distance(origin, hit.point);
                dir = Vector3.Reflect(dir, hit.normal);
                origin = hit.point + hit.normal * 0.001f;
            }
            else
            {
                pts.Add(origin + dir * left);
                left = 0;
            }
        }
        posArrayLen = pts.Count;
        EndThrowTarget = pts[pts.Count - 1];
        Vector3 P(int i) { return i < pts.Count ? pts[i] : EndThrowTarget; }
        Reflection0 = P(0); Reflection1 = P(1); Reflection2 = P(2); Reflection3 = P(3); Reflection4 = P(4);
        Reflection5 = P(5); Reflection6 = P(6); Reflection7 = P(7); Reflection8 = P(8);
        foreach (var r in rays)
        {
            if (r == null) continue;
            var line = r.GetComponent<LineRenderer>();
            line.positionCount = pts.Count;
            line.SetPositions(pts.ToArray());
        }
    }
}

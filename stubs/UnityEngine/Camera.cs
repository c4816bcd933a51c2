// Stand-in for the engine's camera (UnityEngine.Camera): written from this project's callers.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        Vector2 Half
        {
            get
            {
                float aspect = (float)Screen.width / Screen.height, h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(h * aspect, h);
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var h = Half; var q = transform.rotation;
            var v = new Vector3((2 * pos.x / Screen.width - 1) * h.x, (2 * pos.y / Screen.height - 1) * h.y, 1);
            if (orthographic) return new Ray(transform.position + q * new Vector3(v.x, v.y, nearClipPlane), q * Vector3.forward);
            return new Ray(transform.position + q * (v * nearClipPlane), q * v);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position); var h = Half;
            float k = orthographic ? 1 : l.z;
            return new Vector3((l.x / (k * h.x) + 1) * 0.5f * Screen.width, (l.y / (k * h.y) + 1) * 0.5f * Screen.height, l.z);
        }
    }
}

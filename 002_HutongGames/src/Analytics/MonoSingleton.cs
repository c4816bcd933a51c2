using UnityEngine;

//  MonoSingleton base class
namespace Analytics
{
    /// <summary>
    /// Returns an existing instance of T, or creates one that survives scene loads.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;
        private static bool s_IsDestroyed = false;

        public static T Instance
        {
            get
            {
                // After the instance is destroyed, this returns null for the rest of the run
                // rather than creating a new one.
                if (s_IsDestroyed)
                    return null;

                if (s_Instance == null)
                {
                    // An instance already in the scene is preferred over creating a new one.
                    s_Instance = FindObjectOfType(typeof(T)) as T;
                    if (s_Instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        s_Instance = go.AddComponent(typeof(T)) as T;
                    }
                }

                return s_Instance;
            }
        }

        protected virtual void OnDestroy()
        {
            // A duplicate being destroyed leaves the real instance alone.
            if (s_Instance != null && s_Instance != this)
                return;

            if (s_Instance)
                Destroy(s_Instance);

            s_Instance = null;
            s_IsDestroyed = true;
        }
    }
}

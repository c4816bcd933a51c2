/*
 * Deactivates its own game object on Windows and macOS standalone players, checking both at Start
 * and again whenever the object is re-enabled.
 */
using UnityEngine;

public class DisableOnPC : MonoBehaviour
{
    void Start()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            gameObject.SetActive(false);     

    }

    void OnEnable()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            gameObject.SetActive(false);     
    }
}

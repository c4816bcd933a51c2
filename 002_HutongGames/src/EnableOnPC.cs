/*
 * On Windows and macOS standalone players, activates the assigned _Object once at Start.
 */
using UnityEngine;

public class EnableOnPC : MonoBehaviour
{
    public GameObject _Object;
    // Use this for initialization
    void Start()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            _Object.SetActive(true);
    }
}

/*
 * Fires the selected ray launcher either through Launch or by setting Target, and stops its rays
 * when disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LaunchRay : MonoBehaviour
{
    public ArcReactor_Launcher[] launchers;
    public int selectedLauncher;
    public bool Target;

    public void Launch()
    {
        launchers[selectedLauncher].LaunchRay();
    }

    private void Update()
    {
        if(Target)
        {
            // Target is cleared first, so each set fires only once.
            Target = false;
            launchers[selectedLauncher].LaunchRay();
        }
    }
    private void OnDisable()
    {
        launchers[selectedLauncher].StopRays();
    }
}

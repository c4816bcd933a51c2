/*
 * Starts a Flurry analytics session at scene start. It uses the Amazon key when the app identifier
 * contains "Amazon" or "amazon" and the Google Play key otherwise, and always passes the iOS key
 * alongside.
 */
using Analytics;
using UnityEngine;

public class FlurryStarter : MonoBehaviour
{
    public string GooglePlayKey;
    public string AmazonKey;
    public string IOSKey;

    private void Start()
    {
        string key = GooglePlayKey;
        if (Application.identifier.Contains("Amazon") || Application.identifier.Contains("amazon"))
        {
            key = AmazonKey;
        }
        Flurry.Instance.StartSession(IOSKey, key);
    }

    private void DisplayDebugEvents()
    {
        Flurry.Instance.LogUserID("TestUser");
        Flurry.Instance.LogEvent("Start Scene Loaded");
        MP.Utils.Toast.MakeToast("Is FLURRY active: " + FlurryAndroid.IsSessionActive(), 6.0f, MP.Utils.Toast.ToastAnchor.MiddleBottom, true);
    }
}

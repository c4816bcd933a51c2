/*
 * Logs a warning messagesPerSecond times per second of unscaled time, and the while loop emits
 * several warnings in one frame when frames are slow.
 */
using UnityEngine;

public class LowFPSTest : MonoBehaviour
{
    float timer;
    [Range(0f, 1000f), SerializeField] float messagesPerSecond = 1f;

    void Update()
    {
        float rate = 1f / messagesPerSecond;
        timer += Time.unscaledDeltaTime;
        while (timer > rate)
        {
            timer -= rate;
            Debug.LogWarning("Console Spam (LOW FPS TESTER)");
        }
    }
}

using UnityEngine;

public class WideScreenFrame : MonoBehaviour
{
    public float DisplayWhenAboveRatio = (16f / 9f);

    private void Start()
    {
        float currentRatio = (float)Screen.width / (float)Screen.height;
        // At or below the ratio (4:3 = 1.33) the frame survives scene loads.
        if (currentRatio <= DisplayWhenAboveRatio)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

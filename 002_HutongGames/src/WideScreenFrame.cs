using UnityEngine;

public class WideScreenFrame : MonoBehaviour
{
    public float DisplayWhenAboveRatio = (16f / 9f);

    private void Start()
    {
        float currentRatio = (float)Screen.width / Screen.height;
        // Above the ratio (a screen wider than 16:9) the frame stays and survives scene loads.
        if (currentRatio > DisplayWhenAboveRatio)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

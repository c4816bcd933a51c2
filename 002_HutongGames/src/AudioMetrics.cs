using UnityEngine;

// Simple static class with helper functions to convert volume metrics.

public static class AudioMetrics
{
    public static float DecibelToLinear(float db)
    {
        // Standard amplitude conversion: -6 dB gives about 0.5 and 0 dB gives 1.
        float linear = Mathf.Pow(10.0f, db / 20.0f);
        return linear;
    }
    public static float LinearToDecibel(float linear)
    {
        float db;
        // Zero or negative input has no logarithm, so it maps to a floor of -144 dB.
        if (linear > 0.0f)
            db = 20.0f * Mathf.Log10(linear);
        else
            db = -144.0f;
        return db;
    }
}

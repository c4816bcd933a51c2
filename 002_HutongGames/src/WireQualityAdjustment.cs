/*
 * On start, if the quality setting is anything but High, this widens the wire on each direct
 * child. The first matching electricity-line component has its width tripled, or a plain
 * LineRenderer gets a fixed width.
 */
using UnityEngine;

public class WireQualityAdjustment : MonoBehaviour
{
    private const float ElectricityLineMultiplier = 3f;
    private const float NormalLineWidth = 0.24f;
    private const float OffLineMultiplier = 0.7f;

    private void Start()
    {
        if (Quality.GetCurrentQuality() != QualityType.High)
        {
            ApplyLowQualityToWires();
        }
    }

    private void ApplyLowQualityToWires()
    {
        // Iterating a Transform visits direct children only, not deeper descendants.
        foreach (Transform t in transform)
        {
            // The name test is a substring match. For example, an electricity line of width 0.1 on
            // a child named "WireOff" becomes 0.1 × 3 × 0.7 = 0.21.
            float scaleMultiplier = t.name.Contains("Off") ? OffLineMultiplier : 1f;

            ElectricityLine3D electricityLine = t.GetComponent<ElectricityLine3D>();
            if (electricityLine != null)
            {
                electricityLine.width *= ElectricityLineMultiplier * scaleMultiplier;
                // Each continue stops at the first component found, so a child is adjusted at most
                // once, in the order checked here.
                continue;
            }

            ElectricityLine3DUpponForeground upponForeground = t.GetComponent<ElectricityLine3DUpponForeground>();
            if (upponForeground != null)
            {
                upponForeground.width *= ElectricityLineMultiplier * scaleMultiplier;
                continue;
            }

            ElectricityLine3DInDarkness inDarkness = t.GetComponent<ElectricityLine3DInDarkness>();
            if (inDarkness != null)
            {
                inDarkness.width *= ElectricityLineMultiplier * scaleMultiplier;
                continue;
            }

            LineRenderer lineRenderer = t.GetComponent<LineRenderer>();
            if (lineRenderer != null)
            {
                // Unlike the branches above, this sets an absolute width: 0.24, or 0.168 for an
                // "Off" child.
                lineRenderer.SetWidth(NormalLineWidth * scaleMultiplier, NormalLineWidth * scaleMultiplier);
                continue;
            }
        }
    }
}

/*
 * Maps the name of the current quality level to QualityType, and any name other than Regular or
 * Low counts as High.
 */
using UnityEngine;

public enum QualityType
{
	Low,
	Medium,
	High,
}
	
public static class Quality
{
	public static QualityType GetCurrentQuality()
	{
		switch (QualitySettings.names[QualitySettings.GetQualityLevel()])
		{
			default:
			case "High":
				return QualityType.High;

			case "Regular":
				return QualityType.Medium;

			case "Low":
				return QualityType.Low;
		}
	}
}

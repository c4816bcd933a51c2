/*
 * At start, applies the stored quality level, or a per-platform default when none is stored. It
 * then saves that level back, so the key exists from then on.
 */
using UnityEngine;

public class LoadQualitySettings : MonoBehaviour 
{
	const string QUALITY_KEY = "QUALITY_INDEX";
    
	[Space]
	public int DefaultStandaloneQuality = 2;
	public int DefaultMobileQuality = 1;
	
	void Start()
	{
		int defaultQuality;
		if (Application.isMobilePlatform)
		{
			defaultQuality = DefaultMobileQuality;
		}
		else
		{
			defaultQuality = DefaultStandaloneQuality;
		}
	
		int quality = PlayerPrefs.GetInt(QUALITY_KEY, defaultQuality);
		// Passing true applies expensive changes, such as anti-aliasing, immediately.
		QualitySettings.SetQualityLevel(quality, true);
		PlayerPrefs.SetInt(QUALITY_KEY, quality);
		PlayerPrefs.Save();
	}
}

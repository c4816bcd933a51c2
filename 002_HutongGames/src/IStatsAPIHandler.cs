using System.Collections.Generic;

/// <summary>
/// A store's stats and achievements service.
/// </summary>
public interface IStatsAPIHandler
{
	void InitializeAPI(List<Achievement> achievements);
	void UpdateFrame();
	void UploadAchievements();
	void ClearAllAchievements();
}

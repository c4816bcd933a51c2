/*
 * Implements IStatsAPIHandler with methods that do nothing, so stats and achievement calls have no
 * effect.
 */
using System.Collections.Generic;

public class StubAPIHandler : IStatsAPIHandler
{

	public void InitializeAPI(List<Achievement> achievements)
	{
	}

	public void UpdateFrame()
	{
	}

	public void UploadAchievements()
	{
	}

	public void ClearAllAchievements()
	{
	}

}

#if USING_STEAMWORKS

using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class SteamStatsHandler : IStatsAPIHandler
{
	private List<Achievement> achievements;
	private CGameID m_GameID;
	private bool m_bRequestedStats;
	private bool m_bStatsValid;
	private bool m_bStoreStats;
	private bool m_bPendingUpload = false;

	private Callback<UserStatsReceived_t> userStatsReceived;
	private Callback<UserStatsStored_t> userStatsStored;
	private Callback<UserAchievementStored_t> userAchievementStored;


	public void InitializeAPI(List<Achievement> achievements)
	{
		this.achievements = achievements;

		if (!SteamManager.Initialized)
			return;

		// Cache the GameID for use in the Callbacks
		m_GameID = new CGameID(SteamUtils.GetAppID());

		userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		userAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		m_bRequestedStats = false;
		m_bStatsValid = false;
	}


	public void UpdateFrame()
	{
		if (!SteamManager.Initialized)
			return;

		if (!m_bRequestedStats)
		{
			// Request our stats
			bool bSuccess = SteamUserStats.RequestCurrentStats();

			// This function should only return false if we weren't logged in, and we already checked that.
			// But handle it being false again anyway, just ask again later.
			m_bRequestedStats = bSuccess;
		}

		// Need to push achievements when we get a chance
		if (m_bPendingUpload && m_bStatsValid)
			UploadAchievements();

		// Storing the stats failed previously, try again
		if (m_bStoreStats)
			m_bStoreStats = !SteamUserStats.StoreStats();
	}

	public void UploadAchievements()
	{
		if (!m_bStatsValid)
		{
			// Stats are not ready
			m_bPendingUpload = true;
			return;
		}

		foreach(Achievement achievement in achievements)
		{
			if(achievement.IsIncremental())
			{
				SteamUserStats.IndicateAchievementProgress(achievement.IDNumbers.SteamID, (uint)achievement.GetCurrentScore(), (uint)achievement.GetNeededScore());
			}

			if(achievement.IsCompleted())
			{
				SteamUserStats.SetAchievement(achievement.IDNumbers.SteamID);
			}
		}
		
		m_bStoreStats = !SteamUserStats.StoreStats();
		m_bPendingUpload = false;
	}

	void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
			return;

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{

			bool pbAchieved = false;

			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				Debug.Log("Received stats and achievements from Steam\n");
				m_bStatsValid = true;

				foreach (Achievement achievement in achievements)
				{
					// Get Achievement status
					if (SteamUserStats.GetAchievement(achievement.IDNumbers.SteamID, out pbAchieved))
					{
						if (pbAchieved)
						{
							if (!achievement.IsCompleted())
								achievement.ForceComplete();
						}
					}
					else
					{
						Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement '" + achievement.IDNumbers.SteamID + "'\nIs it registered in the Steam Partner site?");
					}
				}
			}
			else
			{
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			switch (pCallback.m_eResult)
			{
				case EResult.k_EResultOK:
					Debug.Log("StoreStats - success");
					break;

				case EResult.k_EResultInvalidParam:
					Debug.Log("StoreStats - some failed to validate");
					// One or more stats we set broke a constraint. They've been reverted,
					// and we should re-iterate the values now to keep in sync.
					UserStatsReceived_t callback = new UserStatsReceived_t();
					callback.m_eResult = EResult.k_EResultOK;
					callback.m_nGameID = (ulong)m_GameID;
					OnUserStatsReceived(callback);
					break;

				default:
					Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
					break;
			}
		}
	}

	private void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (0 == pCallback.m_nMaxProgress)
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}
	
	public void ClearAllAchievements()
	{
		SteamUserStats.ResetAllStats(true);
		SteamUserStats.RequestCurrentStats();
	}
}

#endif

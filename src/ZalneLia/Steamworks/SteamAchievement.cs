using UnityEngine;
using Steamworks;
using ZalneLia.Foundation;

namespace ZalneLia.Steamworks
{
	/// <summary>
	/// Steamの実績管理
	/// Steamが初期化されていない間は何もしない
	/// </summary>
	public class SteamAchievement : ZLSingletonBehaviour<SteamAchievement>
	{
		private Callback<UserStatsReceived_t> callBackUserStatsReceived;

		// 統計を受け取ったかどうか
		bool isStatsReceived = false;

		/// <summary>
		/// On first access the component is attached to the SteamManager's object.
		/// </summary>
		public static new SteamAchievement Instance
		{
			get
			{
				if (instance == null)
				{
					AttachInstance(SteamManager.Instance.gameObject);
				}
				return instance;
			}
		}

		private void OnEnable()
		{
			if (!SteamManager.Initialized)
				return;

			if (callBackUserStatsReceived == null)
				callBackUserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
			SteamUserStats.RequestCurrentStats();
		}

		void OnUserStatsReceived(UserStatsReceived_t pCallback)
		{
			isStatsReceived = pCallback.m_eResult == EResult.k_EResultOK;
			Debug.Log("User Stats Received:" + pCallback.m_eResult);
		}

		/// <summary>実績が解除済みか</summary>
		public bool IsUnlocked(string key)
		{
			if (!SteamManager.Initialized)
				return false;

			bool achieved;
			return SteamUserStats.GetAchievement(key, out achieved) && achieved;
		}

		/// <summary>実績解除</summary>
		public void Unlock(string key)
		{
			if (!SteamManager.Initialized)
				return;

			SteamUserStats.SetAchievement(key);
			SteamUserStats.StoreStats();
		}

		/// <summary>全実績のリセット</summary>
		public void ResetAllAchievement()
		{
			if (!SteamManager.Initialized)
				return;

			SteamUserStats.ResetAllStats(true);
			SteamUserStats.StoreStats();
		}
	}
}

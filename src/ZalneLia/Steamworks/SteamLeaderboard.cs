using System;
using UnityEngine;
using Steamworks;
using System.Collections;
using ZalneLia.Foundation;

namespace ZalneLia.Steamworks
{
    public class SteamLeaderboard : ZLSingletonBehaviour<SteamLeaderboard>
	{
		// 리더보드 오픈 리퀘스트
		public enum LeaderboardGetOpt
		{
			/// <summary>
			/// These values are cast straight to ELeaderboardDataRequest, so their order must keep
			/// matching that enum.
			/// </summary>
			Global,
			GlobalAroundUser,
			Friends,
			Users,
		}

		public enum LeaderboardPostOpt
		{
			/// <summary>
			/// These values are cast straight to ELeaderboardUploadScoreMethod, so their order must
			/// keep matching that enum.
			/// </summary>
			None,
			// 리더보드에서 잠시라도 랭킹에 있았다면 그 최고 기록을 유지한다.
			KeepBest, // 이건 몰라도 괜찮아
			// 리더보드에서 랭킹에서 제외되어도 마지막 기록으로 업데이트한다.
			ForceUpdate, // 이건 몰라도 괜찮아			
		}

		// 리더보드를 가져온 이후에 불려질 함수
		public delegate void OnDownloadedScores(LeaderboardScoresDownloaded_t scores);

		// 리더보드 score보드에 올릴 구조체의 규격
		// LeaderBoard의 인덱스번호, 전송옵션, 전송점수, 레퍼런스 정보까지.
		public struct ScoreStructureByIndex
		{
			public int index;
			public LeaderboardPostOpt opt;
			public int score;
			public int[] details;
		}

		/// <summary>
		/// There is one handle per configured board, filled by OnFindLeaderboard. A zero entry
		/// means that board has not been found yet.
		/// </summary>
		SteamLeaderboard_t[] leaderboards; // 여러개의 보드를 사용할 수 있다.

		private CallResult<LeaderboardFindResult_t> callBackFindLeaderboard;
		private CallResult<LeaderboardScoreUploaded_t> callBackScoreUploaded;
		private CallResult<LeaderboardScoresDownloaded_t> callBackScoreDownloaded;

		bool isCurrentScorePosted = false;
		bool isCurrentBoardSearched = false;
		public const int MaxOfUserLeaderboardRange = 100;

		OnDownloadedScores delegateOnScoreDownloaded;

		/// <summary>
		/// On first access the component is attached to the SteamManager's object.
		/// </summary>
		public static SteamLeaderboard Instance
		{
			get
			{
				if (instance == null)
				{
					AttachInstance(SteamManager.Instance.gameObject).Initalize();
				}
				return instance;
			}
		}

		private void Initalize()
		{

		}

		private void OnEnable()
		{
			// Without Steam, the array and call results stay unset.
			if (!SteamManager.Initialized)
				return;

			leaderboards = new SteamLeaderboard_t[SteamDef.NumOfLeaderBoard()];

			callBackFindLeaderboard = CallResult<LeaderboardFindResult_t>.Create(OnFindLeaderboard);
			callBackScoreDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
			callBackScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);

			// 예제 참조 : Spacewar 중 TestApp.cs 프로그램
			StartCoroutine(FindAllLeaderboardsRoutine());
		}

		IEnumerator FindAllLeaderboardsRoutine()
		{
			for (int i = 0; i < leaderboards.Length; ++i)
			{
				SteamAPICall_t hSteamAPICall = SteamAPICall_t.Invalid;
				// With a descending sort, higher scores rank first.
				hSteamAPICall = SteamUserStats.FindOrCreateLeaderboard(SteamDef.GetLeaderboardNameByIndex(i),
				  ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending,
				  ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);

				// A zero handle means no request was started, so no result is awaited.
				isCurrentBoardSearched = hSteamAPICall.m_SteamAPICall == 0;
				if (hSteamAPICall.m_SteamAPICall != 0)
					callBackFindLeaderboard.Set(hSteamAPICall);

				// Each search waits until its result comes back, found or not, before the next
				// search starts, because one CallResult tracks only one pending call at a time.
				yield return null; // 서버 왕복 시간이 있으므로 이렇게 강제적으로 대기시킨다.

				// live로 가면 갑작스러운 결과 패킷 중지로 제대로 가져오지 못하는 경우가 생긴다.
				while (!isCurrentBoardSearched)
				{
					yield return null;
				}
				yield return null;
			}
		}

		void OnFindLeaderboard(LeaderboardFindResult_t pResult, bool bIOFailure)
		{
			isCurrentBoardSearched = true;
			if ((pResult.m_bLeaderboardFound == 0) | bIOFailure)
			{
				Debug.Log(string.Format("There No Match Leaderboard"));

				return;
			}

            //찾는 리더보드
			String name = SteamUserStats.GetLeaderboardName(pResult.m_hSteamLeaderboard);

			if (string.IsNullOrEmpty(name))
				return; // 리더보드 이름을 서버로부터 가져오지 못함.

			// 가지고 있는 이름정보를 기반으로 인덱스를 찾은 뒤
			// LeaderBoard_t값을 대입시킨다.
			leaderboards[SteamDef.GetLeaderboardIndexByName(name)] = pResult.m_hSteamLeaderboard;

			Debug.Log("LeaderboardName => " + name);
		}

		// 리더보드 정보 가져오기
		public void GetLeaderboardByIndex(int index, LeaderboardGetOpt reqOption,
			int start, int range, OnDownloadedScores callback)
		{
            // Only the latest callback is kept, so a newer download request takes over from an
            // earlier one that is still pending.
            delegateOnScoreDownloaded = callback;

			SteamAPICall_t getScoresCall = SteamUserStats.DownloadLeaderboardEntries(leaderboards[index],
			  (ELeaderboardDataRequest)reqOption, start, range);
			if (getScoresCall.m_SteamAPICall != 0)
				callBackScoreDownloaded.Set(getScoresCall);
		}

		// 특정 사용자들로 리더보드 정보 가져오기
		public void GetUserLeaderboardByIndex(int index, CSteamID[] users, int range, OnDownloadedScores callback)
		{
            delegateOnScoreDownloaded = callback;

			// For example, a range of 250 is cut to 100.
			if (range > MaxOfUserLeaderboardRange)
				range = MaxOfUserLeaderboardRange;

			SteamAPICall_t getScoresCall = SteamUserStats.DownloadLeaderboardEntriesForUsers(leaderboards[index], users, range);
			if (getScoresCall.m_SteamAPICall != 0)
				callBackScoreDownloaded.Set(getScoresCall);
		}

		void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t scores, bool bIOFailure)
		{
			if (bIOFailure)
				Debug.LogError("OnLeaderboardScoresDownloaded:bIOFailure.");

			// 받아온 값을 이벤트 형식으로 넘겨준다.
			if (delegateOnScoreDownloaded != null)
				delegateOnScoreDownloaded(scores);
		}

		// 리더보드에 스코어 전송.
		public void PostScoreByIndex(int index, LeaderboardPostOpt opt, int score, int[] details = null)
		{
		
			isCurrentScorePosted = false;

			int countDetails = 0;
			if (details != null)
				countDetails = details.Length; // 참조에 넘길 정보가 있다면 넣어준다.

			SteamAPICall_t hSteamAPICall = SteamAPICall_t.Invalid;
			hSteamAPICall = SteamUserStats.UploadLeaderboardScore(leaderboards[index], (ELeaderboardUploadScoreMethod)opt, score, details, countDetails);
			if (hSteamAPICall.m_SteamAPICall != 0)
				callBackScoreUploaded.Set(hSteamAPICall);
		}

		public void PostScores(ScoreStructureByIndex[] scoreArray)
		{
			// 여러개의 스코어를 집어넣으면
			// 문제 상황이 생기므로, 루틴을 사용한다.
			StartCoroutine(PostScoresRoutine(scoreArray));
		}

		IEnumerator PostScoresRoutine(ScoreStructureByIndex[] scoreArray)
		{
			// 데이터의 개수만큼 돌린다. 하나가 끝나면 끝날 때까지 대기한다.
			for(int i = 0; i<scoreArray.Length; ++i)
			{

				isCurrentScorePosted = false;

				int countDetails = 0;
				if (scoreArray[i].details != null)
					countDetails = scoreArray[i].details.Length; // 참조에 넘길 정보가 있다면 넣어준다.

				SteamAPICall_t hSteamAPICall = SteamAPICall_t.Invalid;
				hSteamAPICall = SteamUserStats.UploadLeaderboardScore(leaderboards[scoreArray[i].index],
					(ELeaderboardUploadScoreMethod)scoreArray[i].opt,
					scoreArray[i].score, scoreArray[i].details, countDetails);
				if (hSteamAPICall.m_SteamAPICall != 0)
					callBackScoreUploaded.Set(hSteamAPICall);
				else
					isCurrentScorePosted = true;

				// Scores are uploaded one at a time, each waiting for its result, because one
				// CallResult tracks only the most recent upload; an upload never started is not
				// waited for.
				yield return null;

				// 기다려
				while (!isCurrentScorePosted)
				{
					yield return null;
				}
			}

			yield return null;
		}

		// 결과
		public void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t result, bool bIOFailure)
		{
			String name = SteamUserStats.GetLeaderboardName(result.m_hSteamLeaderboard);
			if (result.m_bSuccess != 1)
				Debug.LogError("Score Post Fail:" + result.m_bSuccess);

			if (result.m_bScoreChanged != 0)
				Debug.Log(name + ". Score Has been Changed." + result.m_nScore);

			// This is set even when the upload failed, so the batch moves on to the next score.
			isCurrentScorePosted = true;
		}
	}

}

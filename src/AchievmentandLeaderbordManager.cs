using System;
using UnityEngine;

/// <summary>
/// The game's bridge to the Google Play achievements and leaderboard, through Social. An
/// achievement is reported under the name of its AchievmentsID.
/// </summary>
public static class AchievmentandLeaderbordManager
{
	public enum AchievmentsID
	{
		TEST_NAME_ACHIEVMENT,
		CYBERUNITY_FIRST_BLOOD
	}

	/// <summary>
	/// The rating leaderboard: the sum of all mission ratings.
	/// </summary>
	public const string leaderboardId1 = "leaderboard_rating";

	public static int DeathGumanoid;

	public static void SetAchievment(AchievmentsID achievment, Action<bool> callback)
	{
		Social.ReportProgress(achievment.ToString(), 100.0, callback);
	}

	public static void SetLeaderbordScore(int score, string leaderboardId)
	{
		Social.ReportScore(score, leaderboardId, (bool success) => {
			Log.Write("SetLeaderbordScore " + leaderboardId + " " + score + ": " + success);
		});
	}

	public static void ShowAchievment()
	{
		Social.ShowAchievementsUI();
	}

	public static void ShowLeaderboardUI(string leaderboardId)
	{
		Log.Write("ShowLeaderboardUI " + leaderboardId);
		Social.ShowLeaderboardUI();
	}
}

/*
 * Wraps Unity's Social API for achievements and leaderboards on Android and iOS. Authenticate runs
 * Activate, which fills the two name-to-id dictionaries for the current platform. On Android,
 * Activate also initialises and activates the Google Play Games platform; on other platforms it
 * sets nothing and activated stays false. The show methods sign the user in first when needed and
 * open the platform UI only once the user is authenticated. The report methods do nothing unless
 * the user is already authenticated.
 */
using Base;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Game
{
public class SocialManager : BaseSingleton<SocialManager>
{
	public enum AchievementsName {
		normal_completed,
		laser_completed,
		one_dimension_completed,
		patient_completed,
		infinite_reached_3,
		infinite_reached_5
	}

	public enum LeaderBoardsName {
		normal,
		laser,
		one_dimension,
		patient,
		infinite
	}

	/// <summary>
	/// Guards Activate so the dictionaries are filled once; a second fill with the same keys would
	/// make Add throw.
	/// </summary>
	bool activated = false;

	Dictionary<AchievementsName, string> achievementsList = new Dictionary<AchievementsName, string>();

	Dictionary<LeaderBoardsName, string> leaderBoardsList = new Dictionary<LeaderBoardsName, string>();

	/// <summary>
	/// If an exception occurs part way through, activated stays false. A later call then retries,
	/// the keys already added make Add throw ArgumentException, and that is caught and logged
	/// again.
	/// </summary>
	void Activate(){
		try {
			if(!activated){
				if(Application.platform == RuntimePlatform.Android){
					achievementsList.Add(AchievementsName.normal_completed, "GOOGLE_PLAY_ACHIEVEMENT_NORMAL_ID");
					achievementsList.Add(AchievementsName.laser_completed, "GOOGLE_PLAY_ACHIEVEMENT_LASER_ID");
					achievementsList.Add(AchievementsName.one_dimension_completed, "GOOGLE_PLAY_ACHIEVEMENT_ONE_DIMENSION_ID");
					achievementsList.Add(AchievementsName.patient_completed, "GOOGLE_PLAY_ACHIEVEMENT_PATIENT_ID");
					achievementsList.Add(AchievementsName.infinite_reached_3, "GOOGLE_PLAY_ACHIEVEMENT_INFINITE_3_ID");
					achievementsList.Add(AchievementsName.infinite_reached_5, "GOOGLE_PLAY_ACHIEVEMENT_INFINITE_5_ID");

					leaderBoardsList.Add(LeaderBoardsName.normal, "GOOGLE_PLAY_LEADERBOARD_NORMAL_ID");
					leaderBoardsList.Add(LeaderBoardsName.laser, "GOOGLE_PLAY_LEADERBOARD_LASER_ID");
					leaderBoardsList.Add(LeaderBoardsName.one_dimension, "GOOGLE_PLAY_LEADERBOARD_ONE_DIMENSION_ID");
					leaderBoardsList.Add(LeaderBoardsName.patient, "GOOGLE_PLAY_LEADERBOARD_PATIENT_ID");
					leaderBoardsList.Add(LeaderBoardsName.infinite, "GOOGLE_PLAY_LEADERBOARD_INFINITE_ID");

					GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration
						.Builder()
						.Build();
					// The configuration is built with defaults and installed before Activate makes
					// Play Games the active Social platform.
					GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
					GooglePlayGames.PlayGamesPlatform.Activate();

					activated = true;
				} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
					achievementsList.Add(AchievementsName.normal_completed, "GAME_CENTER_ACHIEVEMENT_NORMAL_ID");
					achievementsList.Add(AchievementsName.laser_completed, "GAME_CENTER_ACHIEVEMENT_LASER_ID");
					achievementsList.Add(AchievementsName.one_dimension_completed, "GAME_CENTER_ACHIEVEMENT_ONE_DIMENSION_ID");
					achievementsList.Add(AchievementsName.patient_completed, "GAME_CENTER_ACHIEVEMENT_PATIENT_ID");
					achievementsList.Add(AchievementsName.infinite_reached_3, "GAME_CENTER_ACHIEVEMENT_INFINITE_3_ID");
					achievementsList.Add(AchievementsName.infinite_reached_5, "GAME_CENTER_ACHIEVEMENT_INFINITE_5_ID");

					leaderBoardsList.Add(LeaderBoardsName.normal, "GAME_CENTER_LEADERBOARD_NORMAL_ID");
					leaderBoardsList.Add(LeaderBoardsName.laser, "GAME_CENTER_LEADERBOARD_LASER_ID");
					leaderBoardsList.Add(LeaderBoardsName.one_dimension, "GAME_CENTER_LEADERBOARD_ONE_DIMENSION_ID");
					leaderBoardsList.Add(LeaderBoardsName.patient, "GAME_CENTER_LEADERBOARD_PATIENT_ID");
					leaderBoardsList.Add(LeaderBoardsName.infinite, "GAME_CENTER_LEADERBOARD_INFINITE_ID");

					activated = true;
				}
			}
		} catch(Exception ex) {
			Debug.Log("Error activating socials");
			Debug.Log(ex.Message);
		}
	}

	/// <summary>
	/// Login the game with the social platorm, 
	/// </summary>
	/// Parameters : [callback] action to call when the player is logged in, optional 
	public void Authenticate(Action callback = null){
		Activate();

		// When Activate did not set activated, because the platform is unsupported or the setup
		// failed, the method returns without calling the callback.
		if (activated) {
			if (!Social.localUser.authenticated) {
				Social.localUser.Authenticate (
					(bool success) => {
						if (callback != null) {callback();}	
					}
				);
			} else {
				if (callback != null) {callback();}	
			}
		}
	}

	/// <summary>
	/// Show achivements page
	/// </summary>
	public void ShowAchivements(){
		// Checked again inside the action because Authenticate calls it even after a failed
		// sign-in.
		Action showAchievements = () => {
			if(Social.localUser.authenticated){
				Social.ShowAchievementsUI();
			}
		};

		if(!Social.localUser.authenticated){
			// On unsupported platforms Authenticate never calls back, so no UI is shown.
			Authenticate(showAchievements);
		}else{
			showAchievements();
		}
	}

	/// <summary>
	/// Complete the achivement with that name
	/// </summary>
	public void CompleteAchievement(AchievementsName name){
		// Progress 100.0 reports the achievement as fully complete, and the result flag is
		// ignored. The name lookup throws KeyNotFoundException if Activate has not filled
		// achievementsList.
		if(Social.localUser.authenticated){
			Social.ReportProgress(achievementsList[name], 100.0, (bool success) => {

			});
		}
	}

	/// <summary>
	/// Show the rankings of the game, showing the leaderboards
	/// </summary>
	public void ShowLeaderBoards(){
		Action showLeaderboard = () => {
			if(Social.localUser.authenticated){
				Social.ShowLeaderboardUI();
			}
		};

		if(!Social.localUser.authenticated){
			Authenticate(showLeaderboard);
		}else{
			showLeaderboard();
		}
	}

	/// <summary>
	/// Add a value to the leaderboard specified
	/// </summary>
	public void AddToLeaderBoard(LeaderBoardsName name, int value){
		// The score is sent only while signed in, and the completion flag is ignored. The lookup
		// throws KeyNotFoundException if Activate has not filled leaderBoardsList.
		if(Social.localUser.authenticated){
			Social.ReportScore(value, leaderBoardsList[name], (bool success) => {

			});
		}
	}
}
}

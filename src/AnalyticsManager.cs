/*
 * Sends gameplay events to Unity Analytics through one static method per event name. Each method
 * builds a dictionary with the Version field and the play style, adds level, sublevel and coins as
 * strings for every event except StartGame, and passes it to Analytics.CustomEvent. Any exception
 * is caught and only its message is logged, so a failed report never reaches the caller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using System;

namespace Game
{
public class AnalyticsManager
{
	/// <summary>
	/// Sent as the Version parameter of every event; it is a public static field, so a change at
	/// runtime affects all later events.
	/// </summary>
	public static string version = "2.01"; 

	public static void StartGame(StyleType style){
		try {
			var parameters = new Dictionary<string, object>() {
				{ "Version", version },
				{ "Style", style.ToString() }
			};

			Analytics.CustomEvent("StartGame", parameters);
		} catch(Exception ex) {
			Debug.Log(ex.Message);
		}
	}

	/// <summary>
	/// The ints are converted with ToString, so level 3 is reported as the string "3"; the coin key
	/// is lowercase "coins" while the other keys are capitalised.
	/// </summary>
	public static void LostGame(StyleType style, int level, int sublevel, int coins){
		try {
			var parameters = new Dictionary<string, object>() {
				{ "Version", version },
				{ "Style", style.ToString() },
				{ "Level", level.ToString() },
				{ "SubLevel", sublevel.ToString() },
				{ "coins", coins.ToString() }
			};

			Analytics.CustomEvent("LostGame", parameters);
		} catch(Exception ex) {
			Debug.Log(ex.Message);
		}
	}

	/// <summary>
	/// WinGame, RestartGame and QuitGame send the same parameter set as LostGame and differ only in
	/// event name.
	/// </summary>
	public static void WinGame(StyleType style, int level, int sublevel, int coins){
		try {
			var parameters = new Dictionary<string, object>() {
				{ "Version", version },
				{ "Style", style.ToString() },
				{ "Level", level.ToString() },
				{ "SubLevel", sublevel.ToString() },
				{ "coins", coins.ToString() }
			};

			Analytics.CustomEvent("WinGame", parameters);
		} catch(Exception ex) {
			Debug.Log(ex.Message);
		}
	}

	public static void RestartGame(StyleType style, int level, int sublevel, int coins){
		try {
			var parameters = new Dictionary<string, object>() {
				{ "Version", version },
				{ "Style", style.ToString() },
				{ "Level", level.ToString() },
				{ "SubLevel", sublevel.ToString() },
				{ "coins", coins.ToString() }
			};

			Analytics.CustomEvent("RestartGame", parameters);
		} catch(Exception ex) {
			Debug.Log(ex.Message);
		}
	}

	public static void QuitGame(StyleType style, int level, int sublevel, int coins){
		try {
			var parameters = new Dictionary<string, object>() {
				{ "Version", version },
				{ "Style", style.ToString() },
				{ "Level", level.ToString() },
				{ "SubLevel", sublevel.ToString() },
				{ "coins", coins.ToString() }
			};

			Analytics.CustomEvent("QuitGame", parameters);
		} catch(Exception ex) {
			Debug.Log(ex.Message);
		}
	}
}
}

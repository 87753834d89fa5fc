/*
 * Holds the player's statistics as 33-slot arrays, one slot per name in sections, plus a playtime
 * that Update grows by each frame's delta time. Init, run once by Singleton's Awake, loads the
 * saved JSON when the key exists. SavePlayerData stores exactly what GetPlayerDataToCloud returns,
 * so the local save and the cloud text share one form. SetPlayerDataFromCloud replaces the arrays
 * with the ones read from the text instead of filling the existing ones.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's data, kept across scenes. It is saved in ObscuredPrefs "playerData" in the same
/// form that the cloud save holds.
/// </summary>
public class PlayerDataControll : Singleton<PlayerDataControll>
{
	// Index order: MenuController.SetSectionsName gives each name the same index.
	public string[] sections = {"tops", "usa", "brazil", "france", "spain", "australia", "canada", "germany", "portugal",
		"united_kingdom", "tops_games", "tops_music", "italy", "czech_republic", "taiwan", "thailandia", "japan", "china",
		"mexico", "south_korea", "russia", "turkey", "hungary", "sweden", "argentina", "poland", "finland", "netherlands",
		"denmark", "hong_kong", "singapore", "romania", "indonesia"};
	/// <summary>
	/// currentSection is not part of the saved data, so it starts at 0 on each run.
	/// </summary>
	public int currentSection;
	public int[] highScore = new int[33], totalScored = new int[33], totalPlayed = new int[33], sectionsMostPlayed = new int[33];
	public TimeSpan totalPlaytime;

	protected override void Init ()
	{
		if (ObscuredPrefs.HasKey ("playerData"))
			SetPlayerDataFromCloud (ObscuredPrefs.GetString ("playerData"));
	}

	void Update ()
	{
		totalPlaytime += TimeSpan.FromSeconds (Time.deltaTime);
	}

	public void SavePlayerData ()
	{
		ObscuredPrefs.SetString ("playerData", GetPlayerDataToCloud ());
	}

	public string GetPlayerDataToCloud ()
	{
		// Playtime goes into the JSON as ticks in a long, which FromTicks turns back into a
		// TimeSpan: 90 seconds is 900,000,000 ticks.
		return JsonUtility.ToJson (new PlayerData {
			highScore = highScore, totalScored = totalScored, totalPlayed = totalPlayed,
			sectionsMostPlayed = sectionsMostPlayed, totalPlaytime = totalPlaytime.Ticks
		});
	}

	public void SetPlayerDataFromCloud (string data)
	{
		PlayerData playerData = JsonUtility.FromJson<PlayerData> (data);
		highScore = playerData.highScore;
		totalScored = playerData.totalScored;
		totalPlayed = playerData.totalPlayed;
		sectionsMostPlayed = playerData.sectionsMostPlayed;
		totalPlaytime = TimeSpan.FromTicks (playerData.totalPlaytime);
	}
}

[Serializable]
class PlayerData
{
	public int[] highScore, totalScored, totalPlayed, sectionsMostPlayed;
	public long totalPlaytime;
}

using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GameServicesManager : MonoBehaviour {
	public static GameServicesManager instance;

	public Texture2D saveGameScreenshot;

	//----------CHEK ArrForAch-------
	int[] achievementsImageQuizArray = new int[]{ 5, 20, 50, 100, 200 };

    //----------CHEK ArrForAch-------

    //----------saved game-----------
    string saveGameName = "saveGame";

    //----------saved game-----------

    GameServicesManager() { }

	void Awake () {
        // Singleton: a duplicate created by reloading a scene destroys itself before subscribing,
        // so events are never handled twice.
        if (instance != null) {
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);

		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
		LogIn();
	}

	void OnPlayerConnected () {
        AchievementsCheck();
		// Achievements are checked against local scores before the cloud load replaces them.
		LoadGame();
	}

	void OnPlayerDisconnected () {

	}

	public void LogIn () {
		if (!IsLoggedIn()) {
            UM_GameServiceManager.Instance.Connect();
		}

	}

	public void LogOut () {
		if(IsLoggedIn()) {
            UM_GameServiceManager.Instance.Disconnect();
		}
	}

    public bool IsLoggedIn() {
        return UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED;        
    }


    /*==================ACHIEVEMENTS==================*/

    #region ACHIEVEMENTS
    /// <summary>
	/// Show Google Play game UI with achievements
	/// </summary>
	public void ShowAchievementUI () {
		if (IsLoggedIn()) {
            UM_GameServiceManager.Instance.ShowAchievementsUI();
		} else {
			LogIn();
		}
	}
    
    /// <summary>
    /// Completes Google Play game achievement with given string ID
    /// </summary>
    /// <param name="ACHIEVEMENT_ID">achievement string ID</param>
    public void UnlockAchievement(string ACHIEVEMENT_ID) {
		if(IsLoggedIn()) {
            UM_GameServiceManager.Instance.UnlockAchievement(ACHIEVEMENT_ID);
		}
	}
    /// <summary>
	/// Increments Google Play game achievement with given string ID
	/// </summary>
	/// <param name="ACHIEVEMENT_ID">steps achievement string ID</param>
    public void IncrementAchievement(string ACHIEVEMENT_ID, int VALUE) {
		if(IsLoggedIn()) {
            UM_GameServiceManager.Instance.IncrementAchievement(ACHIEVEMENT_ID, VALUE);
		}
	}
    /// <summary>
    /// Resets all Google Play game achievements
    /// </summary>
    public void ResetAchievements() {
		if (IsLoggedIn()) {
			UM_GameServiceManager.Instance.ResetAchievements();
		}
	}

    /// <summary>
    /// Unlocks every threshold that any high score reaches. For example, a high score of 60 unlocks
    /// "5_score", "20_score" and "50_score". Already-unlocked achievements are sent again on every
    /// call, and nothing is sent while signed out.
    /// </summary>
    public void AchievementsCheck()
    {
        for(int i = 0; i < PlayerDataControll.instance.highScore.Length; i++)
        {
            for(int j = 0; j < achievementsImageQuizArray.Length; j++)
            {
                if (PlayerDataControll.instance.highScore[i] >= achievementsImageQuizArray[j]) {
					// Achievement IDs are built from the threshold value, so every entry in
					// achievementsImageQuizArray needs a matching "<n>_score" achievement.
					string ACHIEVEMENT_ID = achievementsImageQuizArray [j] + "_score";
                    UnlockAchievement(ACHIEVEMENT_ID);
                }
            }
        }
    }
    #endregion
    /*==================ACHIEVEMENTS==================*/

    /*==================LEADERBOARDS==================*/

    #region LEADERBOARDS
    /// <summary>
	/// Show Google Play game UI with leaderboards
	/// </summary>
	public void ShowLeaderBoardUI () {
		if (IsLoggedIn()) {
            UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
		} else {
			LogIn();
		}
	}
    /// <summary>
	/// Shows leaderboard UI with given string ID
	/// </summary>
	/// <param name="LEADERBOARD_ID">leaderboard string ID</param>
    public void ShowLeaderBoardUI(string LEADERBOARD_ID) {
        if (IsLoggedIn()) {
            UM_GameServiceManager.Instance.ShowLeaderBoardUI(LEADERBOARD_ID);
        }
    }

    public void SendLeaderboardScore(string LEADERBOARD_ID, int VALUE)
    {
        if (IsLoggedIn())
        {
            // The handler removes itself when it runs, so each submit adds one subscription and
            // each result removes one.
            UM_GameServiceManager.ActionScoreSubmitted += HandleActionScoreSubmitted;
            UM_GameServiceManager.Instance.SubmitScore(LEADERBOARD_ID, VALUE);
        }
    }

    private void HandleActionScoreSubmitted(UM_LeaderboardResult res)
    {
        UM_GameServiceManager.ActionScoreSubmitted -= HandleActionScoreSubmitted;
    }
    #endregion
    /*==================LEADERBOARDS==================*/

    /*=====================SAVE=======================*/
    #region SAVE
    /// <summary>
    /// Saving the game
    /// </summary>
    public void SaveGame () {
        string saveData = PlayerDataControll.instance.GetPlayerDataToCloud();
        long totalPlayedTime = (long)PlayerDataControll.instance.totalPlaytime.TotalMilliseconds;
        // highScore[0] is used as the headline score, so highScore must contain at least one
        // entry.
        string description = "Best Score: " + PlayerDataControll.instance.highScore[0];

        // The handler removes itself when it runs, so each save adds one subscription and each
        // result removes one.
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(saveGameName, description, saveGameScreenshot, saveData, totalPlayedTime);
    }

    /// <summary>
    /// Prepeare for save and save the game
    /// </summary>
    public void SaveGameWithScreenshot () {
        StartCoroutine (MakeScreenshotAndSaveGameData ());
    }

    /// <summary>
    /// Take screenshot and save the game
    /// </summary>
    private IEnumerator MakeScreenshotAndSaveGameData () {
        // ReadPixels must run after the frame has finished rendering, otherwise the captured image
        // can be partial or blank.
        yield return new WaitForEndOfFrame ();
        int width = Screen.width;
        int height = Screen.height;
        // RGB24 without mipmaps, sized to the current screen, so ReadPixels fills the whole
        // texture starting at origin (0,0).
        Texture2D Screenshot = new Texture2D (width, height, TextureFormat.RGB24, false);
        Screenshot.ReadPixels (new Rect (0, 0, width, height), 0, 0);
        Screenshot.Apply ();

        string saveData = PlayerDataControll.instance.GetPlayerDataToCloud();
        long totalPlayedTime = (long)PlayerDataControll.instance.totalPlaytime.TotalMilliseconds;
        string description = "Best Score: " + PlayerDataControll.instance.highScore[0];
		
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(saveGameName, description, Screenshot, saveData, totalPlayedTime);

        // The texture is destroyed right after CreateNewSnapshot returns, so the save call has to
        // have consumed the pixels by then.
        UnityEngine.Object.Destroy (Screenshot);

    }
	
    private void ActionGameSaveResult (GP_SpanshotLoadResult result) {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;

        if (result.IsSucceeded) {
        } else {
        }
    }
    /// <summary>
    /// Show saved games UI
    /// </summary>
    public void ShowSavedGamesUI () {
        // Cloud Save title, at most 5 slots, and both adding and deleting saves are allowed.
        GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("Cloud Save", 5, true, true);
    }

    /// <summary>
    /// Load the available saved games
    /// </summary>
    public void LoadGame () {
        //conflict event will be triggered if there any
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
        GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
    }
	
    private void ActionAvailableGameSavesLoaded (GooglePlayResult res) {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
        if (GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count > 0) {
            GP_SnapshotMeta meta = GooglePlaySavedGamesManager.Instance.AvailableGameSaves [0];

            // Both handlers are subscribed before loading because the load can raise either a
            // loaded result or a conflict.
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionConflict += ActionConflict;

            // Loads by saveGameName rather than by the listed meta, so only the single fixed-name
            // save is ever restored.
            GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(saveGameName);
        } else {
        }
    }

    /// <summary>
    /// Apply the loaded saved game data
    /// </summary>
    private void ActionGameSaveLoaded (GP_SpanshotLoadResult result) {
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
        if (result.IsSucceeded) {
            // Cloud data overwrites local player data without being compared against it first.
            PlayerDataControll.instance.SetPlayerDataFromCloud(result.Snapshot.stringData);
            try
            {
                // The menu may not exist in the current scene, and any exception from the ranking
                // refresh is swallowed so the data that was just applied stays applied.
                if (MenuController.instance != null)
                {
                    MenuController.instance.SetRaking();
                }
            }
            catch (System.Exception) { }
        }
    }
    /// <summary>
    /// Resolve conflict saves
    /// </summary>
    private void ActionConflict (GP_SnapshotConflict result) {
        // Unsubscribes before resolving so that repeated loads do not stack handlers and resolve
        // the same conflict more than once.
        GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;

        GP_Snapshot snapshot = result.Snapshot;
        GP_Snapshot conflictSnapshot = result.ConflictingSnapshot;
		
        GP_Snapshot mergedSnapshot = snapshot;

        //Game Specific conflict resolution, the most recently modified snapshot is kept
        if (snapshot.meta.LastModifiedTimestamp < conflictSnapshot.meta.LastModifiedTimestamp) {
            mergedSnapshot = conflictSnapshot;
        }
        // Keeps whichever snapshot has the later LastModifiedTimestamp; on equal timestamps the
        // primary snapshot wins. No field-level merge is done, so progress that exists only in the
        // older copy is discarded.
        result.Resolve(mergedSnapshot);
    }

    #endregion
    /*=====================SAVE=======================*/
}

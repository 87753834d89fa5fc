// Stand-in for the saved games service (GooglePlaySavedGamesManager, GP_* types): snapshots kept
// in one JSON file, named by SAVED_GAMES_FILE (default: saved-games.json in the persistent data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class GooglePlayResult { public bool IsSucceeded = true; }

public class GP_SnapshotMeta
{
    public string Title, Description;
    public long LastModifiedTimestamp, TotalPlayedTime;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public string stringData;
}

public class GP_SpanshotLoadResult : GooglePlayResult { public GP_Snapshot Snapshot; }

public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot, ConflictingSnapshot;

    // Keeps the one given, then raises ActionGameSaveLoaded with it.
    public void Resolve(GP_Snapshot snapshot) { GooglePlaySavedGamesManager.Loaded(GooglePlaySavedGamesManager.Keep(snapshot)); }
}

public class GooglePlaySavedGamesManager
{
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult, ActionGameSaveLoaded;
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static readonly GooglePlaySavedGamesManager Instance = new GooglePlaySavedGamesManager();

    public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

    static string FilePath => Environment.GetEnvironmentVariable("SAVED_GAMES_FILE") ?? Path.Combine(Application.persistentDataPath, "saved-games.json");

    static List<GP_Snapshot> Read() => File.Exists(FilePath) ? JsonSerializer.Deserialize<List<GP_Snapshot>>(File.ReadAllText(FilePath), json) : new List<GP_Snapshot>();

    static GooglePlaySavedGamesManager()
    {
        Engine.OnReset += () =>
        {
            ActionGameSaveResult = ActionGameSaveLoaded = null;
            ActionAvailableGameSavesLoaded = null;
            ActionConflict = null;
        };
    }

    // Replaces every snapshot of that name.
    internal static GP_Snapshot Keep(GP_Snapshot snapshot)
    {
        List<GP_Snapshot> all = Read();
        all.RemoveAll(s => s.meta.Title == snapshot.meta.Title);
        all.Add(snapshot);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
        File.WriteAllText(FilePath, JsonSerializer.Serialize(all, json));
        return snapshot;
    }

    internal static void Loaded(GP_Snapshot snapshot)
    {
        ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult { Snapshot = snapshot, IsSucceeded = snapshot != null });
    }

    public void CreateNewSnapshot(string name, string description, Texture2D image, string data, long totalPlayedTime)
    {
        GP_SnapshotMeta meta = new GP_SnapshotMeta { Title = name, Description = description, TotalPlayedTime = totalPlayedTime, LastModifiedTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds() };
        ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult { Snapshot = Keep(new GP_Snapshot { meta = meta, stringData = data }) });
    }

    public void LoadAvailableSavedGames()
    {
        AvailableGameSaves = Read().Select(s => s.meta).ToList();
        ActionAvailableGameSavesLoaded?.Invoke(new GooglePlayResult());
    }

    // Where the file holds two versions of that name, the player's copy is in conflict.
    public void LoadSpanshotByName(string name)
    {
        List<GP_Snapshot> found = Read().FindAll(s => s.meta.Title == name);
        if (found.Count > 1)
            ActionConflict?.Invoke(new GP_SnapshotConflict { Snapshot = found[0], ConflictingSnapshot = found[1] });
        else
            Loaded(found.FirstOrDefault());
    }

    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        Engine.Say(title + ": " + string.Join(", ", Read().Select(s => s.meta.Title + " (" + s.meta.Description + ")")));
    }
}

// Stand-in for the game services (UM_GameServiceManager): sign-in on a later frame, unlocked
// achievements and each leaderboard's best submitted score, kept in memory; its "UI" calls print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UM_ConnectionState { UNDEFINED, CONNECTING, CONNECTED, DISCONNECTED }

public class UM_LeaderboardResult { }

public class UM_GameServiceManager
{
    public static event Action OnPlayerConnected, OnPlayerDisconnected;
    public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;
    public static UM_GameServiceManager Instance = new UM_GameServiceManager();

    public UM_ConnectionState ConnectionSate;
    public readonly HashSet<string> achievements = new HashSet<string>();
    public readonly Dictionary<string, int> steps = new Dictionary<string, int>();
    public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    static UM_GameServiceManager()
    {
        Engine.OnReset += () =>
        {
            Instance = new UM_GameServiceManager();
            OnPlayerConnected = OnPlayerDisconnected = null;
            ActionScoreSubmitted = null;
        };
    }

    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTING;
        Engine.Start(null, SignIn());
    }

    IEnumerator SignIn()
    {
        yield return null;
        ConnectionSate = UM_ConnectionState.CONNECTED;
        OnPlayerConnected?.Invoke();
    }

    public void Disconnect()
    {
        ConnectionSate = UM_ConnectionState.DISCONNECTED;
        OnPlayerDisconnected?.Invoke();
    }

    public void UnlockAchievement(string id) { achievements.Add(id); }

    public void IncrementAchievement(string id, int value) { steps[id] = steps.GetValueOrDefault(id) + value; }

    public void ResetAchievements()
    {
        achievements.Clear();
        steps.Clear();
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        scores[leaderboardId] = Math.Max(score, scores.GetValueOrDefault(leaderboardId));
        ActionScoreSubmitted?.Invoke(new UM_LeaderboardResult());
    }

    public void ShowAchievementsUI() { Engine.Say("achievements: " + string.Join(", ", achievements.OrderBy(a => a))); }

    public void ShowLeaderBoardsUI() { Engine.Say("leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value))); }

    public void ShowLeaderBoardUI(string leaderboardId) { Engine.Say("leaderboard " + leaderboardId + ": best " + scores.GetValueOrDefault(leaderboardId)); }
}

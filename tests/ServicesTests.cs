/*
 * Checks game services, cloud saves and the no-ads purchase by driving the game through typed
 * commands. It then reads the services' recorded state, the saved-games file and the printed
 * service messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// One right answer and then a wrong one end the game with a score of 1.
    /// </summary>
    static void PlayAndLose()
    {
        Game.Play();
        Game.Answer(true);
        Game.Answer(false);
    }

    [Fact]
    public void SignInUnlocksEveryThresholdThatAHighScoreReaches()
    {
        Game.Start();
        // A saved high score of 60 reaches the 5, 20 and 50 thresholds, so sign-in on restart
        // unlocks exactly those three achievements.
        PlayerDataControll.instance.highScore[5] = 60;
        PlayerDataControll.instance.SavePlayerData();
        Game.Restart();
        Assert.True(UM_GameServiceManager.Instance.achievements.SetEquals(new[] { "5_score", "20_score", "50_score" }));
    }

    [Fact]
    public void GameOverSubmitsTheScoreToTheSectionsBoard()
    {
        Game.Start();
        PlayAndLose();
        Game.Type("tap Menu");
        Game.Type("tap CloseAd");
        // The score of 1 from the lost game is reported as the best on the usa board.
        Assert.Contains("> leaderboard usa: best 1", Game.Type("tap Ranking"));
    }

    [Fact]
    public void CloudSaveRestoresTheHighScoresOnANewDevice()
    {
        Game.Start();
        PlayAndLose();
        // The variable points at the first device's file. Start then makes a new data folder but
        // still reads that file, so the new device restores score 1 and a nonzero playtime;
        // finally clears the variable for later tests.
        Environment.SetEnvironmentVariable("SAVED_GAMES_FILE", Game.Data("saved-games.json"));
        try
        {
            Assert.Contains("textHighScore: High score: 1", Game.Start());
            Assert.Equal(1, PlayerDataControll.instance.highScore[1]);
            Assert.True(PlayerDataControll.instance.totalPlaytime > TimeSpan.Zero);
        }
        finally
        {
            Environment.SetEnvironmentVariable("SAVED_GAMES_FILE", null);
        }
    }

    [Fact]
    public void ConflictKeepsTheNewerSnapshot()
    {
        Game.Start();
        // Two snapshots hold scores 9 and 3, with timestamps 10 − 9 = 1 and 10 − 3 = 7. The newer
        // one, with score 3, wins, and the file is left holding a single snapshot.
        GP_Snapshot[] versions = new[] { 9, 3 }.Select(score =>
        {
            PlayerDataControll.instance.highScore[0] = score;
            return new GP_Snapshot { stringData = PlayerDataControll.instance.GetPlayerDataToCloud(), meta = { Title = "saveGame", LastModifiedTimestamp = 10 - score } };
        }).ToArray();
        File.WriteAllText(Game.Data("saved-games.json"), JsonSerializer.Serialize(versions, new JsonSerializerOptions { IncludeFields = true }));
        Game.Restart();
        Assert.Equal(3, PlayerDataControll.instance.highScore[0]);
        Assert.Single(JsonDocument.Parse(File.ReadAllText(Game.Data("saved-games.json"))).RootElement.EnumerateArray());
    }

    [Fact]
    public void UnpaidPurchaseChangesNothing()
    {
        Game.Start();
        Game.Type("tap CloseAd");
        string screen = Game.Type("tap NoAds");
        Assert.Contains("> store: no_ads not paid, nothing bought", screen);
        // With no payment, the NoAds button stays listed as button 1 and nothing counts as bought.
        Assert.Contains("[1] NoAds", screen);
        Assert.False(IAPManager.instance.IsNoAdsPurchased());
    }

    [Fact]
    public void PaidPurchaseHidesTheButtonAndStopsInterstitials()
    {
        Game.Start();
        // The store is set to report payment, so the button disappears, and neither a later game
        // over nor closing the ad brings back ads or the button.
        Store.AnswerPaidForTest();
        Game.Type("tap CloseAd");
        Assert.DoesNotContain("NoAds", Game.Type("tap NoAds"));
        PlayAndLose();
        Assert.DoesNotContain("interstitial", Game.Type("tap Menu"));
        Assert.DoesNotContain("NoAds", Game.Type("tap CloseAd"));
    }

    [Fact]
    public void RestoreWithNothingBoughtChangesNothing()
    {
        Game.Start();
        Game.Type("tap CloseAd");
        Game.Type("tap Settings");
        Assert.Contains("> store: nothing to restore", Game.Type("tap Restore"));
        // A restore with nothing bought leaves the NoAds button active.
        Assert.True(MenuController.instance.buttonNoAds.gameObject.activeSelf);
    }
}

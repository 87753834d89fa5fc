/*
 * Plays rounds through Game.Play and Game.Answer. Answer compares the current question's and
 * answer's numbers and taps whichever button makes the guess right or wrong, so each test can
 * force its outcome and then read the score, counters and game-over screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void RightAnswerScoresAndScrollsTheCards()
    {
        Game.Start();
        Assert.Contains("scene Game", Game.Play());
        // The test treats slot 1 of these counters as the played section's slot; one Play raises
        // its count to 1.
        Assert.Equal(1, PlayerDataControll.instance.sectionsMostPlayed[1]);
        // The first three questions' images are cached under the usa folder, named by question id.
        Assert.All(GameController.instance.dataQuestion.Take(3), q => Assert.True(File.Exists(Game.Data("usa", q.id))));
        Assert.Contains("textScore: Score: 1", Game.Answer(true));
        Assert.Equal(1, GameController.instance.firstRectMove);
        // After one scroll, the card container is expected to sit at y 960.
        Assert.Equal(960, GameController.instance.rectTransformGame.anchoredPosition.y);
    }

    [Fact]
    public void WrongAnswerEndsWithTotalsAverageAndHighScore()
    {
        Game.Start();
        Game.Play();
        Game.Answer(true);
        Game.Answer(true);
        // Two right answers and then a wrong one end the game at 2, a new best.
        string screen = Game.Answer(false);
        Assert.Contains("textNewHighScore: New best score!", screen);
        Assert.Contains("GIF animation: average", screen);
        // A new game shows an interstitial and counts a second play.
        screen = Game.Type("tap NewGame");
        Assert.Contains("> ads: interstitial shown", screen);
        Assert.Equal(2, PlayerDataControll.instance.sectionsMostPlayed[1]);
        screen = Game.Answer(false);
        // Losing at once scores 0, and the average is 1: 2 points over 2 plays.
        Assert.Contains("textNewHighScore: Average: 1", screen);
        Assert.Contains("GIF animation: zero", screen);
        // High score 2, points 2 + 0 = 2, and plays 2.
        Assert.Equal(new[] { 2, 2, 2 }, new[] { PlayerDataControll.instance.highScore[1], PlayerDataControll.instance.totalScored[1], PlayerDataControll.instance.totalPlayed[1] });
        Assert.Contains("> share: HigherLower: I scored 0 points! Can you beat me?", Game.Type("tap Share"));
    }

    [Fact]
    public void TiesAreRightAndTheEndOfTheDataEndsTheGame()
    {
        Game.Start();
        // Four entries with 100 subscribers each make every comparison a tie.
        File.WriteAllText(Game.Data("usa", "data"), "{\"questions\":[" + string.Join(",", Enumerable.Range(0, 4).Select(i =>
            "{\"id\":\"c" + i + "\",\"linkImage\":\"http://content-server.example/images/c.jpg\",\"channel\":\"C" + i + "\",\"subscribers\":\"100\"}")) + "]}");
        Game.Play();
        // Ties count as right whichever button is tapped; the third answer uses up four entries
        // and ends the game at 3.
        Game.Type("tap Lower");
        Game.Type("tap Higher");
        Assert.False(GameController.instance.gameOverOpened);
        Assert.Contains("textNewHighScore: New best score!", Game.Type("tap Lower"));
        Assert.Equal(3, PlayerDataControll.instance.highScore[1]);
    }

    [Fact]
    public void KeepGoingRevivesOnce()
    {
        Game.Start();
        Game.Play();
        // The first loss offers KeepGoing as button 4; taking it plays a reward video, and the
        // second loss no longer offers it.
        Assert.Contains("[4] KeepGoing", Game.Answer(false));
        Assert.Contains("> ads: reward video shown", Game.Type("tap KeepGoing"));
        Assert.False(GameController.instance.gameOverOpened);
        Assert.Contains("textScore: Score: 1", Game.Answer(true));
        Assert.DoesNotContain("KeepGoing", Game.Answer(false));
        Assert.DoesNotContain("interstitial", Game.Type("tap Menu"));
    }
}

/*
 * Runs one round of a higher-or-lower guessing game over a shuffled list of channel entries, each
 * with a subscriber count. SetQuestions loads and shuffles the selected section's data and fills
 * three panels. A Higher or Lower press starts the current panel's result animation, and
 * CheckResult compares the two counts. Right or Wrong then scores and scrolls on, or ends the
 * game. ScrollUp reuses the panel that has scrolled past for the next entry, so
 * currentDataQuestion, firstRectMove, lastRectMove and limitPositionY must advance together.
 * GameOverEnd records totals and the high score and hands over to GameOver, whose revive path
 * calls back into Revive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Start; GameOver reads score and highScore through it and calls Revive and
    /// ShowInterstitial on it.
    /// </summary>
    public static GameController instance;
    public RectTransform rectTransformGame;
    public Question[] questions;
    /// <summary>
    /// x and y are the top and bottom offsets given to rectTransformGame after each scroll; both
    /// rise by 960 per scroll and reset to (960, 0) when the panel cycle wraps.
    /// </summary>
    public Vector2 limitPositionY;
    /// <summary>
    /// firstRectMove is the panel refilled and moved on the next scroll; lastRectMove is the lowest
    /// panel, and the moved panel is placed 960 units below it.
    /// </summary>
    public int firstRectMove, lastRectMove;
    /// <summary>
    /// currentQuestion is the panel whose result animation Higher and Lower start, cycling 0, 1, 2;
    /// currentDataQuestion is the next unused index into dataQuestion.
    /// </summary>
    public int currentQuestion, currentDataQuestion;
    /// <summary>
    /// numberQuestion is the count already shown and numberAnswer the count being guessed.
    /// </summary>
    public ObscuredInt numberQuestion, numberAnswer;
    public ObscuredInt score;
    public Text textHighScore, textScore;
    public Text textMenu;
    /// <summary>
    /// endGame is set once the data runs out and makes the next Scroll end the game; gameOverOpened
    /// decides whether Escape leaves at once or asks first.
    /// </summary>
    public ObscuredBool higher, endGame, highScore, gameOverOpened;
    public DataQuestion[] dataQuestion;
    public RectTransform rectTransformVersus, rectTransformRight, rectTransformWrong;

    private void Start()
    {
        instance = this;
        SetQuestions();
        // SetQuestions put entries 0 and 1 in panels 0 and 1, so the first guess is made on panel
        // 1.
        currentQuestion = 1;
        score = 0;
        SetTexts();
    }

    private void Update()
    {
        // With the game-over panel open, Escape goes straight to the menu; during play it asks for
        // confirmation first.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (gameOverOpened)
                BackToMenu();
            else
                Menu();
        }
    }

    public void SetTexts()
    {
        textHighScore.text = MultipleLanguageDatabase.Instance.highScore + ": " + PlayerDataControll.instance.highScore[PlayerDataControll.instance.currentSection];
        textScore.text = MultipleLanguageDatabase.Instance.score + ": 0";
        textMenu.text = MultipleLanguageDatabase.Instance.menu;
        for (int i = 0; i < questions.Length; i++)
        {
            questions[i].textHas.text = MultipleLanguageDatabase.Instance.has;
            questions[i].textButtonHigher.text = MultipleLanguageDatabase.Instance.higher;
            questions[i].textButtonLower.text = MultipleLanguageDatabase.Instance.lower;
            questions[i].textSubscribers.text = MultipleLanguageDatabase.Instance.subscribers;
        }
    }

    public void SetQuestions()
    {
        GetDataQuestions();
        for (int i = 0; i < 5; i++)
            Shuffle(dataQuestion);
        // Fills the panels with entries in order, so with three panels entries 0 to 2 are shown
        // and currentDataQuestion ends at 3. The "than" line names the previous entry; entry 0 has
        // none, so the index is clamped and it names itself.
        for (int i = 0; i < questions.Length; i++)
        {
            questions[i].textName.text = dataQuestion[currentDataQuestion].channel;
            questions[i].textNumber.text = int.Parse(dataQuestion[currentDataQuestion].subscribers).ToString("#,##0");
            questions[i].textSubscribersThan.text =
                MultipleLanguageDatabase.Instance.than + " " +
                dataQuestion[currentDataQuestion < 1 ? 0 : currentDataQuestion - 1].channel;
            questions[i].DownloadImage(currentDataQuestion, questions[i].imageBackground, dataQuestion[currentDataQuestion]);
            currentDataQuestion++;
        }
        questions[0].animator.SetTrigger("IdleResult");
        // The first comparison is entry 1 against entry 0, matching the panels shown.
        numberQuestion = int.Parse(dataQuestion[0].subscribers);
        numberAnswer = int.Parse(dataQuestion[1].subscribers);
    }

    public void Higher()
    {
        higher = true;
        ShowResult();
    }

    public void Lower()
    {
        higher = false;
        ShowResult();
    }

    void ShowResult()
    {
        // Only starts the animation; the answer itself is judged by CheckResult.
        questions[currentQuestion].animator.SetTrigger("ShowResult");
    }

    IEnumerator Right()
    {
        // Shrinks the versus badge, then grows the tick once the badge is gone; the score label
        // pulses from 0.4 s to 0.8 s.
        LeanTween.scale(rectTransformVersus, new Vector3(0, 0, 1), 0.2f);
        LeanTween.scale(rectTransformRight, new Vector3(1, 1, 1), 0.2f).setDelay(0.2f);

        textScore.rectTransform.LeanScale(new Vector3(1.2f, 1.2f, 1f), 0.2f).delay += 0.4f;
        textScore.rectTransform.LeanScale(new Vector3(1f, 1f, 1f), 0.2f).delay += 0.6f;

        yield return new WaitForSeconds(.6f);
        // The score rises at 0.6 s, while the label is at its largest, and the scroll starts at
        // 0.8 s.
        textScore.text = MultipleLanguageDatabase.Instance.score + ": " + ++score;
        yield return new WaitForSeconds(.2f);
        Scroll(rectTransformRight);
    }

    IEnumerator Wrong()
    {
        LeanTween.scale(rectTransformVersus, new Vector3(0, 0, 1), 0.2f);
        LeanTween.scale(rectTransformWrong, new Vector3(1, 1, 1), 0.2f).setDelay(0.2f);
        yield return new WaitForSeconds(.8f);
        GameOverEnd();
    }

    public void CheckResult()
    {
        // Equal counts are right whichever button was pressed. Example: 5,000 shown and 8,000
        // hidden is right for Higher only; 5,000 and 5,000 is right for both.
        if (higher && numberQuestion < numberAnswer ||
           (!higher && numberQuestion > numberAnswer) ||
            numberQuestion == numberAnswer)
            StartCoroutine(Right());
        else
            StartCoroutine(Wrong());
    }

    public void Revive()
    {
        // Continues from the wrong answer by scrolling on, keeping the current score and clearing
        // the flag Escape checks.
        gameOverOpened = false;
        Scroll(rectTransformWrong);
    }

    public void GameOverEnd()
    {
        // Totals are updated before the average, so this game counts in it. Example: 12 points
        // over 3 games plus a score of 6 gives 18 / 4 = 4.5, shown as "4.5"; 16 / 4 shows as "4".
        PlayerDataControll.instance.totalScored[PlayerDataControll.instance.currentSection] += score;
        PlayerDataControll.instance.totalPlayed[PlayerDataControll.instance.currentSection]++;
        float average = (float)PlayerDataControll.instance.totalScored[PlayerDataControll.instance.currentSection] /
            PlayerDataControll.instance.totalPlayed[PlayerDataControll.instance.currentSection];
        // This check must come before the high score is overwritten below, or it could never be
        // true.
        GameOver.instance.textNewHighScore.text = score > PlayerDataControll.instance.highScore[PlayerDataControll.instance.currentSection] ?
            MultipleLanguageDatabase.Instance.newBestScore :
            MultipleLanguageDatabase.Instance.average + ": " + average.ToString("0.#");

        if (score > PlayerDataControll.instance.highScore[PlayerDataControll.instance.currentSection])
        {
            PlayerDataControll.instance.highScore[PlayerDataControll.instance.currentSection] = score;
            highScore = true;
        }
        // A failure in saving or in any game-service call skips the rest of this block, but the
        // game-over screen still opens.
        try
        {
            PlayerDataControll.instance.SavePlayerData();
            GameServicesManager.instance.SaveGame();
            GameServicesManager.instance.AchievementsCheck();
            GameServicesManager.instance.SendLeaderboardScore(PlayerDataControll.instance.sections[PlayerDataControll.instance.currentSection], score);
        }
        catch (Exception)
        {
        }
        gameOverOpened = true;
        GameOver.instance.ShowGameOver();
    }

    public void Scroll(RectTransform rectTransformResize)
    {
        // Once the data has run out the game ends here instead of scrolling, even after a right
        // answer.
        if (endGame)
        {
            GameOverEnd();
        }
        else
            StartCoroutine(ScrollUp(rectTransformResize));
    }

    IEnumerator ScrollUp(RectTransform rectTransformResize)
    {
        int id = LeanTween.move(
            rectTransformGame,
            new Vector3(0, rectTransformGame.anchoredPosition.y + 960, 0),
            .2f).id;
        LeanTween.scale(rectTransformResize, new Vector3(0, 0, 1), 0.2f);
        LeanTween.scale(rectTransformVersus, new Vector3(1, 1, 1), 0.2f).setDelay(0.2f);
        while (LeanTween.isTweening(id))
            yield return null;
        // The panel that scrolled past is changed only after the move and the frame have finished.
        yield return new WaitForEndOfFrame();
        // Refills that panel with entry currentDataQuestion and resets its image to the plain
        // colour while the new one downloads. Reading past the end of dataQuestion, or any other
        // failure here, lands in the catch.
        try
        {
            questions[firstRectMove].animator.SetTrigger("IdleButtons");
            questions[firstRectMove].textName.text = dataQuestion[currentDataQuestion].channel;
            questions[firstRectMove].textNumber.text = int.Parse(dataQuestion[currentDataQuestion].subscribers).ToString("#,##0");
            questions[firstRectMove].textSubscribersThan.text = MultipleLanguageDatabase.Instance.than + " " + dataQuestion[currentDataQuestion - 1].channel;

            questions[firstRectMove].imageBackground.sprite = null;
            questions[firstRectMove].imageBackground.color = new Color32(63, 81, 181, 255); // default color

            questions[firstRectMove].CancelDownloadImageCoroutine();
            questions[firstRectMove].DownloadImage(currentDataQuestion, questions[firstRectMove].imageBackground, dataQuestion[currentDataQuestion]);

            currentDataQuestion++;
        }
        catch (Exception)
        {
            // The index still advances so the offsets below keep pointing at the last two real
            // entries. Example: with 10 entries, reading entry 10 fails, the index becomes 11 and
            // entries 8 and 9 are compared.
            currentDataQuestion++;
            endGame = true;
        }
        currentQuestion = currentQuestion == 2 ? 0 : currentQuestion + 1;

        // The entry just filled is currentDataQuestion - 1, so the pair to compare sits two and
        // three back. Example: after the first scroll the index is 4, giving entries 1 and 2.
        numberQuestion = int.Parse(dataQuestion[currentDataQuestion - 3].subscribers);
        numberAnswer = int.Parse(dataQuestion[currentDataQuestion - 2].subscribers);

        rectTransformGame.offsetMax = new Vector2(0, limitPositionY.x);
        rectTransformGame.offsetMin = new Vector2(0, limitPositionY.y);

        limitPositionY.x += 960;
        limitPositionY.y += 960;

        // Puts the refilled panel 960 units below the lowest one so the column stays continuous.
        questions[firstRectMove].rectTransform.offsetMax = new Vector2(0, questions[lastRectMove].rectTransform.offsetMax.y - 960);
        questions[firstRectMove].rectTransform.offsetMin = new Vector2(0, questions[lastRectMove].rectTransform.offsetMin.y - 960);

        firstRectMove++;
        lastRectMove = lastRectMove == questions.Length - 1 ? 0 : lastRectMove + 1;

        // After every panel has moved once, the container and panels 0, 1 and 2 snap back to fixed
        // offsets and the limits reset, so the offsets stop growing by 960 each turn.
        if (firstRectMove == questions.Length)
        {
            firstRectMove = 0;

            rectTransformGame.offsetMax = Vector2.zero;
            rectTransformGame.offsetMin = new Vector2(0, -960);

            questions[0].rectTransform.offsetMax = Vector2.zero;
            questions[0].rectTransform.offsetMin = new Vector2(0, 1920);

            questions[1].rectTransform.offsetMax = new Vector2(0, -960);
            questions[1].rectTransform.offsetMin = new Vector2(0, 960);

            questions[2].rectTransform.offsetMax = new Vector2(0, -1920);
            questions[2].rectTransform.offsetMin = Vector2.zero;

            limitPositionY = new Vector2(960, 0);
        }
    }

    IEnumerator LoadImages(int currentDataQuestionAux, int firstRectMoveAux)
    {
        // Waits 0.8 s, then loads the entry's image into the given panel's background.
        yield return new WaitForSeconds(.8f);
        DownloadImages.instance.LoadImage(currentDataQuestionAux, questions[firstRectMoveAux].imageBackground);
    }

    public void Shuffle<T>(T[] array)
    {
        int n = array.Length;
        int rnd = DateTime.Now.GetHashCode() * array.GetHashCode();
        System.Random random = new System.Random(rnd);
        for (int i = 0; i < n; i++)
        {
            // Swaps from the front; NextDouble is below 1, so r runs from i to n - 1. Example: n =
            // 5 and i = 2 give r in 2..4.
            int r = i + (int)(random.NextDouble() * (n - i));
            T t = array[r];
            array[r] = array[i];
            array[i] = t;
        }
    }

    public void GetDataQuestions()
    {
        dataQuestion = LoadData.GetData(PlayerDataControll.instance.sections[PlayerDataControll.instance.currentSection]);
    }

    public void Menu()
    {
        // The result arrives later through OnComplete; only YES leaves the game.
        MobileNativeDialog dialog = new MobileNativeDialog(MultipleLanguageDatabase.Instance.dialogExitMenuTitle, MultipleLanguageDatabase.Instance.dialogExitMenuMessage, MultipleLanguageDatabase.Instance.yes, MultipleLanguageDatabase.Instance.no);
        dialog.OnComplete += ExitToMenu;
    }

    void ExitToMenu(MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.YES:
                BackToMenu();
                break;
            case MNDialogResult.NO:
                break;
        }
    }

    public void ShowInterstitial()
    {
        // Ad failures are swallowed so leaving the scene still goes ahead.
        try
        {
            AdManager.instance.ShowInterstitial();
        }
        catch (Exception)
        {
        }
    }

    public void BackToMenu()
    {
        ShowInterstitial();
        LoadScene.instance.ChangeScenery("Menu");
    }

    public void OpenSocialMedia(string url)
    {
        Application.OpenURL(url);
    }
}

/*
 * Shows and hides the end-of-game panel. GameController calls ShowGameOver after it has saved the
 * round, so the totals, score and highScore flag read here already include this game. KeepGoing
 * requests a reward video. CompleteRewardVideo then slides the panel away, calls
 * GameController.Revive and clears canRestart. That hides Keep Going on the next game over and
 * stops interstitials from NewGame and Menu. Share captures the screen and passes it to a share
 * call chosen by name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    public static GameOver instance;
    public Text textYouScored, textScore, textNewHighScore, textShare, textKeepGoing, textMenu, textNewGame;
    /// <summary>
    /// True until a reward video is completed in this scene.
    /// </summary>
    public bool canRestart;
    public GameObject gameObjectKeepGoing;
    public RectTransform rectTransformGameOver;
    public CanvasGroup canvasGroupBackground, canvasGroupInfo, canvasGroupButtons;
    public Animator animatorGIF;
    public RuntimeAnimatorController[] runTimeAnimatorControllerGIFWinner, runTimeAnimatorControllerGIFAverage, runTimeAnimatorControllerGIFLoser, runTimeAnimatorControllerGIFZero;
    public Vector4 positionsGIF;
    /// <summary>
    /// Whether Keep Going was offered on the current showing.
    /// </summary>
    public bool keepGoing;

    // Use this for initialization
    void Start()
    {
        instance = this;
        canRestart = true;
    }

    public void ShowGameOver()
    {
        CheckKeepGoing();
        SetTexts();
        StartCoroutine(ShowGameOverAnimation());
        SetGIF();
    }

    void SetGIF()
    {
        // The average includes this game because GameOverEnd updated the totals before this runs.
        int score = GameController.instance.score;
        float average =
           (float)PlayerDataControll.instance.totalScored[PlayerDataControll.instance.currentSection] /
           PlayerDataControll.instance.totalPlayed[PlayerDataControll.instance.currentSection];
        // The checks run in order and the first match wins. Being within one of the average beats
        // all others, so 0 against an average of 0.4 picks an average clip, and 12 against 11.5 is
        // average rather than winner.
        if (Mathf.Abs(score - average) < 1)
        {
            // The integer Random.Range excludes its upper bound, so index stays within the array.
            int index = UnityEngine.Random.Range(0, runTimeAnimatorControllerGIFAverage.Length);
            animatorGIF.runtimeAnimatorController = runTimeAnimatorControllerGIFAverage[index];
        }
        else if (score == 0)
        {
            int index = UnityEngine.Random.Range(0, runTimeAnimatorControllerGIFZero.Length);
            animatorGIF.runtimeAnimatorController = runTimeAnimatorControllerGIFZero[index];
        }
        else if (score >= 10 || GameController.instance.highScore)
        {
            int index = UnityEngine.Random.Range(0, runTimeAnimatorControllerGIFWinner.Length);
            animatorGIF.runtimeAnimatorController = runTimeAnimatorControllerGIFWinner[index];
        }
        else if (score > average && score < 10)
        {
            // Above average but under ten, such as 5 against 3.2, picks average; the rest, such as
            // 2 against 4, pick loser.
            int index = UnityEngine.Random.Range(0, runTimeAnimatorControllerGIFAverage.Length);
            animatorGIF.runtimeAnimatorController = runTimeAnimatorControllerGIFAverage[index];
        }
        else
        {
            int index = UnityEngine.Random.Range(0, runTimeAnimatorControllerGIFLoser.Length);
            animatorGIF.runtimeAnimatorController = runTimeAnimatorControllerGIFLoser[index];
        }
    }

    void SetTexts()
    {
        textYouScored.text = MultipleLanguageDatabase.Instance.youScored + ":";
        textScore.text = GameController.instance.score.ToString();
        textShare.text = MultipleLanguageDatabase.Instance.shareTitle;
        textKeepGoing.text = MultipleLanguageDatabase.Instance.keepGoing;
        textMenu.text = MultipleLanguageDatabase.Instance.menu;
        textNewGame.text = MultipleLanguageDatabase.Instance.startNewGame;
    }

    void CheckKeepGoing()
    {
        // Keep Going is offered only before any revive in this scene and only if a reward video is
        // ready.
        keepGoing = canRestart && AdManager.instance.IsRewardVideoAvailable();
        gameObjectKeepGoing.SetActive(keepGoing);
    }

    IEnumerator ShowGameOverAnimation()
    {
        try
        {
            // Slides the panel up 250 units and fades in the backdrop at once, the info at 0.8 s
            // and the buttons at 1.4 s; exceptions are swallowed so ShowGameOver still goes on to
            // pick a clip.
            rectTransformGameOver.gameObject.SetActive(true);
            LeanTween.move(rectTransformGameOver, new Vector3(0, rectTransformGameOver.anchoredPosition.y + 250, 0), 0.2f);
            LeanTween.alphaCanvas(canvasGroupBackground, 1, 0.2f);
            LeanTween.alphaCanvas(canvasGroupInfo, 1, 0.2f).delay += 0.8f;
            LeanTween.alphaCanvas(canvasGroupButtons, 1, 0.2f).delay += 1.4f;
        }
        catch (Exception)
        {
        }
        yield return null;
    }

    IEnumerator HideGameOverAnimation()
    {
        // The id lets the loop wait for the slide; the panel is switched off 0.3 s later, and only
        // then does play resume through Revive.
        int id1 =
        LeanTween.move(rectTransformGameOver, new Vector3(0, rectTransformGameOver.anchoredPosition.y - 250, 0), 0.2f).id;
        LeanTween.alphaCanvas(canvasGroupBackground, 0, 0.2f);
        while (LeanTween.isTweening(id1))
            yield return null;
        yield return new WaitForSeconds(.3f);
        rectTransformGameOver.gameObject.SetActive(false);
        GameController.instance.Revive();
    }

    public void Share(string social)
    {
        StartCoroutine(ShareScreenshot(social));
    }

    public void CompleteRewardVideo()
    {
        StartCoroutine(HideGameOverAnimation());
        // Cleared so this scene gets one revive and no more interstitials from this screen.
        canRestart = false;
    }

    public void KeepGoing()
    {
        AdManager.instance.ShowRewardVideo();
    }

    public void NewGame()
    {
        ShowInterstitial();
        // Counts the section as played again and saves before reloading the game scene.
        PlayerDataControll.instance.sectionsMostPlayed[PlayerDataControll.instance.currentSection]++;
        PlayerDataControll.instance.SavePlayerData();
        LoadScene.instance.ChangeScenery("Game");
    }

    public void Menu()
    {
        ShowInterstitial();
        LoadScene.instance.ChangeScenery("Menu");
    }

    public void ShowInterstitial()
    {
        if (canRestart)
        {
            GameController.instance.ShowInterstitial();
        }
    }

    IEnumerator ShareScreenshot(string media)
    {
        // Waits for the end of the frame so ReadPixels captures the finished frame.
        yield return new WaitForEndOfFrame();

        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        // The "*" in the localised message becomes the score. Any other media name shares nothing,
        // though the texture is still destroyed.
        if (media.Equals("share"))
        {
            UM_ShareUtility.ShareMedia(
                Application.productName,
                MultipleLanguageDatabase.Instance.shareMessage.Replace("*", GameController.instance.score.ToString()),
                screenTexture);
        }
        else if (media.Equals("twitter"))
        {
            UM_ShareUtility.TwitterShare(
                MultipleLanguageDatabase.Instance.shareMessage.Replace("*", GameController.instance.score.ToString()),
                screenTexture);
        }
        else if (media.Equals("facebook"))
        {
            UM_ShareUtility.FacebookShare(
                MultipleLanguageDatabase.Instance.shareMessage.Replace("*", GameController.instance.score.ToString()),
                screenTexture);
        }

        // The share call has taken the pixels by now, so the texture is released.
        Destroy(screenTexture);
    }
}

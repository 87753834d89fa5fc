// The "Menu" and "Game" scenes, built in code: the objects that the scripts' fields name, placeholder
// art, and each button wired to the handler that it calls in the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // Panels drawn over what comes before them: only their buttons can be tapped.
    public static readonly HashSet<GameObject> overlays = new HashSet<GameObject>();

    /// <summary>
    /// Makes a named object under parent and returns its T. If the object already has a T, that one
    /// is returned instead of adding a second: Add&lt;RectTransform&gt; gives the object's own
    /// transform.
    /// </summary>
    static T Add<T>(string name, RectTransform parent) where T : Component
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent);
        return o.GetComponent<T>() ?? o.AddComponent<T>();
    }

    static Text NewText(string name, RectTransform parent) => Add<Text>(name, parent);

    /// <summary>
    /// A null onClick leaves the button without a listener, as for the section prefab's Play and
    /// Ranking buttons.
    /// </summary>
    static Button NewButton(string name, RectTransform parent, Action onClick)
    {
        Button b = Add<Button>(name, parent);
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    static Dropdown NewDropdown(string name, RectTransform parent, Action onValueChanged)
    {
        Dropdown d = Add<Dropdown>(name, parent);
        // The caption is a child Text named after the dropdown, such as "Language dropdown", so
        // the printed screen shows it indented under its dropdown.
        d.captionText = NewText(name + " dropdown", d.transform);
        d.onValueChanged.AddListener(onValueChanged);
        return d;
    }

    /// <summary>
    /// Each group gets two controllers named "&lt;group&gt; 1" and "&lt;group&gt; 2":
    /// Animations("zero") gives "zero 1" and "zero 2", the names that the printed animation line
    /// shows once one is set on an animator.
    /// </summary>
    static RuntimeAnimatorController[] Animations(string group) =>
        new[] { new RuntimeAnimatorController { name = group + " 1" }, new RuntimeAnimatorController { name = group + " 2" } };

    /// <summary>
    /// Only stores the builders under their scene names; Program calls this before its first
    /// LoadScene.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Game"] = Game;
    }

    static void Menu()
    {
        // DownloadData makes the section folders that the menu's thumbnails read, so it starts first.
        new GameObject("DownloadData").AddComponent<DownloadData>();
        // These five are singletons kept across scenes. When Menu is built again, Singleton's
        // Awake destroys each new copy and keeps the first, so their state survives a trip through
        // Game.
        new GameObject("PlayerDataControll").AddComponent<PlayerDataControll>();
        new GameObject("GameServicesManager").AddComponent<GameServicesManager>();
        new GameObject("IAPManager").AddComponent<IAPManager>();
        new GameObject("AdManager").AddComponent<AdManager>();
        new GameObject("LoadScene").AddComponent<LoadScene>();

        // The menu's own object carries MenuController; its transform is a RectTransform, and the
        // menu's texts and buttons hang under it.
        MenuController m = new GameObject("Menu").AddComponent<MenuController>();
        RectTransform r = m.transform;
        m.textSubtitle = NewText("textSubtitle", r);
        m.buttonNoAds = NewButton("NoAds", r, m.NoAdsButton);
        m.textRemoveAds = NewText("textRemoveAds", m.buttonNoAds.transform);
        // Nesting NewText inside NewButton makes the label a child of the button, so it prints one
        // level deeper than the button.
        m.textSettings = NewText("textSettings", NewButton("Settings", r, m.OpenModalSettings).transform);
        m.textUpdate = NewText("textUpdate", NewButton("Update", r, m.UpdateDatabaseButton).transform);
        m.animatorUpdate = Add<Animator>("UpdateIcon", r);
        m.textLastUpdate = NewText("textLastUpdate", r);
        NewButton("ChangeLanguage", r, m.ChangeLanguage);
        NewButton("SavedGames", r, m.OpenSavedGames);
        // These lambdas look up GameServicesManager.instance on each tap, not while the scene is
        // built.
        NewButton("Achievements", r, () => GameServicesManager.instance.ShowAchievementUI());
        NewButton("Leaderboards", r, () => GameServicesManager.instance.ShowLeaderBoardUI());
        m.rectTransformContainerSections = Add<RectTransform>("Sections", r);
        // Only the width is set here; the height starts at 0.
        m.rectTransformContainerSections.sizeDelta = new Vector2(1080, 0);
        m.heightSection = 300;
        m.sections = new List<Sections>();
        // There are 33 colors, one per entry of PlayerDataControll.sections. Red grows by 7 per
        // index, from 0 up to 224 at index 32, so the byte cast never wraps.
        m.colorsSections = Enumerable.Range(0, 33).Select(i => new Color32((byte)(i * 7), 81, 181, 255)).ToArray();

        // The section panel's prefab: an asset, not an object of the scene.
        Sections p = new GameObject("Section").AddComponent<Sections>();
        // The prefab is made as a root like any new object, so it has to be removed from
        // Engine.roots afterwards.
        Engine.roots.Remove(p.gameObject);
        p.rectTransform = p.transform;
        p.image = Add<Image>("image", p.transform);
        p.textName = NewText("textName", p.transform);
        p.textHighScore = NewText("textHighScore", p.transform);
        p.button = NewButton("Play", p.transform, null);
        p.textPlay = NewText("textPlay", p.button.transform);
        p.buttonRanking = NewButton("Ranking", p.transform, null);
        p.textRanking = NewText("textRanking", p.buttonRanking.transform);
        m.sectionPrefab = p;

        // The settings modal is off screen until its "Show" clip.
        RectTransform s = Add<RectTransform>("SettingsModal", r);
        // The modal is registered as an overlay from the start, but while its trigger is "Hide",
        // Program.OnScreen leaves it out, so it covers nothing.
        overlays.Add(s.gameObject);
        m.animatorModalSettings = s.gameObject.AddComponent<Animator>();
        m.animatorModalSettings.trigger = "Hide";
        m.textSettingsTitle = NewText("textSettingsTitle", s);
        NewButton("CloseSettings", s, m.CloseModalSettings);
        m.textLanguage = NewText("textLanguage", s);
        m.dropdownLanguage = NewDropdown("Language", s, m.ChangeLanguageDropdown);
        // Ten sprites, one per value of MultipleLanguageDatabase.Languages.
        m.spritesFlags = Enumerable.Range(0, 10).Select(i => new Sprite()).ToArray();
        m.textQualityImage = NewText("textQualityImage", s);
        m.dropdownQuality = NewDropdown("Quality", s, m.ChangeQualityDropdown);
        m.buttonRestore = NewButton("Restore", s, m.RestoreButton);
        m.textRestore = NewText("textRestore", m.buttonRestore.transform);
        m.textPrivacy = NewText("textPrivacy", NewButton("Privacy", s, m.PrivacyButton).transform);
        m.textMoreGames = NewText("textMoreGames", NewButton("MoreGames", s, m.MoreGamesButton).transform);
        NewButton("MediationTest", s, m.HeyZapDebug);

        // The ad modal hangs under its own root object, not under the menu.
        InHomeGameAds ads = new GameObject("InHomeGameAds").AddComponent<InHomeGameAds>();
        ads.modal = Add<Image>("InHomeAdModal", ads.transform).gameObject;
        // The modal is inactive at first, so the printed screen skips it until it is set active;
        // it covers buttons only while shown.
        ads.modal.SetActive(false);
        overlays.Add(ads.modal);
        NewText("ad", ads.modal.transform).text = "Our other game: play it now!";
        // The close button calls MenuController's HideGameAds, not the one on InHomeGameAds.
        NewButton("CloseAd", ads.modal.transform, m.HideGameAds);
    }

    static void Game()
    {
        // GameController's Start loads the cards' pictures through DownloadImages, so it starts first.
        new GameObject("DownloadImages").AddComponent<DownloadImages>();

        // GameController's object carries the score texts, the menu and social buttons, the result
        // marks and the three cards.
        GameController g = new GameObject("Game").AddComponent<GameController>();
        RectTransform r = g.transform;
        g.textHighScore = NewText("textHighScore", r);
        g.textScore = NewText("textScore", r);
        // This Menu button calls GameController.Menu; the game-over panel has its own Menu button,
        // wired to GameOver.Menu.
        g.textMenu = NewText("textMenu", NewButton("Menu", r, g.Menu).transform);
        // Both social buttons pass a fixed address to the same OpenSocialMedia.
        NewButton("Twitter", r, () => g.OpenSocialMedia("https://twitter.example/studio"));
        NewButton("Facebook", r, () => g.OpenSocialMedia("https://facebook.example/studio"));
        g.rectTransformVersus = Add<RectTransform>("Versus", r);
        g.rectTransformRight = Add<RectTransform>("Right", r);
        g.rectTransformWrong = Add<RectTransform>("Wrong", r);
        // Right and Wrong start scaled to zero on x and y, so they take no space until scaled up;
        // z stays 1.
        g.rectTransformRight.localScale = g.rectTransformWrong.localScale = new Vector3(0, 0, 1);

        // Three cards, 960 units apart, the first at the top.
        g.rectTransformGame = Add<RectTransform>("Cards", r);
        g.rectTransformGame.offsetMin = new Vector2(0, -960);
        g.limitPositionY = new Vector2(960, 0);
        // 2 is the index of the last of the three cards.
        g.lastRectMove = 2;
        g.questions = new Question[3];
        for (int i = 0; i < 3; i++)
        {
            Question q = g.questions[i] = Add<Question>("Card " + i, g.rectTransformGame);
            q.rectTransform = q.transform;
            // Card i gets a top offset of -960 times i, giving 0, -960 and -1920, and a bottom
            // offset 1920 above that: 1920, 960 and 0.
            q.rectTransform.offsetMax = new Vector2(0, -960 * i);
            q.rectTransform.offsetMin = new Vector2(0, 1920 - 960 * i);
            q.animator = q.gameObject.AddComponent<Animator>();
            q.imageBackground = Add<Image>("picture", q.transform);
            q.textName = NewText("textName", q.transform);
            q.textHas = NewText("textHas", q.transform);
            q.textNumber = NewText("textNumber", q.transform);
            q.textSubscribers = NewText("textSubscribers", q.transform);
            // Every card's Higher and Lower call the same two GameController methods, and nothing
            // passes the card to them.
            Button higher = NewButton("Higher", q.transform, g.Higher), lower = NewButton("Lower", q.transform, g.Lower);
            q.textButtonHigher = NewText("textButtonHigher", higher.transform);
            q.textButtonLower = NewText("textButtonLower", lower.transform);
            q.textSubscribersThan = NewText("textSubscribersThan", q.transform);
            // The clips show either the count or the buttons; "ShowResult" ends with the event that checks the answer.
            Action<bool> result = shown =>
            {
                // q, higher and lower are declared inside the loop body, so each card's closure
                // toggles that card's own objects.
                q.textNumber.gameObject.SetActive(shown);
                q.textSubscribers.gameObject.SetActive(shown);
                higher.gameObject.SetActive(!shown);
                lower.gameObject.SetActive(!shown);
                q.textSubscribersThan.gameObject.SetActive(!shown);
            };
            // Cards start with their buttons showing and their count hidden.
            result(false);
            q.animator.events["IdleButtons"] = () => result(false);
            q.animator.events["IdleResult"] = () => result(true);
            // ShowResult makes the count visible before CheckResult runs. It reaches the
            // controller through GameController.instance at that moment, rather than through g.
            q.animator.events["ShowResult"] = () =>
            {
                result(true);
                GameController.instance.CheckResult();
            };
        }

        // The game-over panel starts inactive and is registered as an overlay, so it covers
        // buttons only once it is set active.
        GameOver o = new GameObject("GameOver").AddComponent<GameOver>();
        o.rectTransformGameOver = Add<RectTransform>("GameOverPanel", o.transform);
        o.rectTransformGameOver.gameObject.SetActive(false);
        overlays.Add(o.rectTransformGameOver.gameObject);
        // The panel itself holds the background CanvasGroup, and Info and Buttons are two more
        // groups under it.
        o.canvasGroupBackground = o.rectTransformGameOver.gameObject.AddComponent<CanvasGroup>();
        o.canvasGroupInfo = Add<CanvasGroup>("Info", o.rectTransformGameOver);
        o.canvasGroupButtons = Add<CanvasGroup>("Buttons", o.rectTransformGameOver);
        RectTransform info = o.canvasGroupInfo.transform, buttons = o.canvasGroupButtons.transform;
        o.textYouScored = NewText("textYouScored", info);
        o.textScore = NewText("textScore", info);
        o.textNewHighScore = NewText("textNewHighScore", info);
        o.animatorGIF = Add<Animator>("GIF", info);
        // Four groups of two controllers each, one group per kind of result picture.
        o.runTimeAnimatorControllerGIFAverage = Animations("average");
        o.runTimeAnimatorControllerGIFZero = Animations("zero");
        o.runTimeAnimatorControllerGIFWinner = Animations("winner");
        o.runTimeAnimatorControllerGIFLoser = Animations("loser");
        // The three share buttons call one Share method, each with a different string.
        o.textShare = NewText("textShare", NewButton("Share", buttons, () => o.Share("share")).transform);
        NewButton("ShareTwitter", buttons, () => o.Share("twitter"));
        NewButton("ShareFacebook", buttons, () => o.Share("facebook"));
        Button keepGoing = NewButton("KeepGoing", buttons, o.KeepGoing);
        // GameOver gets the KeepGoing button's object as well as its label.
        o.gameObjectKeepGoing = keepGoing.gameObject;
        o.textKeepGoing = NewText("textKeepGoing", keepGoing.transform);
        o.textMenu = NewText("textMenu", NewButton("Menu", buttons, o.Menu).transform);
        o.textNewGame = NewText("textNewGame", NewButton("NewGame", buttons, o.NewGame).transform);
    }
}

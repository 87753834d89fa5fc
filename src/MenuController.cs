/*
 * Builds and runs the main menu scene. Start works in a fixed order: it may switch the language to
 * match the system language, fills localized texts, builds the settings dropdowns, decides the
 * order of the section names, then creates one panel per section with a random thumbnail. Two
 * views of the sections are kept side by side: sectionsName gives the display order, while
 * sectionsDictionaryName maps each name to a fixed index. That index picks colors, localized
 * names, high scores, leaderboards and the section passed to Play. Later calls such as
 * UpdateLanguage and SetRaking walk the created panels using the same pairing of panel position
 * and display-order name.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null until this component has started.
    /// </summary>
    public static MenuController instance;

    [Header("Texts")]
    public Text textSubtitle;
    public Text textRemoveAds;
    public Text textSettings;
    public Text textSettingsTitle;
    public Text textLanguage;
    public Text textQualityImage;
    public Text textRestore;
    public Text textPrivacy;
    public Text textMoreGames;
    public Text textUpdate;
    public Text textLastUpdate;

    /// <summary>
    /// Maps each section name to its fixed index (tops is 0, indonesia is 32). This index is used
    /// for colorsSections, localized section names, high scores and Play.
    /// </summary>
    [Header("Ranking")]
    public Dictionary<string, int> sectionsDictionaryName = new Dictionary<string, int>();
    public List<string> sectionsName = new List<string>();

    /// <summary>
    /// Created panels in display order, so sections[i] belongs to sectionsName[i].
    /// </summary>
    [Header("Sections")]
    public List<Sections> sections;
    public Sections sectionPrefab;
    /// <summary>
    /// Indexed by the fixed section index, so it needs an entry for every index that can occur.
    /// </summary>
    public Color32[] colorsSections;
    public RectTransform rectTransformContainerSections;
    public Button buttonNoAds;
    public Button buttonRestore;
    /// <summary>
    /// Height of one panel in the layout sum at the end of SetSections.
    /// </summary>
    public int heightSection;

    [Header("Settings")]
    public Dropdown dropdownLanguage;
    public Dropdown dropdownQuality;
    public Sprite[] spritesFlags;

    [Header("Animators")]
    public Animator animatorModalSettings;
    public Animator animatorUpdate;
    /// <summary>
    /// Read by Update so that Escape closes the settings modal before it offers to exit.
    /// </summary>
    [HideInInspector]
    public bool modalSettingsOpenned = false;

    /// <summary>
    /// The steps depend on each other: SetSections reads sectionsName, which SetSectionsName fills,
    /// and the texts read the language that CheckNewLanguages may change.
    /// </summary>
    void Start()
    {
        // A 1440x2560 screen is switched to 1080x1920 fullscreen, which keeps the same 9:16 ratio
        // at a lower resolution.
        if(Screen.width == 1440 && Screen.height == 2560)
        {
            Screen.SetResolution(1080, 1920, true);
        }

        instance = this;

        CheckNewLanguages();
        SetTexts();
        SetModalSettings();
        SetSectionsName();
        SetSections();

        Application.targetFrameRate = 60;

        try
        {
            // Any exception from the ad component is ignored so the rest of Start still runs.
            InHomeGameAds.instance.ShowGameAds();
        }
        catch (System.Exception e)
        {
        }

        if (IAPManager.instance.IsNoAdsPurchased())
        {
            buttonNoAds.gameObject.SetActive(false);
        }
        else
        {
            buttonNoAds.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Escape closes one layer per press: the in-home ad modal first, then the settings modal, and
    /// only then the exit dialog.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            try
            {
                if (InHomeGameAds.instance != null && InHomeGameAds.instance.ModalIsOpenned())
                {
                    InHomeGameAds.instance.HideGameAds();
                }
                else if (modalSettingsOpenned)
                {
                    CloseModalSettings();
                }
                else
                {
                    ExitGame();
                }
            }
            catch(System.Exception e)
            {
            }
        }
    }

    /// <summary>
    /// Runs only while the NewLanguage flag is unset. When the system language is Italian, German,
    /// any Chinese variant, Japanese, Korean or Swedish and differs from the current language, it
    /// switches to that language and sets the flag, so this happens only once. For any other system
    /// language the flag stays unset and the check repeats on every start.
    /// </summary>
    private void CheckNewLanguages()
    {
        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("NewLanguage"))
        {
            if (Application.systemLanguage.ToString() != Singleton<MultipleLanguageDatabase>.Instance.GetLanguageName())
            {
                if (Application.systemLanguage.ToString() == "Italian")
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NewLanguage", true);
                    Singleton<MultipleLanguageDatabase>.Instance.ChangeLanguage((int)MultipleLanguageDatabase.Languages.italian);
                }

                if (Application.systemLanguage.ToString() == "German")
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NewLanguage", true);
                    Singleton<MultipleLanguageDatabase>.Instance.ChangeLanguage((int)MultipleLanguageDatabase.Languages.german);
                }

                if (Application.systemLanguage.ToString() == "Chinese" || Application.systemLanguage.ToString() == "ChineseSimplified" || Application.systemLanguage.ToString() == "ChineseTraditional")
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NewLanguage", true);
                    Singleton<MultipleLanguageDatabase>.Instance.ChangeLanguage((int)MultipleLanguageDatabase.Languages.chinese);
                }

                if (Application.systemLanguage.ToString() == "Japanese")
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NewLanguage", true);
                    Singleton<MultipleLanguageDatabase>.Instance.ChangeLanguage((int)MultipleLanguageDatabase.Languages.japanese);
                }

                if (Application.systemLanguage.ToString() == "Korean")
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NewLanguage", true);
                    Singleton<MultipleLanguageDatabase>.Instance.ChangeLanguage((int)MultipleLanguageDatabase.Languages.korean);
                }

                if (Application.systemLanguage.ToString() == "Swedish")
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NewLanguage", true);
                    Singleton<MultipleLanguageDatabase>.Instance.ChangeLanguage((int)MultipleLanguageDatabase.Languages.swedish);
                }
            }
        }
    }

    //Set the texts in the scene with current language
    private void SetTexts()
    {
        textSubtitle.text = Singleton<MultipleLanguageDatabase>.Instance.subtitle;
        textRemoveAds.text = Singleton<MultipleLanguageDatabase>.Instance.noAds;
        textSettings.text = Singleton<MultipleLanguageDatabase>.Instance.settings;
        textSettingsTitle.text = Singleton<MultipleLanguageDatabase>.Instance.settings;
        textLanguage.text = Singleton<MultipleLanguageDatabase>.Instance.language;
        textQualityImage.text = Singleton<MultipleLanguageDatabase>.Instance.imageQuality;
        textPrivacy.text = Singleton<MultipleLanguageDatabase>.Instance.privacyPolicy;
        textRestore.text = Singleton<MultipleLanguageDatabase>.Instance.restore;
        textMoreGames.text = Singleton<MultipleLanguageDatabase>.Instance.moreGames;
        textUpdate.text = Singleton<MultipleLanguageDatabase>.Instance.updateDatabase;
    }

    /// <summary>
    /// Fills both dropdowns. Setting a dropdown's value selects an option by its position, so both
    /// option lists must stay in the order of the stored indices.
    /// </summary>
    private void SetModalSettings()
    {
        //If this is the first time playing the game, so set the quality to the highest option
        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("quality"))
        {
            // 2 is the index of the third quality option, the 512px one.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("quality", 2);
        }

        List<Dropdown.OptionData> dataQuality = new List<Dropdown.OptionData>();
        dataQuality.Add(new Dropdown.OptionData(Singleton<MultipleLanguageDatabase>.Instance.low + " (144px)"));
        dataQuality.Add(new Dropdown.OptionData(Singleton<MultipleLanguageDatabase>.Instance.medium + " (256px)"));
        dataQuality.Add(new Dropdown.OptionData(Singleton<MultipleLanguageDatabase>.Instance.high + " (512px)"));
        dropdownQuality.AddOptions(dataQuality);
        dropdownQuality.value = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("quality");

        List<Dropdown.OptionData> dataLanguage = new List<Dropdown.OptionData>();
        // The option position is the language index: it is read from currentLang and passed to
        // ChangeLanguage, so this order must match the language database and spritesFlags needs at
        // least ten sprites.
        dataLanguage.Add(new Dropdown.OptionData("English", spritesFlags[0]));
        dataLanguage.Add(new Dropdown.OptionData("Português", spritesFlags[1]));
        dataLanguage.Add(new Dropdown.OptionData("Español", spritesFlags[2]));
        dataLanguage.Add(new Dropdown.OptionData("Français", spritesFlags[3]));
        dataLanguage.Add(new Dropdown.OptionData("Italiano", spritesFlags[4]));
        dataLanguage.Add(new Dropdown.OptionData("Deutsche", spritesFlags[5]));
        dataLanguage.Add(new Dropdown.OptionData("中文", spritesFlags[6]));
        dataLanguage.Add(new Dropdown.OptionData("日本語", spritesFlags[7]));
        dataLanguage.Add(new Dropdown.OptionData("한국어", spritesFlags[8]));
        dataLanguage.Add(new Dropdown.OptionData("Svenska", spritesFlags[9]));
        dropdownLanguage.AddOptions(dataLanguage);
        dropdownLanguage.value = MultipleLanguageDatabase.currentLang;

        SetLastUpdateText();
    }

    /// <summary>
    /// Shows when data was last downloaded, or hides the label if no download time is stored. It
    /// also stops the update spinner that UpdateDatabaseButton starts.
    /// </summary>
    public void SetLastUpdateText()
    {
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("downloadData"))
        {
            // The stored long is a DateTime in binary form, shown as day/month/year -
            // hours:minutes:seconds.
            System.DateTime date = System.DateTime.FromBinary(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong("downloadData"));
            textLastUpdate.text = Singleton<MultipleLanguageDatabase>.Instance.lastUpdate + " " + string.Format("{0:dd/MM/yyyy - HH:mm:ss}", date);
            animatorUpdate.SetBool("Rotate", false);
            textLastUpdate.gameObject.SetActive(true);
        }
        else
        {
            textLastUpdate.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates one panel for each entry in the player data's section list, taking names in
    /// sectionsName order.
    /// </summary>
    private void SetSections()
    {
        //Set the sections
        for (int i = 0; i < PlayerDataControll.instance.sections.Length; i++)
        {
            //Random item section
            DataQuestion[] data = LoadData.GetData(sectionsName[i]);
            // Random.Range with ints excludes its upper bound, so value is a valid index when the
            // section has at least one question.
            int value = Random.Range(0, data.Length);

            int index = sectionsDictionaryName[sectionsName[i]];
            Sections panel = Instantiate(sectionPrefab);
            panel.rectTransform.SetParent(rectTransformContainerSections);
            panel.image.color = colorsSections[index];
            // The panel starts tinted with its section color. The coroutine swaps in a thumbnail
            // and turns the tint white once an image is available.
            StartCoroutine(DownloadImage(panel.image, data[value].linkImage, data[value].id, index));
            panel.textName.text = Singleton<MultipleLanguageDatabase>.Instance.sectionsName[index];
            panel.textHighScore.text = Singleton<MultipleLanguageDatabase>.Instance.highScore + ": " + PlayerDataControll.instance.highScore[index];
            panel.textRanking.text = Singleton<MultipleLanguageDatabase>.Instance.ranking;
            panel.textPlay.text = Singleton<MultipleLanguageDatabase>.Instance.play;
            // The image is a square 1.1 times the container width, so it overfills the panel
            // horizontally.
            panel.image.rectTransform.sizeDelta = new Vector2(rectTransformContainerSections.rect.width * 1.1f, rectTransformContainerSections.rect.width * 1.1f);
            panel.rectTransform.localPosition = new Vector3(panel.rectTransform.localPosition.x, panel.rectTransform.localPosition.y, 0);
            // index is declared inside the loop, so each lambda captures its own section rather
            // than the last one.
            panel.button.onClick.AddListener(() => Play(index));
            panel.buttonRanking.onClick.AddListener(() => OpenRanking(index));
            panel.rectTransform.localScale = Vector3.one;
            sections.Add(panel);

        }

        // Height is the panels plus 40-unit gaps between them. For example, 3 panels with
        // heightSection 300 give 2*40 + 3*300 = 980.
        rectTransformContainerSections.sizeDelta = new Vector2(0, (sections.Count - 1) * 40 + sections.Count * heightSection );
    }

    /// <summary>
    /// Refreshes only the high score labels, matching each panel to its fixed index through
    /// sectionsName.
    /// </summary>
    public void SetRaking()
    {
        for (int i = 0; i < sections.Count; i++)
        {
            int index = sectionsDictionaryName[sectionsName[i]];
            sections[i].textHighScore.text = Singleton<MultipleLanguageDatabase>.Instance.highScore + ": " + PlayerDataControll.instance.highScore[index];
        }
    }

    /// <summary>
    /// Orders the section names into sectionsName. First come sections played more than twice, most
    /// played first. Next come the sections tied to the system language, then tops, tops_games and
    /// tops_music, then the rest in their original order. sectionsNameList holds the names not yet
    /// placed, and each step moves a name out of it, so no name is added twice.
    /// </summary>
    private void SetSectionsName()
    {
        List<string> sectionsNameList = new List<string>();
        for (int i = 0; i < PlayerDataControll.instance.sections.Length; i++)
        {
            sectionsNameList.Add(PlayerDataControll.instance.sections[i]);
        }

        // Dictionary.Add throws on a duplicate key, so each name may appear only once here.
        sectionsDictionaryName.Add("tops", 0);
        sectionsDictionaryName.Add("usa", 1);
        sectionsDictionaryName.Add("brazil", 2);
        sectionsDictionaryName.Add("france", 3);
        sectionsDictionaryName.Add("spain", 4);
        sectionsDictionaryName.Add("australia", 5);
        sectionsDictionaryName.Add("canada", 6);
        sectionsDictionaryName.Add("germany", 7);
        sectionsDictionaryName.Add("portugal", 8);
        sectionsDictionaryName.Add("united_kingdom", 9);
        sectionsDictionaryName.Add("tops_games", 10);
        sectionsDictionaryName.Add("tops_music", 11);
        sectionsDictionaryName.Add("italy", 12);
        sectionsDictionaryName.Add("czech_republic", 13);
        sectionsDictionaryName.Add("taiwan", 14);
        sectionsDictionaryName.Add("thailandia", 15);
        sectionsDictionaryName.Add("japan", 16);
        sectionsDictionaryName.Add("china", 17);
        sectionsDictionaryName.Add("mexico", 18);
        sectionsDictionaryName.Add("south_korea", 19);
        sectionsDictionaryName.Add("russia", 20);
        sectionsDictionaryName.Add("turkey", 21);
        sectionsDictionaryName.Add("hungary", 22);
        sectionsDictionaryName.Add("sweden", 23);
        sectionsDictionaryName.Add("argentina", 24);
        sectionsDictionaryName.Add("poland", 25);
        sectionsDictionaryName.Add("finland", 26);
        sectionsDictionaryName.Add("netherlands", 27);
        sectionsDictionaryName.Add("denmark", 28);
        sectionsDictionaryName.Add("hong_kong", 29);
        sectionsDictionaryName.Add("singapore", 30);
        sectionsDictionaryName.Add("romania", 31);
        sectionsDictionaryName.Add("indonesia", 32);

        // Counts are paired with names by position in the player data's sections array. Play
        // increments them by fixed index, so the two only agree when that array lists names in
        // fixed-index order.
        int[] mostPlayed = PlayerDataControll.instance.sectionsMostPlayed;
        Dictionary<string, int> mostPlayed_dictionary = new Dictionary<string, int>();
        for (int i = 0; i < mostPlayed.Length; i++)
        {
            mostPlayed_dictionary.Add(sectionsNameList[i], mostPlayed[i]);
        }
        
        // Take is bounded by the 33 known names, so it caps nothing when there are fewer entries.
        // For example, counts brazil 5, usa 3 and tops 2 place brazil, then usa, while tops is
        // left for later because 2 is not above 2.
        foreach (KeyValuePair<string, int> value in System.Linq.Enumerable.Take(mostPlayed_dictionary.OrderByDescending(r => r.Value), sectionsDictionaryName.Count))
        {
            if (value.Value > 2 )
            {
                sectionsName.Add(value.Key);
                sectionsNameList.Remove(value.Key);
            }
        }

        // Only one branch of this chain runs. The Contains checks skip sections already placed by
        // play count.
        if (Application.systemLanguage.ToString().Equals("Portuguese"))
        {
            if (sectionsNameList.Contains("brazil"))
            {
                sectionsName.Add("brazil");
                sectionsNameList.Remove("brazil");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Spanish"))
        {
            if (sectionsNameList.Contains("spain"))
            {
                sectionsName.Add("spain");
                sectionsNameList.Remove("spain");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("French"))
        {
            if (sectionsNameList.Contains("france"))
            {
                sectionsName.Add("france");
                sectionsNameList.Remove("france");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("English"))
        {
            if (sectionsNameList.Contains("usa"))
            {
                sectionsName.Add("usa");
                sectionsNameList.Remove("usa");
            }
            if (sectionsNameList.Contains("united_kingdom"))
            {
                sectionsName.Add("united_kingdom");
                sectionsNameList.Remove("united_kingdom");
            }
            if (sectionsNameList.Contains("canada"))
            {
                sectionsName.Add("canada");
                sectionsNameList.Remove("canada");
            }
            if (sectionsNameList.Contains("australia"))
            {
                sectionsName.Add("australia");
                sectionsNameList.Remove("australia");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("German"))
        {
            if (sectionsNameList.Contains("germany"))
            {
                sectionsName.Add("germany");
                sectionsNameList.Remove("germany");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Czech"))
        {
            if (sectionsNameList.Contains("czech_republic"))
            {
                sectionsName.Add("czech_republic");
                sectionsNameList.Remove("czech_republic");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Italian"))
        {
            if (sectionsNameList.Contains("italy"))
            {
                sectionsName.Add("italy");
                sectionsNameList.Remove("italy");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Chinese") || Application.systemLanguage.ToString().Equals("ChineseSimplified") || Application.systemLanguage.ToString().Equals("ChineseTraditional"))
        {
            if (sectionsNameList.Contains("china"))
            {
                sectionsName.Add("china");
                sectionsNameList.Remove("china");
            }
            if (sectionsNameList.Contains("taiwan"))
            {
                sectionsName.Add("taiwan");
                sectionsNameList.Remove("taiwan");
            }
            if (sectionsNameList.Contains("hong_kong"))
            {
                sectionsName.Add("hong_kong");
                sectionsNameList.Remove("hong_kong");
            }
            if (sectionsNameList.Contains("singapore"))
            {
                sectionsName.Add("singapore");
                sectionsNameList.Remove("singapore");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Thai"))
        {
            if (sectionsNameList.Contains("thailandia"))
            {
                sectionsName.Add("thailandia");
                sectionsNameList.Remove("thailandia");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Japanese"))
        {
            if (sectionsNameList.Contains("japan"))
            {
                sectionsName.Add("japan");
                sectionsNameList.Remove("japan");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Korean"))
        {
            if (sectionsNameList.Contains("south_korea"))
            {
                sectionsName.Add("south_korea");
                sectionsNameList.Remove("south_korea");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Russian"))
        {
            if (sectionsNameList.Contains("russia"))
            {
                sectionsName.Add("russia");
                sectionsNameList.Remove("russia");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Turkish"))
        {
            if (sectionsNameList.Contains("turkey"))
            {
                sectionsName.Add("turkey");
                sectionsNameList.Remove("turkey");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Hungarian"))
        {
            if (sectionsNameList.Contains("hungary"))
            {
                sectionsName.Add("hungary");
                sectionsNameList.Remove("hungary");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Swedish"))
        {
            if (sectionsNameList.Contains("sweden"))
            {
                sectionsName.Add("sweden");
                sectionsNameList.Remove("sweden");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Polish"))
        {
            if (sectionsNameList.Contains("poland"))
            {
                sectionsName.Add("poland");
                sectionsNameList.Remove("poland");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Finnish"))
        {
            if (sectionsNameList.Contains("finland"))
            {
                sectionsName.Add("finland");
                sectionsNameList.Remove("finland");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Dutch"))
        {
            if (sectionsNameList.Contains("netherlands"))
            {
                sectionsName.Add("netherlands");
                sectionsNameList.Remove("netherlands");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Danish"))
        {
            if (sectionsNameList.Contains("denmark"))
            {
                sectionsName.Add("denmark");
                sectionsNameList.Remove("denmark");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Romanian"))
        {
            if (sectionsNameList.Contains("romania"))
            {
                sectionsName.Add("romania");
                sectionsNameList.Remove("romania");
            }
        }
        else if (Application.systemLanguage.ToString().Equals("Indonesian"))
        {
            if (sectionsNameList.Contains("indonesia"))
            {
                sectionsName.Add("indonesia");
                sectionsNameList.Remove("indonesia");
            }
        }

        // The three top lists follow the language sections and come before all remaining
        // countries.
        if(sectionsNameList.Contains("tops"))
        {
            sectionsName.Add("tops");
            sectionsNameList.Remove("tops");
        }

        if (sectionsNameList.Contains("tops_games"))
        {
            sectionsName.Add("tops_games");
            sectionsNameList.Remove("tops_games");
        }

        if (sectionsNameList.Contains("tops_music"))
        {
            sectionsName.Add("tops_music");
            sectionsNameList.Remove("tops_music");
        }

        // Whatever is left keeps the order of the player data's sections array.
        for(int i = 0; i < sectionsNameList.Count; i ++)
        {
            sectionsName.Add(sectionsNameList[i]);
        }
    }

    /// <summary>
    /// The dropdown position is passed as the language index, then every visible label is
    /// rewritten.
    /// </summary>
    public void ChangeLanguageDropdown()
    {
        //Change language on click from dropdown
        Singleton<MultipleLanguageDatabase>.Instance.ChangeLanguage(dropdownLanguage.value);
        UpdateLanguage();
    }

    public void ChangeQualityDropdown()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("quality", dropdownQuality.value);
    }

    /// <summary>
    /// Records the chosen section and its play count and saves them before leaving for the Game
    /// scene, so the Game scene and the next menu ordering see the change.
    /// </summary>
    public void Play(int section)
    {
        PlayerDataControll.instance.currentSection = section;
        PlayerDataControll.instance.sectionsMostPlayed[section]++;
        PlayerDataControll.instance.SavePlayerData();
        LoadScene.instance.ChangeScenery("Game");
    }

    //Download the images (thumbnails)
    IEnumerator DownloadImage(Image image, string link, string id, int section)
    {
        // Lists the section's download folder, which holds the data file and cached thumbnails.
        string[] files = Directory.GetFiles(Application.persistentDataPath + "/" + PlayerDataControll.instance.sections[section]);
        List<string> filesList = new List<string>(files);

        // The data file is not an image, so it is removed from the candidate list.
        filesList.Remove(Path.Combine(Application.persistentDataPath + "/" + PlayerDataControll.instance.sections[section], "data"));

        // With more than two cached thumbnails, a random one is shown from disk and no download
        // happens. Otherwise the given link is downloaded.
        if (filesList.Count > 2)
        {
            int random = Random.Range(0, filesList.Count);
            byte[] bytes = File.ReadAllBytes(filesList[random]);

            // The 2x2 size is only a placeholder; LoadImage replaces the size and pixels with
            // those of the file.
            Texture2D texture2d = new Texture2D(2, 2);
            texture2d.LoadImage(bytes);

            Sprite sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));

            image.sprite = sprite;

            // White removes the section-color tint, so the sprite shows in its own colors.
            image.color = Color.white;
        }
        else
        {
            // On a download error, nothing changes and the panel keeps its section color.
            var www = new WWW(link);

            yield return www;

            if (www.error == null)
            {
                Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));

                image.sprite = sprite;

                image.color = Color.white;

                // The downloaded texture is cached as JPG under the question id, which grows the
                // cache toward the threshold checked above.
                byte[] bytes = www.texture.EncodeToJPG();
                string dataPath = Path.Combine(Application.persistentDataPath + "/" + PlayerDataControll.instance.sections[section], id);
                File.WriteAllBytes(dataPath, bytes);
            }
        }
    }

    //Hide in home game ad component
    public void HideGameAds()
    {
        // Any exception from the ad component is ignored.
        try
        {
            InHomeGameAds.instance.HideGameAds();
        }
        catch (System.Exception e)
        {
        }
    }

    //Open the menu to test the mediations used in the game
    public void HeyZapDebug()
    {
        Heyzap.HeyzapAds.ShowMediationTestSuite();
    }

    public void ExitGame()
    {
        // The exit dialog is shown and ExitGameResult receives the chosen button.
        MobileNativeDialog dialog = new MobileNativeDialog(Singleton<MultipleLanguageDatabase>.Instance.dialogExitGameTitle,
            Singleton<MultipleLanguageDatabase>.Instance.dialogExitGameMessage,
            Singleton<MultipleLanguageDatabase>.Instance.yes,
            Singleton<MultipleLanguageDatabase>.Instance.no);
        dialog.OnComplete += ExitGameResult;
    }

    private void ExitGameResult(MNDialogResult result)
    {
        switch (result)
        {
            // Player data is saved before Application.Quit so progress is kept. The other button
            // only closes the dialog.
            case MNDialogResult.BUTTON_0:
                PlayerDataControll.instance.SavePlayerData();
                Application.Quit();
                break;
            case MNDialogResult.BUTTON_1:
                break;
        }
    }

    //Button change language
    public void ChangeLanguage()
    {
        Singleton<MultipleLanguageDatabase>.Instance.ChangeLanguage();
    }

    public void OpenRanking(int index)
    {
        // The leaderboard is picked by the section name at this index in the player data's
        // sections array.
        GameServicesManager.instance.ShowLeaderBoardUI(PlayerDataControll.instance.sections[index]);
    }

    public void NoAdsButton()
    {
        IAPManager.instance.BuyProduct("no_ads");
    }

    public void RestoreButton()
    {
        IAPManager.instance.RestorePurchase();
    }

    public void OpenSavedGames()
    {
        GameServicesManager.instance.ShowSavedGamesUI();
    }

    public void PrivacyButton()
    {
        Application.OpenURL("http://studio.example/legal/");
    }

    public void MoreGamesButton()
    {
        ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
    }

    public void UpdateDatabaseButton()
    {
        System.DateTime whenDownloaded = System.DateTime.FromBinary(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetLong("downloadData"));
        System.DateTime now = System.DateTime.Now;
        // A new download is allowed only when the stored download day differs from today, or when
        // no download time exists. Otherwise a message explains that the database was already
        // updated.
        if (whenDownloaded.Date != now.Date || !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("downloadData"))
        {
            DownloadData.instance.RequestDownloads();
            animatorUpdate.SetBool("Rotate", true);
        }
        else
        {
            MobileNativeMessage dialog = new MobileNativeMessage(Singleton<MultipleLanguageDatabase>.Instance.updateDatabase, Singleton<MultipleLanguageDatabase>.Instance.dialogUpdateDatabase);
        }
    }

    /// <summary>
    /// The flag and the animator trigger change together, and Update relies on the flag.
    /// </summary>
    public void OpenModalSettings()
    {
        modalSettingsOpenned = true;
        animatorModalSettings.SetTrigger("Show");
    }

    public void CloseModalSettings()
    {
        modalSettingsOpenned = false;
        animatorModalSettings.SetTrigger("Hide");
    }

    /// <summary>
    /// Rewrites every localized label after a language change, including the panel labels and the
    /// quality options, without rebuilding the panels.
    /// </summary>
    private void UpdateLanguage()
    {
        SetTexts();
        SetLastUpdateText();

        for(int i = 0; i < sections.Count; i ++)
        {
            int index = sectionsDictionaryName[sectionsName[i]];
            sections[i].textName.text = Singleton<MultipleLanguageDatabase>.Instance.sectionsName[index];
            sections[i].textRanking.text = Singleton<MultipleLanguageDatabase>.Instance.ranking;
            sections[i].textPlay.text = Singleton<MultipleLanguageDatabase>.Instance.play;
            sections[i].textHighScore.text = Singleton<MultipleLanguageDatabase>.Instance.highScore + ": " + PlayerDataControll.instance.highScore[index];
        }

        dropdownQuality.options[0].text = Singleton<MultipleLanguageDatabase>.Instance.low + " (144px)";
        dropdownQuality.options[1].text = Singleton<MultipleLanguageDatabase>.Instance.medium + " (256px)";
        dropdownQuality.options[2].text = Singleton<MultipleLanguageDatabase>.Instance.high + " (512px)";
        // Renaming an option does not redraw the dropdown's caption, so the caption is set by hand
        // from the selected option.
        dropdownQuality.captionText.text = dropdownQuality.options[dropdownQuality.value].text;
    }
}

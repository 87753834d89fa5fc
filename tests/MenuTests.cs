/*
 * Checks the menu's texts, its section order, language and quality choices, and Escape handling,
 * reading the printed screen and controller state after each typed command.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuShowsEverySectionAndItsTexts()
    {
        // The captured error output is cleared first, so the final check sees only errors written
        // during this start.
        Game.errors.GetStringBuilder().Clear();
        string screen = Game.Start();
        // On a fresh start, all 33 sections show a high score of 0.
        Assert.Equal(33, Regex.Matches(screen, "textHighScore: High score: 0").Count);
        Assert.Contains("textName: Top music", screen);
        Assert.Contains("textSubtitle: Who has more subscribers?", screen);
        Assert.Contains("textRemoveAds: Remove ads", screen);
        Assert.Equal("", Game.errors.ToString());
    }

    [Fact]
    public void SectionsPlayedMoreThanTwiceThenDeviceLanguageThenTops()
    {
        // Play counts 5 and 3 at slots 16 and 12 move those sections first, highest first. Brazil
        // comes next for a Portuguese device, then the tops sections. Slot 3, with only 2 plays,
        // is not moved up.
        Game.Start(SystemLanguage.Portuguese);
        PlayerDataControll.instance.sectionsMostPlayed[16] = 5;
        PlayerDataControll.instance.sectionsMostPlayed[12] = 3;
        PlayerDataControll.instance.sectionsMostPlayed[3] = 2;
        PlayerDataControll.instance.SavePlayerData();
        Game.Restart();
        Assert.Equal(new[] { "japan", "italy", "brazil", "tops", "tops_games", "tops_music", "usa", "france" }, MenuController.instance.sectionsName.Take(8));
    }

    [Fact]
    public void LanguageChoiceRetextsTheMenuAndTheButtonMovesToTheNext()
    {
        Game.Start();
        Game.Type("tap CloseAd");
        Game.Type("tap Settings");
        // Option 2 retexts the subtitle, the section names and the quality dropdown in Portuguese.
        string screen = Game.Type("choose Language 2");
        Assert.Contains("textSubtitle: Quem tem mais inscritos?", screen);
        Assert.Contains("textName: EUA", screen);
        Assert.Contains("Quality dropdown: Alta (512px)", screen);
        Game.Type("tap CloseSettings");
        // The ChangeLanguage button moves to the next language, Spanish, and the dropdown caption
        // follows.
        Assert.Contains("textSubtitle: ¿Quién tiene más suscriptores?", Game.Type("tap ChangeLanguage"));
        Assert.Equal("Español", MenuController.instance.dropdownLanguage.captionText.text);
    }

    [Fact]
    public void WebLanguageSkipsCommentsAndRepeatedNames()
    {
        // The XML holds a comment and two entries named "play"; the comment is skipped and the
        // first value is kept.
        MultipleLanguage language = new MultipleLanguage("<?xml version=\"1.0\"?><strings><!-- menu --><s name=\"play\">Play</s><s name=\"play\">Again</s></strings>", true);
        Assert.Equal("Play", language.getString("play"));
    }

    [Fact]
    public void FirstStartSwitchesToTheDeviceLanguageOnce()
    {
        // The first start follows the device's Italian. After English is chosen, the restart stays
        // in English, so the device-language switch happens only once.
        Assert.Contains("Chi ha più iscritti?", Game.Start(SystemLanguage.Italian));
        Game.Type("tap CloseAd");
        Game.Type("tap Settings");
        Game.Type("choose Language 1");
        Assert.Contains("Who has more subscribers?", Game.Restart());
    }

    [Fact]
    public void ImageQualityIsHighFirstAndKept()
    {
        Game.Start();
        // Quality starts at High; choosing option 1 (Low) survives a restart.
        Assert.Equal("High (512px)", MenuController.instance.dropdownQuality.captionText.text);
        Game.Type("tap CloseAd");
        Game.Type("tap Settings");
        Game.Type("choose Quality 1");
        Game.Restart();
        Assert.Equal("Low (144px)", MenuController.instance.dropdownQuality.captionText.text);
    }

    [Fact]
    public void EscapeClosesTheAdThenSettingsThenAsksToExitAndYesSaves()
    {
        Game.Start();
        // Escape closes the ad first, then the settings modal, and only then asks to exit.
        Game.Type("escape");
        Assert.False(InHomeGameAds.instance.ModalIsOpenned());
        Game.Type("tap Settings");
        Game.Type("escape");
        Assert.False(MenuController.instance.modalSettingsOpenned);
        Assert.Contains("dialog: Exit", Game.Type("escape"));
        Game.Type("no");
        Assert.False(Engine.quit);
        // The high score is changed without SavePlayerData, so finding 7 after the restart shows
        // that answering yes to exit saved the data.
        PlayerDataControll.instance.highScore[4] = 7;
        Game.Type("escape");
        Assert.Contains("(the game quit)", Game.Type("yes"));
        Game.Restart();
        Assert.Equal(7, PlayerDataControll.instance.highScore[4]);
    }
}

/*
 * Checks how each start downloads every section's data into the device's data folder, records the
 * day in the "downloadData" preference, and falls back to bundled data when a downloaded copy
 * cannot be read. Game.Start gives each test a new data folder, while Game.Restart reloads the
 * menu over the same folder, so a restart sees exactly what the earlier start wrote.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

public class DataTests
{
    [Fact]
    public void FullRoundWritesEverySectionAndTheStamp()
    {
        // The expected stamp is built from today's date as dd/MM/yyyy, so the start and this
        // assertion must fall on the same day.
        Assert.Contains("textLastUpdate: Last update: " + DateTime.Now.ToString("dd/MM/yyyy"), Game.Start());
        Assert.All(PlayerDataControll.instance.sections, s => Assert.True(File.Exists(Game.Data(s, "data"))));
        // GetValueOrDefault gives false when "Rotate" was never set, so the check passes whether
        // the flag is cleared or absent.
        Assert.False(MenuController.instance.animatorUpdate.bools.GetValueOrDefault("Rotate"));
    }

    [Fact]
    public void FailedSectionLeavesNoStampAndTheNextStartTriesAgain()
    {
        // Every served file except the one ending in "usa.json" is copied to a new folder, so only
        // the usa section fails to download.
        string served = Game.server.folder, folder = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in Directory.GetFiles(served).Where(f => !f.EndsWith("usa.json")))
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        Game.server.folder = folder;
        try
        {
            // A single failed section must leave both the stamp text and the "downloadData" key
            // unset.
            Assert.DoesNotContain("textLastUpdate", Game.Start());
            Assert.False(ObscuredPrefs.HasKey("downloadData"));
        }
        finally
        {
            // Restored in finally so later tests see the full set of files even if an assertion
            // throws.
            Game.server.folder = served;
        }
        // Restart keeps the same data folder, and with the full server back, this start retries
        // and writes the key.
        Game.Restart();
        Assert.True(ObscuredPrefs.HasKey("downloadData"));
    }

    [Fact]
    public void SecondStartTheSameDayDownloadsNothing()
    {
        Game.Start();
        // The usa file is overwritten with marker text; a same-day restart must not download
        // again, so the marker survives.
        File.WriteAllText(Game.Data("usa", "data"), "kept");
        Game.Restart();
        Assert.Equal("kept", File.ReadAllText(Game.Data("usa", "data")));
    }

    [Fact]
    public void BrokenDownloadedCopyFallsBackToTheBundledData()
    {
        Game.Start();
        File.WriteAllText(Game.Data("usa", "data"), "{\"questions\":[{\"channel\":\"Downloaded\",\"subscribers\":\"1\"}]}");
        Assert.Equal("Downloaded", LoadData.GetData("usa")[0].channel);
        // Non-JSON text and an empty file both make GetData return the bundled list instead of the
        // broken copy.
        File.WriteAllText(Game.Data("usa", "data"), "<html>not json");
        Assert.Equal("WWE", LoadData.GetData("usa")[0].channel);
        File.WriteAllText(Game.Data("usa", "data"), "");
        Assert.Equal("WWE", LoadData.GetData("usa")[0].channel);
    }

    [Fact]
    public void UpdateButtonDownloadsOnlyWhenTheStampIsNotFromToday()
    {
        Game.Start();
        Game.Type("tap CloseAd");
        Assert.Contains("dialog: Update database | The database can be updated once a day.", Game.Type("tap Update"));
        Game.Type("ok");
        // The stamp is moved back one day in DateTime.ToBinary form, and the usa file is deleted
        // so that a new download shows up as the file reappearing.
        ObscuredPrefs.SetLong("downloadData", DateTime.Now.AddDays(-1).ToBinary());
        File.Delete(Game.Data("usa", "data"));
        Assert.DoesNotContain("dialog:", Game.Type("tap Update"));
        Assert.True(File.Exists(Game.Data("usa", "data")));
        Assert.Equal(DateTime.Today, DateTime.FromBinary(ObscuredPrefs.GetLong("downloadData")).Date);
    }

    [Fact]
    public void ThumbnailsAreCachedAndACachedOneIsShownOnceThereAreMoreThanTwo()
    {
        Game.Start();
        Assert.Single(Directory.GetFiles(Game.Data("tops")), f => !f.EndsWith("data"));
        // Three more files are added so the folder holds more than two cached images; after the
        // restart, the sprite shown must match the bytes of one file in the folder.
        foreach (string name in new[] { "a", "b", "c" })
            File.WriteAllText(Game.Data("tops", name), name);
        Game.Restart();
        byte[] shown = MenuController.instance.sections[MenuController.instance.sectionsName.IndexOf("tops")].image.sprite.texture.EncodeToJPG();
        Assert.Contains(Directory.GetFiles(Game.Data("tops")), f => File.ReadAllBytes(f).SequenceEqual(shown));
    }
}

/*
 * Tests storage persistence, statistics copying, singleton lookup, setting listeners and
 * localization, each on the fresh engine and empty data folder that EngineTest gives every test.
 * The storage tests save, destroy the component and make a new one, so each check reads back only
 * what reached the file in DataPath. The remaining tests set up one component with Make and check
 * a single result.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests : EngineTest
{
    [Fact]
    public void StorageSavesEncryptedAndAFreshLoadReturnsTheValues()
    {
        // Make wakes the component only after setup, so this ACEStorage loads whatever file
        // DataPath holds at that moment.
        var storage = Make<ACEStorage>();
        ACEStorage.SetValue(42, "answer", storage);
        ACEStorage.Save();
        // Single fails the test if the save wrote no file or several files with this name, so the
        // file name is checked as well.
        var file = Directory.GetFiles(DataPath, "storage_internal_common").Single();
        // The key must not appear as plain text anywhere in the saved file.
        Assert.DoesNotContain("answer", File.ReadAllText(file));

        // DestroyImmediate removes the old instance at once, so the next Make creates a separate
        // storage that can answer only from the saved file.
        Object.DestroyImmediate(storage.gameObject);
        storage = Make<ACEStorage>();
        int value;
        Assert.True(ACEStorage.GetValue("answer", storage, out value));
        Assert.Equal(42, value);

        // Deleted values stay deleted after the next save and load
        ACEStorage.DeleteAll();
        // DeleteAll alone changes only the loaded values; this Save writes the emptied state so
        // the next load finds no key.
        ACEStorage.Save();
        Object.DestroyImmediate(storage.gameObject);
        storage = Make<ACEStorage>();
        Assert.False(ACEStorage.HasValue("answer", storage));
    }

    [Fact]
    public void ATruncatedSaveFileIsNotLoadedAndTheStorageGoesOn()
    {
        var storage = Make<ACEStorage>();
        ACEStorage.SetValue(42, "answer", storage);
        ACEStorage.Save();
        var file = Path.Combine(DataPath, "storage_internal_common");
        // Keeps only the first 20 characters of the saved file, so the load that follows gets an
        // incomplete file.
        File.WriteAllText(file, File.ReadAllText(file).Substring(0, 20));

        Object.DestroyImmediate(storage.gameObject);
        storage = Make<ACEStorage>();
        // Loading the broken file leaves no values but must not stop the storage.
        Assert.False(ACEStorage.HasValue("answer", storage));
        ACEStorage.SetValue(7, "answer", storage);
        // Saving again under the common file name must succeed over the truncated file.
        Assert.True(ACEStorage.Save(ACEStorage.CommonStorageFilename));
    }

    [Fact]
    public void StatisticsCopyTheirCountsAndSkipTheComputedPercentages()
    {
        var stats = new User.Statistics();
        // One correct answer gives a correct count of 1 out of 1 answers.
        stats.AddAnswer(new Question("a", "b"), true);
        var copy = new User.Statistics();
        copy.SetData(stats);
        Assert.Equal(1, copy.CorrectCount);
        // The copy's percentage reads 100, worked out from the single copied correct answer rather
        // than copied itself.
        Assert.Equal(100, copy.YesPercentage);
    }

    [Fact]
    public void MonoSingletonIsFoundInTheSceneOrCreatedOnce()
    {
        // With no handler in the scene, Instance creates one on a GameObject named
        // "_CoroutineHandler".
        var created = ACECoroutineHandler.Instance;
        Assert.Equal("_CoroutineHandler", created.name);
        // A second access returns the same object instead of creating another.
        Assert.Same(created, ACECoroutineHandler.Instance);

        Object.DestroyImmediate(created.gameObject);
        // Once the created handler is gone, a handler already in the scene under another name is
        // found and returned.
        var placed = Make<ACECoroutineHandler>(name: "Placed");
        Assert.Same(placed, ACECoroutineHandler.Instance);
    }

    [Fact]
    public void SettingNotifiesItsListenersOfAChange()
    {
        var settings = Make<GameSettings>();
        Color? seen = null;
        settings.RegisterListener("ThemeColor", (property, value) => seen = (Color)value);
        // Setting GameColor notifies the ThemeColor listener with the colour parsed from "ff0000",
        // which must equal Color.red.
        settings.GameColor = new BuyableColor { Id = "c", Color = "ff0000" };
        Assert.Equal(Color.red, seen);
    }

    [Fact]
    public void LocalizationReadsTheLanguageFileAndInsertsValues()
    {
        var file = Path.Combine(DataPath, "Strings.en.resx");
        // A minimal resx file with one schema element and one data entry whose value holds two
        // format placeholders.
        File.WriteAllText(file, "<root><xsd:schema xmlns:xsd=\"x\"></xsd:schema><data name=\"hello\"><value>Hello {0}, {1} coins</value></data></root>");
        // m_Languages is set before the manager wakes, so the English file is the one it loads.
        Make<ACELocalizationManager>(m => Set(m, "m_Languages", new System.Collections.Generic.List<ACELocalizationManager.ACELanguage>
        {
            new ACELocalizationManager.ACELanguage(SystemLanguage.English) { Filepath = file }
        }));
        // GetString fills {0} and {1} with the extra arguments in order.
        Assert.Equal("Hello Bob, 5 coins", ACELocalizationManager.GetString("hello", "Bob", 5));
        Assert.Equal("en", ACELocalizationManager.Instance.CurrentLanguage.LanguageCode);
        // An unknown key gives the text "Not found!" and not null or the key itself.
        Assert.Equal("Not found!", ACELocalizationManager.GetString("missing"));
    }
}

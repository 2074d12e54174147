using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests : EngineTest
{
    [Fact]
    public void StorageSavesEncryptedAndAFreshLoadReturnsTheValues()
    {
        var storage = Make<ACEStorage>();
        ACEStorage.SetValue(42, "answer", storage);
        ACEStorage.Save();
        var file = Directory.GetFiles(DataPath, "storage_internal_common").Single();
        Assert.DoesNotContain("answer", File.ReadAllText(file));

        Object.DestroyImmediate(storage.gameObject);
        storage = Make<ACEStorage>();
        int value;
        Assert.True(ACEStorage.GetValue("answer", storage, out value));
        Assert.Equal(42, value);
    }

    [Fact]
    public void MonoSingletonIsFoundInTheSceneOrCreatedOnce()
    {
        var created = ACECoroutineHandler.Instance;
        Assert.Equal("_CoroutineHandler", created.name);
        Assert.Same(created, ACECoroutineHandler.Instance);

        Object.DestroyImmediate(created.gameObject);
        var placed = Make<ACECoroutineHandler>(name: "Placed");
        Assert.Same(placed, ACECoroutineHandler.Instance);
    }

    [Fact]
    public void SettingNotifiesItsListenersOfAChange()
    {
        var settings = Make<GameSettings>();
        Color? seen = null;
        settings.RegisterListener("ThemeColor", (property, value) => seen = (Color)value);
        settings.GameColor = new BuyableColor { Id = "c", Color = "ff0000" };
        Assert.Equal(Color.red, seen);
    }

    [Fact]
    public void LocalizationReadsTheLanguageFileAndInsertsValues()
    {
        var file = Path.Combine(DataPath, "Strings.en.resx");
        File.WriteAllText(file, "<root><xsd:schema xmlns:xsd=\"x\"></xsd:schema><data name=\"hello\"><value>Hello {0}, {1} coins</value></data></root>");
        Make<ACELocalizationManager>(m => Set(m, "m_Languages", new System.Collections.Generic.List<ACELocalizationManager.ACELanguage>
        {
            new ACELocalizationManager.ACELanguage(SystemLanguage.English) { Filepath = file }
        }));
        Assert.Equal("Hello Bob, 5 coins", ACELocalizationManager.GetString("hello", "Bob", 5));
        Assert.Equal("en", ACELocalizationManager.Instance.CurrentLanguage.LanguageCode);
        Assert.Equal("Not found!", ACELocalizationManager.GetString("missing"));
    }
}

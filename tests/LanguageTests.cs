/*
 * Checks that texts come from the file for the language in use and fall back to the default one
 * when none matches. One test runs the game with a German system locale that has no file; the
 * other writes English and German resx files and switches languages. A localize label and an
 * ACELocalizedString must both follow each switch, and a localized string no longer referenced
 * anywhere must be collectable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>Job 21: the texts come from the language file of the system language, else the default one.</summary>
public class LanguageTests : EngineTest
{
    [Fact]
    public void WithoutAFileForTheSystemLanguageTheDefaultOneIsUsedAndQuestionsStillCome()
    {
        // The player runs with a German system locale for which no language file exists.
        using (var player = new Player(DataPath, language: "de_DE.UTF-8"))
        {
            player.Send("tap ShopButton");
            var screen = player.Finish();
            Assert.Contains("MainScreen/GiftLabel: ", screen);
            // The shop title still comes from the default file.
            Assert.Contains("TopBar2/Title: Shop", screen);
        }
    }

    [Fact]
    public void LocalizedLabelsFollowAChangeOfLanguage()
    {
        var files = new Dictionary<string, string> { { "en", "Hello" }, { "de", "Hallo" } };
        var languages = new List<ACELocalizationManager.ACELanguage>();
        foreach (var pair in files)
        {
            var file = Path.Combine(DataPath, "Strings." + pair.Key + ".resx");
            File.WriteAllText(file, "<root><xsd:schema xmlns:xsd=\"x\"></xsd:schema><data name=\"hello\"><value>" + pair.Value + "</value></data></root>");
            languages.Add(new ACELocalizationManager.ACELanguage(pair.Key == "en" ? SystemLanguage.English : SystemLanguage.German) { Filepath = file });
        }
        // Languages are set before the manager wakes, and English is loaded first.
        Make<ACELocalizationManager>(m => Set(m, "m_Languages", languages));
        var label = Make<UILabel>(l => Set(l.gameObject.AddComponent<ACEUILocalizeLabel>(), "m_Key", "hello"));
        Assert.Equal("Hello", label.text);
        var title = new ACELocalizedString("hello");
        string changed = null;
        title.onChanged += (text, previous) => changed = text;
        // Switching to German updates the label and raises onChanged on the localized string.
        ACELocalizationManager.SetLanguage(SystemLanguage.German);
        Assert.Equal("Hallo", label.text);
        Assert.Equal("Hallo", changed);
        Assert.Equal("de", ACELocalizationManager.Instance.CurrentLanguage.LanguageCode);
        // French has no file, so the label returns to the English text.
        ACELocalizationManager.SetLanguage(SystemLanguage.French);
        Assert.Equal("Hello", label.text);

        // A localized string that nothing holds any more is let go
        var dropped = DroppedLocalizedString();
        // A collection, then finalizers, then a second collection, so nothing reachable only
        // through a finalizer remains.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        Assert.False(dropped.IsAlive);
        // Keeps title alive to this point, so its onChanged check stays valid and only the dropped
        // string can be collected.
        GC.KeepAlive(title);
    }

    /// <summary>
    /// NoInlining keeps the new string's only strong reference inside this call, so nothing holds
    /// it after the method returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static WeakReference DroppedLocalizedString() { return new WeakReference(new ACELocalizedString("hello")); }
}

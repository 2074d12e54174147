/*
 * Places framework components that the main scene does not use and checks each one's effect,
 * building it as a caller would: through Make, with serialized fields set by Set before the
 * component wakes. PlayerLoop.Run advances frames by the given seconds, so time-driven helpers
 * such as countdowns, tweens and incrementers are checked partway through and after their
 * duration. The private subclasses SelectableCell, Tabs and Streak record the callbacks their base
 * classes make, so the tests can count calls and check their order. Checks within one test follow
 * on from each other and share the objects made earlier in it.
 */
using System.Collections.Generic;
using ACE.Extensions.NGUI;
using ACE.UI.Layout;
using UnityEngine;
using Xunit;

/// <summary>Jobs 27-30: the framework's components that the main scene does not place, as a caller places them.</summary>
public class FrameworkTests : EngineTest
{
    [Fact]
    public void LayoutConstraintsGridRenderQueueAndLayerKeepTheirObjectsInPlace()
    {
        // The parent widget gets a size of 200 by 100 through its serialized size fields.
        var parent = Make<UIWidget>(w => { Set(w, "mWidth", 200); Set(w, "mHeight", 100); }, "Parent");
        var child = new GameObject("Child");
        child.transform.SetParent(parent.transform, false);
        child.AddComponent<UIWidget>();
        var handler = child.AddComponent<ACEUIConstraintHandler>();
        // The fill constraint gives the child the parent's full size once the constraints are
        // updated.
        handler.AddConstraintFillContainer();
        handler.UpdateConstraints(false);
        var widget = child.GetComponent<UIWidget>();
        Assert.Equal(new[] { 200, 100 }, new[] { widget.width, widget.height });
        parent.width = 300;
        // Changing the parent's width reaches the child at once, without running a frame.
        Assert.Equal(300, widget.width);

        // A relation keeps this rect's own value of the assigned attribute when it already holds
        var wide = new GameObject("Wide").AddComponent<UIWidget>();
        wide.transform.SetParent(parent.transform, false);
        wide.width = 400;
        wide.height = 50;
        // The relation receives Height and assigns Width, and the width is kept only while it is
        // at least the received value.
        var relation = wide.gameObject.AddComponent<ACEUIConstraintHandler>().AddConstraint();
        relation.Relation = AttributeRelation.EqualOrGreater;
        relation.AttributeReceived = ConstraintAttribute.Height;
        relation.AttributeAssigned = ConstraintAttribute.Width;
        // 400 already meets the relation, so the width stays as it is.
        Assert.Equal(400, wide.width);
        relation.Multiplier = 5;
        // With a multiplier of 5 the required width rises above 400, and the width is raised to
        // 500, which matches the parent's height of 100 times 5.
        Assert.Equal(500, wide.width);
        // After removal, changing the constant and toggling a constraint that belongs to no
        // handler must not throw.
        wide.GetComponent<ACEUIConstraintHandler>().RemoveConstraint(relation);
        relation.Constant = 5;
        var loose = new ACEUIConstraint();
        loose.Enabled = false;
        loose.Enabled = true;

        var grid = new ACEGrid();
        // Two columns of 30 and 40 and one row of 20: the second column starts at 2 + 30 + 5 = 37
        // and the grid is 2 + 30 + 5 + 40 = 77 wide.
        grid.SetupGrid(new[] { 30, 40 }, new[] { 20 }, 5, 0, 2);
        Assert.Equal(37f, grid.GetCell(0, 1).Rect.x);
        Assert.Equal(77f, grid.Size.x);
        // There is only one row, so a cell in row 1 does not exist.
        Assert.Null(grid.GetCell(1, 0));
        // One column and rows of 20 and 10 with 4 between them give a height of 20 + 4 + 10 = 34.
        grid.SetupGrid(new[] { 30 }, new[] { 20, 10 }, 0, 4);
        Assert.Equal(34f, grid.Size.y);

        var cell = Make<SelectableCell>();
        var gridCell = new ACEGridCell(0, 0, 1) { TableCell = cell };
        // Selecting the grid cell calls OnCellSelected on its table cell exactly once.
        gridCell.IsSelected = true;
        Assert.Equal(1, cell.Selected);

        // The renderer child is added before the modifier wakes, so it is among the renderers it
        // adjusts.
        var modifier = Make<ACERenderQueueModifier>(m =>
        {
            Set(m, "m_target", parent);
            new GameObject("Renderer").AddComponent<Renderer>().transform.SetParent(m.transform, false);
        });
        PlayerLoop.Run(0.1f);
        // After one frame the renderer's queue sits one above the target widget's draw call queue.
        Assert.Equal(parent.drawCall.renderQueue + 1, modifier.GetComponentInChildren<Renderer>().material.renderQueue);

        var forced = Make<ACEForceLayer>();
        // The layer is changed by name and applied on the next frame: "UI" is Unity's layer 5 and
        // "Default" is layer 0.
        forced.LayerName = "UI";
        forced.gameObject.layer = 0;
        PlayerLoop.Run(0.1f);
        Assert.Equal(5, forced.gameObject.layer);
        forced.LayerName = "Default";
        PlayerLoop.Run(0.1f);
        Assert.Equal(0, forced.gameObject.layer);
    }

    /// <summary>
    /// Counts how often the base class reports the cell as selected.
    /// </summary>
    private class SelectableCell : ACEUITableCell
    {
        public int Selected;
        protected override void OnCellSelected() { Selected++; }
    }

    /// <summary>
    /// Records each selected tab index in order and ignores changes of the tab count.
    /// </summary>
    private class Tabs : ACEUITabBar
    {
        public readonly List<int> Selected = new List<int>();
        protected override void OnTabItemSelected(ACEUITabItem tabItem, ACEUITabItem previousTabItem) { Selected.Add(tabItem.TabIndex); }
        protected override void OnCountChanged(int count) { }
    }

    [Fact]
    public void BehaviourHelpersCountTogglePlatformDisableAndSelectTabs()
    {
        var countdown = Make<ACEUICountdown>();
        bool finished = false;
        // A one-second countdown has called its callback once 1.5 seconds of frames have run.
        countdown.StartCounter(1f, () => finished = true);
        PlayerLoop.Run(1.5f);
        Assert.True(finished);

        var label = Make<UILabel>();
        // Two events at 0.5 and 0.2 both write to the same label.
        var events = Make<ACEUICountdown>(c => Set(c, "m_Events", new[] { CountdownEvent(label, 0.5f, "A"), CountdownEvent(label, 0.2f, "B") }));
        events.StartCounter(1f, null);
        // Stopping and starting again must begin the count over.
        events.StopCounter();
        events.StartCounter(1f, null);
        PlayerLoop.Run(0.7f);
        // 0.7 seconds after the second start the label must read "A", so the event for "B" has not
        // yet replaced it.
        Assert.Equal("A", label.text);

        // m_StartOnEnable starts the counter as soon as the component is enabled.
        var onEnable = Make<ACEUICountdown>(c => Set(c, "m_StartOnEnable", true));
        Assert.True(onEnable.enabled);
        // The running counter can be stopped and started again with a new callback and duration.
        onEnable.StopCounter();
        bool restarted = false;
        onEnable.StartCounter(0.5f, () => restarted = true);
        PlayerLoop.Run(1f);
        Assert.True(restarted);

        var disabled = Make<ACEDisableOnStart>();
        var forced = Make<ACEForceDisabled>();
        var platform = Make<StateByPlatform>(s => s.isActive = false);
        // A single frame deactivates all three objects.
        PlayerLoop.Run(0.1f);
        Assert.False(disabled.gameObject.activeSelf);
        Assert.False(forced.gameObject.activeSelf);
        Assert.False(platform.gameObject.activeSelf);

        // The toggler holds two widgets, with the first one current.
        var toggler = Make<ACEUIToggler>(t =>
        {
            var first = new GameObject("First"); first.AddComponent<UIWidget>();
            var second = new GameObject("Second"); second.AddComponent<UIWidget>();
            Set(t, "m_ToggleableObjects", new[] { first, second });
            Set(t, "m_CurrentGO", first);
        });
        GameObject toggledTo = null;
        toggler.onToggleFinished += go => toggledTo = go;
        // Toggles by object name with the animated flag set, and the listener gets the new object
        // once the toggle has finished.
        toggler.ToggleTo("Second", true);
        PlayerLoop.Run(1f);
        Assert.Equal("Second", toggledTo.name);
        // The index is the position of the new object in m_ToggleableObjects.
        Assert.Equal(1, toggler.CurrentGOIndex);

        // Two tab items with indices 0 and 1 are placed as children before the bar wakes.
        var tabs = Make<Tabs>(bar =>
        {
            Set(bar, "m_NrOfTabs", 2);
            for (int i = 0; i < 2; i++)
            {
                var item = new GameObject("Tab" + i).AddComponent<ACEUITabItem>();
                item.TabIndex = i;
                item.transform.SetParent(bar.transform, false);
            }
        });
        // Sends OnClick to the second tab item, as a click on it would.
        tabs.transform.GetChild(1).gameObject.SendMessage("OnClick");
        // Tab 0 is selected when the bar starts, then tab 1 by the click.
        Assert.Equal(new[] { 0, 1 }, tabs.Selected);
        Assert.True(tabs.SelectedTabItem.IsSelected);
    }

    /// <summary>
    /// Builds a countdown event whose label and default text are set as serialized data would set
    /// them.
    /// </summary>
    private static ACEUICountdownEvent CountdownEvent(UILabel label, float time, string text)
    {
        var e = new ACEUICountdownEvent { time = time, text = new ACELocalizedString() };
        Set(e, "m_Label", label);
        Set(e.text, "m_DefaultText", text);
        return e;
    }

    [Fact]
    public void DisplayHelpersCountALabelShowTheTopBarAgainAndTweenFromAPosition()
    {
        var coins = Make<ACEUILabelIncrementer>(i => Set(i, "m_Label", i.GetComponent<UILabel>()));
        // A duration of 0 sets the label at once, showing 2.5.
        coins.StartIncrement(2.5f, 0f, true, 1);
        Assert.Equal("2.5", coins.Label.text);
        // Adds 1 more over one second: halfway the label has changed, and after 1.5 seconds it
        // reads 2.5 + 1 = 3.5.
        coins.StartIncrement(1f, 1f, true, 1);
        PlayerLoop.Run(0.5f);
        Assert.True(coins.IsIncrementing);
        Assert.NotEqual("2.5", coins.Label.text);
        PlayerLoop.Run(1f);
        Assert.Equal("3.5", coins.Label.text);

        var bar = Make<ACEUITopBar>(t => Set(t, "m_Background", new GameObject("Background").AddComponent<UISprite>()));
        bar.Disable(true);
        // Disabling and then enabling with animation leaves the bar fully visible, with an alpha
        // of 1.
        bar.Enable(true);
        Assert.Equal(1f, bar.Widget.alpha);

        var moving = new GameObject("Moving");
        ((TweenPosition)null).Begin(moving, 1f, new Vector3(100, 0, 0), Vector3.zero);
        PlayerLoop.Run(0.5f);
        Assert.InRange(moving.transform.localPosition.x, 30f, 70f);
    }

    [Fact]
    public void InteractionHelpersCenterActivateReloadTexturesAndRelayoutTables()
    {
        var center = Make<UICenterOnChild>(c => new GameObject("Item").transform.SetParent(c.transform, false));
        var item = center.transform.GetChild(0);
        var onClick = Make<ACEUICenterOnClick>(c => c.Child = item);
        // Clicking makes the centering component center the given child.
        onClick.gameObject.SendMessage("OnClick");
        Assert.Equal(item.gameObject, center.centeredObject);

        var app = Make<ACEApp>(a => new GameObject("Counter").AddComponent<ACEUICountdown>().transform.SetParent(a.transform, false));
        var activate = Make<ACEActivateComponent>(a => Set(a, "m_ClassName", "ACEUICountdown"));
        // Setting SetAllActive enables every component of the type named in m_ClassName, including
        // the countdown under the app.
        activate.SetAllActive = true;
        Assert.True(app.GetComponentInChildren<ACEUICountdown>().enabled);

        var texture = new Texture2D(4, 4);
        // Registers the texture under this path for Resources to return.
        Resources.Register("Textures/Background", texture);
        var unload = Make<ACEAutoUnloadUITexture>(u =>
        {
            Set(u, "m_Texture", u.gameObject.AddComponent<UITexture>());
            Set(u, "m_TexturePath", "Textures/Background");
        });
        PlayerLoop.SendApplicationMessage("OnApplicationPause", true);
        PlayerLoop.SendApplicationMessage("OnApplicationPause", false);
        // After a pause and resume the UITexture holds the same registered texture again.
        Assert.Same(texture, unload.GetComponent<UITexture>().mainTexture);

        // The outer table holds an inner table and a plain row.
        var outer = Make<ACEUITableListenToChildTables>(t =>
        {
            var inner = new GameObject("Inner").AddComponent<UITable>();
            inner.transform.SetParent(t.transform, false);
            var row = new GameObject("Row").AddComponent<UIWidget>();
            row.transform.SetParent(t.transform, false);
        });
        PlayerLoop.Run(0.1f);
        var rowTransform = outer.transform.Find("Row");
        rowTransform.localPosition = new Vector3(0, 500, 0);
        outer.transform.Find("Inner").GetComponent<UITable>().Reposition();
        // The row was moved away by hand; repositioning the inner table must relayout the outer
        // one and move the row again.
        Assert.NotEqual(500f, rowTransform.localPosition.y);
    }

    /// <summary>
    /// Completes level n once Count reaches 2n, with progress Count × 100 / 2n, capped at 100.
    /// </summary>
    private class Streak : ACEAchievement
    {
        public int Count;
        public readonly List<int> Completed = new List<int>();
        protected override bool IsCompleted(int currentLevel, out int progressPercentage)
        {
            // For example, Count 1 at level 1 gives 100 / 2 = 50 percent.
            progressPercentage = Mathf.Min(100, Count * 100 / (currentLevel * 2));
            return Count >= currentLevel * 2;
        }
        protected override void OnCompleted(int currentLevel, int totalCompletion) { Completed.Add(currentLevel); }
        protected override void OnStart() { }
        protected override void OnReset() { }
        protected override void OnSave() { }
        protected override void OnLoad() { }
    }

    [Fact]
    public void AchievementManagerValidatesLevelsProgressAndCompletionAndSavesThem()
    {
        Make<ACEStorage>();
        // The object stays inactive until both components and their fields are set, so they wake
        // with those values.
        var go = new GameObject("Achievements");
        go.SetActive(false);
        var streak = go.AddComponent<Streak>();
        Set(streak, "m_NrOfLevels", 2);
        Set(streak, "m_UpdateDelayInSeconds", 0f);
        Set(streak, "m_AutoSave", true);
        var manager = go.AddComponent<ACEAchievementManager>();
        var completed = new List<ACEAchievement>();
        go.SetActive(true);
        manager.onAchievementCompleted += a => completed.Add(a);

        streak.Count = 1;
        PlayerLoop.Run(0.1f);
        Assert.Equal(50, streak.ProgressPercentage);
        // A count of 4 meets level 1 (2) and level 2 (4), so both levels complete within one
        // frame.
        streak.Count = 4;
        PlayerLoop.Run(0.1f);
        Assert.Equal(new[] { 1, 2 }, streak.Completed);
        Assert.True(streak.IsPermanentlyCompleted);
        Assert.NotEmpty(completed);
        // Once its only achievement is permanently completed, the manager reports none left.
        Assert.False(manager.HasAchievements);

        bool saved;
        ACEStorage.Save();
        // AutoSave has stored the completion flag under this key for the streak component.
        Assert.True(ACEStorage.GetValue("m_IsPermanentlyCompleted", streak, out saved) && saved);
    }

    [Fact]
    public void HelpersGiveStoreAndRedirectAddressesAndDoTheirSmallJobs()
    {
        Make<ACEPermissionHandler>(p =>
        {
            var url = new ACEPermissionHandler.AppStoreURL { IsSupported = true, FreemiumStoreURL = "market://free", PremiumStoreURL = "market://premium" };
            url.Platform = RuntimePlatform.Android;
            Set(p, "m_AppStoreURLs", new[] { url });
            Set(p, "m_SelectedPermissionLevel", ACEPermissionHandler.PermissionLevels.Premium);
        });
        // StoreURL returns the premium address because Premium is the selected level.
        Assert.Equal("market://premium", ACEPermissionHandler.StoreURL);
        Assert.Equal("https://redirectURL?to=freemium", ACEPermissionHandler.RedirectURL(ACEPermissionHandler.PermissionLevels.Freemium));

        var app = Make<ACEApp>();
        var label = new GameObject("Label").AddComponent<UILabel>();
        label.transform.SetParent(app.transform, false);
        var util = Make<ACELabelUtil>();
        // Setting AllEnabled to false disables the label under the ACEApp.
        util.AllEnabled = false;
        Assert.False(label.enabled);

        Make<ACEMemoryManager>().ReleaseMemory();
        // CreateEvent joins its parts with colons.
        Assert.Equal("Game:Answer:Total", ACEGAHandler.CreateEvent("Game", "Answer", "Total"));
        // ValidateRef returns true when the reference is missing and false when it is present.
        Assert.True(ACEDebug.ValidateRef(null, "missing"));
        Assert.False(ACEDebug.ValidateRef(label, "present"));

        var parent = new GameObject("Parent").transform;
        parent.localPosition = new Vector3(10, 0, 0);
        parent.localScale = new Vector3(2, 2, 1);
        // Center (1, 1) scaled by 2 and moved by 10 on x gives (12, 2); size (4, 2) scaled by 2
        // gives (8, 4).
        var bounds = ACEMath.BoundsToGlobal(new Bounds(new Vector3(1, 1, 0), new Vector3(4, 2, 0)), parent);
        Assert.Equal(new Vector3(12, 2, 0), bounds.center);
        Assert.Equal(new Vector3(8, 4, 0), bounds.size);

        var settings = Make<GameSettings>();
        var persistent = ACEReflectionUtil.GetProperties<ACESettingAttribute>(settings, a => ((ACESettingAttribute)a).IsPersistant);
        // Only the persistent settings are returned: GameColor and GameMode, in that order.
        Assert.Equal(new[] { "GameColor", "GameMode" }, persistent.ConvertAll(p => p.Name).ToArray());
    }
}

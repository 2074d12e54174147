/*
 * Builds the loader scene and the main scene in code. Build keeps the scene root inactive while it
 * adds the camera, the managers, the app with its screens, transitions and top bars, and the
 * dialog manager. It activates the root at the end, so the components wake only after all their
 * fields are set. Helpers return the components they create so later steps can link them: the
 * quest handler feeds the MyQuestions tab, and table cells and dialogs are made as inactive prefab
 * assets that are copied where needed. ServerUrl has to be assigned before Build runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ACE.Navigation;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The scenes, built in code as the editor would have saved them: scene 0 (the loader) and the main
/// scene with the UI root and camera, the app with its screens, transitions and top bars, the
/// managers, the dialogs and the prefabs, with the serialized fields that the game's jobs read.
/// </summary>
public static class MainScene
{
    /// <summary>The address of the game's web service that the server list points at.</summary>
    public static string ServerUrl;

    /// <summary>
    /// The loader holds only the plugin setup and the component that loads the main scene.
    /// </summary>
    public static void BuildLoader()
    {
        var loader = new GameObject("Loader");
        loader.AddComponent<PluginInit>();
        loader.AddComponent<LoadMainScene>();
    }

    public static void Build()
    {
        // The project's script execution order: LocalDB starts after the main screen has asked for its first questions.
        PlayerLoop.SetExecutionOrder(typeof(LocalDB), 100);
        // Nothing under this root wakes until SetActive(true) at the end, so the order of
        // component creation below does not decide which component's Awake sees which field.
        var scene = new GameObject("Main");
        scene.SetActive(false);
        var managers = Node("Managers", scene.transform);
        var uiRoot = Add<UIRoot>(Node("UI Root", scene.transform), "manualHeight", 1136);

        // The culling mask has only the UILayer bit set; a UILayer of 5 gives 1 << 5 = 32.
        var camera = Add<Camera>(Node("Camera", uiRoot), "cullingMask", 1 << UILayer);
        camera.tag = "MainCamera";
        Add<UICamera>(camera.gameObject);

        // Managers, storage first so that it loads before the others read it.
        Add<ACEStorage>(Node("Storage", managers));
        Add<ACELocalizationManager>(Node("Localization", managers), "m_UseSystemLanguage", true, "m_Languages", Languages());
        var server = Add<Server>(Node("Server", managers));
        ((List<ACEServer.ServerInfo>)Get(server, "m_Servers")).Add(new ACEServer.ServerInfo { Name = "Stand-in", IP = ServerUrl, DebugOnly = false });
        ThemeSettings = Add<GameSettings>(Node("GameSettings", managers));
        Add<ACECoroutineHandler>(Node("_CoroutineHandler", managers));
        Add<Pushwoosh>(Node("Pushwoosh", managers));
        Add<LocalDB>(Node("LocalDB", managers), "m_QuestionsDownloadThreshold", 10, "m_QuestionsAnsweredThreshold", 20);
        Add<StoreHandler>(Node("Store", managers));
        Add<FacebookHandler>(Node("Facebook", managers));
        Add<UserHandler>(Node("UserHandler", managers));
        Add<WIAdHandler>(Node("Ads", managers));
        Add<AppGradeServices>(Node("AppGrade", managers));
        Add<SpecialQuestionHandler>(Node("SpecialQuestions", managers),
            "m_DefaultFrequency", 7, "m_FirstQuestionDelay", 4,
            "m_QuestionOrdering", new List<Question.QuestionType>
            {
                Question.QuestionType.RateApp, Question.QuestionType.AdVideo, Question.QuestionType.GotoShop, Question.QuestionType.InviteFriends,
                Question.QuestionType.WriteQuestion, Question.QuestionType.AdInterstitial, Question.QuestionType.BuyCoinPack, Question.QuestionType.GotoLink
            },
            "m_QuestionSettings", SpecialSettings());
        // The web view is made inactive and turned into an asset, and CommentWebView receives it
        // as its prefab instead of using it as a live object in the scene.
        var webView = Add<UniWebView>(Node("WebView", managers, false));
        PlayerLoop.MakeAsset(webView.gameObject);
        Add<CommentWebView>(Node("CommentWebView", managers), "m_BaseUrl", "https://comments.example.com/question", "m_WebViewPrefab", webView);
        var quests = BuildQuests(managers);

        // The app under the UI root: screens, transitions and top bars.
        var app = Add<ACEApp>(Node("App", uiRoot));
        Add<UIPanel>(app.gameObject);
        var screens = Add<UIWidget>(Node("Screens", app));
        var transitions = Node("Transitions", screens, false);
        // The transition prefab is registered before any screen or transition is built.
        RegisterTransitionPrefab();

        var main = BuildMainScreen(screens, quests);
        var overview = BuildOverviewScreen(screens, quests);
        var comments = Screen<CommentsScreen>(screens, "CommentsScreen", "comments.title");
        var profile = Screen<ScreenProfile>(screens, "ProfileScreen", "profile.title");
        Wire(Add<UserListener>(profile.gameObject));

        // Only MainToOverview and MainToProfile have trigger buttons. CommentsToMain is passed
        // null and is held by both screens instead: MainScreen has it as m_TransitionToComments
        // and CommentsScreen as m_BackToMainTransition.
        var toOverview = Transition(transitions, "MainToOverview", main, overview, Button(main, "ShopButton", null, null));
        var toComments = Transition(transitions, "CommentsToMain", comments, main, null);
        var toProfile = Transition(transitions, "MainToProfile", main, profile, Button(main, "ProfileButton", null, null));
        Set(main.GetComponent<MainScreen>(), "m_TransitionToOverview", toOverview);
        Set(main.GetComponent<MainScreen>(), "m_TransitionToComments", toComments);
        Set(comments.GetComponent<CommentsScreen>(), "m_BackToMainTransition", toComments);

        var topBar1 = TopBar(app, "TopBar1");
        var topBar2 = TopBar(app, "TopBar2");
        // The navigation controller sits on the transitions node. Main is its root screen, and the
        // two top bars are given as the current bar and the incoming bar.
        Add<ACEUINavigationController>(transitions, "m_RootScreen", main, "m_ScreensQuitable", new ACEUIScreen[0],
            "m_ScreensNotQuitable", new ACEUIScreen[0], "m_TopBarBackground", Child<UISprite>(app, "TopBarBackground"),
            "m_TopBarCurrent", topBar1, "m_TopBarIn", topBar2);
        // The transitions node is activated only now that the controller's fields are filled.
        // Because the scene root is still inactive, nothing wakes yet.
        transitions.SetActive(true);

        // The dialog manager is added last, with every dialog prefab. GetDialog<T> is what
        // FacebookHandler and StoreHandler use to show these dialogs.
        Add<ACEDialogManager>(Node("DialogManager", managers), "m_Dialogs", BuildDialogs(),
            "m_NoInternetTitle", new ACELocalizedString("dialog.interneterror.title"), "m_NoInternetDescription", new ACELocalizedString("dialog.interneterror.description"));
        scene.SetActive(true);
    }

    /// <summary>
    /// Each .resx file in the Localization folder next to the app becomes one language. For
    /// example, "Strings.de.resx" gives the name "Strings.de", then "de", then English name
    /// "German", then SystemLanguage.German. "zh-Hans" gives "Chinese (Simplified)", then
    /// "Chinese". A file name without a dot throws IndexOutOfRangeException, a first word that no
    /// SystemLanguage member has makes Enum.Parse throw, and a missing folder makes GetFiles throw.
    /// </summary>
    private static List<ACELocalizationManager.ACELanguage> Languages()
    {
        var languages = new List<ACELocalizationManager.ACELanguage>();
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Localization"), "*.resx"))
        {
            var code = Path.GetFileNameWithoutExtension(file).Split('.')[1];
            var culture = new System.Globalization.CultureInfo(code).EnglishName.Split(' ')[0];
            var language = new ACELocalizationManager.ACELanguage((SystemLanguage)Enum.Parse(typeof(SystemLanguage), culture));
            language.Filepath = file;
            languages.Add(language);
        }
        return languages;
    }

    /// <summary>
    /// Each QuestionType whose value is greater than Normal gets one active entry that stops after
    /// a yes but not after a no. Normal and any values below it get none.
    /// </summary>
    private static List<SpecialQuestion.SpecialSettings> SpecialSettings()
    {
        var settings = new List<SpecialQuestion.SpecialSettings>();
        foreach (Question.QuestionType type in Enum.GetValues(typeof(Question.QuestionType)))
            if (type > Question.QuestionType.Normal)
                settings.Add(new SpecialQuestion.SpecialSettings { Type = type, IsActive = true, StopAfterYes = true, StopAfterNo = false });
        return settings;
    }

    private static WIQuestHandler BuildQuests(GameObject managers)
    {
        var handler = Add<WIQuestHandler>(Node("Quests", managers));
        // The arguments are component type, quest kind, key, reward and max repeats. The key
        // "share" yields "quest.share.title", "quest.share.description" and the icon
        // "ic_quest_share". Every quest gets the same color.
        Func<Type, Quest.QuestType, string, int, int, Quest> quest = (type, kind, key, reward, repeat) =>
        {
            var q = (Quest)Node(type.Name, handler).AddComponent(type);
            Set(q, "m_Type", kind); Set(q, "m_TitleKey", "quest." + key + ".title"); Set(q, "m_DescriptionKey", "quest." + key + ".description");
            Set(q, "m_IconName", "ic_quest_" + key); Set(q, "m_Color", new Color(0.2f, 0.6f, 0.9f)); Set(q, "m_RewardAmount", reward); Set(q, "m_MaxRepeatCount", repeat);
            return q;
        };
        // The daily question quest is kept in its own handler field and is not part of m_Quests.
        Set(handler, "m_DailyQuestionQuest", quest(typeof(DailyQuestionQuest), Quest.QuestType.Daily, "dailyquestion", 1, 1));
        // The share quest is a daily quest with reward 5 and at most 3 repeats. It also sets
        // m_RepeatCountTilLessReward to 2 and m_LessRewardAmount to 2.
        var share = quest(typeof(ShareOnFacebookQuest), Quest.QuestType.Daily, "share", 5, 3);
        Set(share, "m_RepeatCountTilLessReward", 2);
        Set(share, "m_LessRewardAmount", 2);
        Set(handler, "m_ShareOnFacebookQuest", share);
        // BuildMyQuestionsTab later finds the ConnectFacebookQuest in this list, so that entry
        // must stay in it.
        Set(handler, "m_Quests", new List<Quest>
        {
            quest(typeof(ConnectFacebookQuest), Quest.QuestType.Once, "connect", 50, 1),
            quest(typeof(LikeOnFacebookQuest), Quest.QuestType.Once, "like", 20, 1),
            Invite(quest(typeof(InviteFriendsQuest), Quest.QuestType.Daily, "invite", 10, 1)),
            quest(typeof(RateUsQuest), Quest.QuestType.Once, "rate", 30, 1),
            quest(typeof(WatchVideoQuest), Quest.QuestType.Daily, "watchvideo", 15, 5),
            quest(typeof(ClickAdQuest), Quest.QuestType.Daily, "clickad", 5, 3),
        });
        return handler;
    }

    private static Quest Invite(Quest quest)
    {
        Set(quest, "m_MinInviteForQuestComplete", 1);
        Set(quest, "m_MaxReward", 50);
        return quest;
    }

    /// <summary>
    /// The returned value is the ACEUIScreen, not T. Callers reach the screen's own component
    /// through GetComponent&lt;T&gt;.
    /// </summary>
    private static ACEUIScreen Screen<T>(Component parent, string name, string titleKey) where T : Component
    {
        var go = Node(name, parent);
        var screen = Add<ACEUIScreen>(go, "m_Title", new ACELocalizedString(titleKey));
        Add<T>(go);
        return screen;
    }

    private static void RegisterTransitionPrefab()
    {
        var prefab = new GameObject("ACEUINavigationTransitionPrefab");
        prefab.SetActive(false);
        Add<ACEUINavigationTransition>(prefab, "m_Trigger", AnimationOrTween.Trigger.OnClick, "m_TriggerDirection", NavigationDirection.Backward);
        Resources.Register("_Prefabs/ACEUINavigationTransitionPrefab", prefab);
    }

    /// <summary>
    /// The trigger may be null, as it is for CommentsToMain.
    /// </summary>
    private static ACEUINavigationTransition Transition(GameObject parent, string name, ACEUIScreen from, ACEUIScreen to, UIButton trigger)
    {
        return Add<ACEUINavigationTransition>(Node(name, parent.transform), "m_FromScreen", from, "m_ToScreen", to,
            "m_TriggerButton", trigger, "m_Trigger", AnimationOrTween.Trigger.OnClick);
    }

    private static ACEUITopBar TopBar(Component parent, string name)
    {
        var bar = Add<ACEUITopBar>(Node(name, parent));
        // The back button and both hooks are assigned directly, while the label, background and
        // loading node are set by field name.
        bar.m_BackButton = Button(bar, "BackButton", null, null);
        bar.m_LeftHook = Node("LeftHook", bar).transform;
        bar.m_RightHook = Node("RightHook", bar).transform;
        Set(bar, "m_Label", Child<UILabel>(bar, "Title"));
        Set(bar, "m_Background", Child<UISprite>(bar, "Background"));
        Set(bar, "m_LoadingItem", Node("Loading", bar, false));
        return bar;
    }

    private static ACEUIScreen BuildMainScreen(UIWidget screens, WIQuestHandler quests)
    {
        var screen = Screen<MainScreen>(screens, "MainScreen", "main.title");
        screen.m_IsInitialScreen = true;
        screen.m_ShowTopBar = false;
        var go = screen.gameObject;
        var mainScreen = go.GetComponent<MainScreen>();
        var animator = Add<Animator>(go);
        animator.enabled = false;
        // Both states last 1 second and name OnWillShowNextQuestion at the 0.5 mark.
        animator.AddState("Intro", 1f, new KeyValuePair<float, string>(0.5f, "OnWillShowNextQuestion"));
        animator.AddState("NextQuestion", 1f, new KeyValuePair<float, string>(0.5f, "OnWillShowNextQuestion"));
        Set(mainScreen, "m_IntroAnimation", Child<ACEUIPlayAnimation>(screen, "IntroAnimation", "m_StateName", "Intro", "m_Animator", animator, "m_DisableConstraintsWhilePlaying", false));
        Set(mainScreen, "m_NextQuestionAnimation", Child<ACEUIPlayAnimation>(screen, "NextQuestionAnimation", "m_StateName", "NextQuestion", "m_Animator", animator, "m_DisableConstraintsWhilePlaying", false));
        Set(mainScreen, "m_SplashscreenGO", Text(screen, "Splashscreen", "main.splash").gameObject);
        Set(mainScreen, "m_AdButtonGO", Button(screen, "AdButton", mainScreen, "OnShowAdClicked").gameObject);
        Set(mainScreen, "m_CommentsButton", Button(screen, "CommentsButton", mainScreen, "OnShowCommentsClicked"));
        Set(mainScreen, "m_ShareButton", Button(screen, "ShareButton", mainScreen, "OnShareClicked"));
        Set(mainScreen, "m_BackgroundTexture", Child<UITexture>(screen, "BackgroundTexture"));
        // Both vote toggles are in group 1, so turning one on turns the other off. The overview
        // tabs use group 2 and the coins dialog uses group 3, which keeps these sets apart.
        Set(mainScreen, "m_UpvoteToggle", Child<UIToggle>(screen, "UpvoteToggle", "group", 1));
        Set(mainScreen, "m_DownvoteToggle", Child<UIToggle>(screen, "DownvoteToggle", "group", 1));
        // The binding reads m_BackgroundTexture back from the screen, so that field must be set
        // before this line.
        Set(mainScreen, "m_BackgroundColorBinding", ThemeBinding(Node("BackgroundColorBinding", screen), (UIWidget)Get(mainScreen, "m_BackgroundTexture")));
        Wire(mainScreen);
        Button(screen, "ThisButton", mainScreen, "OnThisClicked");
        Button(screen, "ThatButton", mainScreen, "OnThatClicked");
        // The Next button targets the next-question animation component directly, not the screen.
        Button(screen, "NextButton", (MonoBehaviour)Get(mainScreen, "m_NextQuestionAnimation"), "PlayAnimationInspector");

        // The coins display: the reason, a counting label and a short animation.
        var coins = Node("Coins", screen);
        var coinsAnimator = Add<Animator>(coins);
        coinsAnimator.AddState("Coins", 0.5f);
        var coinsLabel = Child<UILabel>(coinsAnimator, "CoinsLabel");
        coinsLabel.text = "0";
        // The incrementer is placed on the label's own node and drives that same label, which
        // starts at "0".
        Add<CoinsHandler>(coins, "m_ReasonLabel", Child<UILabel>(coinsAnimator, "ReasonLabel"),
            "m_Animation", Child<ACEUIPlayAnimation>(coinsAnimator, "CoinsAnimation", "m_StateName", "Coins", "m_Animator", coinsAnimator, "m_DisableInputWhilePlaying", false, "m_DisableConstraintsWhilePlaying", false),
            "m_LabelIncrementer", Add<ACEUILabelIncrementer>(coinsLabel.gameObject, "m_Label", coinsLabel));
        return screen;
    }

    private static ACEUIScreen BuildOverviewScreen(UIWidget screens, WIQuestHandler quests)
    {
        var screen = Screen<OverviewScreen>(screens, "OverviewScreen", "overview.title");
        var overview = screen.GetComponent<OverviewScreen>();
        Button(screen, "CoinsPlusButton", overview, "OnCoinsClickedPlus");
        Add<UserListener>(screen.gameObject, "m_CoinsLabel", Child<UILabel>(screen, "CoinsLabel"));
        Button(screen, "CoinsButton", overview, "OnCoinsClickedBig");
        var tabs = new List<GameObject>();
        // Each tab name makes a content node named name + "Tab" and a toggle named name +
        // "TabButton". The toggle activates that content. Shop starts active.
        foreach (var name in new[] { "Shop", "Write", "MyQuestions", "Quests" })
        {
            var content = Node(name + "Tab", screen);
            var toggle = Child<UIToggle>(screen, name + "TabButton", "group", 2, "startsActive", name == "Shop");
            Add<UIWidget>(toggle.gameObject);
            Add<UIToggledObjects>(toggle.gameObject).activate.Add(content);
            tabs.Add(toggle.gameObject);
        }
        Set(overview, "m_Tabs", tabs);
        // These Find calls rely on the "Tab" suffix used in the loop above.
        BuildShopTab(screen.transform.Find("ShopTab").gameObject);
        BuildWriteTab(screen.transform.Find("WriteTab").gameObject);
        var myQuestions = BuildMyQuestionsTab(screen.transform.Find("MyQuestionsTab").gameObject, quests);
        // Index 2 is MyQuestions, by the loop's order of Shop, Write, MyQuestions, Quests.
        tabs[2].GetComponent<UIToggle>().onChange.Add(new EventDelegate(myQuestions, "OnTabSelected"));
        // With selection mode None, ACEUITable.SelectCell returns early, so clicks still reach
        // OnCellClicked but never select a cell.
        Add<QuestsTable>(screen.transform.Find("QuestsTab").gameObject, "m_CellPrefab", Cell<QuestTableItem>(), "m_SelectionMode", ACE.UI.ACEUITableSelectionMode.None);
        return screen;
    }

    private static void BuildShopTab(GameObject tab)
    {
        var shop = Add<ShopTab>(tab);
        Button(shop, "ModeInfoButton", shop, "OnGameModeInfoClicked");
        Add<GameModeTable>(Node("Modes", tab), "m_CellPrefab", Cell<GameModeItem>());
        Add<ColorTable>(Node("Colors", tab), "m_CellPrefab", Cell<ColorTableItem>());
        ShopItem<ThisorthatShopItem>(tab);
        ShopItem<WhatifShopItem>(tab);
        ShopItem<RiddleMeShopItem>(tab);
    }

    /// <summary>
    /// The node name drops "ShopItem" from the type name, so ThisorthatShopItem sits on a node
    /// named "Thisorthat".
    /// </summary>
    private static void ShopItem<T>(GameObject tab) where T : MonoBehaviour
    {
        var item = Add<T>(Node(typeof(T).Name.Replace("ShopItem", string.Empty), tab));
        Button(item, "StoreButton", item, "OnClicked");
        Button(item, "InfoButton", item, "OnInfoClicked");
    }

    private static void BuildWriteTab(GameObject tab)
    {
        var write = Add<SubmitQuestionTab>(tab, "m_UnallowedWords", new[] { "damn", "idiot", "stupid" });
        var buyable = Cell<BuyableItem>();
        // The buyable cell prefab stays an asset. Its copy is what sits in the tab and fills
        // m_BuyableButton.
        Set(write, "m_BuyableButton", Instantiated(buyable, tab, "BuyableButton"));
        Wire(write);
        Button(write, "SubmitButton", write, "OnSubmitQuestionClicked");
        Button(write, "InfoButton", write, "OnInfoClicked");
    }

    private static MyQuestionsTab BuildMyQuestionsTab(GameObject tab, WIQuestHandler quests)
    {
        // Find returns the first ConnectFacebookQuest in m_Quests, and the cast takes it as that
        // type.
        var connect = (ConnectFacebookQuest)((List<Quest>)Get(quests, "m_Quests")).Find(q => q is ConnectFacebookQuest);
        var myQuestions = Add<MyQuestionsTab>(tab, "m_ConnectFacebookQuest", connect);
        Set(myQuestions, "m_ConnectToFBButton", Button(myQuestions, "ConnectButton", myQuestions, "OnConnectFBClicked"));
        Button(myQuestions, "InfoButton", myQuestions, "OnInfoClicked");
        Add<QuestionTable>(Node("Questions", tab), "m_CellPrefab", Cell<QuestionTableItem>(), "m_SelectionMode", ACE.UI.ACEUITableSelectionMode.None);
        return myQuestions;
    }

    /// <summary>A table cell prefab (an asset outside the scene) with its widgets.</summary>
    private static T Cell<T>() where T : ACEUITableCell
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.layer = UILayer;
        // ACEUITable.Reload takes every column width and row height from this widget. Each grid
        // slot is therefore 300 by 80, and in a two-column table cell 3 lands at row 1, column 1.
        var widget = Add<UIWidget>(go, "mWidth", 300, "mHeight", 80);
        var cell = Add<T>(go);
        Set(cell, "m_Selected", Node("Selected", go));
        // Only BuyableItem cells get the sale nodes, and only QuestionTableItem cells get the
        // percentage labels and the approval label.
        if (cell is BuyableItem)
        {
            var sale = Node("SaleObject", go);
            Set(cell, "m_SaleObject", sale);
            Set(cell, "m_SaleLabel", Child<UILabel>(sale.transform, "SaleLabel"));
        }
        if (cell is QuestionTableItem)
        {
            var percentages = Node("PercentageLabelsParent", go);
            Set(cell, "m_PercentageLabelsParent", percentages);
            Set(cell, "m_PercentageLabel", Child<UILabel>(percentages.transform, "PercentageLabel"));
            Set(cell, "m_PercentageValueLabel", Child<UILabel>(percentages.transform, "PercentageValueLabel"));
            Set(cell, "m_NotApprovedLabel", Child<UILabel>(go.transform, "NotApprovedLabel", "mText", "Waiting for approval"));
        }
        Add<UIButton>(go);
        // An InfoButton is added only when T has a public method named OnInfoClicked.
        foreach (var method in new[] { "OnInfoClicked" })
            if (typeof(T).GetMethod(method) != null) Button(cell, "InfoButton", cell, method);
        Wire(cell);
        // The prefab stays inactive. Only its copies, made by Instantiated or by a table's Reload,
        // appear in the scene.
        PlayerLoop.MakeAsset(go);
        return cell;
    }

    /// <summary>A copy of a prefab placed in the scene under the parent.</summary>
    private static T Instantiated<T>(T prefab, GameObject parent, string name) where T : Component
    {
        var copy = (T)UnityEngine.Object.Instantiate(prefab);
        copy.name = name;
        // Passing false to SetParent keeps the copy's local position, rotation and scale instead
        // of its world placement.
        copy.transform.SetParent(parent.transform, false);
        return copy;
    }

    /// <summary>
    /// The flag says whether a dialog gets a confirm button. There is one prefab per dialog type,
    /// which is what GetDialog&lt;T&gt; looks up.
    /// </summary>
    private static List<ACEUIDialog> BuildDialogs()
    {
        return new List<ACEUIDialog>
        {
            Dialog<ConfirmationDialog>(true),
            Dialog<MessageDialogLight>(false),
            Dialog<MessageDialogFull>(false),
            Dialog<InputDialog>(true),
            Dialog<AchievementDialog>(false),
            Dialog<QuestionStatsDialog>(false),
            BuyDialog(),
            OfferDialog(),
            CoinsDialog(),
        };
    }

    private static ACEUIDialog BuyDialog()
    {
        var dialog = Dialog<BuyItemDialog>(true);
        Set(dialog, "m_BuyableItem", Instantiated(Cell<BuyableItem>(), dialog.gameObject, "BuyableItem"));
        return dialog;
    }

    private static ACEUIDialog OfferDialog()
    {
        var dialog = Dialog<ModeOfferDialog>(true);
        var mode = Cell<GameModeItem>();
        // The same mode cell prefab is copied twice, giving two separate instances.
        Set(dialog, "m_GameMode1", Instantiated(mode, dialog.gameObject, "GameMode1"));
        Set(dialog, "m_GameMode2", Instantiated(mode, dialog.gameObject, "GameMode2"));
        return dialog;
    }

    /// <summary>The coins dialog: its tabs (free coins with the daily streak, and the store with the coin packs).</summary>
    private static ACEUIDialog CoinsDialog()
    {
        // The free-coins tab holds five day objects for the streak, and the store tab holds the
        // coin-pack table. The two tab toggles share group 3, and the free tab starts active.
        var dialog = Dialog<CoinsDialog>(false, d =>
        {
            var streak = new List<GameObject>();
            var tabs = new List<GameObject>();
            var freeTab = Node("FreeCoinsTab", d);
            var storeTab = Node("StoreTab", d);
            for (int day = 1; day <= 5; day++)
            {
                var dayObject = Node("Day" + day, freeTab);
                Add<UIWidget>(dayObject);
                Child<UILabel>(dayObject.transform, "DayLabel").text = day.ToString();
                Child<UIToggle>(dayObject.transform, "DayToggle");
                streak.Add(dayObject);
            }
            foreach (var content in new[] { freeTab, storeTab })
            {
                var toggle = Child<UIToggle>(d, content.name + "Button", "group", 3, "startsActive", content == freeTab);
                Add<UIToggledObjects>(toggle.gameObject).activate.Add(content);
                // Only the store toggle calls OnStoreTabSelected on the dialog when it changes.
                if (content == storeTab) toggle.onChange.Add(new EventDelegate(d, "OnStoreTabSelected"));
                tabs.Add(toggle.gameObject);
            }
            // The table's loading widget is created inside the store tab and then switched off
            // right away.
            Add<CoinPacksTable>(Node("CoinPacks", storeTab), "m_CellPrefab", Cell<CoinPackTableItem>(), "m_SelectionMode", ACE.UI.ACEUITableSelectionMode.None,
                "m_LoadingWidget", Child<UIWidget>(storeTab.transform, "Loading"));
            ((UIWidget)Get(storeTab.transform.Find("CoinPacks").GetComponent<CoinPacksTable>(), "m_LoadingWidget")).gameObject.SetActive(false);
            Set(d, "m_DayStreakObjects", streak);
            Set(d, "m_IsReuseable", true);
            Set(d, "m_Tabs", tabs);
        });
        return dialog;
    }

    /// <summary>A dialog prefab: its labels, a close button (index 0) and, for a choice, a confirm button (index 1).</summary>
    private static ACEUIDialog Dialog<T>(bool confirm, Action<T> setup = null) where T : ACEUIDialog
    {
        // The prefab is kept inactive and on the UI layer. Close is button index 0 and Confirm is
        // index 1; StoreHandler's not-enough-coins dialog opens the coins dialog only on index 1.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.layer = UILayer;
        Add<UIWidget>(go);
        var dialog = Add<T>(go);
        Add<ACEUIDialogDismissButton>(Button(dialog, "CloseButton", null, null).gameObject, "m_ButtonIndex", 0);
        if (confirm)
        {
            var button = Button(dialog, "ConfirmButton", null, null);
            Add<ACEUIDialogDismissButton>(button.gameObject, "m_ButtonIndex", 1);
            // m_ConfirmationLabel is looked up first, and m_ButtonTitleLabel is used when that
            // field is absent.
            var label = Field(typeof(T), "m_ConfirmationLabel", false) ?? Field(typeof(T), "m_ButtonTitleLabel");
            label.SetValue(dialog, Child<UILabel>(button, "ConfirmationLabel"));
        }
        // A particle emitter is added only when T declares m_ParticleEmitters.
        var particles = Field(typeof(T), "m_ParticleEmitters", false);
        if (particles != null) particles.SetValue(dialog, new[] { Child<ParticleEmitter>(dialog, "Particles") });
        // The setup callback runs before Wire and before the dialog is made an asset, so the nodes
        // and fields it adds become part of the prefab.
        if (setup != null) setup(dialog);
        Wire(dialog);
        PlayerLoop.MakeAsset(go);
        return dialog;
    }
}

// The Start, Intro, Menu, Award, Test, UmengDemo and AnalyticsEntry scenes, as Unity's scene files would hold them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Seven scenes are registered. The last two build a single object each, inline.
    /// </summary>
    static void RegisterStartScenes()
    {
        Player.RegisterScene("Start", BuildStart);
        Player.RegisterScene("Intro", BuildIntro);
        Player.RegisterScene("Menu", BuildMenu);
        Player.RegisterScene("Award", BuildAward);
        Player.RegisterScene("Test", BuildTest);
        Player.RegisterScene("UmengDemo", () => Add<Entry>("Entry"));
        Player.RegisterScene("AnalyticsEntry", () => Add<AnalyticsEntry>("AnalyticsEntry"));
    }

    /// <summary>
    /// Everything made here, except StartMgr and LoadingGirl at the end, sits under the GlobalObjs
    /// root.
    /// </summary>
    static void BuildStart()
    {
        // UmengManager keeps its object across loads (DontDestroyOnLoad in Awake): it sits on the root.
        GameObject root = Obj("GlobalObjs");
        root.AddComponent<UmengManager>();
        Transform g = root.transform;
        Add<GlobalData>("GlobalData", g);
        Add<AdManager>("AdManager", g);
        Add<IAPManager>("IAPManager", g);
        Add<UmengMgr>("UmengMgr", g);
        Add<PushNoticeMgr>("PushNoticeMgr", g);
        Add<GameCenterMgr>("GameCenterMgr", g);
        Add<AutoCollect>("AutoCollect", g);
        // The UI event system also lives under the global root.
        Add<UnityEngine.EventSystems.EventSystem>("EventSystem", g);

        // Achievements and their page.
        AchievementMgr am = Add<AchievementMgr>("AchievementMgr", g);
        // The achievement canvas is a child of its manager.
        RectTransform ac = Canvas("AchievementCanvas", am.transform);
        AchievementPage page = UI("AchievementPage", ac, 720, 1280).gameObject.AddComponent<AchievementPage>();
        page.gameObject.AddComponent<Image>();
        page.gameObject.AddComponent<FadeOut>();
        ScrollRect scroll = UI("AchievementScroll", page.transform, 600, 900).gameObject.AddComponent<ScrollRect>();
        // The viewport and content both start at the full 600x900 size of the scroll view.
        scroll.viewport = UI("Viewport", scroll.transform, 600, 900);
        scroll.content = UI("Content", scroll.viewport, 600, 900);
        // Anchors and pivot at top centre (0.5, 1) pin the content by its top edge.
        scroll.content.anchorMin = scroll.content.anchorMax = scroll.content.pivot = new Vector2(0.5f, 1);
        page.m_ScrollView = scroll;
        page.m_ContentRoot = scroll.content;
        page.m_Count = Txt("AchievementCount", page.transform);
        // A 120-tall item centred at y -70 has its top edge at -10, which is 10 px below the top
        // of the content.
        AchievementItem item = UI("AchievementItem", scroll.content, 560, 120, 0, -70).gameObject.AddComponent<AchievementItem>();
        ((RectTransform)item.transform).anchorMin = ((RectTransform)item.transform).anchorMax = new Vector2(0.5f, 1);
        item.m_ItemPanel = item.gameObject.AddComponent<Image>();
        item.m_Icon = UI("Icon", item.transform).gameObject.AddComponent<Image>();
        item.m_Title = Txt("Title", item.transform);
        item.m_Desc = Txt("Desc", item.transform);
        item.m_AchievedSign = UI("AchievedSign", item.transform).gameObject;
        item.m_RedDot = UI("RedDot", item.transform).gameObject;
        // The single item built here is stored as the sample item and stays under the content.
        page.m_AchievementItemSample = item;
        Btn("AchievementCloseButton", page.transform, page.ClosePage);
        am.m_AchievementPage = page;
        // Only the page is hidden; the canvas and manager stay active.
        page.gameObject.SetActive(false);

        // Tips sliding down from the top edge; a tap on one sends it back up.
        GameTipMgr tm = Add<GameTipMgr>("GameTipMgr", g);
        RectTransform tc = Canvas("TipCanvas", tm.transform);
        // All three panels are built by TipPanel; each then gets its own title, text, icon or
        // progress children.
        TextOnlyTipPanel p1 = TipPanel<TextOnlyTipPanel>("TextOnlyTipPanel", tc);
        p1.m_Title = Txt("Title", p1.transform);
        p1.m_Text = Txt("Text", p1.transform);
        TextIconTipPanel p2 = TipPanel<TextIconTipPanel>("TextIconTipPanel", tc);
        p2.m_Title = Txt("Title", p2.transform);
        p2.m_Text = Txt("Text", p2.transform);
        p2.m_Icon = UI("Icon", p2.transform).gameObject.AddComponent<Image>();
        ProgressTipPanel p3 = TipPanel<ProgressTipPanel>("ProgressTipPanel", tc);
        p3.m_Title = Txt("Title", p3.transform);
        p3.m_Icon = UI("Icon", p3.transform).gameObject.AddComponent<Image>();
        p3.m_Progress = UI("Progress", p3.transform, 400, 30).gameObject.AddComponent<Slider>();
        tm.m_TextOnlyTipPanel = p1;
        tm.m_TextIconTipPanel = p2;
        tm.m_ProgressTipPanel = p3;

        // Tutorials.
        GuideMgr gm = Add<GuideMgr>("GuideMgr", g);
        RectTransform gc = Canvas("GuideCanvas", gm.transform);
        gm.m_GuideCanvas = gc.GetComponent<Canvas>();
        gm.m_BlackMask = UI("BlackMask", gc, 720, 1280).gameObject.AddComponent<Image>();
        // The mask starts fully transparent, with alpha 0.
        gm.m_BlackMask.color = new Color(0, 0, 0, 0);
        gm.m_Hand = UI("GuideHand", gc).gameObject;
        // Btn makes a 120x60 button, so it is resized right after to the full 720x1280.
        gm.m_InvisibleFullScreenButton = Btn("GuideScreenButton", gc);
        ((RectTransform)gm.m_InvisibleFullScreenButton.transform).sizeDelta = new Vector2(720, 1280);
        gm.m_TextBoard = UI("GuideTextBoard", gc, 600, 300, 0, -400).gameObject;
        gm.m_TextBoard.AddComponent<Animation>();
        gm.m_Text = Txt("GuideText", gm.m_TextBoard.transform);
        // The girl is a child of the text board, so she moves with it, offset to (-250, 100).
        GuideGirl girl = UI("GuideGirl", gm.m_TextBoard.transform, 200, 300, -250, 100).gameObject.AddComponent<GuideGirl>();
        girl.m_GirlImage = girl.gameObject.AddComponent<Image>();
        // Both eye sprites are loaded by name; Setup sets Player.ResourcesRoot before any scene is
        // built.
        girl.m_GirlEyeOpen = Resources.Load<Sprite>("GuideGirlEyeOpen");
        girl.m_GirlEyeClose = Resources.Load<Sprite>("GuideGirlEyeClose");
        // There are 22 entries. Each _P1 entry names its _P2 as next, and that _P2 also has an
        // entry of its own. The highlight names "UndoButton" and "P1_AdRevivalButton" match
        // objects that BuildGame creates.
        gm.m_Guides = new GuideMgr.Guide[] {
            Guide("Intro1", "", false),
            Guide("Guide_LinkRule"), Guide("Guide_NumberInflateRule"), Guide("Guide_ScoreRule"),
            Guide("Guide_MoveLimitation"), Guide("Guide_Undo", "", true, "UndoButton"), Guide("Guide_SuperFlower"),
            Guide("Guide_LevelUpBottle"), Guide("Guide_BottleFull"), Guide("Guide_Ladybug"),
            Guide("Guide_BubbleFlower_P1", "Guide_BubbleFlower_P2"), Guide("Guide_BubbleFlower_P2"),
            Guide("Guide_Fail_P1", "Guide_Fail_P2"), Guide("Guide_Fail_P2", "", true, "P1_AdRevivalButton"),
            Guide("Guide_Pole1_P1", "Guide_Pole1_P2"), Guide("Guide_Pole1_P2"), Guide("Guide_Pole2"),
            Guide("Guide_PoleLast_P1", "Guide_PoleLast_P2"), Guide("Guide_PoleLast_P2"),
            Guide("Guide_PoleAnother1_P1", "Guide_PoleAnother1_P2"), Guide("Guide_PoleAnother1_P2"),
            Guide("Guide_PoleAnother2"),
        };

        // The shop, the menu and the watch-ad dialog also go under the global root.
        BuildShopAndMenu(g);
        BuildWatchAdDialog(g);

        // The loading screen behind the logo: the running girl.
        Add<StartMgr>("StartMgr");
        // The loading girl's Animator sits on a child, LoadingGirlBody, not on the LoadingGirl
        // object.
        LoadingGirl loading = Add<LoadingGirl>("LoadingGirl");
        loading.m_GirlAnimator = Add<Animator>("LoadingGirlBody", loading.transform);
    }

    /// <summary>
    /// Anchoring at top centre with anchoredPosition (0, 0) puts the panel's centre on the top
    /// edge, so 80 px of its 160-px height starts above the screen. A tap on the panel calls its
    /// own OnTipPanelClicked.
    /// </summary>
    static T TipPanel<T>(string name, Transform canvas) where T : TipPanelBase
    {
        RectTransform rect = UI(name, canvas, 600, 160);
        rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 1);
        T panel = rect.gameObject.AddComponent<T>();
        rect.gameObject.AddComponent<Image>();
        rect.gameObject.AddComponent<Button>().onClick.AddListener(panel.OnTipPanelClicked);
        return panel;
    }

    // A guide entry: its text is the Strings row of the same name; the intro can be replayed from the Menu. A
    // highlighted button is shown as a copy over the mask; a tap anywhere closes the guide.
    static GuideMgr.Guide Guide(string name, string next = "", bool onlyOnce = true, string highlight = "")
    {
        // With the defaults, a call that passes only a name gives a guide shown once, with no next
        // guide and no highlight.
        GuideMgr.Guide guide = new GuideMgr.Guide();
        guide.m_GuideName = name;
        guide.m_HighlightObjectByName = highlight;
        guide.m_ForceClickHighlitedButton = false;
        guide.m_TriggerNextGuide = next;
        guide.m_GuideTextRefName = name;
        guide.m_ShowOnlyOnce = onlyOnce;
        return guide;
    }

    /// <summary>
    /// The shop canvas sits under ShopAndMenuMgr, which is inside the global root.
    /// </summary>
    static void BuildShopAndMenu(Transform g)
    {
        ShopAndMenuMgr sm = Add<ShopAndMenuMgr>("ShopAndMenuMgr", g);
        RectTransform sc = Canvas("ShopCanvas", sm.transform);
        RectTransform panel = UI("ShopPanel", sc, 720, 1280);
        panel.gameObject.AddComponent<Image>();
        panel.gameObject.AddComponent<Animation>();
        sm.m_ShopPanel = panel.gameObject;

        // Over a full-screen background. Shop: both items under the shop buttons; the menu: continue, home and (from
        // level 5) the bottle item.
        Transform shop = UI("ShopBtns", panel).transform;
        // The two shop items sit at y 200 and -50 inside the ShopBtns group.
        ShopItemRemoveAd("ShopItem_RemoveAd", shop, 0, 200);
        ShopItemUpgradeBottle("ShopItem_UpgradeBottle", shop, 0, -50);
        // The shop's close button uses the same handler as the menu's continue button.
        Btn("ShopCloseButton", shop, sm.OnContinueGameBtn);
        sm.m_ShopBtns = shop.gameObject;
        Transform menu = UI("GameMenuBtns", panel).transform;
        Btn("ContinueButton", menu, sm.OnContinueGameBtn);
        Btn("HomeButton", menu, sm.OnHomeBtn);
        sm.m_GameMenuBtns = menu.gameObject;
        // The menu's copies of the items are built by the same helpers but are children of the
        // panel; they are stored only as GameObjects.
        sm.m_ItemUpdateBottle = ShopItemUpgradeBottle("MenuItem_UpgradeBottle", panel, 0, -250).gameObject;
        sm.m_ItemRemoveAD = ShopItemRemoveAd("MenuItem_RemoveAd", panel, 0, 200).gameObject;
        // The field is used under its own name, m_RestoreBtton.
        sm.m_RestoreBtton = Btn("RestoreButton", panel, sm.OnRestoreBtn).gameObject;
        sm.m_SoundsSetupPanel = UI("SoundsSetupPanel", panel).gameObject;
        sm.m_PurchaseSuccTip = Txt("PurchaseSuccTip", panel).gameObject;
        sm.m_AdNotAvailableText = Txt("AdNotAvailableText", panel).gameObject;
        panel.gameObject.SetActive(false);

        // The return dialog is a sibling of the shop panel on the same canvas and starts hidden.
        RectTransform dlg = UI("ReturnDlg", sc, 720, 1280);
        dlg.gameObject.AddComponent<Image>();
        dlg.gameObject.AddComponent<Animation>();
        Btn("ReturnOkButton", dlg, sm.OnReturnDlgOk);
        Btn("ReturnCancelButton", dlg, sm.OnReturnDlgCancel);
        dlg.gameObject.SetActive(false);
        sm.m_ReturnDlg = dlg.gameObject;
    }

    /// <summary>
    /// Used for three items: the shop's, the menu's and the one on the Game scene's recommend
    /// panel. The price text is a child of the pay button, and the watch count is a child of the
    /// watch button.
    /// </summary>
    static ShopItem_RemoveAd ShopItemRemoveAd(string name, Transform parent, float x, float y)
    {
        ShopItem_RemoveAd it = UI(name, parent, 600, 200, x, y).gameObject.AddComponent<ShopItem_RemoveAd>();
        it.m_Title = Txt("Title", it.transform);
        it.m_Desc = Txt("Desc", it.transform);
        it.m_PayBtn = Btn("RemoveAdPayButton", it.transform, it.OnBuyBtn);
        it.m_PayPriceText = Txt("Price", it.m_PayBtn.transform);
        it.m_WatchBtn = Btn("RemoveAdWatchButton", it.transform, it.OnWatchBtn);
        it.m_WatchVideoCountText = Txt("WatchCount", it.m_WatchBtn.transform);
        it.m_OwnedText = Txt("Owned", it.transform).gameObject;
        return it;
    }

    /// <summary>
    /// Unlike the remove-ad item, the buy button here is not stored and has no price Text.
    /// </summary>
    static ShopItem_UpgradeBottle ShopItemUpgradeBottle(string name, Transform parent, float x, float y)
    {
        ShopItem_UpgradeBottle it = UI(name, parent, 600, 200, x, y).gameObject.AddComponent<ShopItem_UpgradeBottle>();
        it.m_Title = Txt("Title", it.transform);
        it.m_Desc = Txt("Desc", it.transform);
        Btn("UpgradeBottleBuyButton", it.transform, it.OnBuyBtn);
        it.m_WatchBtn = Btn("UpgradeBottleWatchButton", it.transform, it.OnWatchBtn);
        it.m_WatchVideoCountText = Txt("WatchCount", it.m_WatchBtn.transform);
        it.m_OwnedText = Txt("Owned", it.transform).gameObject;
        return it;
    }

    // The walking girl of the Intro and the level map.
    static GirlController Girl(Transform parent)
    {
        // The Animator, SpriteRenderer and walk sound all share the GirlRoot child. The turn
        // animation is a sibling of that child.
        GirlController girl = Add<GirlController>("Girl", parent);
        GameObject body = Obj("GirlRoot", girl.transform);
        girl.m_GirlRoot = body;
        girl.m_GirlAnimator = body.AddComponent<Animator>();
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<GirlWalkSound>();
        girl.m_GirlTurnAnim = Add<FrameAnim>("GirlTurn", girl.transform);
        return girl;
    }

    static void BuildIntro()
    {
        IntroMgr intro = Add<IntroMgr>("IntroMgr");
        // With a null parent the girl is a scene root. She starts at x -4.5, left of her stand
        // position at x 0, on the same y of -3.
        intro.m_Girl = Girl(null);
        intro.m_Girl.transform.position = new Vector3(-4.5f, -3f, 0);
        intro.m_GirlStandPos = Obj("GirlStandPos");
        intro.m_GirlStandPos.transform.position = new Vector3(0, -3f, 0);
        RectTransform canvas = Canvas("IntroCanvas", null);
        Btn("SkipButton", canvas, intro.OnSkipButton, 260, 560);
        Add<AutoReturnStartScene>("AutoReturnStartScene");
    }

    static void BuildMenu()
    {
        MenuMgr mm = Add<MenuMgr>("MenuMgr");
        Add<AutoReturnStartScene>("AutoReturnStartScene");
        RectTransform canvas = Canvas("MenuCanvas", null);
        // A matchWidthOrHeight of 0.5 makes the scaler weigh screen width and height equally.
        canvas.gameObject.AddComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
        canvas.gameObject.AddComponent<CanvasAdapter>();

        // The start page; its title art (a world sprite) shows only with it.
        RectTransform start = UI("StartUI", canvas, 720, 1280);
        mm.m_StartUI = start.gameObject;
        GameObject title = Obj("TitleArt");
        title.AddComponent<SpriteRenderer>();
        title.transform.position = new Vector3(0, 3f, 0);
        // The title art is a scene root, not a child of the start page, so it is tied to the page
        // through this component's list rather than through the hierarchy.
        start.gameObject.AddComponent<ControlObjectActive>().objects = new GameObject[] { title };
        Btn("StartButton", start, mm.OnStartButton, 0, -200);
        // The five bottom buttons sit at x -280, -140, 0, 140 and 280, all at y -560 set by
        // BottomBtn.
        BottomBtn("ShopButton", start, mm.OnShopButton, -280);
        BottomBtn("TempleButton", start, mm.OnTempleButton, -140);
        Button achv = BottomBtn("AchievementButton", start, mm.OnAchievementButton, 0);
        AchievementButton ab = achv.gameObject.AddComponent<AchievementButton>();
        ab.m_RedDot = UI("AchievementRedDot", achv.transform, 20, 20, 50, 25).gameObject;
        // The red dot starts hidden here, while the Game scene's copy is left active.
        ab.m_RedDot.SetActive(false);
        ab.m_TrophyShake = UI("Trophy", achv.transform).gameObject.AddComponent<Animation>();
        BottomBtn("RankButton", start, mm.OnRankButton, 140);
        BottomBtn("SetupButton", start, mm.OnSetupButton, 280);
        Btn("QuitButton", start, mm.OnQuitBtn, -280, 580);
        // A subpanel 400 tall centred at y -300 spans -500 to -100. That places it above the
        // SetupButton at x 280, whose top edge is at -530.
        RectTransform setup = UI("SetupSubpanel", start, 160, 400, 280, -300);
        setup.gameObject.AddComponent<Animation>();
        Btn("IntroButton", setup, mm.OnIntroButton);
        mm.m_SetupSubpanel = setup.gameObject;
        setup.gameObject.SetActive(false);

        // The quit panel is a child of the canvas, not of the start page, so it does not share the
        // start page's visibility.
        RectTransform quit = UI("ClosePanel", canvas, 500, 300);
        LangTxt("QuitText", quit, "确定要退出游戏吗？", "Quit the game?");
        Btn("QuitOkButton", quit, mm.OnDoubleConfirmButton, -100, -80);
        Btn("QuitCancelButton", quit, mm.OnDoubleConfirmCancelButton, 100, -80);
        quit.gameObject.SetActive(false);
        mm.m_ClosePanel = quit.gameObject;

        // RateMgr is a scene root; its panel is built on the menu canvas.
        RateMgr rate = Add<RateMgr>("RateMgr");
        RectTransform rp = UI("RatePanel", canvas, 500, 300);
        rp.gameObject.AddComponent<Animation>();
        LangTxt("RateText", rp, "喜欢这个游戏吗？给我们评个分吧！", "Enjoying the game? Please rate us!");
        Btn("RateYesButton", rp, rate.OnYesBtn, -100, -80);
        Btn("RateNoButton", rp, rate.OnNoBtn, 100, -80);
        rate.m_RateUI = rp.gameObject;
        rp.gameObject.SetActive(false);

        // Scenery: clouds that brighten on the level page, stars of the start page.
        mm.m_Clouds = new SpriteRenderer[3];
        for (int i = 0; i < 3; ++i)
        {
            mm.m_Clouds[i] = Add<SpriteRenderer>("Cloud" + i);
            // The clouds sit at x -2.5, 0 and 2.5, at y 5 and z 1.
            mm.m_Clouds[i].transform.position = new Vector3(-2.5f + 2.5f * i, 5f, 1);
        }
        mm.m_CloudParticle = Obj("CloudParticle");
        // The open effect is not stored; AutoDestroy gets a time of 1.5.
        Add<AutoDestroy>("MenuOpenEffect").time = 1.5f;
        mm.m_SceneStars = Obj("SceneStars");

        // The level page is built as a scene root, because BuildLevelPage does not use the canvas
        // argument.
        mm.m_LevelUI = BuildLevelPage(canvas).gameObject;
        mm.m_LevelUI.SetActive(false);
    }

    // A Text that shows textCN or textEN by the phone's language.
    static void LangTxt(string name, Transform parent, string textCN, string textEN)
    {
        // Txt leaves the text empty; both language strings are kept on the AutoLanguageText.
        AutoLanguageText lang = Txt(name, parent).gameObject.AddComponent<AutoLanguageText>();
        lang.textCN = textCN;
        lang.textEN = textEN;
    }

    static Button BottomBtn(string name, Transform parent, Action onClick, float x)
    {
        // Every bottom button sits at y -560. Its effect image is a child of the button.
        Button b = Btn(name, parent, onClick, x, -560);
        b.gameObject.AddComponent<BottomButtonEffect>().m_EffectImageObject = UI(name + "Effect", b.transform).gameObject;
        return b;
    }

    // The level map (world art, 100 px a unit): 20 level icons climbing a scroll content far taller than its
    // viewport, the girl, the stage progress bar and the skip button. The Game scene's level canvas reuses it (its
    // canvas argument is not needed: the map has its own).
    static LevelPage BuildLevelPage(RectTransform canvas)
    {
        LevelPage lp = Add<LevelPage>("LevelUI");
        ScrollRect scroll = UI("MapScroll", lp.transform, 720, 1280).gameObject.AddComponent<ScrollRect>();
        // A 720x1280 view at 0.01 scale comes to 7.2x12.8 units, the same size as the clip sprite
        // below.
        scroll.transform.localScale = Vector3.one * 0.01f;
        scroll.viewport = UI("MapViewport", scroll.transform, 720, 1280);
        // The content is 6400 tall, five times the viewport. With centre anchors and pivot it
        // spans -3200 to 3200.
        scroll.content = UI("MapContent", scroll.viewport, 720, 6400);
        scroll.horizontal = false;
        lp.m_MapScroll = scroll;
        Transform content = scroll.content;
        ClipRect clip = Add<ClipRect>("MapClipRect", lp.transform);
        clip.gameObject.AddComponent<SpriteRenderer>();
        clip.transform.localScale = new Vector3(7.2f, 12.8f, 1);
        // A ClipObj on the content is the clip rect's root, and each icon and tower gets its own
        // ClipObj as well.
        clip.clipRootObj = content.gameObject.AddComponent<ClipObj>();

        lp.mLevelIcons = new LevelIcon[20];
        for (int i = 0; i < 20; ++i)
        {
            // Even indices sit at x -150 and odd ones at 150, so the icons zigzag.
            float x = (i % 2 == 0) ? -150 : 150;
            LevelIcon icon = Add<LevelIcon>("LevelIcon" + (i + 1), content);
            // The y position -2800 + 300 * i runs from -2800 for i = 0 up to 2900 for i = 19,
            // inside the content's -3200 to 3200.
            icon.transform.localPosition = new Vector3(x, -2800 + 300 * i, 0);
            // A scale of 100 cancels the scroll's 0.01, so one local unit inside an icon is one
            // world unit, which is 100 px of content.
            icon.transform.localScale = Vector3.one * 100;
            icon.gameObject.AddComponent<ClipObj>();
            icon.m_LevelNumber = Add<TextMesh>("LevelNumber", icon.transform);
            icon.m_LightTower = Add<SpriteRenderer>("Tower", icon.transform);
            icon.m_LightTower.gameObject.AddComponent<ClipObj>();
            icon.m_Bridge = Add<SpriteRenderer>("Bridge", icon.transform);
            icon.m_GirlStandPos = Obj("GirlStandPos", icon.transform).transform;
            // For x = -150 this gives 0.75, which is 75 px toward the centre line and half the
            // stair end's 1.5. Both points are 60 px below the icon's centre.
            icon.m_GirlStandPos.localPosition = new Vector3(-x / 200, -0.6f, 0);
            icon.m_StairEndPos = Obj("StairEndPos", icon.transform).transform;
            icon.m_StairEndPos.localPosition = new Vector3(-x / 100, -0.6f, 0);
            icon.m_LightOnSprite = Resources.Load<Sprite>("TowerOn");
            icon.m_LightOffSprite = Resources.Load<Sprite>("TowerOff");
            icon.m_TowerEffect = Obj("TowerEffect", icon.transform);
            lp.mLevelIcons[i] = icon;
        }
        lp.m_StartGirlPos = Obj("StartGirlPos", content);
        // The start point at -3100 is 300 px below the first icon, which is the same step as
        // between icons.
        lp.m_StartGirlPos.transform.localPosition = new Vector3(0, -3100, 0);
        lp.m_GirlController = Girl(content);
        // The girl gets the same scale of 100 as the icons, which cancels the scroll's 0.01.
        lp.m_GirlController.transform.localScale = Vector3.one * 100;
        lp.m_PosCalculateHelperObj = Obj("PosCalculateHelper", content);

        // This canvas is a child of the page, not of the scroll, so the 0.01 scale does not apply
        // to it.
        RectTransform ui = Canvas("LevelCanvas", lp.transform);
        lp.m_StageProgress = GProgress("StageProgress", ui, 560);
        SkipAnimationButtonController skip = UI("SkipAnimation", ui).gameObject.AddComponent<SkipAnimationButtonController>();
        skip.m_Button = Btn("SkipAnimationButton", skip.transform, skip.OnSkipAnimationButton, 260, -560).gameObject;
        return lp;
    }

    static void BuildAward()
    {
        AwardMgr aw = Add<AwardMgr>("AwardMgr");
        RectTransform canvas = Canvas("AwardCanvas", null);
        RectTransform dlg = UI("AwardDialog", canvas, 640, 800);
        aw.m_AwardDialog = dlg.gameObject;
        aw.m_AwardDayIconList = new AwardDayIcon[7];
        for (int i = 0; i < 7; ++i)
        {
            // The day icons sit at x -270 + 90 * i, from -270 to 270. Day i + 1 shows a count of i
            // + 1, so day 7 gives 7.
            AwardDayIcon day = UI("AwardDay" + (i + 1), dlg, 80, 120, -270 + 90 * i, 100).gameObject.AddComponent<AwardDayIcon>();
            day.m_Day = i + 1;
            day.m_AwardCount = i + 1;
            day.m_ItemCountText = Txt("Count", day.transform);
            day.m_CheckMark = UI("CheckMark", day.transform).gameObject.AddComponent<Image>();
            day.m_CurDayIcon = UI("CurDay", day.transform).gameObject.AddComponent<Image>();
            aw.m_AwardDayIconList[i] = day;
        }
        aw.m_AwardCount = Txt("AwardCount", dlg);
        // The field is used under its own name, m_ClamAwardButton.
        aw.m_ClamAwardButton = Btn("ClaimButton", dlg, aw.OnClaimBtn);
        aw.m_CloseBtn = Btn("AwardCloseButton", dlg, aw.OnCloseBtn).gameObject;
    }

    static void BuildTest()
    {
        Test test = Add<Test>("Test");
        RectTransform canvas = Canvas("TestCanvas", null);
        test.m_Canvas = canvas.gameObject;
        test.m_OriObj = Btn("OriObj", canvas).gameObject;
        // The button starts at the origin and is moved to (150, 300) after it is created. The
        // whole test canvas then starts hidden.
        test.m_OriObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(150, 300);
        test.m_Back = UI("Back", canvas, 400, 400, -100, -200).gameObject.AddComponent<Image>();
        canvas.gameObject.SetActive(false);
    }
}

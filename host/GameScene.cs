// The Game scene and the flower prefabs, as Unity's scene and prefab files would hold them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds one template object for each of the five prefab kinds and hands each to Player under
    /// its "Prefabs/..." path, then registers the Game scene. These templates are made here, while
    /// the scenes are being registered. BuildGame itself is only passed to Player, not called.
    /// </summary>
    static void RegisterGameScene()
    {
        // A flower: petal, inner ball and number under a child named "Flower" (hidden for special flowers).
        Flower f = Add<Flower>("Flower");
        // The Animator sits on the root next to Flower, while all the visuals go under the child.
        f.m_Animator = f.gameObject.AddComponent<Animator>();
        // The child takes the same name, "Flower", as the root. It is parented with
        // SetParent(parent, false), so it starts at the root's origin.
        Transform root = Obj("Flower", f.transform).transform;
        f.m_Petal = Add<SpriteRenderer>("Petal", root);
        f.m_InnerBall = Add<SpriteRenderer>("InnerBall", root);
        f.m_NumberText = Add<TextMesh>("Number", root);
        // The key is the resource path string. The registered object is the root that carries
        // Flower, not the visual child.
        Player.RegisterPrefab("Prefabs/Flower", f.gameObject);

        // Stone has no fields to wire, so one chain makes the object, adds a SpriteRenderer and
        // then Stone, and registers that object.
        Player.RegisterPrefab("Prefabs/Stone", Add<SpriteRenderer>("Stone").gameObject.AddComponent<Stone>().gameObject);
        // Unlike Flower, SuperFlower keeps its sprite on the root itself, with no child hierarchy.
        SuperFlower sf = Add<SpriteRenderer>("SuperFlower").gameObject.AddComponent<SuperFlower>();
        sf.m_Animator = sf.gameObject.AddComponent<Animator>();
        Player.RegisterPrefab("Prefabs/SuperFlower", sf.gameObject);
        BubbleFlower bf = Add<BubbleFlower>("BubbleFlower");
        // BubbleFlower uses the legacy Animation component rather than an Animator. Its three
        // visual parts are direct children of the root.
        bf.m_Animation = bf.gameObject.AddComponent<Animation>();
        bf.m_SmallFlower = Add<SpriteRenderer>("SmallFlower", bf.transform);
        bf.m_FlowerCenter = Add<SpriteRenderer>("FlowerCenter", bf.transform);
        bf.m_NumberText = Add<TextMesh>("Number", bf.transform);
        Player.RegisterPrefab("Prefabs/BubbleFlower", bf.gameObject);
        Ladybug lb = Add<Ladybug>("Ladybug");
        lb.m_Animator = lb.gameObject.AddComponent<Animator>();
        // The Anima2D body is a child but is not stored in any Ladybug field.
        Add<Anima2D.SpriteMeshInstance>("LadybugBody", lb.transform);
        Player.RegisterPrefab("Prefabs/Ladybug", lb.gameObject);
        SwitchFlower sw = Add<SwitchFlower>("SwitchFlower");
        // The array index follows dirs: 0 Left, 1 Right, 2 Up, 3 Down. The array and dirs must
        // stay the same length and order.
        sw.m_Arrows = new SpriteRenderer[4];
        string[] dirs = { "Left", "Right", "Up", "Down" };
        for (int i = 0; i < 4; ++i)
        {
            sw.m_Arrows[i] = Add<SpriteRenderer>("Arrow" + dirs[i], sw.transform);
        }
        Player.RegisterPrefab("Prefabs/SwitchFlower", sw.gameObject);

        Player.RegisterScene("Game", BuildGame);
    }

    // A watch-an-ad panel (hidden) over a full-screen background, closing through its FadeOut.
    static WatchAdToDoPanel GWatchPanel(string name, Transform parent)
    {
        // The panel is 720x1280, the full canvas size, so its Image covers the whole screen behind
        // the buttons.
        WatchAdToDoPanel p = UI(name + "Panel", parent, 720, 1280).gameObject.AddComponent<WatchAdToDoPanel>();
        p.gameObject.AddComponent<Image>();
        p.gameObject.AddComponent<FadeOut>();
        // The watch button calls back into the panel's own handler, passed as a method group that
        // converts to Action.
        p.m_WatchAdBtn = Btn(name + "WatchButton", p.transform, p.OnWatchAdBtn);
        // The glow is a child of the watch button, so it takes the button's position.
        p.m_AdBtnGlowAnim = UI(name + "Glow", p.m_WatchAdBtn.transform).gameObject.AddComponent<Animation>();
        p.m_AdLoadFailedText = Txt(name + "AdFailedText", p.transform).gameObject;
        p.m_FakeAdBoard = UI(name + "FakeAdBoard", p.transform).gameObject;
        p.m_FakeAdText = Txt(name + "FakeAdText", p.transform);
        // The close button sits at (250, 200) and is not stored; only its OnClick wiring links it
        // to the panel.
        Btn(name + "CloseButton", p.transform, p.OnCloseBtn, 250, 200);
        // The panel is deactivated only after all its children exist, and that hides the whole
        // subtree.
        p.gameObject.SetActive(false);
        return p;
    }

    /// <summary>
    /// Creates an item button that is 120x60 at (x, 0). The ItemIcon goes on the same object, so
    /// GetComponent finds the Button that Btn added.
    /// </summary>
    static ItemIcon GItem(string name, Transform parent, Action onClick, float x)
    {
        ItemIcon it = Btn(name, parent, onClick, x, 0).gameObject.AddComponent<ItemIcon>();
        it.m_Button = it.GetComponent<Button>();
        return it;
    }

    // The stage progress bar of the level map and the lose page.
    static StageProgressController GProgress(string name, Transform parent, float y = 0)
    {
        // The markers at -280 and 280 sit 20 px inside each end of the 600-wide bar, whose
        // half-width is 300. The girl marker starts on the start marker at -280.
        StageProgressController sp = UI(name, parent, 600, 60, 0, y).gameObject.AddComponent<StageProgressController>();
        sp.m_Progress = UI(name + "Bar", sp.transform, 600, 60).gameObject;
        sp.m_StartPos = UI(name + "Start", sp.m_Progress.transform, 10, 10, -280, 0);
        sp.m_EndPos = UI(name + "End", sp.m_Progress.transform, 10, 10, 280, 0);
        sp.m_GirlPos = UI(name + "Girl", sp.m_Progress.transform, 40, 40, -280, 0);
        return sp;
    }

    // A lose page over its full-screen background mask: level, revival by ad or payment, rechallenge (hidden).
    static RectTransform GLosePage(LoseUI lose, int n, Action onRechallenge)
    {
        // With n = 1 the prefix is "P1_". BuildGame finds these children again with
        // Find("P1_LevelText") and similar calls, so these names and those lookups must match.
        string prefix = "P" + n + "_";
        RectTransform page = UI("LosePage" + n, lose.transform, 720, 1280);
        page.gameObject.AddComponent<Animation>();
        page.gameObject.AddComponent<Image>();
        Txt(prefix + "LevelText", page);
        // The ad and pay revival buttons sit side by side at x -150 and 150, y -200, and the
        // rechallenge button is below them at (0, -350). Only the rechallenge callback differs
        // between pages.
        Btn(prefix + "AdRevivalButton", page, lose.OnWatchRevivalBtn, -150, -200);
        Txt(prefix + "AdNotAvailable", page);
        Btn(prefix + "PayRevivalButton", page, lose.PaymentOnClick, 150, -200);
        Btn(prefix + "RechallengeButton", page, onRechallenge, 0, -350);
        // The page starts hidden, and so do its children.
        page.gameObject.SetActive(false);
        return page;
    }

    static void BuildGame()
    {
        Add<AutoReturnStartScene>("AutoReturnStartScene");
        GameBg bg = Add<GameBg>("GameBg");
        bg.m_Background = bg.gameObject.AddComponent<SpriteRenderer>();
        // At z = 10 the background sits behind the board (z 0) and the level map's black mask (z
        // -5).
        bg.transform.position = new Vector3(0, 0, 10);
        // The scale 7.2x12.8 is the 720x1280 layout at 100 px a unit.
        bg.transform.localScale = new Vector3(7.2f, 12.8f, 1);
        // The glow effects are empty children, so they follow the background's transform.
        bg.mGlowEffect1_3 = Obj("GlowEffect1_3", bg.transform);
        bg.mGlowEffect4 = Obj("GlowEffect4", bg.transform);

        // The board: a 7x7 of 1.3-unit steps is 8.8 units wide, so 0.75 fits it in the 7.2-unit screen.
        Board board = Add<Board>("Board");
        board.transform.localScale = Vector3.one * 0.75f;
        // The line renderer and the position helper are children of the board, so the 0.75 scale
        // applies to them too.
        board.m_SelectionLine = Add<LineRenderer>("SelectionLine", board.transform);
        board.m_PosCalculateHelperObj = Obj("PosCalculateHelper", board.transform);

        GameLogic gl = Add<GameLogic>("GameLogic");
        gl.m_Board = board;
        // Of the three state objects, only GS_Ready starts active. GS_Result is kept in a variable
        // because the lose UI is attached under it at the end.
        Add<GS_Ready>("GS_Ready", gl.transform);
        Add<GS_Game>("GS_Game", gl.transform).gameObject.SetActive(false);
        GS_Result result = Add<GS_Result>("GS_Result", gl.transform);
        result.gameObject.SetActive(false);

        // A world-space canvas: UI in world units in front of the camera (100 px a unit).
        RectTransform canvas = Canvas("GameCanvas", null);
        // Canvas() makes a screen-space canvas, so the mode is switched to world space after it is
        // created.
        canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        // At 0.01 scale the 720-px width becomes 7.2 units, the same width as the background.
        canvas.localScale = Vector3.one * 0.01f;
        // Top: total score, moves, the four colour targets, achievements.
        GameUpPanel up = UI("GameUpPanel", canvas, 720, 200, 0, 540).gameObject.AddComponent<GameUpPanel>();
        up.m_CurScore = Txt("ScoreText", up.transform);
        up.m_MovesText = Txt("MovesText", up.transform);
        up.m_MovesTextCopy = Txt("MovesTextCopy", up.transform);
        Text[] colorTexts = new Text[4];
        Image[] colorBgs = new Image[4];
        string[] colors = { "Red", "Blue", "Yellow", "Green" };
        for (int i = 0; i < 4; ++i)
        {
            // The x position -270 + 180 * i gives -270, -90, 90 and 270, one slot per colour. All
            // four sit at y -60 inside the panel.
            colorBgs[i] = UI(colors[i] + "ScoreBg", up.transform, 120, 50, -270 + 180 * i, -60).gameObject.AddComponent<Image>();
            // Each score text is a child of its own background.
            colorTexts[i] = Txt(colors[i] + "ScoreText", colorBgs[i].transform);
        }
        // The fields are filled by index in the order of colors: 0 Red, 1 Blue, 2 Yellow, 3 Green.
        up.m_RedScoreText = colorTexts[0];
        up.m_BlueScoreText = colorTexts[1];
        up.m_YellowScoreText = colorTexts[2];
        up.m_GreenScoreText = colorTexts[3];
        up.m_RedScoreTextBg = colorBgs[0];
        up.m_BlueScoreTextBg = colorBgs[1];
        up.m_YellowScoreTextBg = colorBgs[2];
        up.m_GreenScoreTextBg = colorBgs[3];
        up.m_ColorScoreTipObj = Txt("ColorScoreTip", up.transform).gameObject;
        // This button lies over the centre of the colour row at (0, -60) and is not stored in a
        // field.
        Btn("ColoredScoreButton", up.transform, up.OnColoredScoreClicked, 0, -60);
        Button achv = Btn("AchievementButton", up.transform, up.OnAchievementButton, 300, 40);
        AchievementButton ab = achv.gameObject.AddComponent<AchievementButton>();
        // On a 120x60 button (half size 60x30), the point (50, 25) is near the top-right corner.
        ab.m_RedDot = UI("AchievementRedDot", achv.transform, 20, 20, 50, 25).gameObject;
        ab.m_TrophyShake = UI("Trophy", achv.transform).gameObject.AddComponent<Animation>();

        // Bottom: level, undo (with its ad panel) and pause.
        GameDownPanel down = UI("GameDownPanel", canvas, 720, 120, 0, -580).gameObject.AddComponent<GameDownPanel>();
        down.m_LevelText = Txt("LevelText", down.transform);
        down.m_UndoButton = Btn("UndoButton", down.transform, down.OnUndoButton, 200, 0);
        Btn("PauseButton", down.transform, down.OnPauseBtn, 300, 0);
        // The undo panel's parent is the canvas, not the bottom panel, so its 720x1280 size covers
        // the whole screen.
        down.m_UndoPanel = GWatchPanel("Undo", canvas);

        // The magic bottle with its items; the delete item picks a flower through the remove controller.
        RemoveFlowerController rfc = UI("RemoveFlowerController", canvas).gameObject.AddComponent<RemoveFlowerController>();
        // The remove controller gets the same Board instance that GameLogic holds.
        rfc.m_Board = board;
        RectTransform okPanel = UI("RemoveFlowerPanel", rfc.transform, 600, 150, 0, -450);
        rfc.m_OkCancelPanel = okPanel.gameObject;
        // Only the OK button is stored; the cancel button reaches the controller only through its
        // callback.
        rfc.m_OkButton = Btn("RemoveOkButton", okPanel, rfc.OnOkBtn, -100, 0);
        Btn("RemoveCancelButton", okPanel, rfc.OnCancelBtn, 100, 0);

        MagicBottle mb = UI("MagicBottle", canvas, 200, 200, -240, -440).gameObject.AddComponent<MagicBottle>();
        mb.m_MagicBottleProgress = UI("BottleProgress", mb.transform, 100, 160).gameObject.AddComponent<Slider>();
        // One MovesText object is referenced from three places: the top panel, the bottle and
        // GameLogic.
        mb.m_MovesTextObj = up.m_MovesText.gameObject;
        // The two items share one handler and are told apart by the string "add" or "delete". They
        // sit at x 150 and 280, y 0.
        mb.m_Item_AddMove = GItem("AddMoveItem", mb.transform, () => mb.OnUseMagicItem("add"), 150);
        mb.m_Item_DeleteFlower = GItem("DeleteFlowerItem", mb.transform, () => mb.OnUseMagicItem("delete"), 280);
        // The tip buttons sit at the same x positions as the two items (150 and 280, y 0), and
        // their order matches the order of the items.
        mb.m_ItemTipButtons = new GameObject[] {
            Btn("AddMoveTipButton", mb.transform, mb.ShowBottleTip, 150, 0).gameObject,
            Btn("DeleteFlowerTipButton", mb.transform, mb.ShowBottleTip, 280, 0).gameObject };
        mb.m_RemoveFlowerController = rfc;
        mb.m_BottleFullEffect = Obj("BottleFullEffect", mb.transform);
        mb.m_BottleTip = Txt("BottleTip", mb.transform).gameObject;
        mb.m_BottleLevelText = Txt("BottleLevelText", mb.transform);
        mb.m_FillEnergyPanel = GWatchPanel("FillEnergy", canvas);
        Button fill = Btn("FillEnergyButton", mb.transform, mb.OnFillEnergyBtn, 0, 40);
        FillEnergyButton fe = fill.gameObject.AddComponent<FillEnergyButton>();
        // FillEnergyButton is added to the same object as the button it refers to, so m_Button and
        // m_ButtonImage are its own components.
        fe.m_Button = fill;
        fe.m_ButtonImage = fill.GetComponent<Image>();
        fe.m_Progress = UI("FillEnergyCD", fill.transform).gameObject.AddComponent<Slider>();

        AddupScoreTextController addup = UI("AddupScore", canvas, 400, 100, 0, 400).gameObject.AddComponent<AddupScoreTextController>();
        addup.m_Animation = addup.gameObject.AddComponent<Animation>();
        addup.m_ScoreNumberText = Txt("AddupScoreText", addup.transform);
        addup.m_ComplimentText = Txt("ComplimentText", addup.transform);

        gl.m_MagicBottle = mb;
        gl.m_MovesTextObj = up.m_MovesText.gameObject;
        gl.m_LevelBoard = UI("LevelBoard", canvas, 300, 150).gameObject;
        gl.m_LevelBoardText = Txt("LevelBoardText", gl.m_LevelBoard.transform);
        // Turning off raycastTarget keeps this Text from taking UI pointer hits.
        gl.m_LevelBoardText.raycastTarget = false;
        gl.m_LevelPassedBoard = Txt("LevelPassedBoard", canvas).gameObject;
        gl.m_AddMovePanel = GWatchPanel("AddMove", canvas);

        // Offered after a watch: remove the ads, or the next bottle level once ads are off.
        IapRecommendPanel iap = UI("IapRecommendPanel", canvas, 720, 1280).gameObject.AddComponent<IapRecommendPanel>();
        iap.gameObject.AddComponent<Image>();
        iap.gameObject.AddComponent<FadeOut>();
        iap.m_Panel = iap.gameObject;
        // This is the same builder the shop uses, placed at (0, 100) inside this panel.
        iap.m_RemoveAdItem = ShopItemRemoveAd("RecommendItem_RemoveAd", iap.transform, 0, 100);
        // The IAP button is added to the item's pay button and shares the item's price Text.
        IAPItemButton ib = iap.m_RemoveAdItem.m_PayBtn.gameObject.AddComponent<IAPItemButton>();
        ib.m_IapRefName = "RemoveAd";
        ib.m_ItemPriceText = iap.m_RemoveAdItem.m_PayPriceText;
        // This listener is added in addition to the item's own OnBuyBtn, which ShopItemRemoveAd
        // already wired, so one click reaches both.
        iap.m_RemoveAdItem.m_PayBtn.onClick.AddListener(ib.OnClick);
        iap.m_UpgradeBottleItem = ShopItemUpgradeBottle("RecommendItem_UpgradeBottle", iap.transform, 0, -150);
        // Both offers start hidden, and so does the panel itself.
        iap.m_RemoveAdItem.gameObject.SetActive(false);
        iap.m_UpgradeBottleItem.gameObject.SetActive(false);
        Btn("IapRecommendCloseButton", iap.transform, iap.Close, 280, 320);
        iap.gameObject.SetActive(false);
        gl.m_IapRecommendPanel = iap;

        // The level map shown between levels: a black mask over the map of the Menu's kind.
        GameCanvasOfLevel cl = Add<GameCanvasOfLevel>("GameCanvasOfLevel");
        cl.m_BlackMask = Add<SpriteRenderer>("LevelBlackMask", cl.transform);
        // At z -5 the mask is nearer along z than the board (0) and the background (10).
        cl.m_BlackMask.transform.position = new Vector3(0, 0, -5);
        cl.m_BlackMask.transform.localScale = new Vector3(7.2f, 12.8f, 1);
        // BuildLevelPage creates the page as a scene root. It is then moved under this object with
        // worldPositionStays false, so it keeps its local layout.
        cl.m_LevelPage = BuildLevelPage(canvas);
        cl.m_LevelPage.transform.SetParent(cl.transform, false);
        // The page is the only entry in this list.
        cl.m_OthersExceptBlackMask = new GameObject[] { cl.m_LevelPage.gameObject };
        cl.m_LevelPage.gameObject.SetActive(false);
        // The level page and its holder both start inactive.
        cl.gameObject.SetActive(false);
        gl.m_LevelCanvas = cl;

        // Lose pages under the Result state.
        LoseUI lose = UI("LoseUI", Canvas("LoseCanvas", result.transform), 720, 1280).gameObject.AddComponent<LoseUI>();
        // Page 1 carries the stage progress bar, and page 2 carries the scores. Each page's shared
        // controls are found again by their prefixed names.
        RectTransform p1 = GLosePage(lose, 1, lose.OnRechallengeBtnOnPage1);
        lose.m_Page1 = p1.gameObject;
        lose.m_P1_BgMask = p1.GetComponent<Image>();
        lose.m_P1_LevelText = p1.Find("P1_LevelText").GetComponent<Text>();
        lose.m_P1_LevelProgress = GProgress("P1_LevelProgress", p1);
        lose.m_P1_AdRevivalBtn = p1.Find("P1_AdRevivalButton").GetComponent<Button>();
        lose.m_P1_AdNotAvailable = p1.Find("P1_AdNotAvailable").gameObject;
        RectTransform p2 = GLosePage(lose, 2, lose.OnRechallengeBtnOnPage2);
        lose.m_Page2 = p2.gameObject;
        lose.m_P2_BgMask = p2.GetComponent<Image>();
        lose.m_P2_LevelText = p2.Find("P2_LevelText").GetComponent<Text>();
        // Every score text uses Txt's default size and position at the page centre.
        lose.m_P2_ScoreText = Txt("P2_ScoreText", p2);
        lose.m_P2_HighScoreText = Txt("P2_HighScoreText", p2);
        lose.m_P2_ScoreTextRed = Txt("P2_RedScoreText", p2);
        lose.m_P2_ScoreTextBlue = Txt("P2_BlueScoreText", p2);
        lose.m_P2_ScoreTextYellow = Txt("P2_YellowScoreText", p2);
        lose.m_P2_ScoreTextGreen = Txt("P2_GreenScoreText", p2);
        lose.m_P2_AdRevivalBtn = p2.Find("P2_AdRevivalButton").GetComponent<Button>();
        lose.m_P2_AdNotAvailable = p2.Find("P2_AdNotAvailable").gameObject;
        lose.gameObject.SetActive(false);
        // GS_Result holds the root of the lose UI, not the LoseUI component.
        result.m_GameLoseUI = lose.gameObject;
    }
}

// The Temple scene, as Unity's scene file would hold it: one proverb pole per Proverb row along a scroll.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RegisterTempleScene()
    {
        Player.RegisterScene("Temple", BuildTemple);
    }

    // The watch-ad dialog kept with the GlobalObjs (Start scene): a bonus and a continue page, watch and close.
    static void BuildWatchAdDialog(Transform parent)
    {
        WatchAdDialog d = Add<WatchAdDialog>("WatchAdDialog", parent);
        RectTransform canvas = Canvas("WatchAdCanvas", d.transform);
        d.m_CanvasUI = canvas.gameObject;
        d.m_WatchAdBonusUI = Txt("WatchAdBonusUI", canvas).gameObject;
        d.m_WatchAdContinueUI = Txt("WatchAdContinueUI", canvas).gameObject;
        Btn("WatchAdButton", canvas, d.OnWatchAdBtn);
        Btn("WatchAdCloseButton", canvas, d.OnCloseBtn);
    }

    static void BuildTemple()
    {
        TempleMgr tm = Add<TempleMgr>("TempleMgr");
        Add<AutoReturnStartScene>("AutoReturnStartScene");

        // The poles' canvas renders through the camera: 100 px a world unit, so the girl walks in world units.
        RectTransform canvas = UI("TempleCanvas", null, 720, 1280);
        canvas.gameObject.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        canvas.localScale = Vector3.one * 0.01f;
        CanvasScaler scaler = canvas.gameObject.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(720, 1280);
        canvas.gameObject.AddComponent<CanvasAdapter>();

        // Poles 300 px apart on a content wider than the 720 px reference width, scrolled to its left edge.
        int n = StaticData.StaticDataMgr.mInstance.mProverbDataMap.Count;
        float width = 720 + 300 * n;
        ScrollRect scroll = UI("PoleScroll", canvas, 720, 1280).gameObject.AddComponent<ScrollRect>();
        scroll.viewport = UI("PoleViewport", scroll.transform, 720, 1280);
        scroll.content = UI("PoleContent", scroll.viewport, width, 1280, (width - 720) / 2, 0);
        scroll.vertical = false;
        tm.m_PoleScroll = scroll;
        Transform content = scroll.content;
        Sprite off = Resources.Load<Sprite>("PoleOff"), on = Resources.Load<Sprite>("PoleOn");
        tm.m_Poles = new ProverbPole[n];
        for (int i = 0; i < n; ++i)
        {
            ProverbPole pole = Add<ProverbPole>("Pole" + (i + 1), content);
            pole.transform.localPosition = new Vector3(-width / 2 + 200 + 300 * i, 100, 0);
            pole.m_ID = i + 1;
            pole.m_Animator = pole.gameObject.AddComponent<Animator>();
            // The pole's sprite is its button: a tap sends OnClickPole(m_ID) to the TempleMgr.
            pole.m_Pole = Add<SpriteRenderer>("PoleButton" + (i + 1), pole.transform);
            pole.m_Pole.transform.localScale = new Vector3(150, 400, 1);
            pole.m_PoleOffSprite = off;
            pole.m_PoleOnSprite = on;
            pole.m_PoleButton = pole.m_Pole.gameObject.AddComponent<SpriteButton>();
            pole.m_PoleButton.m_Target = tm.gameObject;
            pole.m_PoleButton.m_Message = "OnClickPole";
            pole.m_PoleButton.m_Param = (i + 1).ToString();
            pole.m_OnEffect = Obj("OnEffect", pole.transform);
            tm.m_Poles[i] = pole;
        }
        tm.m_Girl = Girl(content);
        tm.m_Girl.transform.localPosition = new Vector3(-width / 2 + 20, -147, 0);
        tm.m_Girl.transform.localScale = Vector3.one * 100;
        tm.m_AssistantForCalulatePos = Obj("PosCalculateHelper", content);

        RectTransform ui = Canvas("TempleUICanvas", null);
        tm.m_ProverbText = Txt("ProverbText", ui);
        tm.m_ProverbText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 450);
        tm.m_ReturnButton = Btn("ReturnButton", ui, tm.OnReturnButton, -280, 560).gameObject;
    }
}

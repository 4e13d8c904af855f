/*
 * Runs a tutorial overlay built from named Guide entries set in the inspector. The static
 * ShowGuide follows m_TriggerNextGuide links to build a chain, queues it, and shows one guide at a
 * time. Each guide fades in a black mask and places a copy of the highlighted object on top of it,
 * and then waits for a tap. A tap saves the guide as seen in CryptoPrefs and starts a closing
 * fade, after which the next queued guide follows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine.UI;
public class GuideMgr : MonoBehaviour {
    //===============
    // 编辑器使用的数据
    //
    //===============

    [Tooltip("调试模式，不保存引导的记录")]
    public bool m_DebugMode = false;

    public Canvas m_GuideCanvas;

    public Image m_BlackMask;

    public GameObject m_Hand;

    public Button m_InvisibleFullScreenButton;

    public GameObject m_TextBoard;
    public Text m_Text;


    /// <summary>
    /// Clone of the highlighted object, parented under the black mask and destroyed when the guide
    /// closes.
    /// </summary>
    GameObject mHighlightedObjectCopy;
    Vector3 mTextBoardInitPos = Vector3.zero;

    /// <summary>
    /// One tutorial step as edited in the inspector; GetGuide returns the first entry whose
    /// m_GuideName matches.
    /// </summary>
    [Serializable]
    public class Guide {
        public string m_GuideName;

        // 只能指定一个
        public GameObject m_HighlightObject;        // 指定的提示对象(需要设为场景物件或prefab)
        /// <summary>
        /// A non-empty name takes precedence over m_HighlightObject and is looked up with
        /// GameObject.Find when the guide is shown.
        /// </summary>
        public string m_HighlightObjectByName;      // 动态提示对象（需要先设为场景物件或prefab才能根据名字找到，找到运行中的实例对象）

        // 当m_HighlightObject或m_HighlightObjectByName被指定时起作用
        public bool m_ForceClickHighlitedButton = true;     // highlighted是一个按钮，响应都会模拟点击highlighted按钮效果，而不允许点击其他区域完成引导

        public string m_TriggerNextGuide = string.Empty;    // 关闭当前引导后开始下一个引导
        public string m_GuideTextRefName;
        public bool m_ShowOnlyOnce = true;

        public GameObject[] m_ActiveObjects;

        /// <summary>
        /// ShowGuide clears this on every guide in a chain, then gives the caller's action to the
        /// last guide only.
        /// </summary>
        [HideInInspector]
        public Action mFinishAction;
    }
    public Guide[] m_Guides;

    //=========================
    // 逻辑代码使用的数据
    //
    //========================= 

    Guide mCurGuide = null;                             // 当前引导

    List<Guide> mQueuedGuides = new List<Guide>();   // 排队显示中的引导

    /// <summary>
    /// Set while a GuideMgr is enabled; while it is null, ShowGuide calls cancelAction and returns.
    /// </summary>
    static GuideMgr mInstance = null;

    /// <summary>
    /// Reset to 1.2 for each guide and counted down by Update; a forced-button guide sets it to 0,
    /// so its first tap closes it.
    /// </summary>
    float mCanCloseAfterTime = 1.2f;        // 一段时间后才可以关闭引导

    
    public void OnEnable() {
        mInstance = this;

        m_GuideCanvas.gameObject.SetActive(true);
        m_BlackMask.gameObject.SetActive(false);
        m_InvisibleFullScreenButton.gameObject.SetActive(false);
        m_InvisibleFullScreenButton.onClick.AddListener(() => {
            OnGuideClicked();
        });
        m_Hand.SetActive(false);
        m_TextBoard.SetActive(false);

        if (m_DebugMode) {
            Debug.Log("<color=red><size=20>GuideMgr调试模式开！！！！！！</size></color>");
        }
    }

    void OnDisable() {
        mInstance = null;
        m_InvisibleFullScreenButton.onClick.RemoveAllListeners();
    }


    void Update() {
        if (mCurGuide != null) {
            mCanCloseAfterTime -= Time.deltaTime;
        }
    }


    /// <summary>
    /// cancelAction runs instead when there is no instance or CanShowGuide refuses the first name.
    /// Only the first name is checked, so later guides in the chain are queued even if already
    /// seen. For example, if A triggers B and B's trigger is empty, A and then B are queued, and
    /// showFinishAction runs after B.
    /// </summary>
    public static void ShowGuide(string guideName, Action showFinishAction = null, Action cancelAction = null) {
        if (mInstance == null) {
            if (cancelAction != null) {
                cancelAction();
            }
            return;
        }

        if (!CanShowGuide(guideName)) {
            if (cancelAction != null) {
                cancelAction();
            }
            return;
        }

        //===============生成sub guide队列================
        List<Guide> guides = new List<Guide>();
        string nextGuideName = guideName;
        Guide lastGuide = null;
        while (nextGuideName != string.Empty) {
            var guide = mInstance.GetGuide(nextGuideName);
            if (guide == null) {
                Debug.LogError("No guide named:" + guideName);
                break;
            }
            guides.Add(guide);
            nextGuideName = guide.m_TriggerNextGuide;
            guide.mFinishAction = null;
            lastGuide = guide;
        }

        // Reached in debug mode when the first name has no entry, because CanShowGuide skips the
        // lookup there; neither action is called.
        if (lastGuide == null) {
            return;
        }
        lastGuide.mFinishAction = showFinishAction;

        foreach (var guide in guides) {
            // A guide that is already waiting or showing is skipped, but the rest of the chain is
            // still added.
            if (mInstance.mQueuedGuides.Contains(guide) || guide == mInstance.mCurGuide) {
                Debug.LogError("Guide Already exists in queue:" + guideName);
                continue;
            }
            mInstance.mQueuedGuides.Add(guide);
        }

        mInstance._ShowQueuedGuide();
    }

    /// <summary>
    /// Returns early while a guide is showing; the close coroutine calls this again afterwards, so
    /// guides appear strictly one at a time.
    /// </summary>
    void _ShowQueuedGuide() {

        if (mCurGuide != null) {
            return;
        }
        if (mQueuedGuides.Count == 0) {
            return;
        }

        mCurGuide = mQueuedGuides[0];
        mQueuedGuides.RemoveAt(0);

        mCanCloseAfterTime = 1.2f;

        m_GuideCanvas.gameObject.SetActive(true);
        m_InvisibleFullScreenButton.gameObject.SetActive(false);

        m_Hand.SetActive(false);

        StartCoroutine(_BlackMaskShow(null));

        GameObject highlightedObject = null;
        // An empty name falls back to the referenced object; when both are absent, no copy is made
        // and the full-screen button closes the guide.
        if (mCurGuide.m_HighlightObjectByName != string.Empty) {
            highlightedObject = GameObject.Find(mCurGuide.m_HighlightObjectByName);
        } else {
            highlightedObject = mCurGuide.m_HighlightObject;
        }
        mHighlightedObjectCopy = CreateObjectCopy(highlightedObject, m_BlackMask.gameObject);

        if (mHighlightedObjectCopy != null && !mHighlightedObjectCopy.activeInHierarchy) {
            mCanCloseAfterTime = 0.0f;
            OnGuideClicked();
            return;
        }

        // 黑色遮罩上显示高亮对象
        if (mHighlightedObjectCopy != null) {
            Button btn = mHighlightedObjectCopy.GetComponent<Button>();
            if (btn != null) {
                // The copy's listeners are replaced, so a tap runs the original button's listeners
                // and then closes the guide, which lets the player use the real control through
                // the mask.
                if (mCurGuide.m_ForceClickHighlitedButton) {
                    Button oriButton = highlightedObject.GetComponent<Button>();
                    btn.onClick = new Button.ButtonClickedEvent();
                    btn.onClick.AddListener(() => {
                        oriButton.onClick.Invoke();
                        OnGuideClicked();
                    });
                    m_Hand.SetActive(true);
                    m_Hand.transform.position = mHighlightedObjectCopy.transform.position;
                    // Zero passes the check in OnGuideClicked, so the first tap on the copy closes
                    // the guide.
                    mCanCloseAfterTime = 0.0f;
                } else {
                    // 把copy 中的按钮去掉
                    Destroy(btn);
                    // Without its Button the copy ignores taps, and the full-screen button shown
                    // after the delay is what closes the guide.
                    Invoke("ShowInvisibleFullScreenButton", 0.5f);
                }
            } else {
                Invoke("ShowInvisibleFullScreenButton", 0.8f);
            }
        } else {
            Invoke("ShowInvisibleFullScreenButton", 0.8f);
        }

        // 提示文字
        if (mCurGuide.m_GuideTextRefName != string.Empty) {
            string strText = StaticData.StringMgr.Get(mCurGuide.m_GuideTextRefName);
            // If the string table returns empty, the reference name itself is shown.
            if (strText == string.Empty) {
                strText = mCurGuide.m_GuideTextRefName;
            }
            // A board still open from the previous chained guide fades its text back in; otherwise
            // the board simply appears.
            StartCoroutine(_ShowTextBoard());
            m_Text.text = strText;
        } else {
            m_TextBoard.SetActive(false);
        }

        foreach (var obj in mCurGuide.m_ActiveObjects) {
            obj.SetActive(true);
        }

    }

    /// <summary>
    /// The last sibling is drawn over its siblings, so this button receives the tap first.
    /// </summary>
    void ShowInvisibleFullScreenButton() {
        m_InvisibleFullScreenButton.gameObject.SetActive(true);
        m_InvisibleFullScreenButton.transform.SetAsLastSibling();
    }

    IEnumerator _ShowTextBoard() {
        if (m_TextBoard.activeInHierarchy) {
            var color = m_Text.color;
            while (color.a < 1.0f) {
                color.a += Time.deltaTime * 4f;
                m_Text.color = color;
                yield return null;
            }
        } else {
            m_TextBoard.SetActive(true);
            m_Text.color = new Color(m_Text.color.r, m_Text.color.g, m_Text.color.b, 1.0f);
        }
    }

    /// <summary>
    /// Both the full-screen button and a forced highlight button close through here. The seen flag
    /// is saved even in debug mode, where reads ignore it.
    /// </summary>
    void OnGuideClicked() {
        if (mCurGuide == null) {
            return;
        }

        if (mCanCloseAfterTime > 0) {
            // 看到新引导点2次
            return;
        } else {
            SaveGuideShowedState(mCurGuide.m_GuideName);
        }

        StartCoroutine(_CloseGuideAnim());
    }

    /// <summary>
    /// mCurGuide stays set until the fades finish, so guides requested in the meantime are queued
    /// rather than shown over this one.
    /// </summary>
    IEnumerator _CloseGuideAnim() {
        // 关闭当前 引导
        if (mHighlightedObjectCopy != null) {
            Destroy(mHighlightedObjectCopy);
        }

        foreach (var obj in mCurGuide.m_ActiveObjects) {
            obj.SetActive(false);
        }

        m_InvisibleFullScreenButton.gameObject.SetActive(false);
        m_Hand.SetActive(false);

        // The last guide plays the board's closing animation; if more guides are queued, only the
        // text fades, and the board and mask stay for the next one.
        if (mQueuedGuides.Count <= 0) {
            m_TextBoard.GetComponent<Animation>().Play("GuideTextBoardClose");
        } else {
            var color = m_Text.color;
            while (color.a > 0.0f) {
                color.a -= Time.deltaTime * 4f;
                m_Text.color = color;
                yield return null;
            }
        }

        if (mQueuedGuides.Count <= 0) {
            var color = m_BlackMask.color;
            // Fades the mask from about 0.75 alpha at 1 per second, roughly 0.75 s.
            while (color.a > 0.0f) {
                color.a -= Time.deltaTime;
                m_BlackMask.color = color;
                yield return null;
            }
            m_BlackMask.gameObject.SetActive(false);
            m_TextBoard.SetActive(false);
            m_GuideCanvas.gameObject.SetActive(false);
        }

        // In a chain only the last guide carries an action, so it runs once the whole chain has
        // closed.
        if (mCurGuide.mFinishAction != null) {
            mCurGuide.mFinishAction();
        }   
        mCurGuide = null;

        if (mQueuedGuides.Count > 0) {
            Invoke("_ShowQueuedGuide", 0.5f);
        }
    }

    /// <summary>
    /// Fades the mask up to 0.75 alpha in about 0.75 s and then runs the action; a mask already
    /// above 0.5 alpha, as between chained guides, is kept as it is.
    /// </summary>
    IEnumerator _BlackMaskShow(Action action) {
        var color = m_BlackMask.color;
        if (m_BlackMask.gameObject.activeInHierarchy && color.a > 0.5f) {
            if (action != null) {
                action();
            }
            yield break;
        }

        m_BlackMask.gameObject.SetActive(true);
        m_BlackMask.transform.SetAsFirstSibling();
        color.a = 0.0f;
        m_BlackMask.color = color;

        while (color.a < 0.75f) {
            color.a += Time.deltaTime;
            m_BlackMask.color = color;
            yield return null;
        }

        if (action != null) {
            action();
        }
    }

    Guide GetGuide(string guideName) {
        foreach (var guide in m_Guides) {
            if (guide.m_GuideName.Equals(guideName)) {
                return guide;
            }
        }
        return null;
    }

    // 判断引导是否已经显示过
    public static bool IsGuideShowed(string guideName) {
        // Debug mode reports every guide as unseen; otherwise the saved flag under "guide_" plus
        // the name decides.
        if (mInstance.m_DebugMode) {
            return false;
        }
        return CryptoPrefs.GetBool("guide_" + guideName, false);
    }

    // 对应的引导是否需要显示
    public static bool CanShowGuide(string guideName) {
        // Debug mode allows any name, even one that has no guide entry.
        if (mInstance.m_DebugMode) {
            return true;
        }
        var guide = mInstance.GetGuide(guideName);
        if (guide == null) {
            return false;
        }
        if (guide.m_ShowOnlyOnce && IsGuideShowed(guideName)) {
            return false;
        }

        return true;
    }

    void SaveGuideShowedState(string guideName) {
        CryptoPrefs.SetBool("guide_" + guideName, true);
    }

    public static Guide CurShowingGuide {
        get {
            if (mInstance == null) {
                return null;
            }
            return mInstance.mCurGuide;
        }
    }




    /// <summary>
    /// Clones oriObject under toParentObj at the same on-screen place; returns null for a null
    /// source.
    /// </summary>
    GameObject CreateObjectCopy(GameObject oriObject, GameObject toParentObj) {
        if (oriObject == null) {
            return null;
        }

        var newObj = Instantiate(oriObject);

        // 把适配MB分辨率的脚本删掉
        var screenAdjust = newObj.GetComponent<UIAjustForScreen>();
        if (screenAdjust != null) {
            Destroy(screenAdjust);
        }
        var platformAdjust = newObj.GetComponent<UIAjustForPlatform>();
        if (platformAdjust != null) {
            Destroy(platformAdjust);
        }

        // UI copies are anchored at the parent's centre, so the value from
        // H.UIScreenPosToUILocalPos is measured from that centre; scale and rotation come from the
        // original.
        var rt = oriObject.GetComponent<RectTransform>();
        if (rt != null) {
            var screenPos = H.UIPosToScreenPos(oriObject);
            var newobjRt = newObj.GetComponent<RectTransform>();
            newobjRt.SetParent(toParentObj.transform as RectTransform);
            newobjRt.anchorMin = Vector2.one * 0.5f;
            newobjRt.anchorMax = Vector2.one * 0.5f;
            newObj.transform.localScale = oriObject.transform.localScale;
            newObj.transform.rotation = oriObject.transform.rotation;
            var localPos = H.UIScreenPosToUILocalPos(toParentObj, screenPos);
            Debug.Log("localPos.x=" + localPos.x + " localPos.y=" + localPos.y);
            newobjRt.anchoredPosition = localPos;
        } else {
            newObj.transform.localPosition = oriObject.transform.localPosition;
            newObj.transform.localScale = oriObject.transform.localScale;
            newObj.transform.localRotation = oriObject.transform.localRotation;
            newObj.transform.SetParent(toParentObj.transform, false);
        }
        return newObj;
    }

}

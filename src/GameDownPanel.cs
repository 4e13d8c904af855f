/*
 * Drives the in-game bottom panel: a level label and the undo and pause buttons. While the panel
 * is enabled it listens for LevelChanged to rebuild the label and HistoryChanged to toggle the
 * undo button, and it unsubscribes on disable. The label and the undo state are read from
 * GlobalData and the GameLogic singleton. Both buttons show an interstitial ad first and run their
 * action in its callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameDownPanel : MonoBehaviour
{
    public Text m_LevelText;

    public Button m_UndoButton;

    public WatchAdToDoPanel m_UndoPanel;

    void Start()
    {
        
    }

    void OnEnable()
    {
        m_UndoPanel.gameObject.SetActive(false);

        // Handlers are added here and removed in OnDisable, so a hidden panel never reacts to
        // these events.
        EventMgr.AddEventHandler("LevelChanged", UpdateLevelText);
        EventMgr.AddEventHandler("HistoryChanged", OnHistoryChanged);
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("LevelChanged", UpdateLevelText);
        EventMgr.RemoveEventHandler("HistoryChanged", OnHistoryChanged);
    }

    void UpdateLevelText(object param)
    {
        int proverbCount = GlobalData.ProverbCount;
        // The first number is the proverb in progress, capped at the maximum. For example,
        // ProverbCount 2 and level 7 give "3-7".
        int curProverb = Mathf.Min(proverbCount + 1, GlobalData.MaxProverbCount);
        int curLevel = GameLogic.mInstance.mCurLevel;

        m_LevelText.text = curProverb.ToString() + "-" + curLevel.ToString();
    }

    void OnHistoryChanged(object param)
    {
        History history = param as History;
        // A payload that is not a History instance always disables undo, whatever GameLogic
        // reports.
        if (history == null)
        {
            m_UndoButton.interactable = false;
            return;
        }

        if (GameLogic.mInstance.CanUndo)
        {
            m_UndoButton.interactable = true;
        }
        else
        {
            m_UndoButton.interactable = false;
        }
    }

    public void OnUndoButton()
    {
        // The undo only happens inside the ad callback, so it runs whenever that callback is
        // invoked.
        AdManager.ShowInterstitial(() =>
        {
            GameLogic.mInstance.Undo();
        });
    }

    public void OnPauseBtn()
    {
        AdManager.ShowInterstitial(() =>
        {
            ShopAndMenuMgr.ShowAsMenu();
        });
    }
}

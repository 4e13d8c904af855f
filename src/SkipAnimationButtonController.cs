/*
 * Shows or hides a skip button on EventMgr's ShowSkipButton and HideSkipButton events, listening
 * only while enabled; pressing it speeds up game time and hides the button.
 */
using UnityEngine;

public class SkipAnimationButtonController : MonoBehaviour {
    public GameObject m_Button;

    void Start() {
        m_Button.SetActive(false);
    }

    void OnEnable() {
        EventMgr.AddEventHandler("ShowSkipButton", OnShowSkipButtonEvent);
        EventMgr.AddEventHandler("HideSkipButton", OnHideSkipButtonEvent);
    }

    void OnDisable() {
        EventMgr.RemoveEventHandler("ShowSkipButton", OnShowSkipButtonEvent);
        EventMgr.RemoveEventHandler("HideSkipButton", OnHideSkipButtonEvent);
    }

    public void OnShowSkipButtonEvent(object param) {
        m_Button.SetActive(true);
    }

    public void OnHideSkipButtonEvent(object param) {
        m_Button.SetActive(false);
    }

    public void OnSkipAnimationButton() {
        // Scaled time runs five times faster, so animations and WaitForSeconds delays end sooner.
        Time.timeScale = 5.0f;
        m_Button.SetActive(false);       
    }

}

/*
 * Makes a guide character blink. After a countdown the open-eye sprite switches to the closed one
 * for about 0.08 s, then switches back, and the next blink comes 3 to 6 s later.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideGirl : MonoBehaviour {
    public Sprite m_GirlEyeOpen;
    public Sprite m_GirlEyeClose;
    public Image m_GirlImage;
    float mCloseEyeTime;
    float mNextTime = 1.5f;
    void Start() {
        m_GirlImage.sprite = m_GirlEyeOpen;
    }

    void Update() {        
        mNextTime -= Time.deltaTime;
        if (mNextTime <= 0.0f) {
            if (m_GirlEyeOpen == m_GirlImage.sprite) {
                m_GirlImage.sprite = m_GirlEyeClose;
                m_GirlImage.SetNativeSize();
                mCloseEyeTime = 0.0f;
            } else {
                // While the eye is closed, mNextTime stays at or below zero, so this branch runs
                // every frame until the eye reopens.
                mCloseEyeTime += Time.deltaTime;
                if (mCloseEyeTime >= 0.08f) {
                    mNextTime = Random.Range(3.0f, 6.0f);
                    m_GirlImage.sprite = m_GirlEyeOpen;
                    m_GirlImage.SetNativeSize();
                }
            }

        }
    }
}

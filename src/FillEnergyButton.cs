/*
 * Disables the button for a fixed cooldown each time the "AdFillBottle" event fires, and drains
 * the slider from 1 to 0 over that time. Update counts the timer down and re-enables the button
 * once it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillEnergyButton : MonoBehaviour {

    private const int CD_Time = 120;

    public Slider m_Progress;
    public Button m_Button;
    public Image m_ButtonImage;

    private float mCDTime = 0;
    
    // Use this for initialization
    void Start () {
	
	}

    private void OnEnable()
    {
        EventMgr.AddEventHandler("AdFillBottle", OnAdFillBottle);
    }

    private void OnDisable()
    {
        EventMgr.RemoveEventHandler("AdFillBottle", OnAdFillBottle);
    }

    // Update is called once per frame
    void Update () {
	    if( mCDTime > 0 )        
        {
            mCDTime -= Time.deltaTime;

            if ( mCDTime <= 0 )
            {
                mCDTime = 0;

                m_Button.interactable = true;
            }

            m_Progress.value = mCDTime / CD_Time;
        }
	}

    /// <summary>
    /// The timer restarts at 120 seconds even if a cooldown is already running; after 60 seconds of
    /// Update the slider reads 60 / 120 = 0.5.
    /// </summary>
    private void OnAdFillBottle(object param)
    {
        m_Button.interactable = false;
        mCDTime = CD_Time;
        m_Progress.value = 1;
    }
}

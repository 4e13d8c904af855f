/*
 * A shrine pole that swaps between on and off sprites, toggles a "Selected" animator flag, and
 * looks up its proverb text by m_ID in the static proverb table. TempleMgr lights, selects and
 * scrolls to poles, and uses them to place the walking character.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class ProverbPole : MonoBehaviour 
{
	[HideInInspector]
	public bool mIsUnlocked;
	public int m_ID = 0;
	public SpriteRenderer m_Pole;
	public Sprite m_PoleOffSprite;
	public Sprite m_PoleOnSprite;
    [HideInInspector]
    public SpriteButton m_PoleButton;
    [HideInInspector]
	public Animator m_Animator;
    public GameObject m_OnEffect;

    public void Load(bool on)	
    {
        // The button is found lazily, so Load works whenever it is first called.
        if(m_PoleButton == null)
        {
            m_PoleButton = GetComponentInChildren<SpriteButton>();
        }
		mIsUnlocked = on;
        if (on)
        {
            m_Pole.sprite = m_PoleOnSprite;
            m_PoleButton.downSprite = m_PoleOnSprite;
            m_PoleButton.normalSprite = m_PoleOnSprite;
            m_OnEffect.SetActive(true);
        }
        else
        {
            m_Pole.sprite = m_PoleOffSprite;
            m_PoleButton.downSprite = m_PoleOffSprite;
            m_PoleButton.normalSprite = m_PoleOffSprite;
            m_OnEffect.SetActive(false);
        }
    }

    public string ProverbText
    {
        get
        {
            // A missing id logs an error and returns an empty string, which the temple's text fade
            // treats as clearing the label.
            if (StaticDataMgr.mInstance.mProverbDataMap.ContainsKey((ushort)m_ID))
            {
                StaticData.Data.ProverbData data = StaticDataMgr.mInstance.mProverbDataMap[(ushort)m_ID];
                return StringMgr.Get(data.mContentText);
            }
            Debug.LogError("ProverbPole.ProverbText : No Proverb data with id:" + m_ID);
            return string.Empty;
        }
    }

    public void SetSelected(bool selected)
	{
        if (m_Animator == null)
        {
            m_Animator = GetComponent<Animator>();
        }
        m_Animator.SetBool("Selected", selected);
	}

    public Vector3 GetGirlStandLocalPos()
    {
        // A fixed offset from the pole's local position; TempleMgr copies it onto a helper object
        // to get the matching world position for the walk.
        Vector3 pos = transform.localPosition + new Vector3(-90, -247, -10);
        return pos;
    }
}

/*
 * Drives one level marker on the map. LoadLevel sets its level number, label and bridge sprite,
 * then sets the tower light. While enabled, the icon also listens for "LevelInfoChanged", so the
 * light follows GlobalData.CurLevel whenever that event fires.
 */
using UnityEngine;

public class LevelIcon : MonoBehaviour 
{
    [HideInInspector]
    public ushort mLevelID = 0;
    public TextMesh m_LevelNumber;

    public SpriteRenderer m_LightTower = null;

    public SpriteRenderer m_Bridge = null;

    public Transform m_GirlStandPos = null;

    public Transform m_StairEndPos = null;

    public Sprite m_LightOnSprite = null;
    public Sprite m_LightOffSprite = null;

    public GameObject m_TowerEffect = null;

    void Start() 
    {
    }

    public void LoadLevel(ushort levelID)
    {
        mLevelID = levelID;
        
        int proverbCount = GlobalData.ProverbCount;
        // The prefix is one more than the proverb count, capped at the maximum. For example, with
        // 2 proverbs and a maximum of 5, level 4 shows "3-4".
        int showNumber = Mathf.Min(proverbCount + 1, GlobalData.MaxProverbCount);
        m_LevelNumber.text = showNumber.ToString() + "-" + mLevelID.ToString();

        UpdateLevelInfo();

        // An even proverb count picks "Bridge1" and an odd count picks "Bridge2".
        int bridgeNo = (proverbCount % 2) + 1;
        m_Bridge.sprite = H.GetResourceSprite("Bridge" + bridgeNo, "Bridge");
    }

    void OnEnable()
    {
        EventMgr.AddEventHandler("LevelInfoChanged", UpdateLevelInfo);
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("LevelInfoChanged", UpdateLevelInfo);
    }

    public void UpdateLevelInfo(object param = null)
    {
        // Zero means LoadLevel has not run yet, so there is no level to compare against.
        if (mLevelID == 0)
        {
            return;
        }
        ushort curPassedLevel = GlobalData.CurLevel;
        // A tower is lit only for levels below CurLevel. With CurLevel 3, levels 1 and 2 are on
        // and level 3 is off.
        if (curPassedLevel <= mLevelID)
        {
            TurnOff();
        }
        else
        {
            TurnOn();
        }
    }

    public void TurnOn()
    {
        m_LightTower.sprite = m_LightOnSprite;
        m_TowerEffect.SetActive(true);
    }

    public void TurnOff()
    {
        m_LightTower.sprite = m_LightOffSprite;
        m_TowerEffect.SetActive(false);
    }
}

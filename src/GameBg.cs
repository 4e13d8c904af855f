/*
 * Holds the scene's background sprite and two glow effects and swaps them by level through a
 * static instance that Start registers. LoadBackgroundForLevel therefore needs Start to have run.
 */
using UnityEngine;

public class GameBg : MonoBehaviour
{
    public SpriteRenderer m_Background;

    public GameObject mGlowEffect1_3;
    public GameObject mGlowEffect4;

    // Use this for initialization
    public void Start ()
    {
        mInstance = this;
    }
        
    private static GameBg mInstance = null;

    public static void LoadBackgroundForLevel(int level)
    {
        string bgSpriteName = "bg1";
        mInstance.mGlowEffect1_3.SetActive(false);
        mInstance.mGlowEffect4.SetActive(false);
        // Levels up to 5, 6-10 and 11-15 use bg1-bg3 with the first glow, and 16-20 use bg4 with
        // the second. Above 20, both glows stay off and bg1 is kept. Example: level 12 gives bg3.
        if (level <= 5)
        {
            bgSpriteName = "bg1";
            mInstance.mGlowEffect1_3.SetActive(true);
        }
        else if (level <= 10)
        {
            bgSpriteName = "bg2";
            mInstance.mGlowEffect1_3.SetActive(true);
        }
        else if (level <= 15)
        {
            bgSpriteName = "bg3";
            mInstance.mGlowEffect1_3.SetActive(true);
        }
        else if (level <= 20)
        {
            bgSpriteName = "bg4";
            mInstance.mGlowEffect4.SetActive(true);
        }

        Sprite bgSprite = H.GetResourceSprite(bgSpriteName, "GameBg");
        mInstance.m_Background.sprite = bgSprite;
    }
}

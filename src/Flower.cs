/*
 * Represents one board cell's flower. LoadData sets its grid position, kind, colour and number,
 * and either shows the built-in visuals under the "Flower" child or instantiates a special prefab
 * (stone, bubble, super, ladybug, switch) as a child held in m_SpecialRoot. Later calls handle
 * selection, a tenfold number display, dimming and tweened movement, and forward dim and select
 * state to the special child by SendMessage. Conversion methods turn bubble and ladybug flowers
 * back into normal ones, and a detached ladybug can be handed to another Flower, which adopts it
 * as its special child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flower : MonoBehaviour
{
    //棋盘上的坐标
    [HideInInspector]
    public int mRow;
    [HideInInspector]
    public int mCol;

    /// <summary>
    /// Base value. Stone and SuperFlower force it to 0, and CurNumber multiplies it by 10 while the
    /// increased flag is set.
    /// </summary>
    [HideInInspector]
    public int mNumber = 1;

    [HideInInspector]
    public EFlowerType mMainType;
    [HideInInspector]
    public EColorType mColorType;

    private bool mIsNumberIncreased;

    public TextMesh m_NumberText;

    public SpriteRenderer m_InnerBall;
    public SpriteRenderer m_Petal;

    public Animator m_Animator;

    private Vector3 numberNormalScale = new Vector3(0.1f, 0.1f, 1f);
    private Vector3 numberSmallScale = new Vector3(0.08f, 0.09f, 1f);

    private bool mSelected;

    /// <summary>
    /// Child named "Flower" that holds the built-in visuals. It is found lazily in LoadData, so
    /// members that read it, such as the NumberIncreased getter, need LoadData to have run first.
    /// </summary>
    private GameObject m_FlowerRoot;
    /// <summary>
    /// Instantiated or adopted child for special kinds. LoadData destroys the previous one, so a
    /// reloaded Flower does not keep the old child.
    /// </summary>
    private GameObject m_SpecialRoot;

    private Coroutine fallCoroutine;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Can be called again on the same Flower. Any previous special child is destroyed and the root
    /// is reactivated before the branch for flowerType runs.
    /// </summary>
    public void LoadData(int row, int col, EFlowerType flowerType, EColorType colorType, int number)
    {
        mMainType = flowerType;
        mColorType = colorType;
        mRow = row;
        mCol = col;
        mNumber = number;
        mIsNumberIncreased = false;

        if (m_SpecialRoot != null)
        {
            Destroy(m_SpecialRoot);
            m_SpecialRoot = null;
        }

        if (m_FlowerRoot == null)
        {
            m_FlowerRoot = transform.Find("Flower").gameObject;
        }
        m_FlowerRoot.SetActive(true);

        if (mMainType == EFlowerType.Normal)
        {
            m_FlowerRoot.SetActive(true);
            SetNumberText(mNumber);
            m_InnerBall.sprite = GetInnerBallSpriteByType(mColorType);
            m_Petal.sprite = GetPetalSpriteByType(mColorType);
        }
        else if (mMainType == EFlowerType.Stone)
        {
            // Stones carry no number or colour, so CurNumber reports 0 and the colour is None.
            mNumber = 0;
            mColorType = EColorType.None;
            m_FlowerRoot.SetActive(false);
            GameObject loadObj = H.GetResource("Stone", "Prefabs") as GameObject;
            m_SpecialRoot = Instantiate(loadObj);
            m_SpecialRoot.transform.parent = transform;
            m_SpecialRoot.transform.localPosition = Vector3.zero;
            m_SpecialRoot.name = "Stone";
        }
        else if (mMainType == EFlowerType.BubbleFlower)
        {
            // Bubbles keep their colour and number, which go to the bubble prefab while the root
            // stays hidden.
            m_FlowerRoot.SetActive(false);
            GameObject loadObj = H.GetResource("BubbleFlower", "Prefabs") as GameObject;
            m_SpecialRoot = Instantiate(loadObj);
            m_SpecialRoot.transform.parent = transform;
            m_SpecialRoot.transform.localPosition = Vector3.zero;
            m_SpecialRoot.transform.localScale = Vector3.one;
            m_SpecialRoot.name = "BubbleFlower";
            m_SpecialRoot.GetComponent<BubbleFlower>().SetInfo(mColorType, mNumber);
        }
        else if (mMainType == EFlowerType.SuperFlower)
        {
            mNumber = 0;
            mColorType = EColorType.None;
            m_FlowerRoot.SetActive(false);
            GameObject loadObj = H.GetResource("SuperFlower", "Prefabs") as GameObject;
            m_SpecialRoot = Instantiate(loadObj);
            m_SpecialRoot.transform.parent = transform;
            m_SpecialRoot.transform.localPosition = Vector3.zero;
            m_SpecialRoot.transform.localScale = Vector3.one;
            m_SpecialRoot.name = "SuperFlower";
        }
        else if (mMainType == EFlowerType.LadyBugFlower)
        {
            // Ladybug flowers keep the normal visuals, since the root was activated above, and add
            // the ladybug prefab on top.
            SetNumberText(mNumber);
            m_InnerBall.sprite = GetInnerBallSpriteByType(mColorType);
            m_Petal.sprite = GetPetalSpriteByType(mColorType);

            GameObject loadObj = H.GetResource("Ladybug", "Prefabs") as GameObject;
            m_SpecialRoot = Instantiate(loadObj);
            m_SpecialRoot.transform.parent = transform;
            m_SpecialRoot.transform.localPosition = Vector3.zero;
            m_SpecialRoot.transform.localScale = Vector3.one;
            m_SpecialRoot.name = "Ladybug";
        }
        else if (mMainType == EFlowerType.SwitchFlower)
        {
            m_FlowerRoot.SetActive(true);
            SetNumberText(mNumber);
            m_InnerBall.sprite = GetInnerBallSpriteByType(mColorType);

            // Switch flowers use their own petal sprite, and their arrows are tinted with the
            // board colour for mColorType.
            m_Petal.sprite = GetSwitchPetalSpriteByType(mColorType);

            GameObject loadObj = H.GetResource("SwitchFlower", "Prefabs") as GameObject;
            m_SpecialRoot = Instantiate(loadObj);
            m_SpecialRoot.transform.parent = transform;
            m_SpecialRoot.transform.localPosition = Vector3.zero;
            m_SpecialRoot.transform.localScale = Vector3.one;
            m_SpecialRoot.name = "SwitchFlower";

            m_SpecialRoot.GetComponent<SwitchFlower>().Load(Board.GetColorValue(mColorType));
        }
    }

    public Vector3 FlowerSize
    {
        get
        {
            return m_Petal.bounds.size;
        }
    }

    // 一个给定的点是否在花朵上
    public bool ContainsPoint(Vector3 point)
    {
        // The hit radius is half the petal width scaled by 0.7 while the number is increased, 0.8
        // while selected, and 1.1 otherwise. With extents.x 0.5, an unselected flower accepts
        // points within 0.55. Only x and y count, because z is zeroed.
        float radius = m_Petal.bounds.extents.x;
        Vector3 dir = (point - transform.position);
        dir.z = 0;

        if (NumberIncreased)
        {
            return dir.magnitude < radius * 0.7f;
        }
        else
        {
            if (mSelected)
            {
                return dir.magnitude < radius * 0.8f;
            }
            else
            {
                return dir.magnitude < radius * 1.1f;
            }
        }
    }

    /// <summary>
    /// Sprite names are built from the enum's integer value, so reordering EColorType changes which
    /// sprite each colour gets.
    /// </summary>
    public static Sprite GetInnerBallSpriteByType(EColorType type)
    {
        return H.GetResourceSprite("huaxin" + (int)type, "Flower");
    }

    public static Sprite GetPetalSpriteByType(EColorType type)
    {
        return H.GetResourceSprite("huaban" + (int)type + "_1", "Flower");
    }

    public static Sprite GetSwitchPetalSpriteByType(EColorType type)
    {
        return H.GetResourceSprite("huaban" + (int)type + "_1_switch", "Flower");
    }

    /// <summary>
    /// Range with int arguments excludes the upper bound, so this yields 0 to Max-1 and never Max
    /// itself.
    /// </summary>
    public static EColorType RandColorType
    {
        get
        {
            int randVal = UnityEngine.Random.Range(0, (int)EColorType.Max);
            return (EColorType)randVal;
        }
    }

    /// <summary>
    /// Drives the animator's LinedUp flag. Only super flowers also get the Selected/Unselected
    /// message, which SuperFlower handles.
    /// </summary>
    public void SetSelected(bool selected)
    {
        m_Animator.SetBool("LinedUp", selected);
        mSelected = selected;

        if (mMainType == EFlowerType.SuperFlower)
        {
            if (mSelected)
            {
                m_SpecialRoot.SendMessage("Selected");
            }
            else
            {
                m_SpecialRoot.SendMessage("Unselected");
            }
        }
    }

    /// <summary>
    /// Reads false whenever the flower root is inactive, as for kinds that hide it, even if the
    /// flag is set.
    /// </summary>
    public bool NumberIncreased
    {
        get
        {
            if (m_FlowerRoot.activeInHierarchy)
            {
                return mIsNumberIncreased;
            }
            return false;
        }
        set
        {
            // Setting the same value again does nothing. Example: with mNumber 12, the text shows
            // 120, which switches it to the small scale, and the spawned effect is destroyed after
            // 1 second.
            if (mIsNumberIncreased != value)
            {
                if (value)
                {
                    SetNumberText(mNumber * 10);

                    m_Animator.SetBool("NumberIncreased", true);

                    if (!mIsNumberIncreased)
                    {
                        GameObject eff = EffectCreator.CreateEffect("FlowerIncreased", transform.position);
                        Destroy(eff, 1);
                    }
                }
                else
                {
                    SetNumberText(mNumber);

                    m_Animator.SetBool("NumberIncreased", false);
                }
                mIsNumberIncreased = value;
            }
        }
    }

    /// <summary>
    /// Values of 100 or more use the smaller scale so three digits fit. 99 stays at normal size;
    /// 100 shrinks.
    /// </summary>
    private void SetNumberText(int number)
    {
        m_NumberText.text = number.ToString();

        if (number >= 100)
        {
            m_NumberText.transform.localScale = numberSmallScale;
        }
        else
        {
            m_NumberText.transform.localScale = numberNormalScale;
        }
    }

    public int CurNumber
    {
        get
        {
            if (mIsNumberIncreased)
            {
                return 10 * mNumber;
            }
            return mNumber;
        }
    }

    public void MoveTo(Vector3 toPosition, float fallTime, float delay = 0f)
    {
        iTween.MoveTo(gameObject, iTween.Hash(
                    "position", toPosition,
                    "time", fallTime,
                    "delay", delay,
                    "easetype", iTween.EaseType.easeOutBounce));
    }

    /// <summary>
    /// Dims through the animator's Dark flag and forwards SetDark/SetNormal by name to the special
    /// child. Each special component shown here defines both.
    /// </summary>
    public bool Darken
    {
        set
        {
            if (value)
            {
                m_Animator.SetBool("Dark", true);
                if (m_SpecialRoot != null)
                {
                    m_SpecialRoot.SendMessage("SetDark");
                }
            }
            else
            {
                m_Animator.SetBool("Dark", false);
                if (m_SpecialRoot != null)
                {
                    m_SpecialRoot.SendMessage("SetNormal");
                }
            }
        }
    }

    /// <summary>
    /// The type becomes Normal immediately, before the delay; the visual change happens only after
    /// it.
    /// </summary>
    public void ChangeFromBubbleFlowerToNormal(float delay)
    {
        StartCoroutine(_ChangeFromBubbleToNormalFlowerProcess(delay));
    }

    private IEnumerator _ChangeFromBubbleToNormalFlowerProcess(float delay)
    {
        mMainType = EFlowerType.Normal;
        yield return new WaitForSeconds(delay);

        // The root is hidden while the sprites swap and the bubble child is destroyed. It is then
        // shown again with GrowUp after the colour's combo effect spawns. Colours without a case
        // fall back to the blue effect.
        m_FlowerRoot.SetActive(false);
        SetNumberText(mNumber);
        m_InnerBall.sprite = GetInnerBallSpriteByType(mColorType);
        m_Petal.sprite = GetPetalSpriteByType(mColorType);

        if (m_SpecialRoot != null)
        {
            GameObject.Destroy(m_SpecialRoot);
            m_SpecialRoot = null;
        }

        string comboEffectName = "ComboBlue";
        switch (mColorType)
        {
            case EColorType.Blue:
                comboEffectName = "ComboBlue";
                break;
            case EColorType.Yellow:
                comboEffectName = "ComboYellow";
                break;
            case EColorType.Green:
                comboEffectName = "ComboGreen";
                break;
            case EColorType.Red:
                comboEffectName = "ComboRed";
                break;
        }
        GameObject eff = EffectCreator.CreateEffect(comboEffectName, transform.position);
        Destroy(eff, 0.5f);

        m_FlowerRoot.SetActive(true);
        m_Animator.Play("GrowUp");
    }

    /// <summary>
    /// Returns null unless this is a ladybug flower. The ladybug is unparented and dropped but not
    /// destroyed, so the caller now owns it, and the increased number is cleared.
    /// </summary>
    public Ladybug ChangeFromLadybugFlowerToNormal()
    {
        if (mMainType != EFlowerType.LadyBugFlower)
        {
            return null;
        }
        Ladybug ladybug = m_SpecialRoot.GetComponent<Ladybug>();
        ladybug.transform.parent = null;
        m_SpecialRoot = null;
        mMainType = EFlowerType.Normal;
        NumberIncreased = false;
        return ladybug;
    }

    /// <summary>
    /// Destroys any current special child, then adopts ladyBug. It is parented here first so it
    /// follows this flower while flying, and its local position is zeroed on arrival.
    /// </summary>
    public void ChangeFromNormalToLadyBugFlower(Ladybug ladyBug)
    {
        // 如果有特殊根，销毁
        if (m_SpecialRoot != null)
        {
            Destroy(m_SpecialRoot);
        }

        // 添加刚刚失去甲壳虫花的甲壳虫
        mMainType = EFlowerType.LadyBugFlower;
        m_SpecialRoot = ladyBug.gameObject;
        ladyBug.transform.parent = this.transform;
        ladyBug.FlyTo(this.gameObject, () =>
            {
                ladyBug.transform.localPosition = Vector3.zero;
            });
    }
}

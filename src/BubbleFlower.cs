/*
 * Shows a bubble flower's colour sprites and number, and tints all three parts gray or white.
 * Flower instantiates it under a board cell and calls SetInfo, and SetDark/SetNormal are reached
 * by name through SendMessage.
 */
using UnityEngine;

public class BubbleFlower : MonoBehaviour
{
    public Animation m_Animation;
    public SpriteRenderer m_SmallFlower;
    public SpriteRenderer m_FlowerCenter;
    public TextMesh m_NumberText;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Sprites come from Flower's static lookups, so a bubble matches a normal flower of the same
    /// colour.
    /// </summary>
    public void SetInfo(EColorType colorType, int number)
    {
        m_NumberText.text = number.ToString();
        m_FlowerCenter.sprite = Flower.GetInnerBallSpriteByType(colorType);
        m_SmallFlower.sprite = Flower.GetPetalSpriteByType(colorType);
    }

    public void SetDark()
    {
        m_SmallFlower.color = Color.gray;
        m_FlowerCenter.color = Color.gray;
        m_NumberText.color = Color.gray;
    }

    public void SetNormal()
    {
        m_SmallFlower.color = Color.white;
        m_FlowerCenter.color = Color.white;
        m_NumberText.color = Color.white;
    }
}

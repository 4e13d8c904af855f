// A button made of a SpriteRenderer: shows downSprite while pressed, and a tap on it sends m_Message(m_Param) to m_Target.
using UnityEngine;

public class SpriteButton : MonoBehaviour
{
    public Sprite normalSprite;
    public Sprite downSprite;
    public GameObject m_Target;
    public string m_Message;
    public string m_Param;
    private bool mPressed = false;

    void Update()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (H.IsPointerDown() && IsPointerOn(sr))
        {
            mPressed = true;
            sr.sprite = downSprite;
        }
        else if (mPressed && H.IsPointerUp())
        {
            mPressed = false;
            sr.sprite = normalSprite;
            if (IsPointerOn(sr))
                m_Target.SendMessage(m_Message, m_Param);
        }
    }

    bool IsPointerOn(SpriteRenderer sr)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(H.PointerPosition);
        pos.z = sr.bounds.center.z;
        return sr.bounds.Contains(pos);
    }
}

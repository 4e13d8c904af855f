/*
 * Holds one day cell's parts and shows its inspector-set award count on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardDayIcon : MonoBehaviour
{
	public Text m_ItemCountText;
	public int m_Day;
	public int m_AwardCount;
	public Image m_CheckMark;
	public Image m_CurDayIcon;

	// Use this for initialization
	void Start ()
	{
		m_ItemCountText.text = m_AwardCount.ToString();
	}
}

/*
 * Turns an item button on or off, and spawns a one-second "ItemButtonEnable" effect only when the
 * button goes from disabled to enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIcon : MonoBehaviour 
{
	public Button m_Button = null;
	void Start () 
	{
	}

	public void SetAvailable(bool available)
	{
		if (!m_Button.interactable && available)
		{
			GameObject efObj = EffectCreator.CreateEffect("ItemButtonEnable", m_Button.transform.position + new Vector3(0, 0, -1));
			Destroy(efObj, 1.0f);
		}
		m_Button.interactable = available;
	}
}

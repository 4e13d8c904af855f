/*
 * Replays an effect image on every click of this object's Button by switching it off then on; it
 * starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomButtonEffect : MonoBehaviour
{
	public GameObject m_EffectImageObject;

	// Use this for initialization
	void Start ()
	{
		m_EffectImageObject.SetActive(false);

		Button button = GetComponent<Button>();
		if (button != null) {
			button.onClick.AddListener(()=>{
				m_EffectImageObject.SetActive(false);
				m_EffectImageObject.SetActive(true);
			});
		}
	}
}

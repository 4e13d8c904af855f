/*
 * At start, shows textCN or textEN on this object's Text, or else its TextMesh, depending on
 * whether the system language is Chinese.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoLanguageText : MonoBehaviour {
	[TextArea(3,8)]
	public string textCN;
	[TextArea(3,8)]
	public string textEN;
	// Use this for initialization
	void Start () {
		bool isChinese = false;
		// Any of the three Chinese variants counts; every other language gets textEN.
		if(Application.systemLanguage == SystemLanguage.Chinese ||Application.systemLanguage == SystemLanguage.ChineseSimplified ||Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{
			isChinese = true;
		}
		Text tmpText = GetComponent<Text>();
		if(tmpText!=null)
		{
			if(isChinese)
			{
				tmpText.text = textCN;
			}
			else
			{
				tmpText.text = textEN;
			}
		}
		else
		{
			// Reached only when there is no Text; with neither component, nothing changes.
			TextMesh tmpTextMesh = GetComponent<TextMesh>();
			if(tmpTextMesh !=null)
			{
				if(isChinese)
				{
					tmpTextMesh.text = textCN;
				}
				else
				{
					tmpTextMesh.text = textEN;
				}
			}
		}
	}
}

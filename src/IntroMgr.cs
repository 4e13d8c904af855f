/*
 * Plays the intro: the girl walks to her stand position and looks up; 1.3 seconds later the
 * "Intro1" guide runs, and 0.5 seconds after it closes the Menu scene loads.
 */
using UnityEngine;

public class IntroMgr : MonoBehaviour
{
	public GirlController m_Girl = null;
	public GameObject m_GirlStandPos = null;

	void Start()
	{
		m_Girl.WalkToPos(new Vector3[]{m_GirlStandPos.transform.position},() => {
			m_Girl.LookUp();
			Invoke("StartIntro", 1.3f);
		},1.1f);
	}

	private void GotoNextScene()
	{
		SceneLoader.LoadScene("Menu");
	}

	private void StartIntro()
	{
		GuideMgr.ShowGuide("Intro1", () =>
		{
			EventMgr.DelayAction(()=>{
				GotoNextScene();
			}, 0.5f);
		});

	}
	
	public void OnSkipButton()
	{
		SceneLoader.LoadScene("Menu");
	}
}

/*
 * Result state that blocks board input on entering. For a "lose" parameter it shows the lose UI
 * and then, after a delay of 1, the failure guide; disabling the state hides the lose UI again.
 */
using UnityEngine;

public class GS_Result : LogicStateBase
{
    public GameObject m_GameLoseUI;
    
    // Use this for initialization
    void Start()
    {
    }

    void OnDisable()
    {
        if(m_GameLoseUI != null)
        {
            m_GameLoseUI.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnStateEnter(string param)
    {
        GameLogic.mInstance.m_Board.OperateMode = Board.EOperateMode.None;

        if( param == "lose" )
        {
            m_GameLoseUI.SetActive(true);

            EventMgr.DelayAction( delegate() {
                GuideMgr.ShowGuide("Guide_Fail_P1", null, null);
            }, 1 );
        }
        else if( param == "win" )
        {
        }
    }

    public override void OnStateExit(string param)
    {
    }

    /// <summary>
    /// Replaying reloads the "Game" scene with an empty parameter.
    /// </summary>
    public void OnReplayBtn()
    {
        SceneLoader.LoadScene("Game", string.Empty);
    }
}

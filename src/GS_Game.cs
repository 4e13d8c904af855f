/*
 * Game-play state that sets the board to normal operation on entering, listens for "LevelChanged"
 * while enabled, and requests a banner ad on each enable.
 */
using UnityEngine;

public class GS_Game : LogicStateBase
{

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        EventMgr.AddEventHandler("LevelChanged", OnLevelChanged);

        AdManager.ShowBanner();
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("LevelChanged", OnLevelChanged);
    }

    public override void OnStateEnter(string param)
    {
        GameLogic.mInstance.m_Board.OperateMode = Board.EOperateMode.Normal;
    }

    public override void OnStateExit(string param)
    {
    }

    private void OnLevelChanged(object param)
    {
    }
}

using UnityEngine;
using UnityEngine.UI;

public class GS_Ready : LogicStateBase
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnStateEnter(string param)
    {
        GameLogic.mInstance.m_Board.OperateMode = Board.EOperateMode.None;
    }

    public override void OnStateExit(string param)
    {
    }
}

// A state machine whose states are its child LogicStateBase objects, named by their class after the prefix
// (GS_Game is "Game"); only the current state's object is active. It starts in the first child state.
using UnityEngine;

public class LogicStateMachine : MonoBehaviour
{
    private LogicStateBase[] mStates;
    private LogicStateBase mCurState = null;

    protected virtual void Start()
    {
        mStates = GetComponentsInChildren<LogicStateBase>(true);
        foreach (LogicStateBase state in mStates)
        {
            state.gameObject.SetActive(false);
        }
        if (mStates.Length > 0)
        {
            ChangeState(StateName(mStates[0]), string.Empty);
        }
    }

    public void ChangeState(string name, string param)
    {
        foreach (LogicStateBase state in mStates)
        {
            if (StateName(state) != name)
                continue;

            if (mCurState != null)
            {
                mCurState.OnStateExit(param);
                mCurState.gameObject.SetActive(false);
            }
            mCurState = state;
            state.gameObject.SetActive(true);
            state.OnStateEnter(param);
            return;
        }
        Debug.LogError("LogicStateMachine.ChangeState: no state " + name);
    }

    static string StateName(LogicStateBase state)
    {
        string typeName = state.GetType().Name;
        return typeName.Substring(typeName.IndexOf('_') + 1);
    }
}

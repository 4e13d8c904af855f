// One state of a LogicStateMachine: a child object that is active only while it is the current state.
using UnityEngine;

public class LogicStateBase : MonoBehaviour
{
    public virtual void OnStateEnter(string param)
    {
    }

    public virtual void OnStateExit(string param)
    {
    }
}

// Named game events with their handlers, and actions run after a delay on a runner object kept across scene loads.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventMgr : MonoBehaviour
{
    static Dictionary<string, List<EventCallBack>> sHandlers = new Dictionary<string, List<EventCallBack>>();
    static EventMgr sRunner = null;

    public static void AddEventHandler(string name, EventCallBack handler)
    {
        List<EventCallBack> list;
        if (!sHandlers.TryGetValue(name, out list))
        {
            list = new List<EventCallBack>();
            sHandlers.Add(name, list);
        }
        list.Add(handler);
    }

    public static void RemoveEventHandler(string name, EventCallBack handler)
    {
        List<EventCallBack> list;
        if (sHandlers.TryGetValue(name, out list))
        {
            list.Remove(handler);
        }
    }

    public static void FireEvent(string name, object param = null)
    {
        List<EventCallBack> list;
        if (!sHandlers.TryGetValue(name, out list))
            return;

        // Walks a copy, so handlers may add or remove handlers; one removed meanwhile is skipped.
        foreach (EventCallBack handler in list.ToArray())
        {
            if (list.Contains(handler))
            {
                handler(param);
            }
        }
    }

    public static void DelayAction(System.Action action, float seconds)
    {
        if (sRunner == null)
        {
            GameObject go = new GameObject("EventMgr");
            DontDestroyOnLoad(go);
            sRunner = go.AddComponent<EventMgr>();
        }
        sRunner.StartCoroutine(_DelayAction(action, seconds));
    }

    static IEnumerator _DelayAction(System.Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}

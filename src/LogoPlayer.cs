// Shows the company logo over the screen for a moment, then runs the next step.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LogoPlayer : MonoBehaviour
{
    public static void Play(System.Action action)
    {
        GameObject go = new GameObject("Logo");
        go.AddComponent<Canvas>();
        go.AddComponent<Image>().sprite = Resources.Load<Sprite>("Logo");
        go.AddComponent<LogoPlayer>().StartCoroutine(_Play(go, action));
    }

    static IEnumerator _Play(GameObject go, System.Action action)
    {
        yield return new WaitForSeconds(2f);
        Destroy(go);
        action();
    }
}

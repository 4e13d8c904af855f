// Loads scenes handing them a parameter, and blacks the screen out and back in around an action.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// LoadScene records the scene name and parameter in statics before loading, so the next scene can
/// read them back. The blackout draws one full-screen Image on a canvas that is created on first
/// use and kept across loads. It fades to black, runs the action, then fades back.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    static string sSceneName = string.Empty;
    static string sParam = string.Empty;
    static SceneLoader sInstance = null;
    GameObject mBlack;

    public static void LoadScene(string name, string param = "")
    {
        sSceneName = name;
        sParam = param;
        // The statics are set before the load because the new scene's scripts may call GetParam as
        // soon as it is loaded.
        SceneManager.LoadScene(name);
    }

    // The parameter handed to the scene now loaded; empty when it was loaded another way.
    public static string GetParam()
    {
        return SceneManager.GetActiveScene().name == sSceneName ? sParam : string.Empty;
    }

    public static void BlackOutAndIn(System.Action action)
    {
        if (sInstance == null)
        {
            GameObject go = new GameObject("SceneLoader");
            DontDestroyOnLoad(go);
            // Sorting order 1000 draws the black screen above canvases with lower orders.
            go.AddComponent<Canvas>().sortingOrder = 1000;
            sInstance = go.AddComponent<SceneLoader>();
            sInstance.mBlack = new GameObject("BlackScreen");
            sInstance.mBlack.transform.SetParent(go.transform, false);
            sInstance.mBlack.AddComponent<Image>().color = Color.clear;
        }
        sInstance.StartCoroutine(sInstance._BlackOutAndIn(action));
    }

    IEnumerator _BlackOutAndIn(System.Action action)
    {
        Image image = mBlack.GetComponent<Image>();
        mBlack.SetActive(true);
        // Alpha rises by deltaTime/0.3 each frame, so the fade takes about 0.3 s: at 60 fps each
        // step is about 0.056, some 18 frames.
        for (float a = 0; a < 1; a += Time.deltaTime / 0.3f)
        {
            image.color = new Color(0, 0, 0, a);
            yield return null;
        }
        // The loop stops just short of 1, so full black is set here before the action runs behind
        // it.
        image.color = Color.black;
        action();
        for (float a = 1; a > 0; a -= Time.deltaTime / 0.3f)
        {
            image.color = new Color(0, 0, 0, a);
            yield return null;
        }
        mBlack.SetActive(false);
    }
}

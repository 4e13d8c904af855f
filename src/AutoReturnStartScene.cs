/*
 * Checks for an object named GlobalObjs at scene start and loads the Start scene when none exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//在Start场景以外的场景测试时可用，会自动返回Start场景进行GlobalObjs的创建
public class AutoReturnStartScene : MonoBehaviour
{
    void Start()
    {
        if (GameObject.Find("GlobalObjs") == null)
        {
            SceneManager.LoadScene("Start");
        }
    }
}

/*
 * Waits for the logo to finish, then reschedules the return reminders and moves on. It loads the
 * Intro scene on the first launch and the Menu scene on later ones. The first-launch flag lives in
 * CryptoPrefs and is set in the same step that requests the Intro scene.
 */
using UnityEngine;
using StaticData;

public class StartMgr : MonoBehaviour
{
    void Start()
    {
        LogoPlayer.Play(() =>
        {
            AddPushNotices();
            GotoNextScene();
        });
    }

    void AddPushNotices()
    {
        // Clears earlier reminders before scheduling this launch's set.
        PushNoticeMgr.Clear(new int[] { 1000, 1001, 1002, 1003, 1004, 1005, 1006, 1007 });
        System.DateTime curTime = System.DateTime.Now;

        //接下来一小时
        PushNoticeMgr.Add(1000, "Flower Link", StringMgr.Get("Notice1"), curTime.AddMinutes(60));

        //明天固定时间
        System.DateTime nextDay10Time = new System.DateTime(curTime.Year, curTime.Month, curTime.Day, 10, 35, 0);
        // Built from today's date at 10:35 and then moved one day, so it always lands tomorrow
        // whatever the current hour.
        nextDay10Time = nextDay10Time.AddDays(1);
        PushNoticeMgr.Add(1001, "Flower Link", StringMgr.Get("Notice2"), nextDay10Time);
        System.DateTime nextDay19Time = new System.DateTime(curTime.Year, curTime.Month, curTime.Day, 19, 50, 0);
        nextDay19Time = nextDay19Time.AddDays(1);
        PushNoticeMgr.Add(1101, "Flower Link", StringMgr.Get("Notice1"), nextDay19Time);

        // Each later reminder is offset from the one before: counting from today, the 10:35
        // reminders fall on days 1, 2, 4, 7, 10, 15 and 25.
        nextDay10Time = nextDay10Time.AddDays(1);
        PushNoticeMgr.Add(1002, "Flower Link", StringMgr.Get("Notice3"), nextDay10Time);
        nextDay10Time = nextDay10Time.AddDays(2);
        PushNoticeMgr.Add(1003, "Flower Link", StringMgr.Get("Notice1"), nextDay10Time);
        nextDay10Time = nextDay10Time.AddDays(3);
        PushNoticeMgr.Add(1004, "Flower Link", StringMgr.Get("Notice2"), nextDay10Time);
        nextDay10Time = nextDay10Time.AddDays(3);
        PushNoticeMgr.Add(1005, "Flower Link", StringMgr.Get("Notice3"), nextDay10Time);
        nextDay10Time = nextDay10Time.AddDays(5);
        PushNoticeMgr.Add(1006, "Flower Link", StringMgr.Get("Notice1"), nextDay10Time);
        nextDay10Time = nextDay10Time.AddDays(10);
        PushNoticeMgr.Add(1007, "Flower Link", StringMgr.Get("Notice3"), nextDay10Time);
    }

    void GotoNextScene()
    {
        // The flag is set right after Intro is requested, so the intro is chosen only on the first
        // launch that gets this far.
        bool hasShowedIntro = CryptoPrefs.GetBool("ShowedIntro", false);
        if (!hasShowedIntro)
        {
            SceneLoader.LoadScene("Intro", string.Empty);
            CryptoPrefs.SetBool("ShowedIntro", true);
        }
        else
        {
            SceneLoader.LoadScene("Menu", string.Empty);
        }
    }
}

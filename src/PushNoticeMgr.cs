using UnityEngine;

public class PushNoticeMgr : MonoBehaviour
{
    private static PushNoticeMgr mInstance = null;
    void Start()
    {
        mInstance = this;
    }

	public static void Add(int id, string noticeTitle, string noticeText, System.DateTime fireDate)
    {
        if (mInstance == null)
            return;

#if UNITY_ANDROID
    LocalNotification.Notify(
					id,
					ANContext.GetSharedInstance(),
					fireDate,
					noticeTitle,
					noticeText,
					new Color(.003921569f, .6666667f, .9803922f),
					true);
#elif UNITY_IOS
		UnityEngine.iOS.LocalNotification noti = new UnityEngine.iOS.LocalNotification();
		noti.fireDate = fireDate;
		noti.repeatInterval = UnityEngine.iOS.CalendarUnit.Day;
		noti.timeZone = System.TimeZone.CurrentTimeZone.StandardName; 
		noti.alertAction = "Flower Link";
		noti.alertBody = noticeText;
		noti.hasAction = true;
		noti.applicationIconBadgeNumber = 0;
		UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(noti);
#endif
    }

	public static void Clear(params int[] idlist)
	{
#if UNITY_ANDROID
    int cnt = idlist.Length;
    for (int i = 0; i < cnt; ++i)
    {
        LocalNotification.CancelNamedNotification(idlist[i], ANContext.GetSharedInstance());
    }
#elif UNITY_IOS
		UnityEngine.iOS.NotificationServices.CancelAllLocalNotifications();
#endif
	}
}

// Counts the consecutive calendar days on which the app was launched; kept in CryptoPrefs.
public static class LaunchCounter
{
    public static int ContinuallyLaunchDays
    {
        get { return CryptoPrefs.GetInt("ContinuallyLaunchDays", 0); }
    }

    // Same day: unchanged; the day after the last launch: one more; a gap: starts again at 1.
    public static void OnAppLaunched()
    {
        int today = (int)(System.DateTime.Today.Ticks / System.TimeSpan.TicksPerDay);
        int lastDay = CryptoPrefs.GetInt("LastLaunchDay", 0);
        if (today == lastDay)
            return;
        CryptoPrefs.SetInt("ContinuallyLaunchDays", today == lastDay + 1 ? ContinuallyLaunchDays + 1 : 1);
        CryptoPrefs.SetInt("LastLaunchDay", today);
    }
}

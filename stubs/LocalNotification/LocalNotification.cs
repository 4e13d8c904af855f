// Stand-in for the Android local-notification plugin (LocalNotification, ANContext): keeps and prints the scheduled notices.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ANContext
{
    private static ANContext mInstance = new ANContext();
    public static ANContext GetSharedInstance() { return mInstance; }
}

public static class LocalNotification
{
    // The notices waiting on the phone, by id.
    public static readonly Dictionary<int, (string title, string text, DateTime date)> mScheduled =
        new Dictionary<int, (string title, string text, DateTime date)>();

    public static void Notify(int id, ANContext context, DateTime date, string title, string text, Color color, bool flag)
    {
        mScheduled[id] = (title, text, date);
        Console.WriteLine("[Notice] scheduled " + id + " '" + title + "' '" + text + "' at "
            + date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
    }

    public static void CancelNamedNotification(int id, ANContext context)
    {
        mScheduled.Remove(id);
        Console.WriteLine("[Notice] cancelled " + id);
    }
}

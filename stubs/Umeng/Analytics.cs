// Stand-in for the Umeng SDK's Analytics: prints the session events it receives.
namespace Umeng
{
    public static class Analytics
    {
        static void Print(string line) { System.Console.WriteLine("[Analytics] " + line); }

        public static void Start() { Print("Start"); }
        public static void SetLogEnabled(bool value) { Print("SetLogEnabled " + value); }
        public static void onPause() { Print("onPause"); }
        public static void onResume() { Print("onResume"); }
        public static void onKillProcess() { Print("onKillProcess"); }
    }
}

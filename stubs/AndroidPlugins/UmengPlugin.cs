// Stand-in for the Umeng analytics Java plugin reached by UmengMgr: prints each call with its arguments.
namespace com.garravan.umengplugin
{
    public static class UmengPlugin
    {
        static void Print(string call, params object[] args)
        {
            System.Console.WriteLine(("[UmengPlugin] " + call + " " + string.Join(" ", args)).TrimEnd());
        }

        public static void SetPlayerLevel(int level) { Print("SetPlayerLevel", level); }
        public static void StartLevel(string level) { Print("StartLevel", level); }
        public static void FinishLevel(string level) { Print("FinishLevel", level); }
        public static void FailedLevel(string level) { Print("FailedLevel", level); }
        public static void Pay(double money, double coin, int source) { Print("Pay", money, coin, source); }
        public static void Pay(double money, string item, int number, double price, int source) { Print("Pay", money, item, number, price, source); }
        public static void Buy(string item, int number, double price) { Print("Buy", item, number, price); }
        public static void Use(string item, int number, double price) { Print("Use", item, number, price); }
        public static void Bonus(string item, int num, double price, int trigger) { Print("Bonus", item, num, price, trigger); }
        public static void OnProfileSignIn(string sourceName, string userID) { Print("OnProfileSignIn", sourceName, userID); }
        public static void OnProfileSignOff() { Print("OnProfileSignOff"); }
        public static void OnEvent(string eventName, string param) { Print("OnEvent", eventName, param); }
        public static void PageBegin(string pageName) { Print("PageBegin", pageName); }
        public static void PageEnd(string pageName) { Print("PageEnd", pageName); }
    }
}

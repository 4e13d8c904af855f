// Stand-in for the five channel billing Java plugins (Mi, Oppo, Vivo, Mz, HuaWei): Pay answers unpaid, no undelivered orders, exit dialog quits.
namespace com.dorriza.plugin
{
    /// <summary>
    /// Each channel class forwards its three calls here with its own name as the log prefix and
    /// drops the product description. Nothing is charged or shown; only a console line is written
    /// before the reply or the quit.
    /// </summary>
    static class BillingPlugin
    {
        // Answers through UnitySendMessage like the Java side; the answer is always unpaid.
        public static void Pay(string plugin, string payType, int priceFen, string productName, string callBackObj, string callBackMsg)
        {
            System.Console.WriteLine("[" + plugin + "] Pay " + payType + " " + priceFen + " fen '" + productName + "' -> fail");
            UnityEngine.Player.UnitySendMessage(callBackObj, callBackMsg, "fail|" + payType);
        }

        public static void CheckUndeliveredOrder(string plugin)
        {
            System.Console.WriteLine("[" + plugin + "] CheckUndeliveredOrder -> none");
        }

        public static void ShowQuitDialog(string plugin)
        {
            System.Console.WriteLine("[" + plugin + "] exit dialog: quit the game? -> quit");
            UnityEngine.Application.Quit();
        }
    }
}

namespace com.dorriza.plugin.mi
{
    public static class MiPlugin
    {
        public static void Pay(string payType, int priceFen, string productName, string productDesc, string callBackObj, string callBackMsg) { BillingPlugin.Pay("MiPlugin", payType, priceFen, productName, callBackObj, callBackMsg); }
        public static void CheckUndeliveredOrder() { BillingPlugin.CheckUndeliveredOrder("MiPlugin"); }
        public static void ShowQuitDialog() { BillingPlugin.ShowQuitDialog("MiPlugin"); }
    }
}

namespace com.dorriza.plugin.oppo
{
    public static class OppoPlugin
    {
        public static void Pay(string payType, int priceFen, string productName, string productDesc, string callBackObj, string callBackMsg) { BillingPlugin.Pay("OppoPlugin", payType, priceFen, productName, callBackObj, callBackMsg); }
        public static void CheckUndeliveredOrder() { BillingPlugin.CheckUndeliveredOrder("OppoPlugin"); }
        public static void ShowQuitDialog() { BillingPlugin.ShowQuitDialog("OppoPlugin"); }
    }
}

namespace com.dorriza.plugin.vivo
{
    public static class VivoPlugin
    {
        public static void Pay(string payType, int priceFen, string productName, string productDesc, string callBackObj, string callBackMsg) { BillingPlugin.Pay("VivoPlugin", payType, priceFen, productName, callBackObj, callBackMsg); }
        public static void CheckUndeliveredOrder() { BillingPlugin.CheckUndeliveredOrder("VivoPlugin"); }
        public static void ShowQuitDialog() { BillingPlugin.ShowQuitDialog("VivoPlugin"); }
    }
}

namespace com.dorriza.plugin.mz
{
    public static class MzPlugin
    {
        public static void Pay(string payType, int priceFen, string productName, string productDesc, string callBackObj, string callBackMsg) { BillingPlugin.Pay("MzPlugin", payType, priceFen, productName, callBackObj, callBackMsg); }
        public static void CheckUndeliveredOrder() { BillingPlugin.CheckUndeliveredOrder("MzPlugin"); }
        public static void ShowQuitDialog() { BillingPlugin.ShowQuitDialog("MzPlugin"); }
    }
}

namespace com.dorriza.plugin.huawei
{
    public static class HuaWeiPlugin
    {
        public static void Pay(string payType, int priceFen, string productName, string productDesc, string callBackObj, string callBackMsg) { BillingPlugin.Pay("HuaWeiPlugin", payType, priceFen, productName, callBackObj, callBackMsg); }
        public static void CheckUndeliveredOrder() { BillingPlugin.CheckUndeliveredOrder("HuaWeiPlugin"); }
        public static void ShowQuitDialog() { BillingPlugin.ShowQuitDialog("HuaWeiPlugin"); }
    }
}

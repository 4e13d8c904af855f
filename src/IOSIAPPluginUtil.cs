/*
 * Static hooks for creating the product list, buying one product and restoring purchases on iOS.
 */
using UnityEngine;

//IOS平台的内购接口管理
public class IOSIAPPluginUtil
{
    public static void PLCreate(string[] productIdentifiers)
    {
    }

    public static void PLBuy(string productIdentifier)
    {
    }

    public static void PLRestoreIAP()
    {
    }
}

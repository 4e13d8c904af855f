/*
 * Declares a general callback delegate and the operations an in-app payment plugin offers: login,
 * payment, quit dialog, undelivered orders and pause.
 */
using UnityEngine;

public delegate void EventCallBack(object param);

public interface IAPPluginInterface
{
    void Login(string param);
	void Pay(string payType, float yuanPrice, string productName, string productDesc, string callBackObj, string callBackkMsg);
	void ShowQuitDialog();
	void CheckUndeliveredOrder();
	void OnGamePause();
}

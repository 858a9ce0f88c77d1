/*
 * Platform variant with its own login path and signature. It turns init, login, logout, reporting,
 * purchasing and role info into no-ops, so those requests never reach SdkEnterFun; members it does
 * not override still use the base bridge.
 */
using UnityEngine;
using MiniJSON2;

public class PlatformAnySdk : PlatformAbstract
{
	public override string GetLoginURL()
	{
		return "/v1/api/load_server_list";
	}

	// 构建签名字串
	public override string GetLoginSign()
	{
		// Joins user id, device type, channel id, gate sign, client version and Config.VERSION
		// with underscores, then SHA1-hashes the result, so reordering any field changes the sign.
		return ToolText.SHA1Encrypt(NetInfo.User_id + "_" + ToolText.GetDevtype() + "_" + NetInfo.Channel_id + "_" + NetInfo.GateSign + "_" + NetInfo.Client_version + "_" + Config.VERSION);
	}

	// 初始化渠道信息
	public override void InitChannel()
	{
	}

	public override void InitSDK(string infoStr)
	{
	}

	public override void InitReview(bool isReview)
	{

	}

	public override void Login()
	{
	}

	public override void Logout()
	{
	}

	public override void ReportInfo()
	{
	}
	//SDK PAY
	public override void GetProductInfo()
	{
	}

	public override void BuyProduct(string infoStr)
	{
	}

	public override void ShowPayWeb(string infoStr)
	{
	}
	//end SDK PAY

	public override void SetRoleInfo(string infoStr)
	{
	}

	void UserExternalCall(string msg)
	{
	}

	void IAPExternalCall(string msg)
	{
	}
}

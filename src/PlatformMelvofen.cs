/*
 * Platform variant with its own login path and a longer login signature. Its init, login, logout,
 * reporting, purchase and role-info overrides just call the base bridge, and exiting also opens
 * the game's exit panel after the native request.
 */
using UnityEngine;

public class PlatformMelvofen : PlatformAbstract
{
	public override string GetLoginURL()
	{
		return "/v3/api/login_melvofen";
	}

	// user_id + "_" + dev_type + "_" + channel_id + "_" + gate_sign +
	// "_" + version + "_" + dbVersion + "_" + public_ip + "_" + language id
	public override string GetLoginSign()
	{
		// The eight fields are joined with underscores in the order listed above; only the SHA1 of
		// this string is returned, and the log line below does not include it.
		string signStr = NetInfo.User_id + "_" + ToolText.GetDevtype() + "_" + NetInfo.Channel_id + "_" + NetInfo.GateSign + "_" + NetInfo.Client_version
			+ "_" + Config.VERSION + "_" + NetInfo.Public_IP + "_" + Language.GetLanguageId();
		print("PlatformAbstract GetLoginSign");
		return ToolText.SHA1Encrypt(signStr);
	}

	public override void InitChannel()
	{
	}

	public override void InitSDK(string infoStr)
	{
		base.InitSDK(infoStr);
	}

	public override void Login()
	{
		base.Login();
	}

	public override void Logout()
	{
		base.Logout();
	}

	public override void ReportInfo()
	{
		base.ReportInfo();
	}

	public override void GetProductInfo()
	{
		base.GetProductInfo();
	}

	public override void BuyProduct(string infoStr)
	{
		base.BuyProduct(infoStr);
	}

	public override void ShowPayWeb(string infoStr)
	{
		base.ShowPayWeb(infoStr);
	}

	public override void SetRoleInfo(string infoStr)
	{
		base.SetRoleInfo(infoStr);
	}

	public override void ExitGame()
	{
		base.ExitGame();

		// Runs after the native exit request. On iOS, SdkEnterFun skips native code, so this panel
		// is all that happens there.
		BoxPlane.OpenExitPlane();
	}
}

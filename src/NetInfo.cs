/// <summary>
/// The session's login facts, filled by the SDK login and the gate's answers.
/// </summary>
public class NetInfo
{
	public static string User_id = string.Empty;
	public static string Sid = string.Empty;
	public static string IsGuest = string.Empty;
	public static string Channel_id = string.Empty;
	public static string GateSign = string.Empty;
	public static string Client_version = string.Empty;
	public static string Public_IP = string.Empty;

	public static void SetUserId(string userId)
	{
		User_id = userId;
	}

	public static void SetSid(string sid)
	{
		Sid = sid;
	}

	public static void SetIsGuest(string isGuest)
	{
		IsGuest = isGuest;
	}
}

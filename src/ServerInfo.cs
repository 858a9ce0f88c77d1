/// <summary>
/// Plain data for the login flow. ServerInfo holds a server's id, name and state plus the roles
/// read from the role JSON, and RoleInfo keeps every role field as a string.
/// </summary>
public class RoleInfo
{
    public string soltId;
    public string playerName;
    public string sex;
    public string lv;
    public string jobId;
    public string power;
    public string liLiang;
    public string minJie;
    public string naiLi;
    public string zhiLi;
    public string linQiao;
    public string xingYun;
    public string[] fashionArr;
}

public class ServerInfo
{
    public int serverId = 1;
    public string serverName;
    public ServerState state;

    public RoleInfo[] roleInfoArr;

    public string playerName;
    public int sex = 1;
    public int slot;

    /// <summary>
    /// A server with an unset or empty role array counts as having no role. That picks the create
    /// page and leaves the server out of the played list.
    /// </summary>
    public bool IsNilRole()
    {
        return roleInfoArr == null
            || roleInfoArr.Length == 0;
    }

    public void SetServerInfo(int _serverId, string _serverName, ServerState _state)
    {
        serverId = _serverId;
        serverName = _serverName;
        state = _state;
        playerName = string.Empty;
    }

    public void SetRoleInfo(RoleInfo[] _roleInfoArr)
    {
        roleInfoArr = _roleInfoArr;
    }

    public void SetPlayerName(string _playerName)
    {
        playerName = _playerName;
    }

    public void SetPlayerSex(int _sex)
    {
        sex = _sex;
    }

    public void SetSlot(int _slot)
    {
        slot = _slot;
    }
}

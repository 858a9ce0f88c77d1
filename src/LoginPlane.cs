/*
 * Runs the login screen. It loads text, fonts and the panel prefab from asset bundles, wires up
 * the buttons, and fills the server lists once SDK login returns data. Every button goes through
 * ClickEvent: clicks are ignored while the wait state blocks input, the button's action runs when
 * logged in, and SDK login starts otherwise. LoginSuccess parses the server and role JSON, fills
 * the full list, moves the ordered servers to the front, selects the first one and then fills the
 * played list. InitPlane must finish before buttons, LoginSuccess or LogoutSuccess touch the
 * objects it looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

public class LoginPlane : MonoBehaviour
{
    public static LoginPlane self;
    private const string LOGIN_PLANE_PATH = "LoginPlane/LoginPlane";
    private GameObject planeObj;
    private GameObject serverInfoObj;
    private GameObject serverBtnObj;

    private GameObject playServerPrefabObj;
    private GameObject allServerPrefabObj;

    private List<GameObject> allServerObjList = new List<GameObject>();
    private List<GameObject> playServerObjList = new List<GameObject>();

    /// <summary>
    /// The list panel sits off screen at x 1000 and slides to x 0 to be shown. BgEvent treats any x
    /// below 500 as shown.
    /// </summary>
    private readonly Vector3 SERVER_INFO_INIT_POS = new Vector3(1000f, -80f, 0);
    private readonly Vector3 SERVER_INFO_SHOW_POS = new Vector3(0f, -80f, 0);

    private TimingInfo timingInfo = new TimingInfo();

    private bool canClick = true;

    private GameObject waitPlaneObj;

    private Camera cam;
    private ParticleSystem clickPar;
    private AudioSource clickSou;

    private GameObject perGO;
    private Text loginText;
    private Text serverText;

    private List<ServerInfo> serverInfoList;
    private Transform gmBtnTF;
    /// <summary>
    /// Stays 1 unless the screen is narrower than the canvas reference. Example: a 16:9 reference
    /// (1.78) on a 4:3 screen (1.33) gives 0.75.
    /// </summary>
    private static float newScreenValue = 1.0f;

    private void Awake()
    {
        self = this;
        InitScreenValue();
    }

    private void Update()
    {
        // Escape is checked before the instance test, so it exits the game even while the panel is
        // still loading.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SdkManager.ExitGame();
        }

        if (self == null)
        {
            return;
        }
        SetClickEffect();
        UpdateTimingInfo();
    }

    void UpdateTimingInfo()
    {
        if (waitPlaneObj != null)
        {
            // The overlay appears only while timing is on and its end time has passed. Any other
            // case hides it, so waits shorter than the delay never show the overlay.
            if (timingInfo.isTiming && Time.time > timingInfo.endTime)
            {
                if (!waitPlaneObj.activeInHierarchy)
                {
                    // Moved to last sibling before it is switched on, so it covers the rest of the
                    // screen.
                    waitPlaneObj.transform.SetAsLastSibling();
                    waitPlaneObj.SetActive(true);
                }
            }
            else
            {
                if (waitPlaneObj.activeInHierarchy)
                {
                    waitPlaneObj.SetActive(false);
                }
            }
        }
    }

    void SetClickEffect()
    {
        // clickSou stays null until InitPlane assigns it, so this check also keeps the effect off
        // before the panel exists.
        if (Input.GetMouseButtonDown(0) && clickSou != null)
        {
            clickSou.Play();
            // Mouse position is mapped through the UI camera. z is fixed at -0.5 for the particle
            // burst of 10.
            var mousePos3D = cam.ScreenToWorldPoint(Input.mousePosition);
            clickPar.transform.position = new Vector3(mousePos3D.x, mousePos3D.y, -0.5f);
            clickPar.Emit(10);
        }
    }

    static void InitScreenValue()
    {
        // Needs an object tagged Canvas that has a CanvasScaler. The ratio compares the reference
        // width/height with the screen's.
        CanvasScaler cs = GameObject.FindGameObjectWithTag("Canvas").GetComponent<CanvasScaler>();
        float refRatio = cs.referenceResolution.x / cs.referenceResolution.y;
        float screenRatio = (float)Screen.width / (float)Screen.height;
        if (refRatio > screenRatio)
        {
            newScreenValue = screenRatio / refRatio;
        }
    }

    public static void ShowPlane()
    {
        string oldLangFlag = Language.GetCurrentLangFlag();
        // If no language is stored yet, it asks the SDK for the language and returns without
        // building the panel.
        if (oldLangFlag == string.Empty)
        {
            SdkManager.GetLanguage();
            return;
        }

        // Outside the editor the stored language is handed to the SDK and the panel is not started
        // from here. In the editor, ShowPlaneStep2 runs directly.
        if (!Application.isEditor)
        {
            SdkManager.SetSDKLanguage(oldLangFlag);
        }
        else
        {
            ShowPlaneStep2();
        }
    }
    public static void ShowPlaneStep2()
    {
        // Starts InitPlane on the stored instance, so Awake must already have run.
        self.StartCoroutine(self.InitPlane());
    }
    public Font GetFont()
    {
        return loginText.font;
    }

    void ClickEvent(System.Action action)
    {
        // canClick is false from the moment SetWaitPlane(true) is called, so every button is
        // blocked while a wait is pending.
        if (!canClick)
        {
            return;
        }

        // When not logged in, any button starts SDK login instead of its own action.
        if (SdkManager.IsLogined())
        {
            action();
        }
        else
        {
            SdkManager.Login();
        }
    }

    void StartEvent()
    {
        var serverInfo = StartUp.GetSelectServerInfo();
        // With nothing selected, the server list is requested if none has arrived yet; otherwise
        // the list panel opens.
        if (serverInfo == null)
        {
            if (serverInfoList == null)
            {
                StartUp.SetServerState(StartupStatus.GET_SERVER_LIST);
            }
            else
            {
                SelectServer();
            }
        }
        else
        {
            // Hides the main buttons, then opens the character page: the create page when the
            // server has no roles, the select page otherwise.
            serverBtnObj.SetActive(false);
            LoadingPlane.PlayLoginSou();

            if (serverInfo.IsNilRole())
            {
                FoundPlane.SetCreatePage();
            }
            else
            {
                FoundPlane.SetSelectPage();
            }
            FoundPlane.InitPlane();
        }
    }

    void ClickStart()
    {
        ClickEvent(StartEvent);
    }

    void BgEvent()
    {
        // An x below 500 means the list is at its shown position; a background click then slides
        // it away. Otherwise the click does nothing.
        if (serverInfoObj.transform.localPosition.x < 500)
        {
            SetServerList(false);
        }
    }

    void ClickBG()
    {
        ClickEvent(BgEvent);
    }

    void Logout()
    {
        BoxPlane.OpenSelectPlane(TextManager.GetText(14), SdkManager.Logout, false);
    }

    void ClickLogin()
    {
        ClickEvent(Logout);
    }

    void SelectServer()
    {
        SetServerList(true);
    }

    void ClickServer()
    {
        ClickEvent(SelectServer);
    }

    private IEnumerator InitPlane()
    {
        // The config bundle must be loaded before TextManager.Init, which is called only after the
        // DisableText bundle has loaded as well.
        TextManager.CONFIG_PATH = Language.GetConfigLanguageName();
        yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(TextManager.CONFIG_PATH, AssetBundleManager.AddAssetBundle));

        // Fonts
        if (Language.GetCurrentLangFlag() == "Th")
        {
            // Thai only: the font bundle is loaded, the font is set up from it, and the bundle is
            // then released.
            yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle("Fonts/RSU_BOLD", AssetBundleManager.AddAssetBundle));
            Language.InitFont("Fonts/RSU_BOLD");
            AssetBundleManager.UnloadAsset("Fonts/RSU_BOLD", false);
        }

        yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle("DisableText", AssetBundleManager.AddAssetBundle));

        TextManager.Init();

        yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(LOGIN_PLANE_PATH, AssetBundleManager.AddAssetBundle));
        // The panel is cloned from the bundle's main asset. It is given this object as parent and
        // stretched to fill it through zero offsets.
        planeObj = Instantiate(AssetBundleManager.GetAssetBundle(LOGIN_PLANE_PATH).mainAsset) as GameObject;
        Language.SetFont(planeObj);

        planeObj.transform.SetParent(transform);
        planeObj.transform.localScale = Vector3.one;
        planeObj.transform.localPosition = new Vector3(0, 0f, 500f);
        // The startup background is removed once the login panel is in place.
        StartUp.DestroyBG();

        RectTransform rectTra = planeObj.GetComponent<RectTransform>();
        rectTra.offsetMax = rectTra.offsetMin = Vector2.zero;
        rectTra.SetAsLastSibling();

        var btnBG = planeObj.transform.FindChild("btn_BG").GetComponent<Button>();
        btnBG.onClick.AddListener(ClickBG);
        var btnLogin = planeObj.transform.FindChild("tra_ServerBtn/btn_Login").GetComponent<Button>();
        btnLogin.onClick.AddListener(ClickLogin);
        var btnServer = planeObj.transform.FindChild("tra_ServerBtn/btn_Server").GetComponent<Button>();
        btnServer.onClick.AddListener(ClickServer);
        var btnStart = planeObj.transform.FindChild("tra_ServerBtn/btn_StartGame").GetComponent<Button>();
        btnStart.onClick.AddListener(ClickStart);

        var startText = planeObj.transform.FindChild("tra_ServerBtn/btn_StartGame/text_Info").GetComponent<Text>();
        startText.text = TextManager.GetText(46);
        var loadingText = planeObj.transform.FindChild("WaitPlane/tex_Monster/text_LoadingText").GetComponent<Text>();
        loadingText.text = TextManager.GetText(5);
        // Also sets the button texts of the shared dialog box, so BoxPlane.self must already
        // exist.
        var boxTrueText = BoxPlane.self.trueObj.transform.FindChild("tex_Yes").GetComponent<Text>();
        boxTrueText.text = TextManager.GetText(900);
        var boxFalseText =BoxPlane.self.falseObj.transform.FindChild("tex_No").GetComponent<Text>();
        boxFalseText.text = TextManager.GetText(901);
        var boxConfirmText =BoxPlane.self.ConfirmObj.transform.FindChild("tex_Ok").GetComponent<Text>();
        boxConfirmText.text = TextManager.GetText(902);
        // Title and background-music volumes come from the stored sound and music settings.
        var titleSou = planeObj.transform.FindChild("sou_Title").audio;
        titleSou.volume = ToolText.GetSoundVolume();
        var bgmSou = planeObj.transform.FindChild("sou_LoginBGM").audio;
        bgmSou.volume = ToolText.GetMusicVolume();

        cam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();

        clickPar = planeObj.transform.FindChild("par_Click").GetComponent<ParticleSystem>();
        clickSou = planeObj.transform.FindChild("sou_Click").GetComponent<AudioSource>();
        clickSou.volume = ToolText.GetSoundVolume();

        waitPlaneObj = planeObj.transform.FindChild("WaitPlane").gameObject;
        // The wait overlay is moved out of the panel onto this object. Because it is no longer a
        // child of planeObj, DestorySelf has to destroy it separately.
        waitPlaneObj.transform.SetParent(transform);

        serverBtnObj = planeObj.transform.FindChild("tra_ServerBtn").gameObject;

        loginText = serverBtnObj.transform.FindChild("btn_Login/text_Info").GetComponent<Text>();
        serverText = serverBtnObj.transform.FindChild("btn_Server/text_Info").GetComponent<Text>();
        serverBtnObj.transform.FindChild("text_Version").GetComponent<Text>().text = "v" + Config.VERSION;

        serverInfoObj = planeObj.transform.FindChild("tex_ServerInfoBG").gameObject;
        // The list starts off screen. Each list's template row is later cloned to make further
        // rows.
        serverInfoObj.transform.localPosition = SERVER_INFO_INIT_POS;
        playServerPrefabObj = serverInfoObj.transform.FindChild("PlayServerList/Content/ServerList").gameObject;
        allServerPrefabObj = serverInfoObj.transform.FindChild("AllServerList/Content/ServerList").gameObject;

        // This runs before any server data arrives. With serverInfoList still null, the server
        // button is hidden and the login button moves to the upper position.
        UpdateTextInfo();

        gmBtnTF = planeObj.transform.FindChild("gmBtn");
        Text gmTxt = gmBtnTF.GetComponent<Text>();
        gmTxt.text = TextManager.GetText(907);
        Button gmBnt = gmBtnTF.GetComponent<Button>();
        gmBnt.onClick.AddListener(() => {
            if (SdkManager.IsKoVer)
            {
                SdkManager.UserCenter();
            }
            else
            {
                SdkManager.ReportInfo();
            }
        });
        RectTransform ulImgRT = gmBtnTF.transform.FindChild("underline").GetComponent<RectTransform>();
        // The underline width follows the text's preferred width minus 2, at 1 unit high.
        ulImgRT.sizeDelta = new Vector2(gmTxt.preferredWidth - 2, 1);

        //台湾更换新的logo
        GameObject logo_en = planeObj.transform.FindChild("logo").gameObject;
        GameObject logo_cn = planeObj.transform.FindChild("logo2").gameObject;
        Transform logo_koTF = planeObj.transform.FindChild("logo_ko");
        // The Korean logo child may be absent, so it is null-checked before each use.
        GameObject logo_ko = logo_koTF != null ? logo_koTF.gameObject : null;
        if (Language.GetCurrentLangFlag() == "Cn" || Language.GetCurrentLangFlag() == "Tw")
        {
            logo_en.SetActive(false);
            logo_cn.SetActive(true);
            if (logo_ko != null)
                logo_ko.SetActive(false);
        }
        else if (Language.GetCurrentLangFlag() == "Ko")
        {
            if(logo_ko != null)
                logo_ko.SetActive(true);
            logo_en.SetActive(false);
            logo_cn.SetActive(false);
        }
        else
        {
            logo_en.SetActive(true);
            logo_cn.SetActive(false);
            if (logo_ko != null)
                logo_ko.SetActive(false);
        }
        GameObject _appBg = GameObject.Find("app_bg");
        if (_appBg != null)
            Destroy(_appBg);

        if (SdkManager.IsKoVer)
        {
            planeObj.transform.FindChild("kr_icon").gameObject.SetActive(true);
        }

        // Reports GET_REVIEW to StartUp and waits 1.2 s before the title sound. After another 0.2
        // s with no network, it opens the network error box.
        StartUp.SetServerState(StartupStatus.GET_REVIEW);
        yield return new WaitForSeconds(1.2f);
        titleSou.Play();
        yield return new WaitForSeconds(0.2f);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            BoxPlane.OpenNetError(0);
        }
    }

    void SetServerList(bool isShow)
    {
        // Showing the list hides the main buttons, and hiding it shows them again. The list object
        // stays active, and its position alone decides whether it is visible.
        serverBtnObj.SetActive(!isShow);
        Vector3 toPos = isShow ? SERVER_INFO_SHOW_POS : SERVER_INFO_INIT_POS;
        serverInfoObj.transform.localPosition = toPos;
        serverInfoObj.SetActive(true);
    }

    private void InitServerObj(GameObject serverObj, ServerInfo serverInfo)
    {
        Animator stateAnim = serverObj.transform.FindChild("tex_State").GetComponent<Animator>();
        // NONE hides the badge. HOT and NEW play the animator state of the same name.
        if (serverInfo.state == ServerState.NONE)
        {
            stateAnim.gameObject.SetActive(false);
        }
        else
        {
            string stateString = string.Empty;
            stateAnim.gameObject.SetActive(true);
            switch (serverInfo.state)
            {
                case ServerState.HOT:
                    stateString = "StateHot";
                    break;
                case ServerState.NEW:
                    stateString = "StateNew";
                    break;
            }
            stateAnim.Play(stateString);
        }
        Text serverNameText = serverObj.transform.FindChild("text_ServerName").GetComponent<Text>();
        serverNameText.text = serverInfo.serverName;

        Button serverBtn = serverObj.GetComponent<Button>();
        // Listeners are cleared first, so a reused row keeps only the one for its current server.
        serverBtn.onClick.RemoveAllListeners();
        serverBtn.onClick.AddListener(
            () =>
            {
                // Clicking a row shows its name on the server button, stores it as the selection
                // and slides the list away.
                self.serverText.text = serverInfo.serverName;
                StartUp.SetSelectServerInfo(serverInfo);
                SetServerList(false);
            });
    }

    void InitServerList(GameObject prefabObj, List<GameObject> serverObjList, bool isPlayList)
    {
        // Rows are reused by the server's index i in serverInfoList. If the pool holds no row at
        // i, a clone of the template is made under the same parent and appended. Rows left over
        // from a longer earlier list are not switched off here; DisableServerList does that on
        // logout.
        for (int i = 0; i < serverInfoList.Count; i++)
        {
            ServerInfo serverInfo = serverInfoList[i];
            // The played list skips servers without roles.
            if (isPlayList && serverInfo.IsNilRole())
            {
                continue;
            }

            GameObject serverObj = null;
            if (serverObjList.Count > i)
            {
                serverObj = serverObjList[i];
            }
            else
            {
                serverObj = Instantiate(prefabObj) as GameObject;
                serverObj.transform.SetParent(prefabObj.transform.parent);
                serverObj.transform.localPosition = Vector3.zero;
                serverObjList.Add(serverObj);
            }
            serverObj.transform.localScale = Vector3.one;
            serverObj.SetActive(true);
            // The row is renamed with the server id on every fill.
            serverObj.name = "ServerList" + serverInfo.serverId;

            InitServerObj(serverObj, serverInfo);
        }
    }

    private void UpdateTextInfo()
    {
        if (SdkManager.IsLogined())
        {
            loginText.text = TextManager.GetText(11);
            if (NetInfo.Channel_id == "001205")
            {
                loginText.text = "账号切换";
            }
            var serverInfo = StartUp.GetSelectServerInfo();
            if (serverInfo == null)
            {
                serverText.text = TextManager.GetText(12);
            }
            else
            {
                self.serverText.text = serverInfo.serverName;
            }
        }
        else
        {
            loginText.text = TextManager.GetText(10);
            serverText.text = TextManager.GetText(12);
        }

        // The server button is hidden when no list has arrived or there is at most one server. It
        // is still shown if a list exists and nothing is selected. Example: one server that is
        // selected hides the button, and the login button moves up to y 179.
        bool isUpdatePos = serverInfoList == null || serverInfoList.Count <= 1;
        if (StartUp.GetSelectServerInfo() == null && serverInfoList != null)
        {
            isUpdatePos = false;
        }

        if (isUpdatePos)
        {
            serverText.transform.parent.gameObject.SetActive(false);
            loginText.transform.parent.localPosition = new Vector3(0f, 179f, -292f);
        }
        else
        {
            serverText.transform.parent.gameObject.SetActive(true);
            loginText.transform.parent.localPosition = new Vector3(0f, 257f, -292f);
        }
    }

    private void SortServerListInfo(string[] sortServerIdArr)
    {
        // An empty order array clears the selection and leaves the list unchanged.
        if (sortServerIdArr.Length == 0)
        {
            StartUp.SetSelectServerInfo(null);
            return;
        }

        // Walks the order from the end and moves each match to the front, so the ordered ids end
        // up at the head in array order. Example: order ["5","3"] on [1,3,5] gives [3,1,5], then
        // [5,3,1]. Ids with no matching server are skipped.
        for (int i = sortServerIdArr.Length - 1; i >= 0; i--)
        {
            string sortServerIdArrStr = sortServerIdArr[i];
            for (int j = 0; j < serverInfoList.Count; j++)
            {
                ServerInfo serverInfo = serverInfoList[j];
                if (sortServerIdArrStr == serverInfo.serverId.ToString())
                {
                    serverInfoList.RemoveAt(j);
                    serverInfoList.Insert(0, serverInfo);
                    break;
                }
            }
        }

        // The first server after sorting becomes the selection.
        StartUp.SetSelectServerInfo(serverInfoList[0]);
    }

    public static void LoginSuccess(string serverListStr)
    {
        self.serverInfoList = new List<ServerInfo>();
        MiniJSON2.JSON json = new MiniJSON2.JSON();
        json.serialized = serverListStr;
        string[] allServerTempArr = json.ToArray<string>("Zlist");
        // Zlist is a flat list of id, name and state triples. The index i counts from 1, and each
        // multiple of 3 reads the three values before it. Six entries give two servers; one or two
        // extra entries are ignored.
        for (int i = 1; i <= allServerTempArr.Length; i++)
        {
            if (i % 3 == 0)
            {
                ServerInfo serverInfo = new ServerInfo();
                int _serverId = int.Parse(allServerTempArr[i - 3]);
                string _serverName = allServerTempArr[i - 2];
                ServerState _state = (ServerState)int.Parse(allServerTempArr[i - 1]);
                serverInfo.SetServerInfo(_serverId, _serverName, _state);
                self.serverInfoList.Add(serverInfo);
            }
        }

        // Plist maps a server id to an object keyed by slot, each holding an array of role values.
        // Index 11 of that array is not read; index 12 is split on commas into the fashion list.
        MiniJSON2.JSON roleJson = json.ToJSON("Plist");

        foreach (var item in roleJson.fields)
        {
            string key = item.Key;
            MiniJSON2.JSON serverJson = roleJson[key] as MiniJSON2.JSON;
            List<RoleInfo> tempRoleInfoList = new List<RoleInfo>();
            foreach (var item2 in serverJson.fields)
            {
                string roleKey = item2.Key;
                string[] roleTempArr = serverJson.ToArray<string>(roleKey);
                RoleInfo roleInfo = new RoleInfo();
                roleInfo.soltId = roleKey;
                roleInfo.playerName = roleTempArr[0];
                roleInfo.lv = roleTempArr[1];
                roleInfo.sex = roleTempArr[2];
                roleInfo.jobId = roleTempArr[3];
                roleInfo.power = roleTempArr[4];
                roleInfo.liLiang = roleTempArr[5];
                roleInfo.minJie = roleTempArr[6];
                roleInfo.naiLi = roleTempArr[7];
                roleInfo.zhiLi = roleTempArr[8];
                roleInfo.linQiao = roleTempArr[9];
                roleInfo.xingYun = roleTempArr[10];
                roleInfo.fashionArr = roleTempArr[12].Split(',');
                tempRoleInfoList.Add(roleInfo);
            }

            // The roles are attached to the server whose id, as a string, equals the key. Keys
            // with no matching server are dropped.
            for (int i = 0; i < self.serverInfoList.Count; i++)
            {
                ServerInfo serverInfo = self.serverInfoList[i];
                if (serverInfo.serverId.ToString() == key)
                {
                    serverInfo.SetRoleInfo(tempRoleInfoList.ToArray());
                    break;
                }
            }
        }

        // The full list is filled before sorting, so its rows keep the received order. The played
        // list is filled after sorting, so its rows follow the sorted order.
        self.InitServerList(self.allServerPrefabObj, self.allServerObjList, false);
        self.SortServerListInfo(json.ToArray<string>("ZSort"));
        self.InitServerList(self.playServerPrefabObj, self.playServerObjList, true);

        self.UpdateTextInfo();
    }

    private void DisableServerList()
    {
        foreach (GameObject allServerObj in allServerObjList)
        {
            allServerObj.SetActive(false);
        }

        foreach (GameObject playServerObj in playServerObjList)
        {
            playServerObj.SetActive(false);
        }
    }

    public static void LogoutSuccess()
    {
        if (self == null)
        {
            return;
        }

        self.UpdateTextInfo();
        self.DisableServerList();
    }

    public static bool CanClick()
    {
        if (self == null)
        {
            return true;
        }

        return self.canClick;
    }

    public static void SetWaitPlane(bool isShow)
    {
        if (self == null)
        {
            return;
        }

        // Clicks are blocked at once, but the overlay appears only after TimingInfo's delay
        // passes.
        self.canClick = !isShow;
        self.timingInfo.SetTiming(isShow);
    }

    public static void DestorySelf()
    {
        // Both bundles are unloaded first. The panel objects are destroyed only if InitPlane got
        // far enough to create planeObj; this component is destroyed either way.
        AssetBundleManager.UnloadAsset(TextManager.CONFIG_PATH, true);
        AssetBundleManager.UnloadAsset(LOGIN_PLANE_PATH, true);
        if (self.planeObj != null)
        {
            Destroy(self.planeObj);
            Destroy(self.waitPlaneObj);
            Destroy(self.serverInfoObj);
            Destroy(self.serverBtnObj);
        }
        Destroy(self);
    }
}

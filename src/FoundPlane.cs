/*
 * Drives the login screen's role panel, switching between picking an existing role and creating a
 * new one. InitPlane starts CreatePlaneIE, which downloads the panel and shared bundles, clears
 * equipment whose bundle file is absent, queues the needed model paths in loadRolePath and loads
 * each into roleSkeletonDic before instantiating and wiring the panel. SetPage and ShowCurrentPage
 * toggle the two pages; entering creation may first queue and load default models, after which
 * LoadCreateRoleIE calls ShowCurrentPage again. Picking a role pushes its name, sex and slot to
 * StartUp and redraws the model and a six-stat chart filled by GlText. DestorySelf unloads the two
 * base bundles and every queued model bundle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ID界面创角界面
/// </summary>
public class FoundPlane : MonoBehaviour
{
    /// <summary>
    /// Bundle paths for the panel prefab and shared model data; both are downloaded in
    /// CreatePlaneIE and unloaded in DestorySelf.
    /// </summary>
    private const string FOUND_PLANE_PATH = "LoginPlane/FoundPlane";
    private const string MODEL_SHARE_PATH = "ModelRole/ModelShare";
    /// <summary>
    /// Prefix of the per-server PlayerPrefs key read in InitSelectPage to restore the last selected
    /// slot.
    /// </summary>
    private const string SELECT_ROLE_SLOT_KEY = "SelectSlotKey";
    /// <summary>
    /// Set in Awake; InitPlane, IsCreateRole and the page setters dereference it without a null
    /// check, so this component must be awake before they are called.
    /// </summary>
    public static FoundPlane self;
    private GameObject planeObj;
    private GameObject selectPageObj;
    private GameObject createPageObj;
    private GameObject selectWordObj;
    private GameObject createWordObj;
    private GameObject btnObj;

    /// <summary>
    /// Drives ShowCurrentPage; it can be set before the panel exists and is applied once
    /// InitPlaneData runs.
    /// </summary>
    private FoundPage page; //当前界面
    /// <summary>
    /// Ordered, duplicate-free list of bundle paths to load; ShowCurrentPage also checks it to tell
    /// whether the creation models were queued, and DestorySelf unloads each entry.
    /// </summary>
    private List<string> loadRolePath; //要载入的角色资源列表
    /// <summary>
    /// Maps a bundle path to its loaded main asset; SetRoleObj and SetFashionObj clone from it.
    /// </summary>
    private Dictionary<string, GameObject> roleSkeletonDic; //存储玩家模型的字典

    private SkeletonAnimation createRoleAnim;//创角界面模型
    /// <summary>
    /// Indexed by FashionIndex cast to int; its length also sets how many equipment slots
    /// SetRoleObj walks.
    /// </summary>
    private string[] fashionPathArr = new string[]{ "headPath", "facePath", "wingPath", "weaponPath", "hairPath", "facePath", "wingPath" };
    private Toggle[] sexToggleArr;

    private static string[] adjectiveNameArr; //形容词
    private static string[] suffixNameArr; //后缀
    private InputField inputField;

    void Awake()
    {
        self = this;
    }

    //点击开始游戏按钮
    private void StartGame()
    {
        // Clicks are ignored entirely while LoginPlane.CanClick reports false.
        if (LoginPlane.CanClick())
        {
            // On the select page the role name, sex and slot were already pushed by
            // UpdateRoleInfo, so only the state changes.
            if (page == FoundPage.CREATE)
            {//如果是创角
                //去除空格和换行
                inputField.text = inputField.text.Replace(" ", string.Empty);
                // Stripping runs before the empty check, so a name made only of spaces, newlines
                // or quotes is rejected as empty.
                inputField.text = inputField.text.Replace("\n", string.Empty);
                inputField.text = inputField.text.Replace("\"", string.Empty);
                inputField.text = inputField.text.Replace("“", string.Empty);
                inputField.text = inputField.text.Replace("”", string.Empty);
                // The length limit below is 24 plus this count, e.g. a count of 2 allows a
                // GetStringLength of up to 26.
                float thCount = GlobalMain.GetThCount(inputField.text);
                if (inputField.text == string.Empty)
                {//名字不能为空
                    BoxPlane.OpenInfoPlane(TextManager.GetText(20));
                }
                else if (GlobalMain.GetStringLength(inputField.text) > 24 + thCount)
                {//名字长度超出限制
                    // The message appends the measured length so the player sees how long the name
                    // was.
                    BoxPlane.OpenInfoPlane(TextManager.GetText(903)+GlobalMain.GetStringLength(inputField.text));
                }
                else if (TextManager.IsPass(inputField.text))
                {
                    // Only a name accepted by TextManager.IsPass is stored and moves StartUp on to
                    // its server-status step.
                    StartUp.SetServerRoleName(inputField.text);
                    StartUp.SetServerState(StartupStatus.GET_SERVER_STATUS);
                }
                else
                {//名字不符合规范
                    BoxPlane.OpenInfoPlane(TextManager.GetText(22));
                }
            }
            else
            {
                //开始直接更换状态
                StartUp.SetServerState(StartupStatus.GET_SERVER_STATUS);
            }
        }
    }
    /// <summary>
    /// 初始化形容词随机库
    /// </summary>
    /// <param name="textInfo">以","分割每个单词的字符串</param>
    public static void InitAdjectiveName(string textInfo)
    {
        // Must run, with InitSuffixName, before GetRandomName; entries are kept exactly as split,
        // including empty ones from doubled commas.
        adjectiveNameArr = textInfo.Split(',');
    }
    /// <summary>
    /// 初始化后缀词随机库
    /// </summary>
    /// <param name="textInfo">以","分割每个单词的字符串</param>
    public static void InitSuffixName(string textInfo)
    {
        suffixNameArr = textInfo.Split(',');
    }
    /// <summary>
    /// 随机名称
    /// </summary>
    /// <returns></returns>
    public static string GetRandomName()
    {
        // Random.Range with ints excludes the upper bound, so every index of each array can be
        // drawn; the name is one adjective followed by one suffix.
        string first = adjectiveNameArr[UnityEngine.Random.Range(0, adjectiveNameArr.Length)];
        string second = suffixNameArr[UnityEngine.Random.Range(0, suffixNameArr.Length)];
        return first + second;
    }
    //点击随机名按钮
    private void RandomName()
    {
        inputField.text = GetRandomName();
    }
    //点击创角界面返回按钮
    private void CreateBackBtn()
    {
        SetPage(FoundPage.SELECT);
    }
    //设置游戏物体所在的层
    private void SetLayer(Transform tra)
    {
        // Sets layer 5 on this object and, depth-first, on every descendant.
        tra.gameObject.layer = 5;
        for (int i = 0; i < tra.childCount; i++)
        {
            SetLayer(tra.GetChild(i));
        }
    }
    //设置游戏物体的装备
    private void SetFashionObj(GameObject obj, RoleInfo roleInfo, FashionIndex fashionIndex)
    {
        // The slot name picks which attachment point under the role model receives the clone.
        string fashionPath = fashionPathArr[(int)fashionIndex];
        string modelPath = TextManager.GetModelPath(roleInfo.jobId, roleInfo.sex, roleInfo.fashionArr, fashionIndex);
        // If the model path was never loaded, the slot is left empty instead of throwing.
        if (roleSkeletonDic.ContainsKey(modelPath))
        {
            GameObject clone = Instantiate(roleSkeletonDic[modelPath]) as GameObject;
            string pathStr = TextManager.GetFashionPath(obj.name, fashionPath);
            // The lookup uses obj.name, which SetRoleObj has already stripped of "(Clone)".
            clone.transform.SetParent(obj.transform.FindChild(pathStr));
            // A zeroed local transform makes the clone sit exactly on its attachment point.
            clone.transform.localEulerAngles = Vector3.zero;
            clone.transform.localScale = Vector3.one;
            clone.transform.localPosition = Vector3.zero;
            if (fashionIndex == FashionIndex.HAIR)
            {
                // Stripped so the clone's name matches the child mesh looked up on the next line.
                clone.name = clone.name.Replace("(Clone)", string.Empty);
                // Reading .material gives this renderer its own material instance, so the tint
                // does not change the shared asset.
                Material mat = clone.transform.FindChild(clone.name).GetComponent<SkinnedMeshRenderer>().material;
                // The color comes from the path variant requested with the extra true flag, not
                // from the loaded model path.
                Color col = TextManager.GetHairCol(TextManager.GetModelPath(roleInfo.jobId, roleInfo.sex, roleInfo.fashionArr, fashionIndex, true));
                mat.SetVector("_MainColor", col);
            }
        }
    }
    //设置角色模型
    private void SetRoleObj(SkeletonAnimation anim, RoleInfo roleInfo)
    {
        // Destroy is deferred to the end of the frame, so childCount stays stable while the
        // previous model is cleared.
        for (int i = 0; i < anim.transform.childCount; i++)
        {
            Destroy(anim.transform.GetChild(i).gameObject);
        }
        // Requires the body path for this job and sex to be in roleSkeletonDic already; the
        // indexer throws otherwise.
        GameObject roleObj = Instantiate(roleSkeletonDic[TextManager.GetRolePath(roleInfo.jobId, roleInfo.sex)]) as GameObject;
        // The stripped name is what SetFashionObj passes to TextManager.GetFashionPath.
        roleObj.name = roleObj.name.Replace("(Clone)", string.Empty);
        roleObj.transform.SetParent(anim.transform);
        // Scaled by 4 and turned 180 degrees on Y before the local position from TextManager is
        // applied.
        roleObj.transform.localScale = new Vector3(4, 4, 4);
        roleObj.transform.localEulerAngles = new Vector3(0, 180, 0);
        roleObj.transform.localPosition = TextManager.GetRolePos();
        // Walks one FashionIndex per entry of fashionPathArr, so adding a slot there adds an
        // attachment pass here.
        for (int i = 0; i < fashionPathArr.Length; i++)
        {
            SetFashionObj(roleObj, roleInfo, (FashionIndex)i);
        }
        // Layer is set last so the equipment clones attached above are included.
        SetLayer(roleObj.transform);
    }
    //获取转职后的职业ID
    private int GetChangeJobId(string jobIdStr)
    {
        // Splits the id into thousands and last three digits: remainder 2 gives 0, remainder 3
        // gives the thousands part, e.g. 2003 gives 2000, and anything else is returned unchanged;
        // non-numeric input throws.
        int jobId = int.Parse(jobIdStr);
        int baseJob = jobId / 1000;
        switch (jobId % 1000)
        {
            case 2:
                return 0;
            case 3:
                return baseJob * 1000;
            default:
                return jobId;
        }
    }
    //设置游戏物体动画
    private void SetSkeletonData(SkeletonAnimation anim, string jobIdStr, string sex)
    {
        anim.Reset();
    }
    //点击性别按钮
    private void ChangeRoleSex(bool isTrue)
    {
        // Toggles raise this both when switched on and off; acting only on true avoids rebuilding
        // the model twice per switch.
        if (isTrue)
        {
            for (int i = 0; i < sexToggleArr.Length; i++)
            {
                if (sexToggleArr[i].isOn)
                {
                    // Index 0 (btn_Man) yields sex 1 and index 1 (btn_Woman) yields sex 0.
                    int sex = Mathf.Abs(i - 1);
                    // The preview uses job "0", the same job whose body and hair paths
                    // ShowCurrentPage queues for both sexes.
                    RoleInfo roleInfo = new RoleInfo();
                    roleInfo.jobId = "0";
                    roleInfo.sex = sex.ToString();
                    SetRoleObj(createRoleAnim, roleInfo);
                    StartUp.SetServerSex(sex);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 初始化平面
    /// </summary>
    public static void InitPlane()
    {
        // Starts the whole load sequence; the panel appears only after the coroutine finishes.
        self.StartCoroutine(self.CreatePlaneIE());
    }

    /// <summary>
    /// 是否在创角界面中
    /// </summary>
    /// <returns></returns>
    public static bool IsCreateRole()
    {
        // Reads the stored page, so it reports creation even while the creation models are still
        // loading.
        return self.page == FoundPage.CREATE;
    }

    /// <summary>
    /// 设置当前为选择界面
    /// </summary>
    public static void SetSelectPage()
    {
        self.SetPage(FoundPage.SELECT);
    }
    /// <summary>
    /// 设置当前为创角界面
    /// </summary>
    public static void SetCreatePage()
    {
        self.SetPage(FoundPage.CREATE);
    }

    /// <summary>
    /// 设置属性坐标
    /// </summary>
    /// <param name="isShow"></param>
    public static void StePropertyTra(bool isShow)
    {
        // Returns quietly when no instance exists; the arrays stay null when the server has no
        // roles because InitSelectPage returns before building them.
        if (self == null)
            return;
        if (self.propertyPointArr != null)
        {
            foreach (Transform tra in self.propertyPointArr)
            {
                tra.gameObject.SetActive(isShow);
            }
            // Lines are toggled alongside points; both were moved out of the panel onto the server
            // canvas, so showing or hiding the panel does not affect them.
            foreach (RectTransform tra in self.propertyLineArr)
            {
                tra.gameObject.SetActive(isShow);
            }
        }
    }
    /// <summary>
    /// 添加路径
    /// </summary>
    /// <param name="path"></param>
    private void AddLoadPath(string path)
    {
        // Empty paths and repeats are skipped, so each bundle is downloaded and later unloaded
        // once.
        if (path != string.Empty && !loadRolePath.Contains(path))
        {
            loadRolePath.Add(path);
        }
    }

    /// <summary>
    /// 设置当前界面
    /// </summary>
    /// <param name="_page"></param>
    private void SetPage(FoundPage _page)
    {
        // If the panel is not built yet this only records the page, because ShowCurrentPage
        // returns until planeObj exists.
        page = _page;
        ShowCurrentPage();
    }
    /// <summary>
    /// 刷新显示
    /// </summary>
    private void ShowCurrentPage()
    {
        if (planeObj == null)
            return;
        bool selectIsTrue = page == FoundPage.SELECT;
        bool createIsTrue = page == FoundPage.CREATE;
        // Disabling the drawer stops its post-render triangle fill outside the select page.
        if (glText != null)
        {
            glText.enabled = selectIsTrue;
        }
        StePropertyTra(selectIsTrue);
        selectPageObj.SetActive(selectIsTrue);
        selectWordObj.SetActive(selectIsTrue);
        if (createIsTrue)
        {
            // Presence in loadRolePath, not in roleSkeletonDic, decides whether the default models
            // still need loading.
            bool hasLoaded = true;
            string jobName = "0";
            // Queues the job "0" body and hair model for sex 0 and sex 1, used by the creation
            // preview.
            for (int i = 0; i < 2; i++)
            {
                string sexName = i.ToString();
                string rolePath = TextManager.GetRolePath(jobName, sexName);
                string modelPath = TextManager.GetModelPath(jobName, sexName, null, FashionIndex.HAIR);
                if (!loadRolePath.Contains(rolePath))
                {
                    hasLoaded = false;
                }
                AddLoadPath(rolePath);
                AddLoadPath(modelPath);
            }
            // While loading, the shared start button is hidden and the create page is left as it
            // was; LoadCreateRoleIE calls back here when done, and then hasLoaded is true.
            if (!hasLoaded)
            {
                btnObj.SetActive(false);
                StartCoroutine(LoadCreateRoleIE());
                return;
            }
        }
        // Reached directly for the select page, or for the create page once both body paths are
        // queued.
        createPageObj.SetActive(createIsTrue);
        createWordObj.SetActive(createIsTrue);
        if (createIsTrue)
        {
            btnObj.SetActive(true);
            // Rebuilds the preview from whichever sex toggle is on.
            ChangeRoleSex(true);
        }
    }

    /// <summary>
    /// Order matters: paths must be queued before LoadCreateRoleIE runs, and InitPlaneData needs
    /// the models loaded because InitSelectPage builds the current role's model.
    /// </summary>
    private IEnumerator CreatePlaneIE()
    {
        yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(FOUND_PLANE_PATH, AssetBundleManager.AddAssetBundle));
        yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(MODEL_SHARE_PATH, AssetBundleManager.AddAssetBundle));
        // Created only here, so AddLoadPath, LoadCreateRoleIE and the create branch of
        // ShowCurrentPage must not run before this point.
        loadRolePath = new List<string>();
        roleSkeletonDic = new Dictionary<string, GameObject>();
        ServerInfo serverInfo = StartUp.GetSelectServerInfo();
        if (!serverInfo.IsNilRole())
        {
            foreach (RoleInfo roleInfo in serverInfo.roleInfoArr)
            {	//检查玩家的装备信息是否存在有对应的资源
                // A role without an equipment array is skipped here and later gets only its
                // default hair path queued.
                if (roleInfo.fashionArr == null)
                    continue;
                for (int i = 0; i < roleInfo.fashionArr.Length; i++)
                {
                    // "0" marks an empty slot; any other entry is kept only if its bundle file
                    // exists under the local data path, otherwise it is reset to "0".
                    if (roleInfo.fashionArr[i] != "0")
                    {
                        string path = TextManager.GetModelPath(roleInfo.jobId, roleInfo.sex, roleInfo.fashionArr, (FashionIndex)i);
                        string finPath = ToolText.GetDataPath(path + ".unity3d");
                        if (!File.Exists(finPath.Replace(@"file://", string.Empty)))
                        {	//如果不存在设置为无装备
                            roleInfo.fashionArr[i] = "0";
                        }
                    }
                }
            }
        }
        
		// Second pass queues each role's body path and equipment paths after the absent entries
		// were cleared.
		if (!serverInfo.IsNilRole())
        {
            foreach (RoleInfo roleInfo in serverInfo.roleInfoArr)
            {//检查玩家的信息添加到预加载列表
                string rolePath = TextManager.GetRolePath(roleInfo.jobId, roleInfo.sex);
                AddLoadPath(rolePath);
                if (roleInfo.fashionArr == null)
                {
                    AddLoadPath(TextManager.GetModelPath(roleInfo.jobId, roleInfo.sex, roleInfo.fashionArr, FashionIndex.HAIR));
                }
                else
                {
                    for (int i = 0; i < roleInfo.fashionArr.Length; i++)
                    {
                        AddLoadPath(TextManager.GetModelPath(roleInfo.jobId, roleInfo.sex, roleInfo.fashionArr, (FashionIndex)i));
                    }
                }
            }
        }
		//预加载玩家模型数据
        yield return StartCoroutine(LoadCreateRoleIE());
        // Runs after all queued models are loaded; the prefab is the main asset of the panel
        // bundle.
        InitPlaneData(Instantiate(AssetBundleManager.GetAssetBundle(FOUND_PLANE_PATH).mainAsset) as GameObject);
    }
    //异步加载玩家模型资源
    private IEnumerator LoadCreateRoleIE()
    {
        // Downloads one bundle at a time, in queue order, and skips any path already stored.
        foreach (string rolePath in loadRolePath)
        {
            if (!roleSkeletonDic.ContainsKey(rolePath))
            {
                yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(rolePath, AssetBundleManager.AddAssetBundle));
                GameObject skeletonData = AssetBundleManager.GetAssetBundle(rolePath).mainAsset as GameObject;
                roleSkeletonDic.Add(rolePath, skeletonData);
            }
        }
        // During the first load planeObj is still null, so this refresh returns at once.
        ShowCurrentPage();
    }
    //初始化创角界面
    private void InitCreatePage(GameObject planeObj)
    {
        // Applies the font to the whole panel, not only the create page.
        Language.SetFont(planeObj);
        Transform createPage = planeObj.transform.FindChild("tex_CreateBG");
        createPageObj = createPage.gameObject;
        inputField = createPage.FindChild("InputField").GetComponent<InputField>();
        inputField.transform.FindChild("btn_RandomName").GetComponent<Button>().onClick.AddListener(RandomName);
        createRoleAnim = createPage.FindChild("tex_Toggle/anim_Role").GetComponent<SkeletonAnimation>();
        Transform toggleTra = createPage.FindChild("tex_Toggle");
        toggleTra.localPosition = new Vector3(0, -88, 0);
        Transform backBtn = createPage.FindChild("btn_Back");
        // Back is shown only when the server already has roles, since otherwise there is no select
        // page to return to.
        backBtn.gameObject.SetActive(!StartUp.GetSelectServerInfo().IsNilRole());
        backBtn.GetComponent<Button>().onClick.AddListener(CreateBackBtn);
        // The order of this array defines the sex mapping in ChangeRoleSex.
        sexToggleArr = new Toggle[2];
        sexToggleArr[0] = createPage.FindChild("btn_Man").GetComponent<Toggle>();
        sexToggleArr[1] = createPage.FindChild("btn_Woman").GetComponent<Toggle>();
        foreach (Toggle tog in sexToggleArr)
        {
            tog.onValueChanged.AddListener(ChangeRoleSex);
        }
        createPage.FindChild("tex_TitleBG/text_Title").GetComponent<Text>().text = TextManager.GetText(23);
        createPage.FindChild("InputField/Placeholder").GetComponent<Text>().text = TextManager.GetText(24);
    }

    //属性坐标
    private Vector3[] startPointArr;
    private Transform[] propertyPointArr;
    private float fitSize = 1f;
    private RectTransform[] propertyLineArr;
    private GlText glText;
    private GameObject[] selectActiveObjArr;

    /// <summary>
    /// 不同角色的选中标记key
    /// </summary>
    /// <param name="serverId"></param>
    /// <returns></returns>
    public static string GetServerSelectSlotKey(int serverId)
    {
        // E.g. server id 7 gives "SelectSlotKey7", so each server remembers its own slot.
        return SELECT_ROLE_SLOT_KEY + serverId;
    }

    private SkeletonAnimation selectRoleAnim;
    private Text roleInfoText;
    private string GetJobName(string jobIdStr)
    {
        // Job name text ids are offset by 10000, e.g. job "1002" reads text 11002.
        return TextManager.GetText(10000 + int.Parse(jobIdStr));
    }

    //设置三角坐标
    private void SetPropertyPoint(int[] propertyValueArr)
    {
        // The array must hold 6 values to match the 7 points (center plus six spoke ends) and the
        // 6 lines.
        int minValue = propertyValueArr[0];
        int maxValue = propertyValueArr[0];
        foreach (int value in propertyValueArr)
        {
            if (value > maxValue)
            {
                maxValue = value;
            }
            if (value < minValue)
            {
                minValue = value;
            }
        }
        float[] radioArr = new float[propertyValueArr.Length];
        for (int i = 0; i < radioArr.Length; i++)
        {
            // Each stat becomes a fraction of the largest with a floor of 0.2, and every ratio is
            // 0.2 when all stats are equal; e.g. 10, 5 and 1 give 1, 0.5 and 0.2.
            radioArr[i] = (float)propertyValueArr[i] / (float)maxValue;
            if (maxValue == minValue || radioArr[i] < 0.2f)
            {
                radioArr[i] = 0.2f;
            }
        }
        Vector3[] vecArr = new Vector3[propertyValueArr.Length];
        for (int i = 0; i < propertyValueArr.Length; i++)
        {
            // Interpolates from the center startPointArr[0] toward spoke end i+1, keeping the
            // point's current z.
            float x = Mathf.Lerp(startPointArr[0].x, startPointArr[i + 1].x, radioArr[i]);
            float y = Mathf.Lerp(startPointArr[0].y, startPointArr[i + 1].y, radioArr[i]);
            vecArr[i] = new Vector3(x, y, propertyPointArr[i + 1].position.z);
            propertyPointArr[i + 1].position = vecArr[i];
            propertyLineArr[i].position = vecArr[i];
        }
        List<Vector3> vecList = new List<Vector3>();
        for (int i = 0; i < vecArr.Length; i++)
        {
            // Adds one triangle per stat: center, point i and the next point, wrapping the last
            // back to point 0; six stats give 18 vertices.
            vecList.Add(propertyPointArr[0].position);
            vecList.Add(vecArr[i]);
            int nextId = i + 1;
            if (nextId >= vecArr.Length)
            {
                nextId = 0;
            }
            vecList.Add(vecArr[nextId]);
            RectTransform tra = propertyLineArr[i];
            float distance = Vector3.Distance(vecArr[nextId], vecArr[i]);
            Vector3 direction = (vecArr[nextId] - vecArr[i]).normalized;
            // The line's right axis points to the next vertex and its width is distance times 100
            // times fitSize, e.g. distance 1.5 with fitSize 1 gives 150.
            tra.right = direction;
            Vector2 vec2 = propertyLineArr[i].sizeDelta;
            vec2.x = (distance) * 100 * fitSize;
            propertyLineArr[i].sizeDelta = vec2;
        }
        // Hands the fan to GlText, which converts it to viewport space and fills it each frame.
        glText = GlText.SetRenderInfo(vecList.ToArray());
    }

    private void UpdateRoleInfo(RoleInfo roleInfo)
    {
        // The slot id doubles as the index into selectActiveObjArr, so only that slot's highlight
        // is shown.
        int slotId = int.Parse(roleInfo.soltId);
        for (int i = 0; i < selectActiveObjArr.Length; i++)
        {
            selectActiveObjArr[i].SetActive(i == slotId);
        }
        roleInfoText.text = TextManager.GetText(32) + GetJobName(roleInfo.jobId) + TextManager.GetText(33) + roleInfo.power;
        // Pushing name, sex and slot now is what lets StartGame on the select page only change the
        // state.
        StartUp.SetServerRoleName(roleInfo.playerName);
        StartUp.SetServerSex(int.Parse(roleInfo.sex));
        StartUp.SetServerSlot(slotId);
        SetRoleObj(selectRoleAnim, roleInfo);
        // Stat i drives spoke tra_Pos(i+1) and line tra_Line(i+1).
        SetPropertyPoint(new int[] {
            int.Parse(roleInfo.liLiang),
            int.Parse(roleInfo.zhiLi),
            int.Parse(roleInfo.naiLi),
            int.Parse(roleInfo.linQiao),
            int.Parse(roleInfo.xingYun),
            int.Parse(roleInfo.minJie)
        });
    }
    //初始化选人界面
    private void InitSelectPage(GameObject planeObj)
    {
        Transform selectPage = planeObj.transform.FindChild("tex_SelectBG");
        selectPageObj = selectPage.gameObject;
        ServerInfo serverInfo = StartUp.GetSelectServerInfo();
        // With no roles nothing more is built, leaving the point, line and slot arrays null.
        if (serverInfo.IsNilRole())
            return;
        Transform parAvTra = GameObject.FindGameObjectWithTag("ServerCanvas").transform;
        // Index 0 is the chart center and 1 to 6 are spoke ends; world positions are captured
        // before reparenting and stay as the chart's fixed base.
        propertyPointArr = new Transform[7];
        startPointArr = new Vector3[propertyPointArr.Length];
        for (int i = 0; i < propertyPointArr.Length; i++)
        {
            propertyPointArr[i] = selectPage.FindChild("tex_PropertyBG/tra_Pos" + i);
            startPointArr[i] = propertyPointArr[i].position;
            propertyPointArr[i].SetParent(parAvTra);
            propertyPointArr[i].SetAsFirstSibling();
        }
        propertyLineArr = new RectTransform[propertyPointArr.Length - 1];
        for (int i = 0; i < propertyLineArr.Length; i++)
        {
            propertyLineArr[i] = selectPage.FindChild("tex_PropertyBG/tra_Line" + (i + 1)).GetComponent<RectTransform>();
            propertyLineArr[i].SetParent(parAvTra);
            propertyLineArr[i].SetAsFirstSibling();
        }
        selectRoleAnim = selectPage.FindChild("tex_Shadow/anim_Role").GetComponent<SkeletonAnimation>();
        roleInfoText = selectPage.FindChild("tex_SelectInfoBG/text_Info").GetComponent<Text>();
        //属性是以正方形为基准来计算的，当小于这个比例时
        //你看到的是压缩后的比例，所以需要对放大补偿
        float xBili = 0.6666f;
        float iBili = (float)Screen.width / (float)Screen.height;
        // Widens lines on screens narrower than 2:3, e.g. 1080x1920 has aspect 0.5625, giving
        // fitSize about 1.185; otherwise fitSize stays 1.
        if (xBili > iBili)
        {
            fitSize = xBili / iBili;
        }
        // A remembered slot beyond the server's role count falls back to 0.
        int slotId = PlayerPrefs.GetInt(GetServerSelectSlotKey(serverInfo.serverId), 0);
        if (serverInfo.roleInfoArr.Length <= slotId)
        {
            slotId = 0;
        }
        selectActiveObjArr = new GameObject[4];
        selectPage.FindChild("btn_SelectRole2/tex_LockBG/tex_Lock/text_Lock").GetComponent<Text>().text = TextManager.GetText(27);
        selectPage.FindChild("btn_SelectRole3/tex_LockBG/tex_Lock/text_Lock").GetComponent<Text>().text = TextManager.GetText(28);
        selectPage.FindChild("btn_SelectRole4/tex_LockBG/tex_Lock/text_Lock").GetComponent<Text>().text = TextManager.GetText(29);

        selectPage.FindChild("tex_PropertyBG/text_Word1").GetComponent<Text>().text = TextManager.GetText(40);
        selectPage.FindChild("tex_PropertyBG/text_Word1/text_Word2").GetComponent<Text>().text = TextManager.GetText(41);
        selectPage.FindChild("tex_PropertyBG/text_Word1/text_Word3").GetComponent<Text>().text = TextManager.GetText(42);
        selectPage.FindChild("tex_PropertyBG/text_Word1/text_Word4").GetComponent<Text>().text = TextManager.GetText(43);
        selectPage.FindChild("tex_PropertyBG/text_Word1/text_Word5").GetComponent<Text>().text = TextManager.GetText(44);
        selectPage.FindChild("tex_PropertyBG/text_Word1/text_Word6").GetComponent<Text>().text = TextManager.GetText(45);


        // Builds four slot buttons; slot 0 is never locked.
        for (int i = 1; i <= 4; i++)
        {
            int index = i - 1;
            Transform roleBtn = selectPage.FindChild("btn_SelectRole" + i);
            selectActiveObjArr[index] = roleBtn.FindChild("tex_Active").gameObject;
            bool canTCreateRole = false;
            Text roleInfoText = roleBtn.FindChild("text_Info").GetComponent<Text>();
            bool hasRole = i <= serverInfo.roleInfoArr.Length;
            if (index > 0)
            {
                // A slot is locked only when it is empty and its unlock rule in CanCreateRole
                // fails.
                canTCreateRole = !CanCreateRole(index) && !hasRole;
                roleBtn.FindChild("tex_LockBG").gameObject.SetActive(canTCreateRole);
            }
            RoleInfo roleInfo = null;
            if (hasRole)
            {
                roleInfo = serverInfo.roleInfoArr[index];
                roleInfoText.text = roleInfo.playerName + "\n" + roleInfo.lv + " " + GetJobName(roleInfo.jobId);
            }
            else
            {
                string powerStr = string.Empty;
                if (canTCreateRole)
                {
                    powerStr = TextManager.GetText(34);
                }
                else
                {
                    powerStr = TextManager.GetText(30);
                }
                roleInfoText.text = powerStr;
            }
            // index, hasRole and canTCreateRole are declared inside the loop, so each handler
            // captures its own slot's values.
            roleBtn.GetComponent<Button>().onClick.AddListener(delegate
            {
                if (canTCreateRole)
                {
                    return;
                }
                if (hasRole)
                {
                    // Reads the role from StartUp at click time rather than from the copy used
                    // during setup.
                    RoleInfo tempInfo = StartUp.GetSelectServerInfo().roleInfoArr[index];
                    UpdateRoleInfo(tempInfo);
                }
                else
                {
                    // An empty unlocked slot asks for confirmation and switches to the create page
                    // on accept.
                    BoxPlane.OpenSelectPlane(TextManager.GetText(31), SetCreatePage, false);
                }
            });
        }
        // Shows the remembered or first role, which also builds its model and chart.
        UpdateRoleInfo(serverInfo.roleInfoArr[slotId]);
    }
    /// 初始化平面数据
    private void InitPlaneData(GameObject obj)
    {
        planeObj = obj;
        planeObj.transform.SetParent(transform);
        planeObj.transform.localScale = Vector3.one;
        planeObj.transform.localPosition = new Vector3(0, 0, 50);
        RectTransform retTra = planeObj.GetComponent<RectTransform>();
        // Zeroed offsets stretch the panel over its parent, and last sibling draws it above the
        // others.
        retTra.offsetMin = retTra.offsetMax = Vector2.zero;
        retTra.SetAsLastSibling();

        // One start button serves both pages; only its word child changes with the page.
        btnObj = planeObj.transform.FindChild("btn_StartGame").gameObject;
        btnObj.GetComponent<Button>().onClick.AddListener(StartGame);
        selectWordObj = btnObj.transform.FindChild("tex_StartWord").gameObject;
        createWordObj = btnObj.transform.FindChild("tex_CreateWord").gameObject;
        planeObj.transform.FindChild("btn_StartGame/tex_CreateWord").GetComponent<Text>().text = TextManager.GetText(23);
        planeObj.transform.FindChild("btn_StartGame/tex_StartWord").GetComponent<Text>().text = TextManager.GetText(26);

        // Create page first, then select page, then the first refresh, which needs objects from
        // both.
        InitCreatePage(planeObj);
        InitSelectPage(planeObj);
        ShowCurrentPage();
    }

    //是否能创建角色
    private bool CanCreateRole(int slotId)
    {
        ServerInfo serverInfo = StartUp.GetSelectServerInfo();
        // Without roles no extra slot unlocks.
        if (serverInfo == null || serverInfo.IsNilRole())
        {
            return false;
        }
        List<int> jobList = new List<int>();
        foreach (RoleInfo role in serverInfo.roleInfoArr)
        {
            jobList.Add(int.Parse(role.jobId));
        }
        // Slot 1 unlocks if any job id is at least 1000, slot 2 if any has a non-zero remainder
        // mod 1000, slot 3 if that remainder is 5 or more; e.g. 2005 unlocks all three, 1000 only
        // slot 1; other slots get false.
        switch (slotId)
        {
            case 1://2转
                foreach (int jobId in jobList)
                {
                    if (jobId >= 1000)//大于1000就表示二转
                    {
                        return true;
                    }
                }
                break;
            case 2://3转
                foreach (int jobId in jobList)
                {
                    if (jobId % 1000 > 0)//大于0就表示3转
                    {
                        return true;
                    }
                }
                break;
            case 3://4转
                foreach (int jobId in jobList)
                {
                    if (jobId % 1000 >= 5)//大于5就表示4转
                    {
                        return true;
                    }
                }
                break;
        }
        return false;
    }
    /// <summary>
    /// 销毁平面数据
    /// </summary>
    public static void DestorySelf()
    {
        if (self == null)
        {
            return;
        }
        //卸载整个资源
        AssetBundleManager.UnloadAsset(FOUND_PLANE_PATH, true);
        // Each unload passes true, then every queued model bundle is unloaded the same way.
        AssetBundleManager.UnloadAsset(MODEL_SHARE_PATH, true);
        if (self.loadRolePath != null)
        {
            foreach (string rolePath in self.loadRolePath)
            {
                AssetBundleManager.UnloadAsset(rolePath, true);
            }
        }

        // The drawer lives on the camera object, so it is destroyed apart from the panel.
        if (self.glText != null)
            Destroy(self.glText);
        Destroy(self.planeObj);
        Destroy(self);
    }
}

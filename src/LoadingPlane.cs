/*
 * Shows startup progress on a single panel: a fill bar, a marker that slides along it, a
 * percentage label and a line of animated dots. Callers use the static methods to open the panel
 * and report each startup stage. Each stage sets a target fill, and Update moves the shown fill
 * toward it at a fixed speed. In INIT_UI_ING the target creeps up slowly but stops at 0.99. In
 * START_GAME_ING, reaching full fill moves startup on to SHOW_GAME. The static methods go through
 * the instance stored in Awake, so Awake must run before they are called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading Panel groop.
/// Update progrss.
/// </summary>
public class LoadingPlane : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. StartLoading, SetLoadingStatue and PlayLoginSou use it without a null check.
    /// The other static methods return quietly when it is null.
    /// </summary>
    public static LoadingPlane self;
    public GameObject loadingPlaneObj;
    public GameObject progressBoxObj;
    public Text loadingInfoText;
    public Text loadingText;
    public Text channelText;
    public Image loadingProgress;
    public Image bgImg;
    public Transform loadingPointTra;
    public Transform leftTra;
    public Transform rightTra;
    public AudioSource loginSou;
    private StartupStatus status;

    /// <summary>
    /// Fill share per indexed stage. With 0.2, indexes 0 to 3 give targets 0.2, 0.4, 0.6 and 0.8.
    /// START_GAME is the only stage that sets the target to 1.
    /// </summary>
    private float loadingAddition;
    /// <summary>
    /// targetProgress is where the bar is heading. currentProgress is what is drawn, and
    /// SetLoadingProgress only ever moves it upward toward the target.
    /// </summary>
    private float targetProgress;
    private float currentProgress;
    private int currentIndex;
    /// <summary>
    /// While true, LateUpdate keeps the panel above its siblings every frame. SetForward changes it
    /// from outside.
    /// </summary>
    private bool isForward = true;
    private const float PROGRESS_SPEED = 0.3f;

    private LoadingPointStruct pointInfo;
    private const int POINT_MAX_SUM = 3;
    private const float POINT_TIME_LIMIT = 0.5f;

    private InitUiStruct initUiStruct;
    private const float INIT_UI_RATE = 0.1f;

    private string loadingInfoStr;

    public struct InitUiStruct
    {
        public float lastTime;
    }

    public struct LoadingPointStruct
    {
        public int loadingSum;
        public float time;
    }

    private void Awake()
    {
        self = this;
        loadingAddition = 0.2f;
    }

    private void Update()
    {
        if (loadingPlaneObj.activeInHierarchy)
        {
            switch (status)
            {
                case StartupStatus.INIT_UI_ING:
                    // Uses real time, so the step does not depend on frame rate. Every 0.1 s the
                    // target rises by 0.001, about 0.01 per second. The 0.99 cap leaves the last
                    // step to START_GAME.
                    if (Time.realtimeSinceStartup - initUiStruct.lastTime >= INIT_UI_RATE)
                    {
                        initUiStruct.lastTime = Time.realtimeSinceStartup;
                        targetProgress += 0.001f;
                        if (targetProgress >= 0.99f)
                        {
                            targetProgress = 0.99f;
                        }
                    }
                    break;
                case StartupStatus.START_GAME_ING:
                    // currentProgress reaches 1 only after START_GAME has raised the target to 1
                    // and the bar has finished moving, so the game is shown only once the bar is
                    // visibly full.
                    if (currentProgress >= 1f)
                    {
                        StartUp.SetServerState(StartupStatus.SHOW_GAME);
                    }
                    break;
            }
            // The text, bar and dots refresh only while the panel is active, whatever the status.
            SetLoadingText();
            SetLoadingProgress();
            SetLoadingPoint();
        }
    }

    void LateUpdate()
    {
        if (loadingPlaneObj.activeInHierarchy && isForward)
        {
            // Re-sent to last sibling each frame, so panels created later do not draw over it.
            loadingPlaneObj.transform.SetAsLastSibling();
        }
    }

    public static void SetLoadingStatue(StartupStatus status)
    {
        self.SetStatueInfo(status);
    }

    public static void StartLoading(StartupStatus status)
    {
        self.ShowLoadingPlane(status);
    }

    public static void PlayLoginSou()
    {
        self.loginSou.volume = ToolText.GetSoundVolume();
        self.loginSou.Play();
    }

    void ShowLoadingPlane(StartupStatus status)
    {
        // The font is applied before the panel is switched on.
        Language.SetFont(loadingPlaneObj);
        loadingPlaneObj.SetActive(true);
        PlayLoginSou();
        // Closes the other startup panels before the status is passed on. The status goes to
        // StartUp, not into the local status field, which only SetLoadingStatue changes.
        FoundPlane.DestorySelf();
        LoginPlane.DestorySelf();
        PostPlane.DestorySelf();
        StartUp.SetServerState(status);
    }

    void SetStatueInfo(StartupStatus _status)
    {
        status = _status;
        switch (status)
        {
            case StartupStatus.GET_SERVER_STATUS:
                // Stages with an index set both the target fill and the stage text. START_GAME
                // only raises the target. Other statuses are stored with no further effect here.
                SetLoadingIndex(0);
                break;
            case StartupStatus.CHECK_ASSETS_UPDATE:
                SetLoadingIndex(1);
                break;
            case StartupStatus.DOWNLOAD_ASSETS:
                SetLoadingIndex(2);
                break;
            case StartupStatus.ADD_LUA:
                SetLoadingIndex(3);
                break;
            case StartupStatus.START_GAME:
                targetProgress = 1f;
                break;
        }
    }

    void SetLoadingText()
    {
        // Percent comes from the drawn fill and is truncated. For example, a fill of 0.456 gives
        // 45, shown after the current stage text.
        int num = (int)(loadingProgress.fillAmount * 100);
        loadingInfoText.text = loadingInfoStr + num + "%";
    }

    void SetLoadingIndex(int index)
    {
        currentIndex = index;
        // Example: index 2 gives (2 + 1) * 0.2 = 0.6. The same index also chooses the stage text.
        targetProgress = (currentIndex + 1) * loadingAddition;
        loadingInfoStr = TextManager.GetText(currentIndex);
    }

    public static void SetLoadingText(string _loadingInfoStr)
    {
        if (self != null)
        {
            self.loadingInfoStr = _loadingInfoStr;
        }
    }

    public static void SetLoadingOtherText(string otherInfoStr)
    {
        if (self != null)
        {
            // Prefixes the extra text with the current stage's text, so the label keeps naming the
            // stage. For example, a download count is shown after the download stage name.
            string loadingInfoStr = TextManager.GetText(self.currentIndex) + otherInfoStr;
            SetLoadingText(loadingInfoStr);
        }
    }

    void SetCurrentProgress(float progress)
    {
        loadingProgress.fillAmount = progress;
        Vector3 loadigPointPos = loadingPointTra.position;
        // The marker's x is interpolated between the left and right anchors by the fill. A fill of
        // 0.5 places it halfway; y and z stay unchanged.
        loadigPointPos.x = Mathf.Lerp(leftTra.position.x, rightTra.position.x, loadingProgress.fillAmount);
        loadingPointTra.position = loadigPointPos;

        loadingPointTra.gameObject.SetActive(true);
    }

    void SetLoadingProgress()
    {
        if (targetProgress > currentProgress)
        {
            // Advances 0.3 per second of frame time, so going from 0.2 to 0.4 takes about 0.67 s.
            // The clamp keeps it from passing the target.
            currentProgress += Time.deltaTime * PROGRESS_SPEED;
            if (currentProgress > targetProgress)
            {
                currentProgress = targetProgress;
            }
            SetCurrentProgress(currentProgress);
        }
    }

    void SetLoadingPoint()
    {
        // The dots change at most every 0.5 s and cycle through one, two and three dots, then back
        // to one.
        if (Time.realtimeSinceStartup - pointInfo.time < POINT_TIME_LIMIT)
        {
            return;
        }
        pointInfo.time = Time.realtimeSinceStartup;

        pointInfo.loadingSum++;
        if (pointInfo.loadingSum > POINT_MAX_SUM)
        {
            pointInfo.loadingSum = 1;
        }

        string pointStr = string.Empty;
        for (int i = 0; i < pointInfo.loadingSum; i++)
        {
            pointStr += ".";
        }

        loadingText.text = TextManager.GetText(4) + pointStr;
    }

    public static void SetForward(int _isForward)
    {
        if (self != null)
        {
            // Only the value 1 enables bringing the panel to the front. Any other integer disables
            // it.
            self.isForward = _isForward == 1;
        }
    }

    public static void DestroySelf()
    {
        if (self != null)
        {
            // The background's texture and sprite are unloaded before the panel object and this
            // component are destroyed.
            Resources.UnloadAsset(self.bgImg.mainTexture);
            Resources.UnloadAsset(self.bgImg.sprite);
            Destroy(self.loadingPlaneObj);
            Destroy(self);
        }
    }
}

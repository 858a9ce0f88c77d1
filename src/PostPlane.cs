/*
 * Shows a notice popup on the login screen with a message and an optional link. The popup is built
 * from an asset bundle the first time it is needed and reused after that. All state is static: the
 * latest message and URL, and the single popup instance. ShowPlane stores the text, then either
 * starts the load coroutine on LoginPlane.self, which instantiates, places and fills the popup, or
 * reactivates the existing popup and refills it; DestorySelf unloads the bundle and destroys the
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PostPlane : MonoBehaviour {

  /// <summary>
  /// The same bundle path is used to download, read and unload the popup asset.
  /// </summary>
  const string POST_PLANE_PATH = "Plane/PostPlane";
  /// <summary>
  /// ShowPlane overwrites both before every display, so the popup always reflects the latest call.
  /// </summary>
  static string noticeMsg = null;
  static string noticeUrl = null;
  static GameObject planeObj = null;

  //关闭界面回调
  static void CloseEvent()
  {
    planeObj.SetActive(false);
  }

  //按钮点击回调
  static void ClickEvent()
  {
    // A null URL only closes the popup; an empty string still goes to OpenURL.
    if(noticeUrl != null) 
    {
      Application.OpenURL(noticeUrl);
    }

    CloseEvent();
  }

  //更新界面
  static void UpdatePlane()
  {
    // All three texts get the login font, but noticeMsg is written only into the one named
    // text_Content; the two labels are filled at the end of this method.
    string[] textPaths = new string[]
    {
      "tex_PlaneConentBg/tex_ContentBG/tex_Mask/Content/text_Title",
      "tex_PlaneConentBg/tex_ContentBG/tex_Mask/Content/text_Content",
      "tex_PlaneConentBg/tex_Title/tex_PostBG/Text"
    };

    foreach(string path in textPaths)
    {
      Text text = planeObj.transform.FindChild(path).GetComponent<Text>();
      text.font = LoginPlane.self.GetFont();

      if(text.transform.name == "text_Content")
      {
        text.text = noticeMsg;
      }
    }

    string[] btnPaths = new string[]
    {
      "tex_PlaneConentBg/btn_Close",
      "tex_PlaneConentBg/btn_Confirm",
      "tex_Mask"
    };

    // The confirm button and the backdrop mask run ClickEvent, so either opens noticeUrl when it
    // is set, then hides the popup; the close button only hides it.
    foreach(string path in btnPaths)
    {
      Button btn = planeObj.transform.FindChild(path).GetComponent<Button>();
      // UpdatePlane runs on every show, so the old listeners are cleared first; otherwise each
      // reopen would stack another handler.
      btn.onClick.RemoveAllListeners();
      btn.onClick.AddListener(path == "tex_PlaneConentBg/btn_Close" ? (UnityEngine.Events.UnityAction)CloseEvent : ClickEvent);
    }

    planeObj.transform.FindChild("tex_PlaneConentBg/tex_Title/tex_PostBG/Text").GetComponent<Text>().text = TextManager.GetText(48);
    planeObj.transform.FindChild("tex_PlaneConentBg/btn_Confirm/Image").GetComponent<Text>().text = TextManager.GetText(902);
  }

  static IEnumerator LoadPostPlane()
  {
    // This class is static, so the download runs as a coroutine on LoginPlane.self; it must finish
    // before the bundle is read.
    yield return LoginPlane.self.StartCoroutine(AssetBundleManager.DownloadAssetBundle(POST_PLANE_PATH, AssetBundleManager.AddAssetBundle));

    // Must follow the download, because GetAssetBundle reads what AddAssetBundle stored.
    planeObj = Instantiate(AssetBundleManager.GetAssetBundle(POST_PLANE_PATH).mainAsset) as GameObject;
    Language.SetFont(planeObj);
    GameObject canvasObj = GameObject.FindGameObjectWithTag("ServerCanvas");
    planeObj.transform.SetParent(canvasObj.transform);
    planeObj.transform.localScale = Vector3.one;
    planeObj.transform.localPosition = new Vector3(0.0f, 0.0f, 500.0f);

    RectTransform rectTra = planeObj.GetComponent<RectTransform>();
    // Zero offsets stretch the rect over its parent canvas, and making it the last sibling draws
    // it above the other children.
    rectTra.offsetMax = rectTra.offsetMin = Vector2.zero;
    rectTra.SetAsLastSibling();

    UpdatePlane();
  }

  //显示界面
  public static void ShowPlane(string _noticeMsg, string _noticeUrl)
  {
    // Without LoginPlane.self there is no coroutine host and no font source, so the call is
    // dropped and the message is not stored.
    if(LoginPlane.self == null)
    {
      return;
    }

    noticeMsg = _noticeMsg;
    noticeUrl = _noticeUrl;

    // Only a first show loads the bundle; later shows reuse the hidden instance.
    if(planeObj == null)
    {
      LoginPlane.self.StartCoroutine(LoadPostPlane());
    }
    else
    {
      planeObj.SetActive(true);
      UpdatePlane();
    }
  }

  public static void DestorySelf()
  {
    if(planeObj == null)
    {
      return;
    }

    // The bundle is unloaded before the instance is destroyed.
    AssetBundleManager.UnloadAsset(POST_PLANE_PATH, true);
    Destroy(planeObj);
  }
}

/*
 * CameraCtrl shows a live webcam feed and saves screenshots of it. Start wires three buttons: the
 * camera button runs CallTheCamera, which asks for webcam permission and plays a shared
 * WebCamTexture into img1, and the save button runs GetTexture2D. GetTexture2D captures the screen
 * once the frame is drawn, writes it as a PNG under the device's camera folder, reads the file
 * back into img2, and passes the path to the Android activity. webTex and previewTex stay on the
 * component between presses. CameraRestart and CameraPause need webTex, which exists only after a
 * granted camera request.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO; 
using SLua;

public  class CamRotateCtrl : MonoBehaviour
{
	
}

//UGUI摄像机控制
public class CameraCtrl : MonoBehaviour {
	//拍照按钮
	Button cameraBtn;
	//保存按钮
	public Button saveBtn;
	//保存到本地按钮
	public Button savePhotoBtn;
	//摄像区域
	public RawImage img1;
	//截屏区域
	public RawImage img2;
	public RectTransform container;

	public Text textC,textB;
	//图片字节流
	byte[] byt;

	//摄像头名称
	private string deviceName = null;
	private string path = string.Empty;
	string strTempTime = string.Empty;
	WebCamTexture webTex;
	Texture2D previewTex;
	GameObject objCameraController ;
	GameObject objAvatar;
	GameObject ImgAtlas;

	// Use this for initialization
	void Start () {
		// The button on this same GameObject is the camera button; the other two buttons are
		// assigned in the Inspector.
		cameraBtn = gameObject.GetComponent<Button>();
		cameraBtn.onClick.AddListener(OnCameraBtnClick);
		saveBtn.onClick.AddListener(OnSaveBtnClick);
		savePhotoBtn.onClick.AddListener(OnSavePhotoClick);
	}

	public void OnSavePhotoClick()
	{
	}
	void Update()
	{
	}

	public void OnCameraBtnClick()
	{
		Debug.Log ("Camera Btn click");
		StartCoroutine(CallTheCamera());
	}

	IEnumerator CallTheCamera()
	{
		//authorisation

		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
		// If permission is refused, nothing is shown, and a later press runs the request again.
		if (Application.HasUserAuthorization(UserAuthorization.WebCam))
		{
			// A later press reuses the texture, so the camera is held by one texture only.
			if (webTex == null)
				webTex = new WebCamTexture();
			img1.texture=webTex;
			webTex.Play ();

		}
	}

	private IEnumerator GetTexture2D()
	{
		// Moving the container far to the side keeps it out of the pixels captured below; it is
		// moved back only at the end of the coroutine.
		container.localPosition=new Vector3(10000,0,0);
		yield return new WaitForEndOfFrame();
		Texture2D t = new Texture2D(Screen.width, Screen.height);
		t.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		t.Apply();
		//创建图片
		byt = t.EncodeToPNG();
		// Time.time is seconds since startup, so a save at 12.5 s becomes "12.5.png", and two
		// saves in the same frame write the same file.
		strTempTime = Time.time.ToString();
		//保存文件到sdcard
		string destination = "/mnt/sdcard/DCIM/Camera";
		//判断文件夹是否存在
		if (!Directory.Exists(destination))
		{
			Directory.CreateDirectory(destination);
		}
		string filename = strTempTime+".png";
		//组合路径
		destination = destination + "/" + filename;
		
		//保存图片字节数到指定路径
		File.WriteAllBytes(destination, byt);
		byte[] byt2 = File.ReadAllBytes(destination); 
		Debug.Log(byt.Length + " && " + byt2.Length);

		Texture2D texTmp = new Texture2D(t.width,t.height,t.format,false);
		// t is destroyed only after its width, height and format have been read.
		Destroy(t);
		//读取图片字节数
		texTmp.LoadImage(byt2);
		texTmp.Apply();
		// The previous save's preview is let go once the new one is shown.
		Destroy(previewTex);
		previewTex = texTmp;
		img2.texture=texTmp;
		// The calls below run only on Android, where they reach the current activity.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");


		textB.text= jo.Call<string>("SendPhotoAddMsgFunc",destination);
		textC.text=string.Empty+jo.Call<int>("GetNum");
		jo.Dispose();
		jc.Dispose();



		container.localPosition=new Vector3(0,0,0);
	}
	private void CameraStart()
	{
		StartCoroutine("CallTheCamera");
	}
	
	public void OnSaveBtnClick()
	{
		StartCoroutine("GetTexture2D");

	}
	//继续摄像显示
	private void CameraRestart()
	{
		webTex.Play();
	}
	//暂停摄像显示
	private void CameraPause()
	{
		webTex.Pause();
	}
	
	private void ClickCameraBtn()
	{
		objCameraController.SetActive(true);	
	}

	
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message box of the Start scene. One message shows at a time; a new one replaces it.
/// Yes and OK close the box and run the action given with the message; No only closes it.
/// </summary>
public class BoxPlane : MonoBehaviour
{
	public static BoxPlane self;
	public GameObject trueObj;
	public GameObject falseObj;
	public GameObject ConfirmObj;
	private GameObject boxObj;
	private Text infoText;
	private Action yesAction;

	void Awake()
	{
		self = this;
		boxObj = transform.FindChild("tex_BoxBG").gameObject;
		infoText = boxObj.transform.FindChild("text_Info").GetComponent<Text>();
		trueObj = boxObj.transform.FindChild("btn_Yes").gameObject;
		falseObj = boxObj.transform.FindChild("btn_No").gameObject;
		ConfirmObj = boxObj.transform.FindChild("btn_Ok").gameObject;
		trueObj.GetComponent<Button>().onClick.AddListener(ClickYes);
		falseObj.GetComponent<Button>().onClick.AddListener(Close);
		ConfirmObj.GetComponent<Button>().onClick.AddListener(ClickYes);
		boxObj.SetActive(false);
	}

	void Close()
	{
		boxObj.SetActive(false);
	}

	void ClickYes()
	{
		// Taken before closing, so an action that opens a new message keeps it.
		Action action = yesAction;
		yesAction = null;
		Close();
		if (action != null)
		{
			action();
		}
	}

	void Open(string msg, Action action, bool isConfirm)
	{
		infoText.text = msg;
		yesAction = action;
		trueObj.SetActive(!isConfirm);
		falseObj.SetActive(!isConfirm);
		ConfirmObj.SetActive(isConfirm);
		boxObj.SetActive(true);
		transform.SetAsLastSibling();
	}

	public static void OpenInfoPlane(string msg)
	{
		self.Open(msg, null, true);
	}

	/// <summary>
	/// A yes/no question whose yes runs the action; with isConfirm only OK shows, and it runs it.
	/// </summary>
	public static void OpenSelectPlane(string msg, Action action, bool isConfirm)
	{
		self.Open(msg, action, isConfirm);
	}

	public static void OpenExitPlane()
	{
		self.Open(TextManager.GetText(904), Application.Quit, false);
	}

	/// <summary>
	/// errorId tells where it failed: 0 no network, 1 the gate, 2 the asset list, 3 a download.
	/// </summary>
	public static void OpenNetError(int errorId)
	{
		self.Open(TextManager.GetText(905) + " (" + errorId + ")", null, true);
	}
}

/*
 * Hides its GameObject on Start and shows it again after delayTime seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SLua;

public class Delay : MonoBehaviour {
		
	public float delayTime = 1.0f;
	private void Start()
	{ 
		gameObject.SetActive(false);
		Invoke("DelayFunc", delayTime);
	}

	private void DelayFunc()
	{
		gameObject.SetActive(true); 
	}
}

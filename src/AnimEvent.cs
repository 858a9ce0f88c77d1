using UnityEngine;

/// <summary>
/// Sits beside an animated model: an animation event calling OnAnimEvent with the animation's name
/// goes on to Lua through GlobalMain.
/// </summary>
public class AnimEvent : MonoBehaviour
{
	public void OnAnimEvent (string animName)
	{
		GlobalMain.OnReceiveAnimEvent (this, animName);
	}
}

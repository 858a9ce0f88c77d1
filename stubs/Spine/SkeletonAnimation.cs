// Stand-in for spine-unity's SkeletonAnimation component (drawing is not simulated).
using Spine;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour {
	public Skeleton skeleton;

	/// <summary>Drops the current pose and builds the skeleton anew.</summary>
	public virtual void Reset () {
		skeleton = new Skeleton();
	}
}

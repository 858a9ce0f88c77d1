/*
 * Loads the "Camera" scene into a fresh engine, with the webcam permission granted or refused. It
 * then drives CameraCtrl with tap commands and checks its camera texture, its saved photos, its
 * texts and the Delay object's timing. LoadScene steps two frames and fetches "Delay" between
 * them, so tests see that object from its first frame on.
 */
using System.IO;
using com.unity3d.player;
using UnityEngine;
using Xunit;

// CameraCtrl and Delay in the start's "Camera" scene, tapped as the start's commands.
public class CameraTests
{
	static CameraCtrl LoadScene(bool webcamGranted, out GameObject delayed)
	{
		EngineHost.Reset();
		Scenes.Setup(Path.Combine(Path.GetTempPath(), "camera-tests"));
		// 0 grants nothing, which is the refused-permission case.
		Application.grantedAuthorization = webcamGranted ? UserAuthorization.WebCam : 0;
		Application.LoadLevel("Camera");
		EngineHost.Step(0.05f);
		delayed = GameObject.Find("Delay");
		EngineHost.Step(0.05f);
		// The first CameraCtrl the engine finds; the scene is expected to hold just one.
		return (CameraCtrl)Object.FindObjectsOfType(typeof(CameraCtrl))[0];
	}

	[Fact]
	public void PreviewThenEachSaveWritesTheScreenAndShowsTheActivitysAnswers()
	{
		GameObject delayed;
		CameraCtrl ctrl = LoadScene(true, out delayed);
		UnityPlayerActivity.Photos.Clear();
		Assert.Null(Scenes.Command("tap CameraCtrl"));
		EngineHost.RunFor(0.1f);
		Assert.True(((WebCamTexture)ctrl.img1.texture).isPlaying);
		// A second press keeps the one camera texture.
		Texture camera = ctrl.img1.texture;
		Scenes.Command("tap CameraCtrl");
		EngineHost.RunFor(0.1f);
		Assert.Same(camera, ctrl.img1.texture);

		Texture preview = null;
		for (int save = 1; save <= 2; save++)
		{
			Scenes.Command("tap Container/btn_Save");
			// Before any frame runs, the container sits at x 10000. One step later it is back at
			// zero, with the photo written.
			Assert.Equal(10000, ctrl.container.localPosition.x);
			EngineHost.Step(0.05f);
			// The activity records photo paths in the order of the saves, so save n's path is
			// Photos[n - 1].
			string photo = UnityPlayerActivity.Photos[save - 1];
			Assert.StartsWith("/mnt/sdcard/DCIM/Camera/", photo);
			Texture2D back = new Texture2D(2, 2);
			Assert.True(back.LoadImage(File.ReadAllBytes(photo)));
			File.Delete(photo);
			// The saved image is as wide as the screen, and the preview texture is as tall as it.
			Assert.Equal(Screen.width, back.width);
			Assert.Equal(Screen.height, ctrl.img2.texture.height);
			// textB shows "added " plus the path, and textC shows the number of saves so far (1,
			// then 2).
			Assert.Equal("added " + photo, ctrl.textB.text);
			Assert.Equal(save.ToString(), ctrl.textC.text);
			Assert.Equal(Vector3.zero, ctrl.container.localPosition);
			EngineHost.RunFor(0.1f);
			// The previous save's preview is destroyed.
			Assert.True(preview == null);
			preview = ctrl.img2.texture;
		}
	}

	[Fact]
	public void RefusedPermissionMakesNoTexture()
	{
		GameObject delayed;
		CameraCtrl ctrl = LoadScene(false, out delayed);
		Scenes.Command("tap CameraCtrl");
		EngineHost.RunFor(0.2f);
		Assert.Null(ctrl.img1.texture);
	}

	[Fact]
	public void DelayHidesItsObjectAndShowsItAfterDelayTime()
	{
		GameObject delayed;
		LoadScene(true, out delayed);
		// Still hidden after a further 0.9, and shown after 0.1 more. So it appears between 0.9
		// and 1.0 of RunFor time after the two load frames.
		Assert.False(delayed.activeSelf);
		EngineHost.RunFor(0.9f);
		Assert.False(delayed.activeSelf);
		EngineHost.RunFor(0.1f);
		Assert.True(delayed.activeSelf);
	}
}

/*
 * The static Capture sets how many frames to grab. The instance that ran Awake last starts one
 * capture per LateUpdate until the count runs out. Each capture waits for the end of the frame and
 * writes a PNG named from a desktop path prefix and the frame count.
 */
using UnityEngine;
using System.Collections;

public class ScreenCapture : MonoBehaviour {
	static string itsCapturePath = string.Empty;
	static ScreenCapture itsInstance;
	static int itsCaptureCount;

	public void Awake() {
		if (itsCapturePath == string.Empty)
			itsCapturePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/ScreenShot";
		itsInstance = this;
	}

	void LateUpdate() {
		if (itsInstance == this && 0 < itsCaptureCount) {
			--itsCaptureCount;
			StartCoroutine(CaptureSequence());
		}
	}

	public IEnumerator CaptureSequence () {
		yield return new WaitForEndOfFrame();
		// For example, the file is named ".../ScreenShot1234.png" at frame 1234.
		Application.CaptureScreenshot (itsCapturePath + Time.frameCount + ".png");
	}

	public static void Capture (int theFrames) {
		// Max keeps a new request from shortening a pending one: with 5 pending, Capture(3) leaves
		// 5.
		itsCaptureCount = Mathf.Max(theFrames, itsCaptureCount);
	}
}

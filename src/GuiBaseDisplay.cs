/*
 * Draws the fixed frame pictures and the version text, read once from a TextAsset, on every OnGUI
 * pass. Drawing goes through a GUI matrix taken from ScreenManager in Start, which ChangeGuiMatrix
 * can replace later.
 */
using UnityEngine;

public class GuiBaseDisplay : MonoBehaviour {
	public TextAsset itsVersionText;
	public GUIStyle itsVersionStyle;
	public Texture2D itsMainFramePicture;
	public Texture2D itsCounterFramePicture;
	public Texture2D itsVolumeFramePicture;

	string itsVersionString;
	Matrix4x4 itsGuiMatrix;

	void Awake() {
		itsVersionString = itsVersionText.text;
	}

	void Start() {
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}

	void OnGUI() {
		useGUILayout = false;
		GUI.matrix = itsGuiMatrix;
		// All rectangles are in the coordinate space set by the GUI matrix; this frame overshoots
		// the 800x600 area by 5 units on every side.
		GUI.DrawTexture(new Rect(-5, -5, 810, 610), itsMainFramePicture);
		GUI.DrawTexture(new Rect(674, 456, 64, 64), itsCounterFramePicture);
		GUI.DrawTexture(new Rect(62, 456, 64, 64), itsVolumeFramePicture);
		GUI.Label(new Rect(40, 70, 100, 15), itsVersionString, itsVersionStyle);
	}

	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}
}

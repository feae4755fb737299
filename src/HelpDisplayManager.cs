/*
 * Shows paged help text as a full-screen overlay whose behaviour is chosen each OnGUI pass by the
 * phase number. The DisplayHelp coroutine sets phase 1, then 2, and waits until the return button
 * sets 9 before hiding the overlay again. In phase 2 the page buttons work. Phases 3 to 6 animate
 * a page change, and during them every button is drawn as a plain picture so nothing can be
 * clicked. Callers can poll GetHelpAbsent to learn when the overlay has closed.
 */
using UnityEngine;
using System.Collections;

public class HelpDisplayManager : MonoBehaviour {
	public TextAsset[] itsHelpTexts;
	public GUIStyle itsHelpStyle;
	public GUIStyle itsPageLtStyle;
	public GUIStyle itsPageRtStyle;
	public GUIStyle itsTopBtnStyle;
	public GUIStyle itsBwdBtnStyle;
	public GUIStyle itsFwdBtnStyle;
	public GUIStyle itsEndBtnStyle;
	public GUIStyle itsReturnBtnStyle;
	public Texture2D itsTopBtnBkPicture;
	public Texture2D itsBwdBtnBkPicture;
	public Texture2D itsFwdBtnBkPicture;
	public Texture2D itsEndBtnBkPicture;
	public Texture2D itsReturnBtnBkPicture;
	public Texture2D itsHelpBackPicture;

	string[] itsHelpString;
	string[] itsPageString;
	int itsPageSize;
	int itsCurrentPage;
	int itsTransferPage;
	float itsTransferRate;

	/// <summary>
	/// Phase values: 0 is hidden, 1 and 9 show the page with inert buttons, 2 accepts input, 3
	/// jumps to the first page, 4 slides back, 5 slides forward and 6 jumps to the last page.
	/// </summary>
	int itsPhase;
	Matrix4x4 itsGuiMatrix;
	
	void Awake () {
		itsPageSize = itsHelpTexts.Length;
		// Each page label is built once; with three texts, index 1 gives "2 / 3".
		string pPageString = " / " + itsPageSize;

		itsHelpString = new string[itsPageSize];
		itsPageString = new string[itsPageSize];
		for (int i = 0; i < itsPageSize; ++i) {
			itsHelpString[i] = itsHelpTexts[i].text;
			itsPageString[i] = (i + 1) + pPageString;
		}
		itsCurrentPage = 0;
		itsTransferPage = 0;
		itsTransferRate = 0;
		itsPhase = 0;
	}

	void Start() {
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}

	/// <summary>
	/// The first page is shown for 0.2 s before the buttons work. The loop then yields every frame
	/// until OnGUI sets phase 9, and the page stays up another 0.2 s before the phase returns to 0.
	/// </summary>
	public IEnumerator DisplayHelp () {
		itsPhase = 1;
		yield return new WaitForSeconds (0.2f);
		itsPhase = 2;
		while (itsPhase < 9)
			yield return null;
		yield return new WaitForSeconds (0.2f);
		itsPhase = 0;
	}

	void OnGUI () {
		useGUILayout = false;
		GUI.matrix = itsGuiMatrix;
		// Nothing is drawn while the phase is 0.
		if (0 < itsPhase) {
			GUI.DrawTexture(new Rect(0, 0, 800, 600), itsHelpBackPicture);
			GUI.Label(new Rect(610, 549, 50, 32), "page :", itsPageLtStyle);
			switch (itsPhase) {
			case 2:
				GUI.Label(new Rect(50, 50, 700, 500), itsHelpString[itsCurrentPage], itsHelpStyle);
				GUI.Label(new Rect(660, 550, 40, 32), itsPageString[itsCurrentPage], itsPageRtStyle);
				if (GUI.Button(new Rect(98, 550, 72, 32), "", itsReturnBtnStyle))
					itsPhase = 9;
				// Top and back only work away from the first page; otherwise their inactive
				// pictures fill the same spots. Forward and end below follow the same rule at the
				// last page.
				if (0 < itsCurrentPage) {
					if (GUI.Button(new Rect(324, 550, 32, 32), "", itsTopBtnStyle)) {
						itsPhase = 3;
						itsTransferPage = 0;
						itsTransferRate = 0;
					}
					if (GUI.Button(new Rect(364, 550, 32, 32), "", itsBwdBtnStyle)) {
						itsPhase = 4;
						itsTransferPage = itsCurrentPage - 1;
						itsTransferRate = 0;
					}
				} else {
					GUI.DrawTexture(new Rect(324, 550, 32, 32), itsTopBtnBkPicture);
					GUI.DrawTexture(new Rect(364, 550, 32, 32), itsBwdBtnBkPicture);
				}
				if (itsCurrentPage < itsPageSize - 1) {
					if (GUI.Button(new Rect(404, 550, 32, 32), "", itsFwdBtnStyle)) {
						itsPhase = 5;
						itsTransferPage = itsCurrentPage + 1;
						itsTransferRate = 0;
					}
					if (GUI.Button(new Rect(444, 550, 32, 32), "", itsEndBtnStyle)) {
						itsPhase = 6;
						itsTransferPage = itsPageSize - 1;
						itsTransferRate = 0;
					}
				} else {
					GUI.DrawTexture(new Rect(404, 550, 32, 32), itsFwdBtnBkPicture);
					GUI.DrawTexture(new Rect(444, 550, 32, 32), itsEndBtnBkPicture);
				}
				break;
			case 4:
			case 5:
				// The rate grows by 2 per second, so a slide takes about 0.5 s.
				itsTransferRate += 2 * Time.deltaTime;
				if (itsTransferRate < 1) {
					GUI.BeginGroup(new Rect(50, 50, 700, 500));
					// Going forward (phase 5), the current page moves left by up to 800 units
					// while the target page comes in from the right; phase 4 mirrors this. The
					// group clips both labels to the 700x500 text area.
					if (4 < itsPhase) {
						GUI.Label(new Rect(-800 * itsTransferRate, 0, 700, 500), itsHelpString[itsCurrentPage], itsHelpStyle);
						GUI.Label(new Rect(800 - 800 * itsTransferRate, 0, 700, 500), itsHelpString[itsTransferPage], itsHelpStyle);
					} else {
						GUI.Label(new Rect(800 * itsTransferRate, 0, 700, 500), itsHelpString[itsCurrentPage], itsHelpStyle);
						GUI.Label(new Rect(-800 + 800 * itsTransferRate, 0, 700, 500), itsHelpString[itsTransferPage], itsHelpStyle);
					}
					GUI.EndGroup();
					// The page counter switches to the target page at the halfway point.
					GUI.Label(new Rect(660, 550, 40, 32), itsPageString[(0.5f <= itsTransferRate) ? itsTransferPage : itsCurrentPage], itsPageRtStyle);
				} else {
					// Once the rate reaches 1, the target becomes the current page and input
					// resumes in phase 2.
					itsCurrentPage = itsTransferPage;
					GUI.Label(new Rect(50, 50, 700, 500), itsHelpString[itsCurrentPage], itsHelpStyle);
					GUI.Label(new Rect(660, 550, 40, 32), itsPageString[itsCurrentPage], itsPageRtStyle);
					itsPhase = 2;
				}
				GUI.DrawTexture(new Rect(98, 550, 72, 32), itsReturnBtnBkPicture);
				GUI.DrawTexture(new Rect(324, 550, 32, 32), itsTopBtnBkPicture);
				GUI.DrawTexture(new Rect(364, 550, 32, 32), itsBwdBtnBkPicture);
				GUI.DrawTexture(new Rect(404, 550, 32, 32), itsFwdBtnBkPicture);
				GUI.DrawTexture(new Rect(444, 550, 32, 32), itsEndBtnBkPicture);
				break;
			case 3:
			case 6:
				// Jumps don't move the text; over about 0.2 s (5 per second) only the page counter
				// is drawn, and it changes halfway.
				itsTransferRate += 5 * Time.deltaTime;
				if (itsTransferRate < 1) {
					GUI.Label(new Rect(660, 550, 40, 32), itsPageString[(0.5f <= itsTransferRate) ? itsTransferPage : itsCurrentPage], itsPageRtStyle);
				} else {
					itsCurrentPage = itsTransferPage;
					GUI.Label(new Rect(660, 550, 40, 32), itsPageString[itsCurrentPage], itsPageRtStyle);
					itsPhase = 2;
				}
				GUI.DrawTexture(new Rect(98, 550, 72, 32), itsReturnBtnBkPicture);
				GUI.DrawTexture(new Rect(324, 550, 32, 32), itsTopBtnBkPicture);
				GUI.DrawTexture(new Rect(364, 550, 32, 32), itsBwdBtnBkPicture);
				GUI.DrawTexture(new Rect(404, 550, 32, 32), itsFwdBtnBkPicture);
				GUI.DrawTexture(new Rect(444, 550, 32, 32), itsEndBtnBkPicture);
				break;
			// Covers phases 1 and 9: the current page is drawn with every button inert.
			default:
				GUI.Label(new Rect(50, 50, 700, 500), itsHelpString[itsCurrentPage], itsHelpStyle);
				GUI.Label(new Rect(660, 550, 40, 32), itsPageString[itsCurrentPage], itsPageRtStyle);
				GUI.DrawTexture(new Rect(98, 550, 72, 32), itsReturnBtnBkPicture);
				GUI.DrawTexture(new Rect(324, 550, 32, 32), itsTopBtnBkPicture);
				GUI.DrawTexture(new Rect(364, 550, 32, 32), itsBwdBtnBkPicture);
				GUI.DrawTexture(new Rect(404, 550, 32, 32), itsFwdBtnBkPicture);
				GUI.DrawTexture(new Rect(444, 550, 32, 32), itsEndBtnBkPicture);
				break;
			}
		}
	}

	/// <summary>
	/// True before DisplayHelp starts and after it finishes.
	/// </summary>
	public bool GetHelpAbsent () {
		return itsPhase == 0;
	}

	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}
}

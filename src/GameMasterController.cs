/*
 * Runs a hex-cell puzzle as a phase-driven state machine. Start builds the cells, hands each one
 * this controller, shuffles, then loops. Each pass waits in phase 1 until OnGUI buttons or Update
 * keys set a request phase of 3 to 8, then carries it out. HistoryStep records each taken cell for
 * undo and redo, and starts ResultTestSequence to detect a clear or a dead end. SetBusy moves
 * between phases 1 and 2 by counting busy calls, while Update eases the level guide and the camera
 * size toward their targets.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameMasterController : MonoBehaviour {

	public GameObject itsDaruma;

	public Color itsFragmentColor;

	public float itsZoomBase;
	public float itsZoomRate;

	public bool itsCaptureMode;

	public Texture2D itsStartGuidePicture;
	public Texture2D itsLoopGuidePicture;

	public GUIStyle itsHistoryCounterStyle;
	public GUIStyle itsHistoryLimitStyle;
	public GUIStyle itsGameResultStyle;
	public GUIStyle itsMessageStyle;

	public GUIStyle itsQuitBtnStyle;
	public GUIStyle itsHelpBtnStyle;
	public GUIStyle itsStart2BtnStyle;
	public GUIStyle itsStart3BtnStyle;
	public GUIStyle itsStart4BtnStyle;
	public GUIStyle itsStart5BtnStyle;
	public GUIStyle itsStart6BtnStyle;
	public GUIStyle itsTopBtnStyle;
	public GUIStyle itsBwdBtnStyle;
	public GUIStyle itsFwdBtnStyle;
	public GUIStyle itsEndBtnStyle;

	public Texture2D itsQuitBtnBkPicture;
	public Texture2D itsHelpBtnBkPicture;
	public Texture2D itsStart2BtnBkPicture;
	public Texture2D itsStart3BtnBkPicture;
	public Texture2D itsStart4BtnBkPicture;
	public Texture2D itsStart5BtnBkPicture;
	public Texture2D itsStart6BtnBkPicture;
	public Texture2D itsTopBtnBkPicture;
	public Texture2D itsBwdBtnBkPicture;
	public Texture2D itsFwdBtnBkPicture;
	public Texture2D itsEndBtnBkPicture;
	public Texture2D itsMessageMaskPicture;

	public AudioClip itsClickSoundClip;
	public float itsClickSoundLevel;
	public AudioClip itsClearSoundClip;
	public float itsClearSoundLevel;
	public AudioClip itsDeadendSoundClip;
	public float itsDeadendSoundLevel;

	private AudioSource itsAudioSource = null;

	private HexCoordinateBase itsHexBase = null;

	/// <summary>
	/// Both come from the "DarumaEffect" child in Start and are used only by DarumaEffect.
	/// </summary>
	private ParticleEmitter itsFragmentEffect = null;
	private AudioSource itsAudioEffect = null;

	private Camera itsMainCamera;
	/// <summary>
	/// Update moves the current size toward the target at 12 units per second and copies it to the
	/// camera.
	/// </summary>
	private float itsCurrentCameraSize;
	private float itsTargetCameraSize;
	private bool itsZoomMode;

	private GameCellAction[] itsGameCells;
	/// <summary>
	/// Set by FaceChange but acted on by the Start loop only while in phase 1, so daruma rebuilding
	/// waits until the board is idle.
	/// </summary>
	private bool itsFaceChangeFlag;
	/// <summary>
	/// Counts outstanding SetBusy(true) calls; phase 2 is left only when it drops below 1.
	/// </summary>
	private int itsBusyCellCount;

	/// <summary>
	/// Holds cell ids in the order they were taken. itsHistoryCurrent is the undo/redo cursor, and
	/// itsHistoryLength is the end of the recorded moves. itsHistoryLimit is the number of cells
	/// placed by ShuffleGame.
	/// </summary>
	private int[] itsHistoryTable;
	private int itsHistoryLimit;
	private int itsHistoryLength;
	private int itsHistoryCurrent;

	private int itsGameLevel;
	private bool itsLoopMode;
	private int itsStartGuideLevel;
	/// <summary>
	/// Holds 542 + level * 40, which centres the 48 px guide over its 32 px level button. For
	/// example, level 2 gives 622, and 622 + 24 = 646 = 630 + 16.
	/// </summary>
	private float itsStartGuidePosX;
	/// <summary>
	/// Compared with itsGameLevel so PlayerPrefs is written only when the level actually changed.
	/// </summary>
	private int itsLastGameLevel;

	private string[] itsResultTexts;
	/// <summary>
	/// 0 = no result, 1 = clear, 2 = dead end; this indexes itsResultTexts.
	/// </summary>
	private int itsResultIndex;
	private string[] itsMessageTexts;
	/// <summary>
	/// -1 hides the message overlay; otherwise it indexes itsMessageTexts.
	/// </summary>
	private int itsMessageIndex;

	/// <summary>
	/// 0 setup, 1 waiting for input, 2 busy, 3 to 8 requests run by Start, 9 quit, 10 final
	/// message.
	/// </summary>
	private int itsPhase;

	private Matrix4x4 itsGuiMatrix;

	public void Awake() {
		itsAudioSource = GetComponent<AudioSource>();
		itsZoomMode = true;
		itsFaceChangeFlag = false;
		itsBusyCellCount = 0;
		// Without saved prefs, play starts at level 5 with loop mode off.
		itsGameLevel = PlayerPrefs.GetInt("GameLevel", 5);
		itsLoopMode = PlayerPrefs.GetInt("GameLoop",  0) == 1;
		itsStartGuideLevel = itsGameLevel;
		// Starts the guide already at its target so it does not slide on the first frame.
		itsStartGuidePosX = 542 + itsGameLevel * 40;
		itsLastGameLevel = itsGameLevel;
		itsResultTexts = new string[3];
		itsResultTexts[0] = "";
		itsResultTexts[1] = "完成";
		itsResultTexts[2] = "手詰まり";
		itsResultIndex = 0;
		itsMessageTexts = new string[3];
		itsMessageTexts[0] = "全部取れました。";
		itsMessageTexts[1] = "手詰まりです。";
		itsMessageTexts[2] = "終了しました。\n\nウインドウを閉じてください。";
		itsMessageIndex = -1;
		itsPhase = 0;
	}

	public IEnumerator Start() {
		// シェーダの初回ウォームアップ
		Shader.WarmupAllShaders();
		itsHexBase = transform.Find("HexBase").GetComponent<HexCoordinateBase>();
		itsFragmentEffect = transform.Find("DarumaEffect").particleEmitter;
		itsAudioEffect = transform.Find("DarumaEffect").audio;
		itsMainCamera = Camera.main;
		itsTargetCameraSize = TargetCameraSize();
		itsCurrentCameraSize = itsTargetCameraSize;
		itsMainCamera.orthographicSize = itsCurrentCameraSize;
		// History capacity equals the cell count, so the history can never need more slots than
		// there are cells.
		GameObject[] aGameObjects = itsHexBase.MakeTable(5, 1.1547f);
		itsGameCells = new GameCellAction[aGameObjects.Length];
		for(int i = 0; i < aGameObjects.Length; i+=1) {
			itsGameCells[i] = aGameObjects[i].GetComponent<GameCellAction>();
		}
		itsHistoryTable = new int[aGameObjects.Length];
		itsHistoryLimit = aGameObjects.Length;
		itsHistoryLength = 0;	// itsHistoryLength <= itsHistoryLimit
		itsHistoryCurrent = 0;  // itsHistoryCurrent <= itsHistoryLength
		
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		// Setup runs in stages with short waits between them. Cells get this controller first,
		// then a daruma, then the shuffle.
		yield return new WaitForSeconds(0.1f);
		
		foreach(GameCellAction aGameCell in itsGameCells) {
			aGameCell.SetUp(this);
		}
		yield return new WaitForSeconds(0.1f);
		
		foreach(GameCellAction aGameCell in itsGameCells) {
			aGameCell.MakeDaruma(itsDaruma);
		}
		yield return new WaitForSeconds(0.1f);
		
		ShuffleGame();
		yield return new WaitForSeconds(0.2f);
		
		itsAudioSource.PlayOneShot(itsClickSoundClip, itsClickSoundLevel);
		// DontRequireReceiver makes this a no-op when no component on this object handles
		// OpenGame.
		SendMessage("OpenGame", SendMessageOptions.DontRequireReceiver);
		// Every pass resets to phase 1 with a zero busy count. It then waits while the phase is 1
		// or 2, that is, until a request of 3 or more arrives.
		for(;;) {
			itsPhase = 1;
			itsBusyCellCount = 0;
			foreach(GameCellAction aGameCell in itsGameCells) {
				aGameCell.SetAppearanceLevel(2);  // within from start level to normal level
			}
			while(itsPhase < 3) {
				if(itsFaceChangeFlag && itsPhase == 1) {
					foreach(GameCellAction aGameCell in itsGameCells) {
						aGameCell.MakeDaruma(itsDaruma);
					}
					itsFaceChangeFlag = false;
				}
				yield return null;
			}
			foreach(GameCellAction aGameCell in itsGameCells) {
				aGameCell.SetAppearanceLevel(1);  // to start level
			}
			// After a case finishes, the loop restarts in phase 1 unless the phase is 9 or higher.
			switch(itsPhase) {
			  case 3:  // New Game Start.
				itsResultIndex = 0;
				yield return new WaitForSeconds(0.2f);
				foreach(GameCellAction aGameCell in itsGameCells) {
					aGameCell.SetAppearanceLevel(0);  // to initial level
				}
				yield return new WaitForSeconds(0.1f);
				foreach(GameCellAction aGameCell in itsGameCells) {
					// Each cell is given direction -1 before the reshuffle; ResultTestSequence
					// ignores negative directions.
					aGameCell.SetDirection(-1, false);
				}
				itsTargetCameraSize = TargetCameraSize();
				yield return new WaitForSeconds(0.15f);
				ShuffleGame();
				yield return new WaitForSeconds(0.15f);
				if(itsGameLevel != itsLastGameLevel) {
					PlayerPrefs.SetInt("GameLevel", itsGameLevel);
					itsLastGameLevel = itsGameLevel;
				}
				itsAudioSource.PlayOneShot(itsClickSoundClip, itsClickSoundLevel);
				break;
			  case 4:  // Back to Game Start.
				// Undoes every move, newest first, with CellIn at 0.07 s intervals.
				// itsHistoryLength is left unchanged so the moves can be redone.
				while(0 < itsHistoryCurrent) {
					itsHistoryCurrent -= 1;
					itsGameCells[itsHistoryTable[itsHistoryCurrent]].CellIn();
					yield return new WaitForSeconds(0.07f);
				}
				itsAudioSource.PlayOneShot(itsClickSoundClip, itsClickSoundLevel);
				break;
			  case 5:  // Step Backward.
				if(0 < itsHistoryCurrent) {
					itsHistoryCurrent -= 1;
					itsGameCells[itsHistoryTable[itsHistoryCurrent]].CellIn();
					yield return new WaitForSeconds(0.07f);
					itsAudioSource.PlayOneShot(itsClickSoundClip, itsClickSoundLevel);
				}
				break;
			  case 6:  // Step Forward.
				// Redo replays the recorded cell at the cursor with CellOut; the condition guards
				// against running past the recorded end.
				if(itsHistoryCurrent < itsHistoryLength) {
					itsGameCells[itsHistoryTable[itsHistoryCurrent]].CellOut();
					itsHistoryCurrent += 1;
					yield return new WaitForSeconds(0.07f);
					itsAudioSource.PlayOneShot(itsClickSoundClip, itsClickSoundLevel);
				}
				break;
			  case 7:  // Step to Last.
				while(itsHistoryCurrent < itsHistoryLength) {
					itsGameCells[itsHistoryTable[itsHistoryCurrent]].CellOut();
					itsHistoryCurrent += 1;
					yield return new WaitForSeconds(0.07f);
				}
				itsAudioSource.PlayOneShot(itsClickSoundClip, itsClickSoundLevel);
				break;
			  case 8:  // Help mode.
				// Waits for the help coroutine to finish. OnGUI draws no buttons in phase 8.
				yield return GetComponent<HelpDisplayManager>().StartCoroutine(GetComponent<HelpDisplayManager>().DisplayHelp());
				break;
			}
			// Only phase 9, from the Quit button, leaves the loop.
			if(9 <= itsPhase) break;
		}
		SendMessage("CloseGame", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.2f);
		foreach(GameCellAction aGameCell in itsGameCells) {
			aGameCell.SetAppearanceLevel(0);
		}
		yield return new WaitForSeconds(0.3f);

		// In the editor or the web player the game stays open and shows the closing message
		// instead. Phase 10 falls to OnGUI's default case, which draws disabled buttons under the
		// message.
		if(Application.isEditor || Application.isWebPlayer) {
			itsMessageIndex = 2;
			itsPhase = 10;
		} else {
			Application.Quit();
		}
	}

	/// <summary>
	/// Visits cells in a random order from RandomOrderGenerator and calls CellIn on each one whose
	/// layer is below the level. For example, level 2 places layers 0 and 1 only. The count becomes
	/// itsHistoryLimit, and the history is cleared.
	/// </summary>
	private void ShuffleGame( ) {
		itsHistoryLimit = 0;
		int[] aTable = RandomOrderGenerator.GenerateTable(itsGameCells.Length);
		for(int i = 0; i < aTable.Length; i+=1) {
			GameCellAction aGameCell = itsGameCells[aTable[i]];
			if(aGameCell.RefLayer() < itsGameLevel) {
				aGameCell.CellIn();
				itsHistoryLimit += 1;
			}
		}
		itsHistoryLength = 0;
		itsHistoryCurrent = 0;
	}

	public void Update() {
		if(itsPhase == 1) {
			// A press is ignored when the "Void" button goes down in the same frame.
			if(Input.GetButtonDown("SwitchLoop") && !Input.GetButtonDown("Void")) {
				itsLoopMode = !itsLoopMode;
				PlayerPrefs.SetInt("GameLoop", itsLoopMode ? 1 : 0);
				// Turning loop mode on after a clear starts a new game at once.
				if(itsLoopMode && itsResultIndex == 1) itsPhase = 3;
			}
			if(Input.GetButtonDown("SwitchZoom") && !Input.GetButtonDown("Void")) {
				itsZoomMode = !itsZoomMode;
				itsTargetCameraSize = TargetCameraSize();
			}
			if(Input.GetButtonDown("StartGame") && !Input.GetButtonDown("Void")) itsPhase = 3;
		}
		// Slides the guide at 256 px/s and snaps it once it passes the target. For example, going
		// from level 3 to 5 moves it from 662 to 742, which takes about 0.31 s.
		if(itsStartGuideLevel != itsGameLevel) {
			float aTargetPosX =  542 + itsGameLevel * 40;
			if(itsStartGuideLevel < itsGameLevel) {
				itsStartGuidePosX += 256 * Time.deltaTime;
				if(aTargetPosX < itsStartGuidePosX) {
					itsStartGuidePosX = aTargetPosX;
					itsStartGuideLevel = itsGameLevel;
				}
			} else {
				itsStartGuidePosX -= 256 * Time.deltaTime;
				if(itsStartGuidePosX < aTargetPosX) {
					itsStartGuidePosX = aTargetPosX;
					itsStartGuideLevel = itsGameLevel;
				}
			}
		}
		if(itsTargetCameraSize != itsCurrentCameraSize) {
			// Snaps to the target when a step overshoots, so the size never oscillates.
			if(itsCurrentCameraSize <= itsTargetCameraSize) {
				itsCurrentCameraSize += 12 * Time.deltaTime;
				if(itsTargetCameraSize < itsCurrentCameraSize) itsCurrentCameraSize = itsTargetCameraSize;
			} else {
				itsCurrentCameraSize -= 12 * Time.deltaTime;
				if(itsCurrentCameraSize < itsTargetCameraSize) itsCurrentCameraSize = itsTargetCameraSize;
			}
			itsMainCamera.orthographicSize = itsCurrentCameraSize;
		}
	}

	private float TargetCameraSize() {
		float aZoomBase;
		float aRate;
		if(itsCaptureMode) {
			aZoomBase = 6;
			aRate = 0.75f;
		} else {
			aZoomBase = itsZoomBase;
			aRate = itsZoomRate;
		}
		// With zoom off the size is the base. With zoom on, a level at or above the base gives the
		// level itself. Otherwise the result is level + (base - level) * (1 - rate); in capture
		// mode at level 2 that is 2 + 4 * 0.25 = 3.
		return (itsZoomMode) ? ((aZoomBase <= itsGameLevel) ? itsGameLevel : itsGameLevel + (aZoomBase - itsGameLevel) * (1 - aRate)) : aZoomBase;
	}
	
	public void OnGUI() {
		// Drawing uses fixed coordinates scaled by itsGuiMatrix; without automatic layout, OnGUI
		// skips its layout pass.
		useGUILayout = false;
		GUI.matrix = itsGuiMatrix;
		switch(itsPhase) {
		  case 1:  // User Input Wait Mode.
			GuiButtons();
			GuiHistoryCount();
			break;
		  case 2:  // Display Busy Mode.
		  case 4:  // Back to Game Start.
		  case 5:  // Step Backward.
		  case 6:  // Step Forward.
		  case 7:  // Step to Last.
			GuiButtonsDisable();
			GuiHistoryCount();
			break;
		  case 8:  // Help mode.
			break;
		  default:
			GuiButtonsDisable();
			break;
		}
		// The message overlay is drawn after the buttons in any phase, so it covers them.
		if(0 <= itsMessageIndex) {
			GUI.DrawTexture(new Rect(50, -50, 700, 700), itsMessageMaskPicture);
			GUI.Label(new Rect(150, 200, 500, 200), itsMessageTexts[itsMessageIndex], itsMessageStyle);
		}
	}
	
	private void GuiButtons() {
		GUI.DrawTexture(new Rect(itsStartGuidePosX, 52, 48, 24), (!itsLoopMode) ? itsStartGuidePicture : itsLoopGuidePicture, ScaleMode.ScaleAndCrop);
		// Buttons only set a request phase; the Start coroutine carries it out.
		if(GUI.Button(new Rect(18, 550, 72, 32), "", itsQuitBtnStyle)) itsPhase = 9;
		if(GUI.Button(new Rect(98, 550, 72, 32), "", itsHelpBtnStyle)) itsPhase = 8;
		if(GUI.Button(new Rect(630, 18, 32, 32), "", itsStart2BtnStyle)) {itsGameLevel = 2; itsPhase = 3;}
		if(GUI.Button(new Rect(670, 18, 32, 32), "", itsStart3BtnStyle)) {itsGameLevel = 3; itsPhase = 3;}
		if(GUI.Button(new Rect(710, 18, 32, 32), "", itsStart4BtnStyle)) {itsGameLevel = 4; itsPhase = 3;}
		if(GUI.Button(new Rect(750, 18, 32, 32), "", itsStart5BtnStyle)) {itsGameLevel = 5; itsPhase = 3;}
		// Undo buttons are live only when the cursor is above zero, and redo buttons only below
		// the recorded end. Otherwise their plain pictures are drawn.
		if(0 < itsHistoryCurrent) {
			if(GUI.Button(new Rect(630, 550, 32, 32), "", itsTopBtnStyle)) itsPhase = 4;
			if(GUI.Button(new Rect(670, 550, 32, 32), "", itsBwdBtnStyle)) itsPhase = 5;
		} else {
			GUI.DrawTexture(new Rect(630, 550, 32, 32), itsTopBtnBkPicture);
			GUI.DrawTexture(new Rect(670, 550, 32, 32), itsBwdBtnBkPicture);
		}
		if(itsHistoryCurrent < itsHistoryLength) {
			if(GUI.Button(new Rect(710, 550, 32, 32), "", itsFwdBtnStyle)) itsPhase = 6;
			if(GUI.Button(new Rect(750, 550, 32, 32), "", itsEndBtnStyle)) itsPhase = 7;
		} else {
			GUI.DrawTexture(new Rect(710, 550, 32, 32), itsFwdBtnBkPicture);
			GUI.DrawTexture(new Rect(750, 550, 32, 32), itsEndBtnBkPicture);
		}
	}
	
	private void GuiButtonsDisable() {
		// GameMasterController.GuiButtons() の 複写改変， Loop Mode にて itsPhase == 2 である時間が短縮され目立つのを避けるための対策。
		GUI.DrawTexture(new Rect(itsStartGuidePosX, 52, 48, 24), (!itsLoopMode) ? itsStartGuidePicture : itsLoopGuidePicture);
		GUI.DrawTexture(new Rect(18, 550, 72, 32), itsQuitBtnBkPicture);
		GUI.DrawTexture(new Rect(98, 550, 72, 32), itsHelpBtnBkPicture);
		GUI.DrawTexture(new Rect(630, 18, 32, 32), itsStart2BtnBkPicture);
		GUI.DrawTexture(new Rect(670, 18, 32, 32), itsStart3BtnBkPicture);
		GUI.DrawTexture(new Rect(710, 18, 32, 32), itsStart4BtnBkPicture);
		GUI.DrawTexture(new Rect(750, 18, 32, 32), itsStart5BtnBkPicture);
		GUI.DrawTexture(new Rect(630, 550, 32, 32), itsTopBtnBkPicture);
		GUI.DrawTexture(new Rect(670, 550, 32, 32), itsBwdBtnBkPicture);
		GUI.DrawTexture(new Rect(710, 550, 32, 32), itsFwdBtnBkPicture);
		GUI.DrawTexture(new Rect(750, 550, 32, 32), itsEndBtnBkPicture);
	}

	private void GuiHistoryCount() {
		// The result label shows only while the cursor is at the end of the history, so it
		// disappears during undo.
		if(0 < itsResultIndex && itsHistoryCurrent == itsHistoryLength) GUI.Label(new Rect(676, 434, 60, 20), itsResultTexts[itsResultIndex], itsGameResultStyle);
		int aHistoryRemain = itsHistoryLimit - itsHistoryCurrent;
		GUI.BeginGroup(new Rect(676, 458, 60, 60));
		// The counter shows cells still to take, limit minus cursor. Its label narrows to 58 px
		// for values 10 to 19.
		GUI.Label(new Rect(0, 5, (aHistoryRemain / 10 == 1) ? 58 : 60, 40), aHistoryRemain.ToString(), itsHistoryCounterStyle);
		GUI.Label(new Rect(0, 45, 55, 14), "/ " + itsHistoryLimit, itsHistoryLimitStyle);
		GUI.EndGroup();
	}
	
	// Internal Method.
	
	public void HistoryStep(int theOccurrenceId) {
		// Writing at the cursor and setting the length to it discards any redo moves beyond the
		// cursor. The cursor must stay below the table size.
		itsHistoryTable[itsHistoryCurrent] = theOccurrenceId;
		itsHistoryCurrent += 1;
		itsHistoryLength = itsHistoryCurrent;
		StartCoroutine(ResultTestSequence());
	}

	/// <summary>
	/// Checks every cell's direction: negative is ignored, 0 means a move is still possible,
	/// positive means a dead end. If any 0 remains, nothing happens. Otherwise the board is held
	/// busy for about 2.8 s while the clear or dead-end message and sound play.
	/// </summary>
	private IEnumerator ResultTestSequence() {
		int theDirection = 0;
		bool theTestFlag1 = false;	// If true then dead end exist.
		bool theTestFlag2 = false;	// If true then room exist.
		itsResultIndex = 0;
		foreach(GameCellAction theGameCell in itsGameCells) {
			theDirection = theGameCell.RefDirection();
			if(0 <= theDirection) {
				if(0 < theDirection) {
					theTestFlag1 = true;
				} else {
					theTestFlag2 = true;
				}
			}
		}
		if(!theTestFlag2) {
			SetBusy(true);
			yield return new WaitForSeconds(0.5f);
			if(theTestFlag1) {
				itsResultIndex = 2;
				itsMessageIndex = 1;
				yield return new WaitForSeconds(0.1f);
				itsAudioSource.PlayOneShot(itsDeadendSoundClip, itsDeadendSoundLevel);
				yield return new WaitForSeconds(1.9f);
				itsMessageIndex = -1;
				yield return new WaitForSeconds(0.3f);
				SetBusy(false);
			} else {
				itsResultIndex = 1;
				itsMessageIndex = 0;
				yield return new WaitForSeconds(0.1f);
				itsAudioSource.PlayOneShot(itsClearSoundClip, itsClearSoundLevel);
				yield return new WaitForSeconds(1.9f);
				itsMessageIndex = -1;
				yield return new WaitForSeconds(0.3f);
				SetBusy(false);
				while(1 < itsPhase) yield return null;
				if(itsLoopMode) itsPhase = 3;
			}
		}
	}
	
	/// <summary>
	/// Only phases 1 and 2 react. The first true call in phase 1 enters phase 2, further true calls
	/// add to the count, and false calls subtract. Dropping below 1 returns to phase 1 and restores
	/// the normal cell appearance.
	/// </summary>
	public void SetBusy(bool theStatus) {
		switch(itsPhase) {
		  case 1:
			if(theStatus) {
				itsBusyCellCount += 1;
				itsPhase = 2;
				foreach(GameCellAction aGameCell in itsGameCells) {
					aGameCell.SetAppearanceLevel(1);  // to Busy mode
				}
			} else {
				// A release without a matching busy call is only logged and changes no state.
				print("Busy count error.");
			}
			break;
		  case 2:
			if(theStatus) {
				itsBusyCellCount += 1;
			} else {
				itsBusyCellCount -= 1;
				if(itsBusyCellCount < 1) {
					itsPhase = 1;
					foreach(GameCellAction aGameCell in itsGameCells) {
						aGameCell.SetAppearanceLevel(2);  // to level from start level to normal level
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Only raises the flag; the rebuild happens in the Start loop during phase 1.
	/// </summary>
	public void FaceChange() {
		itsFaceChangeFlag = true;
	}

	/// <summary>
	/// Emits 60 particles in a ring at 6° steps, each tilted toward the camera on z and jittered by
	/// up to 0.1. They start 0.7 units out, move at 5 times that direction, have size 0.25, live
	/// 0.1 to 0.3 s and get a random rotation.
	/// </summary>
	public void DarumaEffect(Vector3 thePosition) {
		itsAudioEffect.Play();
		for(int i = 0; i < 60; i+=1) {
			float aRad = i * 6 * Mathf.Deg2Rad;
			Vector3 aDispersion = new Vector3(Mathf.Sin(aRad), Mathf.Cos(aRad), -1) + Random.insideUnitSphere * 0.1f;
			itsFragmentEffect.Emit(thePosition + aDispersion * 0.7f, aDispersion * 5, 0.25f, Random.Range(0.1f, 0.3f), itsFragmentColor, Random.Range(0, 360), 0);
		}
	}

	/// <summary>
	/// OnGUI applies the new matrix from its next call.
	/// </summary>
	public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
		itsGuiMatrix = theGuiMatrix;
	}
}

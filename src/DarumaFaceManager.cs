/*
 * Chooses which face set the board uses, keeps a saved per-face access table and runs the
 * on-screen face selector. Awake loads the table from PlayerPrefs, resizes it to the face array
 * and reclassifies each entry from the face's itsAccessType and the current month and day. Start
 * applies the saved face, then polls itsSelectMode every 0.1 s. OnGUI draws the selector, turns
 * hover into mode 1 and arrow clicks into a pending choice (mode 2), which the polling loop or
 * CloseGame applies through SetDarumaFace. Update fades the face comment and, on faces of access
 * type 2, gathers seven typed digits that TestAccessKey checks against locked faces.
 */
using System;
using UnityScript.Lang;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript;

[Serializable]
public class DarumaFaceManager : MonoBehaviour
{
    public DarumaFace[] itsDarumaFaces;

    public GUIStyle itsFaceNameStyle;
    public GUIStyle itsCommentStyle;

    public GUIStyle itsUpBtnStyle;
    public GUIStyle itsDnBtnStyle;

    public AudioClip itsBeepSoundClip;
    public float itsBeepSoundLevel;

    public AudioClip itsBellSoundClip;
    public float itsBellSoundLevel;

    Renderer itsRenderer;

    GameMasterController itsGameMasterController;

    HelpDisplayManager itsHelpDisplayManager;

    /// <summary>
    /// One entry per face. Entries 0 and 1 keep a face out of arrow selection, 2 makes it
    /// selectable and is raised to 3 when it is first chosen, and only 3 lets a saved index be
    /// restored in Awake.
    /// </summary>
    int[] itsAccessTable;

    int itsAccessTableSize;

    /// <summary>
    /// Digits typed so far, built up as a decimal number; itsAccessKeyIndex counts them, and a
    /// count of 7 means entry is closed until '.' resets it to 0.
    /// </summary>
    int itsAccessKey;

    int itsAccessKeyIndex;

    int itsCurrentFace;

    string itsComment;

    /// <summary>
    /// 2 shows the comment at full opacity, 1 fades it out, 0 hides it.
    /// </summary>
    int itsCommentPhase;

    float itsCommentTime;

    float itsCommentAlpha;

    int itsSelectFace;

    string itsSelectName;

    Texture2D itsSelectIcon;

    /// <summary>
    /// -1 while the game is closed, 0 idle, 1 arrows shown until itsSelectWait1, 2 a choice waiting
    /// until itsSelectWait2 to be applied.
    /// </summary>
    int itsSelectMode;

    float itsSelectWait1;

    float itsSelectWait2;

    /// <summary>
    /// Slide progress of the selector icon from 0 to 1; any value above 1 means no slide is
    /// running.
    /// </summary>
    float itsTransitionRate;

    float itsTransitionDirection;

    Texture2D itsTransitionIcon;

    Matrix4x4 itsGuiMatrix;

    public void Awake()
    {
        itsRenderer = renderer;
        itsGameMasterController = GetComponent<GameMasterController>();
        itsHelpDisplayManager = GetComponent<HelpDisplayManager>();
        itsAccessTableSize = itsDarumaFaces.Length;
        itsAccessTable = this.GetAccessTable();
        // A missing or wrongly sized saved table is rebuilt to one entry per face, keeping saved
        // values by index.
        if (itsAccessTable != null)
        {
            if (itsAccessTable.Length != itsAccessTableSize)
            {
                itsAccessTable = this.AdjustAccessTable(itsAccessTableSize, itsAccessTable);
            }
        }
        else
        {
            itsAccessTable = this.AdjustAccessTable(itsAccessTableSize, itsAccessTable);
        }
        var date = System.DateTime.Now;
        // Packs month and day as month*100+day, so month 11 and day 5 give 1105, for comparison
        // with the keys of type 3 faces.
        var key = date.Month * 100 + date.Day;
        // Starts with digit entry closed, so typed digits are ignored until '.' is pressed.
        this.LockAccessKey();
        for (var index = 0; index < itsAccessTableSize; index = index + 1)
        {
            if (itsDarumaFaces[index])
            {
                var tAccessType = itsDarumaFaces[index].itsAccessType;
                // Types 0, 1 and 2 always overwrite the saved entry; any other type only changes
                // an entry below 3, so a face once raised to 3 stays there.
                switch (tAccessType)
                {
                    case 0:
                        itsAccessTable[index] = 0;
                        break;

                    case 1:
                        itsAccessTable[index] = 3;
                        break;

                    case 2:
                        itsAccessTable[index] = 3;
                        break;

                    default:
                        if (3 > itsAccessTable[index])
                        {
                            // A type 3 face becomes selectable (2) when any of its keys equals the
                            // packed month and day, otherwise it is locked (1); this is recomputed
                            // on every start.
                            if (tAccessType == 3)
                            {
                                var tJudge = false;
                                if (itsDarumaFaces[index].itsAccessKey != null && 0 < itsDarumaFaces[index].itsAccessKey.Length)
                                {
                                    for (var i = 0; i < itsDarumaFaces[index].itsAccessKey.Length; i = i + 1)
                                    {
                                        if (itsDarumaFaces[index].itsAccessKey[i] == key)
                                        {
                                            tJudge = true;
                                        }
                                    }
                                }
                                itsAccessTable[index] = !tJudge ? 1 : 2;
                            }
                            else
                            {
                                itsAccessTable[index] = 1;
                            }
                        }
                        break;
                }
            }
            else
            {
                itsAccessTable[index] = 0;
            }
        }
        // Writes the reclassified table back at once, so the next start reads it.
        this.SetAccessTable(itsAccessTable);
        itsCurrentFace = -1;
        // Falls back to face 0 when the saved index is past the end of the array or points at a
        // face whose entry is below 3.
        itsSelectFace = PlayerPrefs.GetInt("DarumaFaceIndex", 0);
        if (itsAccessTableSize <= itsSelectFace || itsAccessTable[itsSelectFace] < 3)
        {
            itsSelectFace = 0;
        }
        itsComment = String.Empty;
        itsCommentPhase = 0;
        itsCommentTime = 0;
        itsCommentAlpha = 0;
        itsSelectName = itsDarumaFaces[itsSelectFace].itsName;
        itsSelectIcon = itsDarumaFaces[itsSelectFace].itsIcon;
        itsSelectMode = -1;
        itsSelectWait1 = 0;
        itsSelectWait2 = 0;
        // Above 1 so OnGUI draws the icon still, without a slide.
        itsTransitionRate = 1.1f;
    }

    /// <summary>
    /// Returns a new table of theSize entries, copying old values by index and zero-filling the
    /// rest. For example, an old table of three values and a size of 5 gives those three values
    /// followed by 0, 0; a longer old table is cut short, and a null one yields all zeros.
    /// </summary>
    int[] AdjustAccessTable(int theSize, int[] theOldTable)
    {
        int[] rTable;
        rTable = new int[ theSize ];
        var tOldSize = theOldTable != null ? theOldTable.Length : 0;
        for (var i = 0; i < theSize; i = i + 1)
        {
            rTable[i] = i >= tOldSize ? 0 : theOldTable[i];
        }
        return rTable;
    }

    public IEnumerator Start()
    {
        // Applies the saved face without the beep that ChangeDarumaFace plays.
        this.StartupDarumaFace(itsSelectFace);
        itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
        yield return new WaitForSeconds(0.5f);
        // Polls every 0.1 s, so the selector wait times take effect up to 0.1 s late.
        while (true)
        {
            switch (itsSelectMode)
            {
                case (-1):
                {
                    break;
                }
                case (0):
                {
                    break;
                }
                case (1):
                {
                    // Hides the arrows once no hover has renewed itsSelectWait1.
                    if (itsSelectWait1 < Time.time)
                    {
                        itsSelectMode = 0;
                    }
                    break;
                }
                case (2):
                {
                    // Applies a choice only after a full second with no further arrow click,
                    // because every click pushes itsSelectWait2 forward; stepping back to the
                    // current face applies nothing.
                    if (itsSelectWait2 < Time.time)
                    {
                        if (itsSelectFace != itsCurrentFace)
                        {
                            // A face first reached at level 2 is promoted to 3 and the table is
                            // saved, so the face can be restored at start.
                            if (itsAccessTable[itsSelectFace] == 2)
                            {
                                itsAccessTable[itsSelectFace] = 3;
                                this.SetAccessTable(itsAccessTable);
                            }
                            // Closes any digit entry in progress, because the new face may not be
                            // of access type 2.
                            this.LockAccessKey();
                            this.ChangeDarumaFace(itsSelectFace);
                            itsComment = itsDarumaFaces[itsSelectFace].itsComment;
                            // A nonempty comment is shown at full opacity for 5 s in the face's
                            // colour, then faded out by Update.
                            if (0 < itsComment.Length)
                            {
                                itsCommentPhase = 2;
                                itsCommentTime = Time.time + 5.0f;
                                itsCommentAlpha = 1.0f;
                                itsCommentStyle.normal.textColor = itsDarumaFaces[itsSelectFace].itsCommentColor;
                            }
                            else
                            {
                                itsCommentPhase = 0;
                                itsCommentTime = 0;
                                itsCommentAlpha = 0;
                            }
                        }
                        // Returns to mode 1 so the arrows stay up; while in mode 2, OnGUI kept
                        // itsSelectWait1 at least 0.5 s ahead.
                        itsSelectMode = 1;
                    }
                    break;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void Update()
    {
        if (0 < itsCommentPhase)
        {
            switch (itsCommentPhase)
            {
                case (0):
                {
                    break;
                }
                case (2):
                {
                    if (itsCommentTime < Time.time)
                    {
                        itsCommentPhase = 1;
                    }
                    break;
                }
                case (1):
                {
                    // Fades at 0.5 per second, so a comment disappears over about 2 s after its 5
                    // s hold.
                    itsCommentAlpha = itsCommentAlpha - (0.5f * Time.deltaTime);
                    if (itsCommentAlpha < 0)
                    {
                        // Clamps alpha to exactly 0 once it goes negative, and stops the comment
                        // being drawn.
                        var tColor = itsCommentStyle.normal.textColor;
                        tColor.a = 0;
                        itsCommentStyle.normal.textColor = tColor;
                        itsCommentPhase = 0;
                    }
                    else
                    {
                        var tColor = itsCommentStyle.normal.textColor;
                        tColor.a = itsCommentAlpha;
                        itsCommentStyle.normal.textColor = tColor;
                    }
                    break;
                }
            }
        }
        // Digit entry is read only while the current face has access type 2; both the main-row and
        // keypad key names are checked.
        if (itsDarumaFaces[itsCurrentFace].itsAccessType == 2)
        {
            // '.' opens entry by resetting the key and the digit count.
            if (Input.GetKeyDown(".") || Input.GetKeyDown("[.]"))
            {
                this.ClearAccessKey();
            }
            if (Input.GetKeyDown("0") || Input.GetKeyDown("[0]"))
            {
                this.MakeAccessKey(0);
            }
            if (Input.GetKeyDown("1") || Input.GetKeyDown("[1]"))
            {
                this.MakeAccessKey(1);
            }
            if (Input.GetKeyDown("2") || Input.GetKeyDown("[2]"))
            {
                this.MakeAccessKey(2);
            }
            if (Input.GetKeyDown("3") || Input.GetKeyDown("[3]"))
            {
                this.MakeAccessKey(3);
            }
            if (Input.GetKeyDown("4") || Input.GetKeyDown("[4]"))
            {
                this.MakeAccessKey(4);
            }
            if (Input.GetKeyDown("5") || Input.GetKeyDown("[5]"))
            {
                this.MakeAccessKey(5);
            }
            if (Input.GetKeyDown("6") || Input.GetKeyDown("[6]"))
            {
                this.MakeAccessKey(6);
            }
            if (Input.GetKeyDown("7") || Input.GetKeyDown("[7]"))
            {
                this.MakeAccessKey(7);
            }
            if (Input.GetKeyDown("8") || Input.GetKeyDown("[8]"))
            {
                this.MakeAccessKey(8);
            }
            if (Input.GetKeyDown("9") || Input.GetKeyDown("[9]"))
            {
                this.MakeAccessKey(9);
            }
        }
    }

    /// <summary>
    /// Setting the count to 7 makes MakeAccessKey ignore digits, which closes entry.
    /// </summary>
    void LockAccessKey()
    {
        itsAccessKey = 0;
        itsAccessKeyIndex = 7;
    }

    void ClearAccessKey()
    {
        itsAccessKey = 0;
        itsAccessKeyIndex = 0;
    }

    /// <summary>
    /// Appends one digit to the decimal key: typing 1, 2, 3 after a reset gives 123. On the seventh
    /// digit the key is tested, and entry closes because the count is then 7.
    /// </summary>
    void MakeAccessKey(int theValue)
    {
        if (itsAccessKeyIndex < 7)
        {
            itsAccessKey = itsAccessKey * 10;
            itsAccessKey = itsAccessKey + theValue;
            itsAccessKeyIndex = itsAccessKeyIndex + 1;
            if (itsAccessKeyIndex == 7)
            {
                this.TestAccessKey(itsAccessKey);
            }
        }
    }

    void TestAccessKey(int theKey)
    {
        // Keys below 1000000, that is those whose first digit was 0, are ignored.
        if (1000000 <= theKey)
        {
            for (var index = 0; index < itsAccessTableSize; index = index + 1)
            {
                // Only locked faces (entry 1) with at least one key can be opened; a match sets
                // the entry to 2, making the face selectable, and rings the bell.
                if (itsAccessTable[index] == 1 && itsDarumaFaces[index].itsAccessKey != null && 0 < itsDarumaFaces[index].itsAccessKey.Length)
                {
                    var tAccessType = itsDarumaFaces[index].itsAccessType;
                    switch (tAccessType)
                    {
                        // Type 4 faces need all seven digits to equal their first key.
                        case 4:
                        {
                            if (itsDarumaFaces[index].itsAccessKey[0] == theKey)
                            {
                                itsAccessTable[index] = 2;
                                audio.PlayOneShot(itsBellSoundClip, itsBellSoundLevel);
                            }
                            break;
                        }
                        default:
                        {
                            // Other faces need a key above 9990100 whose last four digits equal
                            // their first key; for example, 9991105 passes the first test and
                            // 9991105 % 10000 gives 1105.
                            if (9990100 < theKey && itsDarumaFaces[index].itsAccessKey[0] == theKey % 10000)
                            {
                                itsAccessTable[index] = 2;
                                audio.PlayOneShot(itsBellSoundClip, itsBellSoundLevel);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    public void OnGUI()
    {
        // Everything is drawn only while the help display reports itself absent, in coordinates
        // scaled by itsGuiMatrix.
        if (itsHelpDisplayManager.GetHelpAbsent())
        {
            useGUILayout = false;
            GUI.matrix = itsGuiMatrix;
            // The group's tooltip text is what GUI.tooltip reports while the pointer is over the
            // selector, and it drives the hover logic below.
            GUI.BeginGroup(new Rect(660, 80, 92, 88), new GUIContent(string.Empty, "FaceSelector"));
            GUI.BeginGroup(new Rect(14, 0, 64, 64));
            // During a slide the new icon moves in from 64*direction and the old one moves out to
            // -64*direction. With direction 1 and rate 0.5, the new icon sits at x 32 and the old
            // one at x -32; the rate grows by 8 per second, so a slide lasts about 0.125 s.
            if (1 < itsTransitionRate)
            {
                if (itsSelectIcon)
                {
                    GUI.DrawTexture(new Rect(0, 0, 64, 64), itsSelectIcon);
                }
            }
            else
            {
                if (itsSelectIcon)
                {
                    GUI.DrawTexture(new Rect(64 * itsTransitionDirection * (1 - itsTransitionRate), 0, 64, 64), itsSelectIcon);
                }
                if (itsTransitionIcon)
                {
                    GUI.DrawTexture(new Rect((-64 * itsTransitionDirection) * itsTransitionRate, 0, 64, 64), itsTransitionIcon);
                }
                itsTransitionRate = itsTransitionRate + (8 * Time.deltaTime);
            }
            GUI.EndGroup();
            GUI.Label(new Rect(0, 68, 92, 20), itsSelectName, itsFaceNameStyle);
            // Arrows exist only in modes 1 and 2, so clicks are impossible while idle or closed.
            if (0 < itsSelectMode)
            {
                if (GUI.Button(new Rect(0, 0, 16, 64), string.Empty, itsDnBtnStyle))
                {
                    // Steps back with wrap-around, so index 0 of 5 faces becomes 4, and keeps
                    // stepping past faces whose entry is below 2.
                    itsSelectFace = (itsSelectFace + itsAccessTableSize - 1) % itsAccessTableSize;
                    while (itsAccessTable[itsSelectFace] < 2)
                    {
                        itsSelectFace = (itsSelectFace + itsAccessTableSize - 1) % itsAccessTableSize;
                    }
                    itsTransitionRate = 0;
                    itsTransitionDirection = -1;
                    itsTransitionIcon = itsSelectIcon;
                    itsSelectName = itsDarumaFaces[itsSelectFace].itsName;
                    itsSelectIcon = itsDarumaFaces[itsSelectFace].itsIcon;
                    // Each click restarts the one-second wait before Start's loop applies the
                    // choice.
                    itsSelectMode = 2;
                    itsSelectWait2 = Time.time + 1.0f;
                }
                if (GUI.Button(new Rect(76, 0, 16, 64), string.Empty, itsUpBtnStyle))
                {
                    // Steps forward with wrap-around, skipping faces below 2 in the same way.
                    itsSelectFace = (itsSelectFace + 1) % itsAccessTableSize;
                    while (itsAccessTable[itsSelectFace] < 2)
                    {
                        itsSelectFace = (itsSelectFace + 1) % itsAccessTableSize;
                    }
                    itsTransitionRate = 0;
                    itsTransitionDirection = 1;
                    itsTransitionIcon = itsSelectIcon;
                    itsSelectName = itsDarumaFaces[itsSelectFace].itsName;
                    itsSelectIcon = itsDarumaFaces[itsSelectFace].itsIcon;
                    itsSelectMode = 2;
                    itsSelectWait2 = Time.time + 1.0f;
                }
            }
            GUI.EndGroup();
            if (0 < itsCommentPhase)
            {
                GUI.Label(new Rect(240, 570, 320, 20), itsComment, itsCommentStyle);
            }
            // Hovering in mode 0 shows the arrows for a second, hovering in mode 1 keeps extending
            // that second, and mode 2 keeps it half a second ahead so the arrows remain after the
            // change.
            switch (itsSelectMode)
            {
                case (0):
                {
                    if (GUI.tooltip == "FaceSelector")
                    {
                        itsSelectMode = 1;
                        itsSelectWait1 = Time.time + 1.0f;
                    }
                    break;
                }
                case (1):
                {
                    if (GUI.tooltip == "FaceSelector")
                    {
                        itsSelectWait1 = Time.time + 1.0f;
                    }
                    break;
                }
                case (2):
                {
                    itsSelectWait1 = Time.time + 0.5f;
                    break;
                }
            }
        }
    }

    void StartupDarumaFace(int theFaceIndex)
    {
        this.SetDarumaFace(theFaceIndex);
    }

    void ChangeDarumaFace(int theFaceIndex)
    {
        if (this.SetDarumaFace(theFaceIndex))
        {
            audio.PlayOneShot(itsBeepSoundClip, itsBeepSoundLevel);
        }
    }

    /// <summary>
    /// Switches to the given face unless it is already current. Materials, daruma prefab and
    /// fragment colour come from the face, or from the face at its itsDelegate index when the face
    /// leaves them empty, missing or with zero alpha. The index is saved to PlayerPrefs, and true
    /// is returned only when a switch happened.
    /// </summary>
    bool SetDarumaFace(int theFaceIndex)
    {
        var rJudge = false;
        if (theFaceIndex != itsCurrentFace)
        {
            itsCurrentFace = theFaceIndex;
            var tFace = itsDarumaFaces[itsCurrentFace];
            var tDelegate = itsDarumaFaces[tFace.itsDelegate];
            var tMaterials = tFace.itsBackgroundPlaneMaterials;
            if (0 < tMaterials.Length)
            {
                itsRenderer.materials = tMaterials;
            }
            else
            {
                itsRenderer.materials = tDelegate.itsBackgroundPlaneMaterials;
            }
            var tDaruma = tFace.itsDarumaObject;
            if (tDaruma)
            {
                itsGameMasterController.itsDaruma = tDaruma;
                itsGameMasterController.FaceChange();
            }
            else
            {
                itsGameMasterController.itsDaruma = tDelegate.itsDarumaObject;
                itsGameMasterController.FaceChange();
            }
            var tColor = tFace.itsFragmentColor;
            if (0 < tColor.a)
            {
                itsGameMasterController.itsFragmentColor = tColor;
            }
            else
            {
                itsGameMasterController.itsFragmentColor = tDelegate.itsFragmentColor;
            }
            PlayerPrefs.SetInt("DarumaFaceIndex", itsCurrentFace);
            rJudge = true;
        }
        return rJudge;
    }

    /// <summary>
    /// Opens the selector only from the closed state and leaves modes 0 to 2 untouched.
    /// </summary>
    public void OpenGame()
    {
        if (itsSelectMode < 0)
        {
            itsSelectMode = 0;
        }
    }

    /// <summary>
    /// Applies a pending choice at once instead of waiting, then closes the selector; a call while
    /// already closed changes nothing.
    /// </summary>
    public void CloseGame()
    {
        switch (itsSelectMode)
        {
            case (2):
            {
                if (itsSelectFace != itsCurrentFace)
                {
                    this.ChangeDarumaFace(itsSelectFace);
                }
                break;
            }
            case (1):
            case (0):
            {
                break;
            }
            default:
            {
                return;
            }
        }
        itsSelectMode = -1;
    }

    /// <summary>
    /// Reads the saved table as whitespace-separated numbers; an empty string gives null, which
    /// Awake treats as no saved table.
    /// </summary>
    int[] GetAccessTable()
    {
        var tString = PlayerPrefs.GetString("AccessTable", string.Empty);
        int[] rTable;
        if (0 < tString.Length)
        {
            var tStrings = tString.Split(new char[0] { });
            rTable = new int[tStrings.Length];
            for (var i = 0; i < tStrings.Length; i = i + 1)
            {
                // Undoes the padding added by SetAccessTable. Taking value + 7*a + 10000*b mod
                // 10000 leaves value + 7*a, which stays below 10000 for entries 0 to 3 because 7*a
                // is at most 9982, and mod 7 then returns the value: 3 + 1400 + 500000 = 501403,
                // which gives 1403 and then 3.
                rTable[i] = System.Convert.ToInt32(tStrings[i]) % 10000 % 7;
            }
        }
        else
        {
            rTable = null;
        }
        return rTable;
    }

    void SetAccessTable(int[] theTable)
    {
        var tString = string.Empty;
        if (theTable != null && 0 < theTable.Length)
        {
            var tStrings = new string[theTable.Length];
            for (var i = 0; i < theTable.Length; i = i + 1)
            {
                // Each entry is stored with random multiples of 7 and of 10000 added, so the saved
                // text changes on every save while GetAccessTable still recovers the entry.
                tStrings[i] = (theTable[i] + (UnityEngine.Random.Range(143, 1427) * 7) + (UnityEngine.Random.Range(10, 100) * 10000)).ToString("D");
            }
            tString = string.Join(" ", tStrings);
        }
        // An empty or null table saves an empty string.
        PlayerPrefs.SetString("AccessTable", tString);
    }

    /// <summary>
    /// Lets other code replace the matrix fetched in Start.
    /// </summary>
    public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
    {
        itsGuiMatrix = theGuiMatrix;
    }
}

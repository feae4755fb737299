/*
 * Shows a hover-revealed volume control and saves the chosen level after a pause. OnGUI draws the
 * control, reads the hover tooltip and moves the shared itsSettingMode, while the Start coroutine
 * polls that mode every 0.1 s to hide the buttons or save once their deadlines pass. Modes are -1
 * (off until OpenGame), 0 (buttons hidden), 1 (buttons shown) and 2 (a save is pending). CloseGame
 * flushes a pending save and turns the control off.
 */
using System;
using UnityEngine;
using System.Collections;
[System.Serializable]
public class AudioVolumeController : MonoBehaviour {
    public Texture2D itsVolumeLevelPicture = null;
    public Texture2D itsVolumeMutePicture = null;
    public GUIStyle itsGuideStyle = null;
    public GUIStyle itsUpBtnStyle = null;
    public GUIStyle itsDnBtnStyle = null;
    private AudioVolumeManager itsAudioVolumeManager = null;
    private HelpDisplayManager itsHelpDisplayManager = null;
    private LoopAudio itsLoopAudio = null;
    /// <summary>
    /// Volume position in the range 0 to 1000, kept as a float so that small per-frame steps add
    /// up.
    /// </summary>
    private float itsCurrentLevel = 0f;
    private int itsSettingMode = 0;
    private float itsSettingWait1 = 0f;
    private float itsSettingWait2 = 0f;
    private Matrix4x4 itsGuiMatrix;
    
    public virtual void  Awake (){
        itsAudioVolumeManager = gameObject.GetComponent<AudioVolumeManager>();
        itsHelpDisplayManager = gameObject.GetComponent<HelpDisplayManager>();
        // Requires a child named "VolumeEffect" that carries a LoopAudio component.
        itsLoopAudio = transform.Find("VolumeEffect").gameObject.GetComponent<LoopAudio>();
        itsSettingMode = -1;
        itsSettingWait1 = 0.0f;
        itsSettingWait2 = 0.0f;
    }
    
    public virtual IEnumerator  Start (){
        itsCurrentLevel = itsAudioVolumeManager.RefVolumePosition();
        itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero,1,0);
        yield return new WaitForSeconds(0.5f);
        // Deadlines are checked only every 0.1 s, so the buttons hide or the save happens up to
        // 0.1 s late.
        while (true) {
            switch (itsSettingMode){
                case 0:{
                    break;
                }
                case 1:{
                    if (itsSettingWait1 < Time.time){
                        itsSettingMode = 0;
                    }
                    break;
                }
                case 2:{
                    if (itsSettingWait2<Time.time){
                        // Reached one second after the last button change, so a long hold still
                        // saves only once.
                        itsAudioVolumeManager.SavePrefs();
                        itsLoopAudio.StopAudio(0.3f);
                        itsSettingMode = 1;
                    }
                    break;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    public virtual void  OnGUI (){
        if (itsHelpDisplayManager.GetHelpAbsent()) {
            useGUILayout = false;
            GUI.matrix = itsGuiMatrix;
            // An empty group whose tooltip marks the hover area, which is read back through
            // GUI.tooltip below; it covers the button strip but not the label above it.
            GUI.BeginGroup(new Rect(48, 456, 92, 64), new GUIContent(string.Empty, "VolumeController"));
            GUI.EndGroup();
            GUI.BeginGroup(new Rect(48, 432, 92, 88), string.Empty);
            if (0 < itsSettingMode) {
                GUI.Label(new Rect(0, 0, 92, 20), "＜音量＞", itsGuideStyle);
                if (GUI.RepeatButton(new Rect(0, 24, 16, 64), string.Empty, itsDnBtnStyle)) {
                    // The level moves 100 units per second whatever the frame rate, so holding for
                    // 2 s moves it 200.
                    itsCurrentLevel -= Time.deltaTime * 100.0f;
                    if (itsCurrentLevel<0){
                        itsCurrentLevel = 0;
                    }
                    itsAudioVolumeManager.SetVolumePosition(Mathf.RoundToInt(itsCurrentLevel));
                    itsLoopAudio.PlayAudio(0.2f);
                    itsSettingMode = 2;
                    itsSettingWait2 = Time.time + 1.0f;
                }
                if (GUI.RepeatButton(new Rect(76, 24, 16, 64), string.Empty, itsUpBtnStyle)) {
                    itsCurrentLevel += Time.deltaTime * 100.0f;
                    if (1000.0f<itsCurrentLevel){
                        itsCurrentLevel = 1000.0f;
                    }
                    itsAudioVolumeManager.SetVolumePosition(Mathf.RoundToInt(itsCurrentLevel));
                    itsLoopAudio.PlayAudio(0.2f);
                    itsSettingMode = 2;
                    itsSettingWait2 = Time.time + 1.0f;
                }
            }
            GUI.EndGroup();
            // Hovering in mode 0 or 1 keeps the buttons visible for one second after the pointer
            // leaves. Mode 2 keeps pushing that deadline 0.5 s ahead, so the buttons stay up
            // briefly after the save.
            switch (itsSettingMode){
                case 0:{
                    if (GUI.tooltip == "VolumeController") {
                        itsSettingMode = 1;
                        itsSettingWait1 = Time.time + 1.0f;
                    }
                    break;
                }
                case 1:{
                    if (GUI.tooltip == "VolumeController") {
                        itsSettingWait1 = Time.time + 1.0f;
                    }
                    break;
                }
                case 2:{
                    itsSettingWait1 = Time.time + 0.5f;
                    break;
                }
            }
            // Below 0.5 the level rounds to 0, so the mute icon is shown.
            if (itsCurrentLevel < 0.5f) {
                GUI.DrawTexture(new Rect(92, 472, 32, 32), itsVolumeMutePicture);
            }
            else {
                // Scales the level icon with the volume, for example 1000 × 0.0004 = 0.4 and 500
                // gives 0.2.
                GUI.matrix = ScreenManager.GetGuiMatrix(new Vector2(0.1175f, 0.8133f), (itsCurrentLevel * 0.0004f), 0);
                GUI.DrawTexture(new Rect(-64, -64, 128, 128), itsVolumeLevelPicture);
            }
        }
    }
    
    public virtual void  OpenGame (){
        if (itsSettingMode < 0) {
            itsSettingMode = 0;
        }
    }
    
    /// <summary>
    /// Saves only when a change is pending, and moves modes 0, 1 and 2 to -1; in mode -1 it does
    /// nothing.
    /// </summary>
    public virtual void  CloseGame (){
        if (itsSettingMode == 2) {
            itsAudioVolumeManager.SavePrefs();
            itsLoopAudio.StopAudio(0.1f);
        }
        else {
            if (itsSettingMode != 1 && itsSettingMode != 0) {
                return ;
            }
        }
        itsSettingMode = -1;
    }
    
    public virtual void  ChangeGuiMatrix ( Matrix4x4 theGuiMatrix ){
        itsGuiMatrix = theGuiMatrix;
    }
    
}

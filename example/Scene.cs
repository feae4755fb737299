// Builds the game's scene in code, as Unity's scene file would hold it. Art and sounds are blank, named
// placeholders; prefabs are inactive objects.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene {
	// Returns the GameMaster object, after every object of the scene has had Awake.
	public static GameObject Build() {
		GameObject mainCamera = Make("Main Camera", null);
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(0, 0, -10);
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<ScreenManagerCamera>();
		mainCamera.AddComponent<ScreenCapture>();

		GameObject screenCamera = Make("Screen Camera", null);
		screenCamera.AddComponent<Camera>();
		ScreenManager screenManager = screenCamera.AddComponent<ScreenManager>();
		screenManager.itsStandardWidth = 800;
		screenManager.itsStandardHeight = 600;

		GameObject cell = Make("Cell", null);
		cell.AddComponent<HexCoordinateCell>();
		cell.AddComponent<GameCellAction>();
		GameObject shadow = Make("Shadow", null);
		Paint(shadow, false, "Shadow");
		GameObject daruma = Figure("Daruma", shadow);
		Paint(daruma, false, "Daruma");
		GameObject daruma58 = Figure("Daruma58", shadow);
		Daruma58Action lamp = daruma58.AddComponent<Daruma58Action>();
		lamp.itsMaterialOn = new Material { name = "LampOn" };
		lamp.itsMaterialOff = new Material { name = "LampOff" };
		Paint(Make("Daruma58A", daruma58), false, "Daruma58");
		Paint(Make("Daruma58C", daruma58), false, "LampOff");
		GameObject daruma69 = Figure("Daruma69", shadow);
		daruma69.AddComponent<Daruma69Action>().isActive = true;
		Paint(Make("Daruma69A", daruma69), false, "Daruma69");
		Paint(Make("Daruma69B", daruma69), false, "HourHand");
		Paint(Make("Daruma69C", daruma69), false, "MinuteHand");

		DarumaFace[] faces = {
			Face(0, "だるま", daruma, 1, new Color(0.8f, 0.1f, 0.1f), "いつもの だるまです。", "Tatami"),
			Face(1, "地中だるま", daruma58, 1, new Color(0.5f, 0.35f, 0.2f), "地中から 明かりを 灯して 出てきます。", "Soil"),
			Face(2, "時計だるま", daruma69, 2, new Color(0.9f, 0.8f, 0.2f), "今の 時刻を 指しています。"),
			Face(3, "正月だるま", null, 3, new Color(0, 0, 0, 0), "元日だけの だるまです。", "NewYear")
		};
		faces[3].itsAccessKey = new[] { 101 };

		GameObject gameMaster = Make("GameMaster", null);
		GameObject hexBase = Make("HexBase", gameMaster);
		hexBase.AddComponent<HexCoordinateBase>().itsCell = cell;
		GameObject darumaEffect = Make("DarumaEffect", gameMaster);
		darumaEffect.AddComponent<ParticleEmitter>();
		darumaEffect.AddComponent<AudioSource>().clip = new AudioClip { name = "Fragment" };
		GameObject volumeEffect = Make("VolumeEffect", gameMaster);
		volumeEffect.AddComponent<LoopAudio>();
		volumeEffect.AddComponent<AudioSource>().clip = new AudioClip { name = "VolumeSample" };

		GameMasterController master = Fill(gameMaster.AddComponent<GameMasterController>());
		master.itsDaruma = daruma;
		master.itsFragmentColor = faces[0].itsFragmentColor;
		master.itsZoomBase = 6;
		master.itsZoomRate = 0.75f;
		master.itsClickSoundLevel = 0.5f;
		master.itsClearSoundLevel = 1;
		master.itsDeadendSoundLevel = 1;
		HelpDisplayManager help = Fill(gameMaster.AddComponent<HelpDisplayManager>());
		help.itsHelpTexts = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Text"), "Help*.txt").OrderBy(path => path).Select(Text).ToArray();
		DarumaFaceManager faceManager = Fill(gameMaster.AddComponent<DarumaFaceManager>());
		faceManager.itsDarumaFaces = faces;
		faceManager.itsBeepSoundLevel = 0.5f;
		faceManager.itsBellSoundLevel = 1;
		Fill(gameMaster.AddComponent<AudioVolumeController>());
		AudioVolumeManager volume = gameMaster.AddComponent<AudioVolumeManager>();
		volume.itsPrefsKey = "AudioVolume";
		volume.itsDefaultPosition = 800;
		Fill(gameMaster.AddComponent<GuiBaseDisplay>()).itsVersionText = Text(Path.Combine(AppContext.BaseDirectory, "Text", "Version.txt"));
		gameMaster.AddComponent<ScreenManagerGui>();
		gameMaster.AddComponent<AudioSource>();
		Paint(gameMaster, true);

		mainCamera.SetActive(true);
		screenCamera.SetActive(true);
		gameMaster.SetActive(true);
		return gameMaster;
	}

	// Inactive until Build wakes it; a prefab stays inactive.
	static GameObject Make(string name, GameObject parent) {
		var gameObject = new GameObject(name);
		if (parent) gameObject.transform.parent = parent.transform; else gameObject.SetActive(false);
		return gameObject;
	}

	// A figure prefab: its renderers and collider start disabled, as at appearance level 0.
	static GameObject Figure(string name, GameObject shadow) {
		GameObject figure = Make(name, null);
		figure.AddComponent<DarumaAction>().itsShadowPlane = shadow;
		figure.AddComponent<SphereCollider>().enabled = false;
		return figure;
	}

	static void Paint(GameObject gameObject, bool enabled, params string[] materials) {
		Renderer renderer = gameObject.AddComponent<Renderer>();
		renderer.enabled = enabled;
		renderer.materials = materials.Select(name => new Material { name = name }).ToArray();
	}

	static DarumaFace Face(int index, string name, GameObject figure, int accessType, Color fragment, string comment, params string[] materials) {
		DarumaFace face = Make("Face" + index, null).AddComponent<DarumaFace>();
		face.itsIndex = index;
		face.itsName = name;
		face.itsIcon = new Texture2D { name = "Icon" + index };
		face.itsDarumaObject = figure;
		face.itsFragmentColor = fragment;
		face.itsBackgroundPlaneMaterials = materials.Select(material => new Material { name = material }).ToArray();
		face.itsComment = comment;
		face.itsCommentColor = new Color(1, 1, 1);
		face.itsAccessType = accessType;
		return face;
	}

	static TextAsset Text(string path) { return new TextAsset(File.ReadAllText(path)); }

	// Names each style after its field, and gives each picture and sound field a named blank placeholder.
	static T Fill<T>(T component) where T : Component {
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
			string name = field.Name.Substring(3).Replace("SoundClip", "").Replace("Style", "").Replace("Picture", "");
			if (field.FieldType == typeof(GUIStyle)) ((GUIStyle)field.GetValue(component)).name = name;
			if (field.FieldType == typeof(Texture2D)) field.SetValue(component, new Texture2D { name = name });
			if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip { name = name });
		}
		return component;
	}
}

/*
 * Checks the figure faces. It covers choosing a face in the selector, the lamp and clock faces,
 * key sequences that unlock nothing, a choice still pending at quit, and how a saved access table
 * is fitted to the faces at start. The chosen face is read back through the DarumaFaceIndex
 * preference.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FaceTests {
	static DarumaFaceManager Faces(GameObject gameMaster) { return gameMaster.GetComponent<DarumaFaceManager>(); }

	static int[] AccessTable(DarumaFaceManager manager) {
		// Reads a private field by reflection, so renaming that field makes this return fail at
		// run time.
		return (int[])typeof(DarumaFaceManager).GetField("itsAccessTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
	}

	static void OpenSelector() {
		// Hovers the pointer at (700, 120) and waits, which the tests rely on before pressing
		// UpBtn or DnBtn.
		Host.Move(700, 120);
		Host.Wait(0.3f);
	}

	static GameObject StartWithFace(int index) {
		Play.Start();
		// Setting the preference after Start writes it to the same settings file that Restart
		// reads, as a saved choice would be.
		PlayerPrefs.SetInt("DarumaFaceIndex", index);
		return Play.Restart();
	}

	[Fact]
	public void ChoosingAFaceRebuildsTheFiguresAndIsKeptForTheNextStart() {
		Play.Start();
		var before = Play.Figures();
		OpenSelector();
		Play.Press("UpBtn");
		Host.Wait(0.05f);
		string look = Host.Look();
		Assert.Contains("label \"地中だるま\"", look);
		Assert.Contains("texture Icon0", look);
		Assert.Contains("texture Icon1", look);
		// Rebuilding the figures takes over a second. After it, the same 61 positions hold
		// Daruma58A figures on a Soil background.
		Host.Wait(1.3f);
		look = Host.Look();
		Assert.Contains("renderer GameMaster at (400, 300) z 0 rotation 0 material Soil", look);
		Assert.Contains("label \"地中から 明かりを 灯して 出てきます。\"", look);
		Assert.Contains("sound Beep starts", Play.Output.ToString());
		Assert.Equal(before, Play.Figures(look));
		Assert.Equal(61, look.Split('\n').Count(line => line.StartsWith("renderer Daruma58A")));
		Play.Take(new[] { Play.Facing0() });
		// After a figure is taken and seven seconds pass, the face's hint text is gone.
		Host.Wait(7);
		look = Host.Look();
		Assert.DoesNotContain("明かりを", look);
		Play.Click(Play.Facing0());
		Assert.Contains("particles DarumaEffect 60 colour (0.5, 0.35, 0.2, 1)", Host.Look());

		// A restart keeps the chosen face.
		Play.Restart();
		Assert.Contains("label \"地中だるま\"", Host.Look());
		Assert.Equal(61, Host.Look().Split('\n').Count(line => line.StartsWith("renderer Daruma58A")));
	}

	[Fact]
	public void TheLampLightsOnTheBoardAndTheClockShowsTheTime() {
		StartWithFace(1);
		Host.Wait(1);
		GameCellAction taken = Play.Facing0();
		Renderer lamp = taken.RefDarumaAction().transform.Find("Daruma58C").renderer;
		Assert.Equal("LampOn", lamp.material.name);
		Play.Take(new[] { taken });
		Assert.Equal("LampOff", lamp.material.name);

		StartWithFace(2);
		DateTime now = DateTime.Now;
		Transform figure = Play.Facing0().RefDarumaAction().transform;
		float minutes = now.Minute + now.Second / 60f;
		// The hour hand turns -30 degrees per hour. Adding 30 per hour plus 180 and wrapping
		// therefore gives 180. For example, at 3:30 the hand sits at 255, and 255 + 105 + 180 =
		// 540, which wraps to 180.
		Assert.InRange(Mathf.Repeat(figure.Find("Daruma69B").localEulerAngles.z + 30 * (now.Hour + minutes / 60) + 180, 360), 179.5f, 180.5f);
		Assert.InRange(Mathf.Repeat(figure.Find("Daruma69C").localEulerAngles.z + 6 * minutes + 180, 360), 179f, 181f);
	}

	[Fact]
	public void WrongKeysUnlockNothing() {
		DarumaFace[] faces = Faces(StartWithFace(2)).itsDarumaFaces;
		Host.Keys(".", "0", "1", "2", "3", "4", "5", "6");
		Host.Keys(".", "1", "2", "3", "0", "1", "0", "1");
		Host.Keys(".", "9", "9", "9", "0", "1", "0", "2");
		// Face 3 gets a seven-digit key, and the sequence below differs from it only in the last
		// digit.
		faces[3].itsAccessType = 4;
		faces[3].itsAccessKey = new[] { 7654321 };
		Host.Keys(".", "7", "6", "5", "4", "3", "2", "0");
		Assert.DoesNotContain("Bell", Play.Output.ToString());
		OpenSelector();
		Play.Press("UpBtn");
		Host.Wait(0.05f);
		Assert.Contains("label \"だるま\"", Host.Look());
	}

	[Fact]
	public void AFaceStillWaitingWhenTheGameQuitsIsAppliedAndSaved() {
		Play.Start();
		OpenSelector();
		Play.Press("DnBtn");
		// Quit is pressed while the DnBtn choice is still pending, yet index 2 is saved.
		Play.Press("QuitBtn");
		Host.Wait(1);
		Assert.True(Host.Quitting);
		Assert.Equal(2, PlayerPrefs.GetInt("DarumaFaceIndex", 0));
	}

	[Fact]
	public void AccessTypesMapAtStartAndASavedTableIsAdjustedToTheFaces() {
		Play.Start();
		PlayerPrefs.SetString("AccessTable", "3 3 0 2 1 1 1");
		var gameObject = new GameObject("Faces");
		// Kept inactive so the manager does not wake until its faces are in place. SetActive(true)
		// then wakes it with them.
		gameObject.SetActive(false);
		DarumaFaceManager manager = gameObject.AddComponent<DarumaFaceManager>();
		manager.itsDarumaFaces = new[] { 0, 1, 2, 3, 4 }.Select(type => {
			DarumaFace face = new GameObject("Face").AddComponent<DarumaFace>();
			face.itsAccessType = type;
			face.itsAccessKey = new[] { 101 };
			return face;
		}).ToArray();
		gameObject.SetActive(true);
		// The seven saved values are fitted to five faces and saved again as five.
		Assert.Equal(new[] { 0, 3, 3, 1, 1 }, AccessTable(manager));
		Assert.Equal(5, PlayerPrefs.GetString("AccessTable", "").Split(' ').Length);
	}
}

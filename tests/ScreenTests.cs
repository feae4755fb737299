/*
 * Checks the screen handling: letterboxing when the window's shape differs from 800 by 600,
 * scaling at the same shape, ScreenManagerCamera's rect logic, the delayed quit and screenshot
 * capture.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests {
	[Fact]
	public void AWiderOrTallerWindowIsLetterboxedAndClicksStillLand() {
		Play.Start();
		// At 1000 by 600 the 800-wide play area is centred, leaving 0.1 on each side. The GUI
		// shifts 100 pixels, so Start2Btn moves from x 630 to x 730, and clicks still land on it.
		Host.Resize(1000, 600);
		Host.Wait(0.2f);
		string look = Host.Look();
		Assert.Contains("camera Main Camera rect (0.1, 0, 0.8 x 1)", look);
		Assert.Contains("camera Screen Camera rect", look);
		Assert.Contains("button Start2Btn at (730, 18, 32 x 32)", look);
		Assert.Contains("label \"61\" at (776, 463, 60 x 40)", look);
		Play.Press("Start2Btn");
		Host.Wait(1);
		Assert.Equal(7, Play.OnBoard().Count);
		// The figures centre on x 500, the middle of the window.
		Assert.Equal(500, Play.OnBoard().Average(figure => figure.X), 0);
		Play.Take(new[] { Play.Facing0() });
		Assert.Contains("label \"6\"", Host.Look());

		// At 800 by 800 the area is 600 tall and centred, so its height is 0.75 and its y is
		// 0.125. The GUI moves 100 pixels down.
		Host.Resize(800, 800);
		Host.Wait(0.2f);
		look = Host.Look();
		Assert.Contains("camera Main Camera rect (0, 0.13, 1 x 0.75)", look);
		Assert.Contains("button Start3Btn at (670, 118, 32 x 32)", look);
		Play.Press("Start3Btn");
		Host.Wait(1);
		Assert.Equal(19, Play.OnBoard().Count);

		Host.Resize(800, 600);
		Host.Wait(0.2f);
		look = Host.Look();
		Assert.Contains("camera Main Camera rect (0, 0, 1 x 1)", look);
		Assert.Contains("camera Screen Camera (disabled)", look);
		Assert.Contains("button Start2Btn at (630, 18, 32 x 32)", look);
	}

	[Fact]
	public void TheSameAspectLargerScalesTheGuiWithoutBars() {
		Play.Start();
		// At twice the size the GUI doubles: (630, 18, 32 x 32) becomes (1260, 36, 64 x 64).
		Host.Resize(1600, 1200);
		Host.Wait(0.2f);
		string look = Host.Look();
		Assert.Contains("camera Main Camera rect (0, 0, 1 x 1)", look);
		Assert.Contains("camera Screen Camera (disabled)", look);
		Assert.Contains("button Start2Btn at (1260, 36, 64 x 64)", look);
	}

	[Fact]
	public void TheCameraRectKeepsItsBaseRectInsideTheBars() {
		Play.Start();
		Camera camera = Camera.main;
		var screenCamera = camera.GetComponent<ScreenManagerCamera>();
		screenCamera.ChangeRect(new Rect(0.5f, 0, 0.5f, 1));
		Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), camera.rect);
		// Aspect changes scale the base rect rather than the whole screen. The 0.5 width becomes
		// 0.4 and x stays 0.5.
		screenCamera.ChangeAspect(1.25f);
		Assert.Equal(0.5f, camera.rect.x, 4);
		Assert.Equal(0.4f, camera.rect.width, 4);
		screenCamera.ChangeAspect(0.75f);
		Assert.Equal(new Rect(0.5f, 0.125f, 0.5f, 0.75f), camera.rect);
	}

	[Fact]
	public void TheQuitButtonClosesTheGameAndEndsTheProgram() {
		Play.Start();
		Play.Press("QuitBtn");
		// At 0.4 seconds the figures are gone but the program is not yet quitting. It is by 0.6
		// seconds.
		Host.Wait(0.4f);
		Assert.Empty(Play.Figures());
		Assert.False(Host.Quitting);
		Host.Wait(0.2f);
		Assert.True(Host.Quitting);
	}

	[Fact]
	public void CaptureSavesTheNextFramesAsBlankPicturesOfTheScreensSize() {
		Play.Start();
		string folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		// Play.Start ran about sixty frames, so the two captured frames are numbered 61 and 62.
		ScreenCapture.Capture(2);
		Host.Wait(0.1f);
		string[] files = Directory.GetFiles(folder, "ScreenShot*.png");
		try {
			Assert.Equal(new[] { "ScreenShot61.png", "ScreenShot62.png" }, files.Select(Path.GetFileName).OrderBy(name => name));
			byte[] png = File.ReadAllBytes(files[0]);
			// Compares the signature's start and the eight bytes from offset 16, where a PNG
			// header keeps its width and height.
			Assert.Equal(new byte[] { 137, 80, 78, 71, 0, 0, 3, 32, 0, 0, 2, 88 }, png.Take(4).Concat(png.Skip(16).Take(8)));
		} finally {
			// The desktop folder is shared by all tests, so leftover shots would break this file
			// list on a later run.
			foreach (string file in files) File.Delete(file);
		}
	}
}

/*
 * Drives the volume control through host input: hovering shows its label, holding a side button
 * changes the listener volume and plays a sample, and the level is saved only later and restored
 * on restart. Also times the looping sample's fades.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VolumeTests {
	/// <summary>
	/// Moves the pointer over the volume control and waits, so its label is shown before any button
	/// is held.
	/// </summary>
	static void Hover() {
		Host.Move(90, 480);
		Host.Wait(0.3f);
	}

	[Fact]
	public void HoldingTheUpButtonRaisesTheVolumeWhichIsSavedAndKept() {
		Play.Start();
		Assert.DoesNotContain("＜音量＞", Host.Look());
		Hover();
		Assert.Contains("label \"＜音量＞\"", Host.Look());
		Host.Hold(132, 490, 1);
		string look = Host.Look();
		Assert.Contains("volume 0.621", look);
		Assert.Contains("texture VolumeLevel at (70.96, 464.94, 46.08 x 46.08)", look);
		Assert.Contains("sound VolumeSample starts", Play.Output.ToString());
		// The raised level is not stored while the pointer still hovers over the control.
		Assert.Equal(-1, PlayerPrefs.GetInt("AudioVolume", -1));
		Host.Move(400, 300);
		Host.Wait(2);
		// Moving away and waiting two seconds stores the level, stops the sample and hides the
		// label.
		Assert.Equal(900, PlayerPrefs.GetInt("AudioVolume", -1));
		Assert.Contains("sound VolumeSample stops", Play.Output.ToString());
		Assert.DoesNotContain("＜音量＞", Host.Look());

		Play.Restart();
		Assert.Contains("volume 0.621", Host.Look());
	}

	[Fact]
	public void TheLevelStaysWithinItsBoundsAndQuittingSavesAPendingChange() {
		Play.Start();
		Hover();
		Host.Hold(132, 490, 3);
		Assert.Equal(0.99f, AudioListener.volume, 3);
		// Holding the lower button long enough brings the volume to zero and shows the mute
		// texture.
		Host.Hold(56, 490, 11);
		string look = Host.Look();
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("texture VolumeMute", look);
		Play.Press("QuitBtn");
		Host.Wait(1);
		Assert.Equal(0, PlayerPrefs.GetInt("AudioVolume", -1));
	}

	[Fact]
	public void LoopAudioFadesInAndOutAndTakesUpAgainDuringAFade() {
		AudioSource source = Play.Start().transform.Find("VolumeEffect").audio;
		LoopAudio loop = source.GetComponent<LoopAudio>();
		loop.PlayAudio(0.2f);
		Host.Wait(0.1f);
		Assert.InRange(source.volume, 0.3f, 0.7f);
		Host.Wait(0.2f);
		Assert.Equal(1, source.volume);
		loop.StopAudio(0.3f);
		Host.Wait(0.15f);
		Assert.InRange(source.volume, 0.3f, 0.7f);
		// Calling PlayAudio during a fade-out takes the volume back up to full.
		loop.PlayAudio(0.2f);
		Host.Wait(0.2f);
		Assert.Equal(1, source.volume);
		loop.StopAudio(0);
		Host.Wait(0.05f);
		Assert.Equal(0, source.volume);
		string output = Play.Output.ToString();
		// Despite two PlayAudio and two StopAudio calls, the sample is reported starting once and
		// stopping once.
		Assert.Equal(1, output.Split('\n').Count(line => line.StartsWith("sound VolumeSample starts")));
		Assert.Equal(1, output.Split('\n').Count(line => line.StartsWith("sound VolumeSample stops")));
	}
}

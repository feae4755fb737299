/*
 * Walks the help screens. Opening help hides the face label and the volume display. The page
 * buttons move through three pages, with TopBtnBk or EndBtnBk shown on the first or last page.
 * ReturnBtn brings back the game, which still answers Start2Btn with seven figures.
 */
using UnityEngine;
using Xunit;

public class HelpTests {
	[Fact]
	public void HelpOpensTurnsEveryPageAndReturnsToTheGame() {
		Play.Start();
		Play.Press("HelpBtn");
		Host.Wait(0.5f);
		string look = Host.Look();
		Assert.Contains("texture HelpBack", look);
		Assert.Contains("label \"＜遊び方＞", look);
		Assert.Contains("label \"1 / 3\"", look);
		Assert.Contains("texture TopBtnBk at (324", look);
		Assert.DoesNotContain("label \"だるま\"", look);
		Assert.DoesNotContain("texture VolumeLevel", look);

		Play.Press("FwdBtn");
		Host.Wait(0.6f);
		Assert.Contains("label \"2 / 3\"", Host.Look());
		Play.Press("EndBtn");
		Host.Wait(0.3f);
		look = Host.Look();
		Assert.Contains("label \"3 / 3\"", look);
		Assert.Contains("texture EndBtnBk at (444", look);
		Play.Press("BwdBtn");
		Host.Wait(0.6f);
		Assert.Contains("label \"2 / 3\"", Host.Look());
		Play.Press("TopBtn");
		Host.Wait(0.3f);
		Assert.Contains("label \"1 / 3\"", Host.Look());

		Play.Press("ReturnBtn");
		Host.Wait(0.5f);
		look = Host.Look();
		Assert.DoesNotContain("HelpBack", look);
		Assert.Contains("button HelpBtn", look);
		Assert.Contains("label \"だるま\"", look);
		Play.Press("Start2Btn");
		Host.Wait(1);
		Assert.Equal(7, Play.OnBoard().Count);
	}
}

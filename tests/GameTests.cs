/*
 * Plays the game through clicks and GUI button presses, then checks the board, labels, sounds and
 * saved settings that follow. The tests cover taking figures, the dead-end and cleared-board
 * endings, starting boards at a level, replaying the history, and toggling loop and zoom.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {
	[Fact]
	public void AFigureFacingTheCentreIsTakenAndItsNeighboursTurn() {
		Play.Start();
		string before = Host.Look();
		// A figure whose direction is above 0 ignores a click.
		Play.Click(Play.Cells().First(cell => cell.RefDirection() > 0));
		Assert.Equal(Play.Figures(before), Play.Figures());

		// The chosen figure has all six neighbours, so every direction is checked.
		GameCellAction taken = Play.Cells().First(cell => cell.RefDirection() == 0 && Enumerable.Range(0, 6).All(d => cell.RefNeighbor(d)));
		// Neighbours in directions 0 to 2 turn one step right, and those in directions 3 to 5 turn
		// one step left, since +5 is -1 modulo 6. For example, direction 0 at d = 4 becomes 5.
		int[] turned = Enumerable.Range(0, 6).Select(d => (taken.RefNeighbor(d).RefDirection() + (d < 3 ? 1 : 5)) % 6).ToArray();
		Play.Click(taken);
		string look = Host.Look();
		Assert.Contains("particles DarumaEffect 60 colour (0.8, 0.1, 0.1, 1)", look);
		Assert.Contains("sound Fragment starts", Play.Output.ToString());
		Assert.Contains("label \"60\"", look);
		// During the spin no figure is clickable, and the count already shows 61 - 1 = 60.
		Assert.DoesNotContain(Play.OnBoard(look), figure => figure.Clickable);

		Host.Wait(0.5f);
		// A taken figure moves to z 100, off the board, which Play.OnBoard limits to z below 50.
		Assert.Equal(100, taken.RefDarumaAction().transform.position.z);
		Assert.Equal(60, Play.OnBoard().Count(figure => figure.Clickable && figure.Rotation % 60 == 0));
		for (int d = 0; d < 6; d++) {
			Assert.Equal(turned[d], taken.RefNeighbor(d).RefDirection());
			Assert.Equal((360 - 60 * turned[d]) % 360, taken.RefNeighbor(d).RefDarumaAction().transform.localEulerAngles.z, 1);
		}
	}

	[Fact]
	public void ADeadEndShowsTezumariAndAClearedBoardShowsKanseiThenLoopsOn() {
		Play.Start();
		Play.Press("Start2Btn");
		Host.Wait(1);
		var order = Play.Solve(false);
		// Draws new seven-figure boards until Play.Solve finds an order that ends in a dead end.
		// Solve leaves the board as it was.
		for (; order == null; order = Play.Solve(false)) {
			Host.Buttons("StartGame");
			Host.Wait(1);
		}
		Play.Take(order);
		Host.Wait(0.2f);
		string look = Host.Look();
		Assert.Contains("label \"手詰まり\"", look);
		Assert.Contains("label \"手詰まりです。\"", look);
		Assert.Contains("sound Deadend starts", Play.Output.ToString());
		Host.Wait(2);
		look = Host.Look();
		// The message line goes after about two seconds, but the heading stays.
		Assert.DoesNotContain("手詰まりです。", look);
		Assert.Contains("label \"手詰まり\"", look);

		Host.Wait(0.5f);
		// With loop on, a cleared board gives way to a new seven-figure board after three seconds.
		Host.Buttons("SwitchLoop");
		Host.Buttons("StartGame");
		Host.Wait(1);
		Play.Take(Play.Solve(true));
		Host.Wait(0.2f);
		look = Host.Look();
		Assert.Contains("label \"完成\"", look);
		Assert.Contains("label \"全部取れました。\"", look);
		Assert.Contains("sound Clear starts", Play.Output.ToString());
		Assert.Empty(Play.OnBoard(look));
		Host.Wait(3);
		Assert.Equal(7, Play.OnBoard().Count);
		Assert.DoesNotContain("完成", Host.Look());
	}

	[Fact]
	public void LevelButtonsAndStartGameShuffleANewBoardAndSaveTheLevel() {
		Play.Start();
		Play.Press("Start3Btn");
		Host.Wait(1);
		string look = Host.Look();
		// Level 3 gives 19 figures and saves GameLevel 3.
		Assert.Equal(19, Play.OnBoard(look).Count);
		Assert.Contains("label \"/ 19\"", look);
		Assert.Contains("texture StartGuide at (662, 52", look);
		Assert.Equal(3, PlayerPrefs.GetInt("GameLevel", 0));

		Play.Take(new[] { Play.Facing0() });
		Assert.Contains("label \"18\"", Host.Look());
		Host.Buttons("StartGame");
		Host.Wait(1);
		Assert.Equal(19, Play.OnBoard().Count);
		Assert.Contains("label \"19\"", Host.Look());
	}

	[Fact]
	public void HistoryButtonsReplayTheTakenFigures() {
		Play.Start();
		var start = Play.Figures();
		Play.Take(new[] { Play.Facing0() });
		Play.Take(new[] { Play.Facing0() });
		var taken = Play.Figures();
		string look = Host.Look();
		// Two taken figures leave 59. TopBtn goes back to all 61 figures, showing TopBtnBk while
		// EndBtn becomes a button. The step buttons move one removal at a time.
		Assert.Contains("label \"59\"", look);
		Assert.Contains("button TopBtn", look);
		Assert.Contains("texture EndBtnBk", look);

		Play.Press("TopBtn");
		Host.Wait(0.5f);
		look = Host.Look();
		Assert.Contains("label \"61\"", look);
		Assert.Contains("texture TopBtnBk", look);
		Assert.Contains("button EndBtn", look);
		Assert.Equal(start, Play.Figures(look));
		Play.Press("FwdBtn");
		Host.Wait(0.5f);
		Assert.Contains("label \"60\"", Host.Look());
		Play.Press("EndBtn");
		Host.Wait(0.5f);
		Assert.Equal(taken, Play.Figures());
		Play.Press("BwdBtn");
		Host.Wait(0.5f);
		Assert.Contains("label \"60\"", Host.Look());
	}

	[Fact]
	public void LoopAndZoomButtonsToggleUnlessVoidIsPressedWithThem() {
		Play.Start();
		// Holding Void with a button makes that press do nothing, so the guide, camera size and
		// count stay as they were.
		Host.Buttons("SwitchLoop", "Void");
		Host.Buttons("SwitchZoom", "Void");
		Host.Buttons("StartGame", "Void");
		Host.Wait(0.5f);
		string look = Host.Look();
		Assert.Contains("texture StartGuide", look);
		Assert.Contains("camera Main Camera rect (0, 0, 1 x 1) size 5.25", look);
		Assert.Contains("label \"61\"", look);

		Host.Buttons("SwitchLoop");
		Host.Buttons("SwitchZoom");
		Host.Wait(0.5f);
		look = Host.Look();
		Assert.Contains("texture LoopGuide", look);
		// Loop mode shows LoopGuide and is saved as GameLoop 1.
		Assert.Equal(1, PlayerPrefs.GetInt("GameLoop", 0));
		Assert.Contains("camera Main Camera rect (0, 0, 1 x 1) size 6", look);
	}
}

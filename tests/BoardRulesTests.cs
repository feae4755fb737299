/*
 * Checks the board's rules through the running scene: how the hex cells link to each other, how
 * taking out and putting back a figure changes the directions around it, and how the game master's
 * busy count holds back the GUI and figure clicks. Each test begins with Play.Start, which gives
 * it a new settings file.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardRulesTests {
	[Fact]
	public void MakeTableLinksNeighboursBothWaysInFixedDirectionsAndCountsLayers() {
		GameObject gameMaster = Play.Start();
		var cells = (HexCoordinateCell[])Object.FindObjectsOfType(typeof(HexCoordinateCell));
		// Ring k of the hexagonal board has 6k cells, so the layers hold 1, 6, 12, 18 and 24
		// cells, 61 in all.
		Assert.Equal(new[] { 1, 6, 12, 18, 24 }, cells.GroupBy(cell => cell.RefLayer()).OrderBy(layer => layer.Key).Select(layer => layer.Count()));
		var offsets = new Vector3?[6];
		foreach (HexCoordinateCell cell in cells) {
			for (int d = 0; d < 6; d++) {
				HexCoordinateCell next = cell.RefNextCell(d);
				if (!next) continue;
				// (d + 3) % 6 is the opposite direction, for example 1 and 4, so every link must
				// point back.
				Assert.Same(cell, next.RefNextCell((d + 3) % 6));
				Assert.InRange(next.RefLayer() - cell.RefLayer(), -1, 1);
				Vector3 offset = next.transform.position - cell.transform.position;
				// The first offset seen in a direction becomes that direction's reference, and
				// each later link must match it to three decimals.
				offsets[d] = offsets[d] ?? offset;
				Assert.Equal(offsets[d].Value.x, offset.x, 3);
				Assert.Equal(offsets[d].Value.y, offset.y, 3);
			}
		}
		Assert.Equal(1.1547, Enumerable.Range(0, 6).Select(d => System.Math.Sqrt(offsets[d].Value.x * offsets[d].Value.x + offsets[d].Value.y * offsets[d].Value.y)).Average(), 3);
		// Only the six corners of the outer ring have exactly three neighbours.
		Assert.Equal(6, cells.Count(cell => Enumerable.Range(0, 6).Count(d => cell.RefNextCell(d)) == 3));
		Assert.Null(gameMaster.transform.Find("HexBase").GetComponent<HexCoordinateBase>().MakeTable(1, 1));
	}

	[Fact]
	public void TakingOutThenPuttingBackRestoresEveryNeighbourAndTurnsWrap() {
		Play.Start();
		GameCellAction[] cells = Play.Cells();
		int[] before = cells.Select(cell => cell.RefDirection()).ToArray();
		GameCellAction taken = Play.Facing0();
		// A cell whose direction is above 0 cannot be taken out.
		Assert.False(cells.First(cell => cell.RefDirection() > 0).CellOut());
		Assert.False(taken.CellIn());
		Assert.True(taken.CellOut());
		Assert.False(taken.CellOut());
		// A taken-out cell keeps direction -1 even when its figure turns. Play.Search also reads a
		// direction below 0 as taken.
		taken.RefDarumaAction().TurnRight(false);
		Assert.Equal(-1, taken.RefDirection());
		Assert.True(taken.CellIn());
		// Putting the figure back restores every neighbour that the removal had turned.
		Assert.Equal(before, cells.Select(cell => cell.RefDirection()).ToArray());

		DarumaAction figure = taken.RefDarumaAction();
		for (int d = 1; d <= 6; d++) {
			figure.TurnRight(false);
			Assert.Equal(d % 6, figure.RefDirection());
			// Each right turn adds 1 to the direction and takes 60 degrees off z. For example, d =
			// 2 gives 240.
			Assert.Equal((360 - 60 * (d % 6)) % 360, figure.transform.localEulerAngles.z, 1);
		}
		figure.TurnLeft(false);
		Assert.Equal(5, figure.RefDirection());
	}

	[Fact]
	public void ThePlayWaitsUntilEveryBusyPartHasEnded() {
		var master = Play.Start().GetComponent<GameMasterController>();
		// Ending with nothing busy logs an error. The two begins and one end that follow leave one
		// part busy, so Quit shows only its background picture and no figure is clickable.
		master.SetBusy(false);
		Assert.Contains("Busy count error.", Play.Output.ToString());
		master.SetBusy(true);
		master.SetBusy(true);
		master.SetBusy(false);
		Host.Wait(0.1f);
		Assert.Contains("texture QuitBtnBk", Host.Look());
		Assert.DoesNotContain(Play.OnBoard(), figure => figure.Clickable);
		master.SetBusy(false);
		Host.Wait(0.1f);
		Assert.Contains("button QuitBtn", Host.Look());
		Assert.All(Play.OnBoard(), figure => Assert.True(figure.Clickable));
	}
}

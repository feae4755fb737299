/*
 * Checks that starting the game fills the board with 61 clickable figures at distinct positions,
 * each rotated by a multiple of 60, with both count labels showing 61, and that restarting after
 * saving GameLevel 2 shows 7 figures.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void StartFillsTheBoardAndASecondStartKeepsTheSavedLevel() {
		Play.Start();
		string look = Host.Look();
		var figures = Play.OnBoard(look);
		Assert.Equal(61, figures.Count);
		Assert.All(figures, figure => Assert.True(figure.Clickable && figure.Rotation % 60 == 0));
		Assert.Equal(61, figures.Select(figure => (figure.X, figure.Y)).Distinct().Count());
		Assert.Contains("label \"61\"", look);
		Assert.Contains("label \"/ 61\"", look);

		PlayerPrefs.SetInt("GameLevel", 2);
		Play.Restart();
		look = Host.Look();
		Assert.Equal(7, Play.OnBoard(look).Count);
		Assert.Contains("label \"7\"", look);
		Assert.Contains("label \"/ 7\"", look);
	}
}

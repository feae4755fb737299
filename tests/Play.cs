// Test helpers: start the example's scene with a settings file of the test's own, and read the look.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public record Figure(float X, float Y, float Z, float Rotation, bool Clickable);

public static class Play {
	public static StringWriter Output;
	static string prefs;

	// A home of the tests' own, with the desktop folder that screenshots go to.
	static Play() {
		string home = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(home, "Desktop"));
		System.Environment.SetEnvironmentVariable("HOME", home);
	}

	// A new settings file, then the scene and about a second of frames.
	public static GameObject Start() {
		prefs = Path.GetTempFileName();
		return Restart();
	}

	// The scene again on the same settings file, as a second start of the program.
	public static GameObject Restart() {
		Host.Reset(prefs);
		Host.Output = Output = new StringWriter();
		GameObject gameMaster = Scene.Build();
		Host.Wait(1);
		return gameMaster;
	}

	public static List<Figure> Figures(string look = null) {
		var figures = new List<Figure>();
		foreach (Match m in Regex.Matches(look ?? Host.Look(), @"renderer (?:Daruma\(Clone\)|Daruma\d+A) at \(([-\d.]+), ([-\d.]+)\) z ([-\d.]+) rotation ([\d.]+) material \S+( clickable)?")) {
			float F(int i) => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
			figures.Add(new Figure(F(1), F(2), F(3), F(4), m.Groups[5].Success));
		}
		return figures;
	}

	public static List<Figure> OnBoard(string look = null) { return Figures(look).Where(figure => figure.Z < 50).ToList(); }

	// The centre of the button or picture drawn under that name.
	public static (float, float) Where(string name, string look = null) {
		Match m = Regex.Match(look ?? Host.Look(), @"(button|texture) " + name + @" at \(([-\d.]+), ([-\d.]+), ([\d.]+) x ([\d.]+)\)");
		Assert.True(m.Success, name + " is not drawn");
		float F(int i) => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
		return (F(2) + F(4) / 2, F(3) + F(5) / 2);
	}

	public static GameCellAction[] Cells() { return (GameCellAction[])Object.FindObjectsOfType(typeof(GameCellAction)); }

	public static GameCellAction Facing0() { return Cells().First(cell => cell.RefDirection() == 0); }

	// A click at the cell's figure, where the main camera shows it.
	public static void Click(GameCellAction cell) {
		Vector3 point = Camera.main.WorldToScreenPoint(cell.transform.position);
		Host.Click(point.x, Screen.height - point.y);
	}

	// Clicks each in turn, letting the spins end.
	public static void Take(IEnumerable<GameCellAction> cells) {
		foreach (GameCellAction cell in cells) {
			Click(cell);
			Host.Wait(0.5f);
		}
	}

	// An order of removal that clears the board, or one that ends in a dead end; the board is left as it was.
	public static List<GameCellAction> Solve(bool clear) {
		var order = new List<GameCellAction>();
		return Search(Cells(), order, clear) ? order : null;
	}

	static bool Search(GameCellAction[] cells, List<GameCellAction> order, bool clear) {
		GameCellAction[] open = cells.Where(cell => cell.RefDirection() == 0).ToArray();
		if (open.Length == 0) return clear == cells.All(cell => cell.RefDirection() < 0);
		foreach (GameCellAction cell in open) {
			cell.CellOut();
			order.Add(cell);
			bool found = Search(cells, order, clear);
			cell.CellIn();
			if (found) return true;
			order.RemoveAt(order.Count - 1);
		}
		return false;
	}

	public static void Press(string button) {
		var (x, y) = Where(button);
		Host.Click(x, y);
	}
}

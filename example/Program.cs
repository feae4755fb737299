// Console host: builds the scene, then turns each typed command into input frames (see README.md).
using System;
using System.Globalization;
using UnityEngine;

Host.Reset("PlayerPrefs.txt");
Scene.Build();
for (string line; !Host.Quitting && (line = Console.ReadLine()) != null;) {
	string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	Func<int, float> number = index => float.Parse(word[index], CultureInfo.InvariantCulture);
	try {
		switch (word.Length == 0 ? "" : word[0]) {
		case "": break;
		case "click": Host.Click(number(1), number(2)); break;
		case "hold": Host.Hold(number(1), number(2), number(3)); break;
		case "move": Host.Move(number(1), number(2)); break;
		case "key": Host.Keys(word[1..]); break;
		case "button": Host.Buttons(word[1..]); break;
		case "wait": Host.Wait(number(1)); break;
		case "screen": Host.Resize((int)number(1), (int)number(2)); break;
		case "look": Console.Write(Host.Look()); break;
		default: throw new FormatException();
		}
	} catch (Exception error) when (error is FormatException || error is IndexOutOfRangeException) {
		Console.Error.WriteLine("commands: click X Y | hold X Y SECONDS | move X Y | key K... | button NAME... | wait SECONDS | screen W H | look");
	}
}

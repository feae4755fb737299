// Stand-in for Unity: time, input, screen, application and player preferences (a plain replacement for
// UnityEngine). The host (see Host.cs) feeds the input and chooses the preferences file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public const float deltaTime = 1 / 60f;
		public static int frameCount { get; internal set; }
		public static float time { get { return frameCount * deltaTime; } }
	}

	// Each key and button is down only in the frame where it is pressed.
	public static class Input {
		internal static HashSet<string> keys = new HashSet<string>(), buttons = new HashSet<string>();
		internal static Vector2 mouse;
		internal static bool mouseDown, mouseHeld;

		public static bool GetKeyDown(string name) { return keys.Contains(name); }
		public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName); }
	}

	public static class Screen {
		public static int width { get; private set; } = 800;
		public static int height { get; private set; } = 600;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application {
		internal static bool quitting;

		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }

		// The host ends its loop after this frame.
		public static void Quit() { quitting = true; }

		// Nothing is rendered, so the picture is blank, of the screen's size.
		public static void CaptureScreenshot(string filename) {
			var pixels = new MemoryStream();
			using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true)) {
				var row = new byte[1 + Screen.width * 3];
				for (int y = 0; y < Screen.height; y++) zlib.Write(row, 0, row.Length);
			}
			using (var file = File.Create(filename)) {
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				Chunk(file, "IHDR", Big(Screen.width).Concat(Big(Screen.height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
				Chunk(file, "IDAT", pixels.ToArray());
				Chunk(file, "IEND", new byte[0]);
			}
		}

		static byte[] Big(int value) { return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }

		static void Chunk(Stream file, string type, byte[] data) {
			byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			file.Write(Big(data.Length));
			file.Write(body);
			file.Write(Big((int)~crc));
		}
	}

	// Kept in one text file, a "key<TAB>value" line each, written again on each Set.
	public static class PlayerPrefs {
		static string path;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		internal static void Open(string file) {
			path = file;
			values = File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
		}

		public static int GetInt(string key, int defaultValue) {
			int value;
			return values.ContainsKey(key) && int.TryParse(values[key], out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue) {
			return values.ContainsKey(key) ? values[key] : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void SetString(string key, string value) {
			values[key] = value;
			if (path != null) File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
		}
	}
}

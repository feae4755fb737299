// Stand-in for Unity: the immediate-mode GUI (a plain replacement for UnityEngine). It draws nothing; it
// records each label, button and texture with its screen rect for the host's look, and answers clicks.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ScaleMode { StretchToFill, ScaleAndCrop }

	public class GUIStyleState {
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle {
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIContent {
		public string text, tooltip;

		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public static class GUI {
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static string tooltip = "";
		static Vector2 offset;
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static bool clicked;
		internal static readonly List<string> drawn = new List<string>();

		internal static void BeginFrame() {
			drawn.Clear();
			clicked = false;
		}

		// Before each OnGUI call.
		internal static void BeginCall() {
			matrix = Matrix4x4.identity;
			tooltip = "";
			offset = Vector2.zero;
			groups.Clear();
		}

		static Rect OnScreen(Rect position) {
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(offset.x + position.x, offset.y + position.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(offset.x + position.x + position.width, offset.y + position.y + position.height, 0));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		static Rect Record(string what, Rect position) {
			Rect onScreen = OnScreen(position);
			drawn.Add(what + " at " + onScreen);
			return onScreen;
		}

		public static void BeginGroup(Rect position) { BeginGroup(position, new GUIContent("", "")); }

		public static void BeginGroup(Rect position, string text) { BeginGroup(position, new GUIContent(text, "")); }

		// The group's tooltip is set while the pointer is inside it.
		public static void BeginGroup(Rect position, GUIContent content) {
			if (content.tooltip != "" && OnScreen(position).Contains(Input.mouse)) tooltip = content.tooltip;
			groups.Push(offset);
			offset = offset + position.position;
		}

		public static void EndGroup() { offset = groups.Pop(); }

		public static void Label(Rect position, string text, GUIStyle style) {
			float alpha = style.normal.textColor.a;
			Record("label \"" + text.Replace("\n", "\n    ") + "\"" + (alpha < 1 ? " alpha " + alpha.ToString("0.##") : ""), position);
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {
			Record("texture " + (image ? image.name : "(none)"), position);
		}

		// True in the frame of a click inside it; one click presses one button.
		public static bool Button(Rect position, string text, GUIStyle style) {
			bool pressed = Record("button " + style.name, position).Contains(Input.mouse) && Input.mouseDown && !clicked;
			clicked |= pressed;
			return pressed;
		}

		// True in each frame the mouse is held inside it.
		public static bool RepeatButton(Rect position, string text, GUIStyle style) {
			return Record("button " + style.name, position).Contains(Input.mouse) && Input.mouseHeld;
		}
	}
}

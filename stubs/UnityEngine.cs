/*
 * Stand-in for the Unity engine's API (UnityEngine). Unity is not here and is not rebuilt: this
 * holds only the members that src/ calls, as plain static state, and the immediate-mode GUI prints
 * each control as one line (see EditorHost in UnityEditor.cs), so that a repaint shows a window as
 * text.
 */
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string unityVersion { get; set; } = "5.6.7f1";

		/// <summary>The current folder's Assets, with '/' separators.</summary>
		public static string dataPath
		{
			get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/'); }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public enum ColorSpace
	{
		Uninitialized = -1,
		Gamma = 0,
		Linear = 1
	}

	public struct Vector2
	{
		public float x, y;

		public static Vector2 zero { get { return new Vector2(); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }

		public override string ToString()
		{
			return Equals(white) ? "white" : Equals(red) ? "red" : Equals(green) ? "green" : string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}
	}

	public class RectOffset
	{
		public RectOffset(int left, int right, int top, int bottom)
		{
		}
	}

	public class GUIStyle
	{
		public RectOffset margin { get; set; }

		public GUIStyle(string styleName)
		{
		}
	}

	public class GUILayoutOption
	{
	}

	public static class GUI
	{
		public static Color backgroundColor { get; set; } = Color.white;
	}

	public static class GUILayout
	{
		public static GUILayoutOption MinHeight(float minHeight)
		{
			return new GUILayoutOption();
		}

		public static void Space(float pixels)
		{
		}

		public static void Label(string text)
		{
			UnityEditor.EditorHost.Print(text);
		}

		public static bool Button(string text)
		{
			return UnityEditor.EditorHost.Pressed(text);
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			UnityEditor.EditorHost.depth++;
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			UnityEditor.EditorHost.depth--;
		}
	}
}

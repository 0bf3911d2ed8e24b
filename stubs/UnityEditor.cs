/*
 * Stand-in for the Unity editor's API (UnityEditor). The Unity editor is not here and is not
 * rebuilt: this holds only the members that src/ calls, as plain static state, and EditorHost,
 * which is not Unity's: it lets a host (example/, tests/) play the editor's part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
	/// <summary>
	/// Not Unity's. Keeps the open windows and repaints them; each control that a window draws
	/// prints one line, indented by its layout groups. A click on a caption or a new value for a
	/// label, queued by the host, is returned once by that control in the next repaint, unless the
	/// control sits in a disabled group.
	/// </summary>
	public static class EditorHost
	{
		public static readonly List<EditorWindow> Windows = new List<EditorWindow>();
		private static readonly HashSet<string> clicks = new HashSet<string>();
		private static readonly Dictionary<string, string> edits = new Dictionary<string, string>();
		private static readonly Stack<bool> disabledGroups = new Stack<bool>();
		internal static int depth = 0;

		public static void Click(string caption)
		{
			clicks.Add(caption);
		}

		public static void Set(string label, string value)
		{
			edits[label] = value;
		}

		/// <summary>
		/// Runs the method of that assembly whose [MenuItem] has that path, as the editor's menu
		/// does; false where none has it.
		/// </summary>
		public static bool Menu(Assembly assembly, string path)
		{
			var method = assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.SingleOrDefault(m => m.GetCustomAttributes<MenuItemAttribute>().Any(a => a.menuItem == path));
			if (method == null)
				return false;
			method.Invoke(null, null);
			return true;
		}

		/// <summary>Draws every open window, then runs and clears EditorApplication.delayCall.</summary>
		public static void Repaint()
		{
			foreach (var window in Windows.ToArray())
			{
				Console.WriteLine("== " + window.title + " ==");
				window.GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(window, null);
			}
			clicks.Clear();
			edits.Clear();
			var calls = EditorApplication.delayCall;
			EditorApplication.delayCall = null;
			if (calls != null)
				calls();
		}

		private static bool disabled
		{
			get { return disabledGroups.Contains(true); }
		}

		internal static void Print(string text)
		{
			var indent = new string(' ', 2 * depth);
			Console.WriteLine(indent + text.Replace("\n", "\n" + indent));
		}

		internal static bool Pressed(string caption)
		{
			var tint = GUI.backgroundColor.Equals(Color.white) ? "" : " " + GUI.backgroundColor;
			Print("[" + caption + "]" + tint + (disabled ? " disabled" : ""));
			return !disabled && clicks.Remove(caption);
		}

		internal static T Edited<T>(string label, T value, Func<string, T> parse)
		{
			string edit;
			if (!disabled && edits.TryGetValue(label, out edit))
			{
				edits.Remove(label);
				value = parse(edit);
			}
			Print(label + ": " + value + (disabled ? " disabled" : ""));
			return value;
		}

		internal static void BeginDisabled(bool disabled)
		{
			disabledGroups.Push(disabled);
		}

		internal static void EndDisabled()
		{
			disabledGroups.Pop();
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MenuItemAttribute : Attribute
	{
		public string menuItem;

		public MenuItemAttribute(string itemName, bool isValidateFunction, int priority)
		{
			menuItem = itemName;
		}
	}

	public class Editor
	{
	}

	public class EditorWindow
	{
		internal string title;

		/// <summary>Returns the open window of that type, or opens one.</summary>
		public static EditorWindow GetWindow(Type t, bool utility, string title)
		{
			var window = EditorHost.Windows.Find(w => w.GetType() == t);
			if (window == null)
			{
				window = (EditorWindow)Activator.CreateInstance(t);
				window.title = title;
				EditorHost.Windows.Add(window);
			}
			return window;
		}
	}

	public enum ScriptingImplementation
	{
		Mono2x,
		IL2CPP
	}

	public enum BuildTarget
	{
		StandaloneWindows,
		StandaloneWindows64,
		StandaloneOSXIntel,
		StandaloneOSXIntel64,
		StandaloneOSXUniversal,
		iOS,
		Android,
		WebGL
	}

	public enum BuildTargetGroup
	{
		iOS,
		Android
	}

	[Flags]
	public enum BuildOptions
	{
		Development = 1,
		ShowBuiltPlayer = 2
	}

	public enum StrippingLevel
	{
		Disabled,
		StripAssemblies,
		StripByteCode,
		UseMicroMSCorlib
	}

	public enum MessageType
	{
		Info,
		Warning,
		Error
	}

	public static class EditorUserBuildSettings
	{
		public static bool development { get; set; }
		public static BuildTarget activeBuildTarget { get; set; }
	}

	public static class PlayerSettings
	{
		private static readonly Dictionary<string, int> properties = new Dictionary<string, int>();

		public static StrippingLevel strippingLevel { get; set; }
		public static ColorSpace colorSpace { get; set; }
		public static bool stripEngineCode { get; set; }
		public static bool virtualRealitySupported { get; set; }

		/// <summary>The value kept for that name and group; 0 where none was set.</summary>
		public static int GetPropertyInt(string name, BuildTargetGroup target)
		{
			int value;
			properties.TryGetValue(target + "." + name, out value);
			return value;
		}

		public static void SetPropertyInt(string name, int value, BuildTargetGroup target)
		{
			properties[target + "." + name] = value;
		}

		public static class Android
		{
			public static bool forceSDCardPermission { get; set; }
		}
	}

	public class EditorBuildSettingsScene
	{
		public string path;
		public bool enabled;

		public EditorBuildSettingsScene(string path, bool enabled)
		{
			this.path = path;
			this.enabled = enabled;
		}
	}

	public static class EditorBuildSettings
	{
		public static EditorBuildSettingsScene[] scenes { get; set; } = new EditorBuildSettingsScene[0];
	}

	public static class EditorPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}
	}

	public static class EditorApplication
	{
		public static Action delayCall;
	}

	public static class BuildPipeline
	{
		public static bool isBuildingPlayer
		{
			get { return false; }
		}

		/// <summary>Builds no player: writes a text file at the location that lists what it was given.</summary>
		public static void BuildPlayer(string[] levels, string locationPathName, BuildTarget target, BuildOptions options)
		{
			File.WriteAllText(locationPathName, "target: " + target + "\noptions: " + options + "\nscenes:\n" + string.Join("\n", levels) + "\n");
			Debug.Log("Stand-in build: wrote " + locationPathName + " for " + target);
		}
	}

	public static class EditorStyles
	{
		public static GUIStyle boldLabel { get; } = new GUIStyle("boldLabel");
	}

	public static class EditorGUI
	{
		public static void BeginDisabledGroup(bool disabled)
		{
			EditorHost.BeginDisabled(disabled);
		}

		public static void EndDisabledGroup()
		{
			EditorHost.EndDisabled();
		}
	}

	public static class EditorGUILayout
	{
		public static void BeginVertical(params GUILayoutOption[] options)
		{
			EditorHost.depth++;
		}

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
		{
			EditorHost.depth++;
		}

		public static void EndVertical()
		{
			EditorHost.depth--;
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			EditorHost.depth++;
		}

		public static void EndHorizontal()
		{
			EditorHost.depth--;
		}

		public static void LabelField(string label, GUIStyle style)
		{
			EditorHost.Print(label);
		}

		public static void LabelField(string label, string label2)
		{
			EditorHost.Print(label + ": " + label2);
		}

		public static void HelpBox(string message, MessageType type)
		{
			EditorHost.Print(type + ": " + message);
		}

		public static bool Toggle(string label, bool value)
		{
			return EditorHost.Edited(label, value, bool.Parse);
		}

		public static Enum EnumPopup(string label, Enum selected)
		{
			return EditorHost.Edited(label, selected, text => (Enum)Enum.Parse(selected.GetType(), text, true));
		}
	}
}

/*
 * Does the Unity editor's part for the scripts in src/, so that each job runs from the command
 * line: dotnet run --project example -- <unity project folder> <step>...
 * See the README for the steps.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEditor;

static class Program
{
	/// <summary>
	/// Returns 2 when no folder is given, 1 at the first step that fails (later steps are not run),
	/// and 0 once every step has run; with only a folder given, nothing runs and the result is 0.
	/// </summary>
	static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.Error.WriteLine("usage: <unity project folder> <step>...");
			return 2;
		}
		// Relative paths, including the Assets folder under the project, resolve against this
		// folder for every later step.
		Directory.SetCurrentDirectory(args[0]);
		foreach (var step in args.Skip(1))
		{
			string error;
			try
			{
				error = Run(step);
			}
			catch (Exception e)
			{
				// Steps that run through reflection raise TargetInvocationException, so the inner
				// exception's message is the one that names the cause.
				error = "step '" + step + "' failed: " + (e.InnerException ?? e).Message;
			}
			if (error != null)
			{
				Console.Error.WriteLine(error);
				return 1;
			}
		}
		return 0;
	}

	/// <summary>Runs one step; returns why it can't, or null.</summary>
	static string Run(string step)
	{
		if (step == "repaint")
		{
			EditorHost.Repaint();
			return null;
		}
		int colon = step.IndexOf(':');
		// For "pref:welvano_locale=zh_CN", colon is 4, so kind is "pref" and rest is
		// "welvano_locale=zh_CN"; a step with no colon gives -1, an empty kind and the whole step
		// as rest.
		string kind = colon > 0 ? step.Substring(0, colon) : "", rest = step.Substring(colon + 1);
		int equals = rest.IndexOf('=');
		string name = equals < 0 ? rest : rest.Substring(0, equals), value = equals < 0 ? null : rest.Substring(equals + 1);
		if (kind == "menu")
		{
			if (!EditorHost.Menu(typeof(WELVANO.Tools).Assembly, rest))
				return "no menu item has the path '" + rest + "'";
		}
		else if (kind == "click")
			EditorHost.Click(rest);
		else if (kind == "set" && value != null)
			EditorHost.Set(name, value);
		else if (kind == "pref" && value != null)
			EditorPrefs.SetString(name, value);
		else if (kind == "scene" && value != null)
			EditorBuildSettings.scenes = EditorBuildSettings.scenes.Append(new EditorBuildSettingsScene(name, bool.Parse(value))).ToArray();
		else if (kind == "" && value != null && name.Contains('.'))
			return SetSetting(name, value);
		else
			return "can't read the step '" + step + "'";
		return null;
	}

	/// <summary>Sets a static setting of the stand-in, such as PlayerSettings.Android.forceSDCardPermission.</summary>
	static string SetSetting(string path, string value)
	{
		int dot = path.LastIndexOf('.');
		string className = path.Substring(0, dot), propertyName = path.Substring(dot + 1);
		// Nested types are matched by full name with '+' read as '.', so "PlayerSettings.Android"
		// finds UnityEditor.PlayerSettings+Android.
		var type = typeof(EditorWindow).Assembly.GetTypes().FirstOrDefault(t => t.FullName.Replace('+', '.') == t.Namespace + "." + className);
		var property = type == null ? null : type.GetProperty(propertyName, BindingFlags.Static | BindingFlags.Public);
		if (property == null || !property.CanWrite)
			return "the stand-in has no setting '" + path + "'";
		var propertyType = property.PropertyType;
		// Enums parse ignoring case; other types convert with the invariant culture. A value that
		// can't convert throws, and Main reports it as a failed step.
		property.SetValue(null, propertyType.IsEnum ? Enum.Parse(propertyType, value, true) : Convert.ChangeType(value, propertyType, CultureInfo.InvariantCulture));
		return null;
	}
}

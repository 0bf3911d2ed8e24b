/*
 * Runs a test's body against fresh copies of the stand-in, the project and these tests, so that no
 * static state (the cached target, the window's fields, the settings, the open windows) passes
 * from one test to another, in a new temporary Unity project folder (Game/ with Assets/) that is
 * the current folder while it runs and is deleted afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEditor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELVANO.Tests
{
	static class Fresh
	{
		public static void Run(Action body)
		{
			var root = Path.Combine(Path.GetTempPath(), "welvano-tests-" + Guid.NewGuid().ToString("N"));
			var project = Path.Combine(root, "Game");
			Directory.CreateDirectory(Path.Combine(project, "Assets"));
			var folder = Directory.GetCurrentDirectory();
			var context = new Copies();
			try
			{
				Directory.SetCurrentDirectory(project);
				var type = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location).GetType(body.Method.DeclaringType.FullName, true);
				var method = type.GetMethod(body.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type, true), null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			finally
			{
				Directory.SetCurrentDirectory(folder);
				context.Unload();
				Directory.Delete(root, true);
			}
		}

		public static void Menu(string path)
		{
			Assert.True(EditorHost.Menu(typeof(Tools).Assembly, path), "no menu item has the path " + path);
		}

		/// <summary>What the open windows show in one repaint, and what runs after it prints.</summary>
		public static string Repaint()
		{
			return Printed(EditorHost.Repaint);
		}

		public static string Printed(Action action)
		{
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		public static void Touch(params string[] paths)
		{
			foreach (var path in paths)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, "");
			}
		}

		/// <summary>Loads its own copy of the stand-in and the project; the rest is shared.</summary>
		class Copies : AssemblyLoadContext
		{
			public Copies() : base(true)
			{
			}

			protected override Assembly Load(AssemblyName name)
			{
				return name.Name == "Unity" || name.Name == "WELVANO" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
			}
		}
	}
}

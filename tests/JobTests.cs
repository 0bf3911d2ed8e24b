/*
 * Exercises the SDK Integration window and the PrepareForBuild menu item the way the editor would.
 * Each test runs through Fresh.Run, so the settings, prefs and open windows start empty. A test
 * sets editor state, opens the window by its menu path, queues clicks or edits with EditorHost,
 * and then repaints. A queued click or edit acts only inside the next repaint and is dropped after
 * it, so any check on the settings it writes has to come after that repaint. The checks read each
 * repaint's printed text: one line per control, with buttons showing their tint and disabled flag.
 */
using System.IO;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace WELVANO.Tests
{
	/// <summary>
	/// One test a job, each driving the code as the editor does: the menu items, repaints of the
	/// open window, and the user's clicks and edits queued through the stand-in.
	/// </summary>
	public class JobTests
	{
		const string Window = "Tools/WELVANO GOT/SDK Integration";

		[Fact]
		public void SdkIntegrationOpensTheWindowOnceInTheSavedLocale() => Fresh.Run(() =>
		{
			EditorPrefs.SetString("welvano_locale", "zh_CN");
			Fresh.Menu(Window);
			// The second menu call must not open another window.
			Fresh.Menu(Window);
			Assert.Single(EditorHost.Windows);
			Assert.Contains("[自动配置] red", Fresh.Repaint());

			// Running the menu item again with an unknown saved locale shows English.
			EditorPrefs.SetString("welvano_locale", "fr_FR");
			Fresh.Menu(Window);
			Assert.Contains("[Auto Config] red", Fresh.Repaint());
		});

		[Fact]
		public void BuildSettingsPanelWritesEditsBackAndMatchesTheAndroidBackendToThePackage() => Fresh.Run(() =>
		{
			Fresh.Menu(Window);
			EditorHost.Set("Development Build", "true");
			EditorHost.Set("Color Space", "Linear");
			var shown = Fresh.Repaint();
			Assert.True(EditorUserBuildSettings.development);
			Assert.Equal(ColorSpace.Linear, PlayerSettings.colorSpace);
			Assert.Contains("Warning: The color space is Linear", shown);
			// An out-of-range color space edit leaves the setting at Linear.
			EditorHost.Set("Color Space", "Uninitialized");
			Fresh.Repaint();
			Assert.Equal(ColorSpace.Linear, PlayerSettings.colorSpace);

			// With the Android target, an IL2CPP backend and no wrapper files in the project, the
			// window reports that the package is not for IL2CPP.
			EditorUserBuildSettings.activeBuildTarget = BuildTarget.Android;
			PlayerSettings.SetPropertyInt("ScriptingBackend", (int)ScriptingImplementation.IL2CPP, BuildTargetGroup.Android);
			shown = Fresh.Repaint();
			Assert.Contains("Script Backend: IL2CPP", shown);
			Assert.Contains("Error: This SDK package is not for Android IL2CPP", shown);
			Assert.Contains("[Auto Config] red", shown);
		});

		[Fact]
		public void AutoConfigWritesTheRecommendedSettingsForTheAndroidPackage() => Fresh.Run(() =>
		{
			// These two wrapper files make the window expect IL2CPP as the Android backend.
			Fresh.Touch("Assets/WELVANO/Libs/WELVANOWrapper_Android_IL2CPP.dll", "Assets/WELVANO/Libs/WELVANOWrapper_Android_IL2CPP.XML");
			EditorUserBuildSettings.activeBuildTarget = BuildTarget.Android;
			PlayerSettings.strippingLevel = StrippingLevel.StripByteCode;
			PlayerSettings.stripEngineCode = true;
			Fresh.Menu(Window);
			Assert.Contains("Error: This SDK package is for Android IL2CPP", Fresh.Repaint());

			EditorHost.Click("Auto Config");
			Fresh.Repaint();
			Assert.Equal((int)ScriptingImplementation.IL2CPP, PlayerSettings.GetPropertyInt("ScriptingBackend", BuildTargetGroup.Android));
			Assert.Equal(StrippingLevel.Disabled, PlayerSettings.strippingLevel);
			Assert.True(EditorUserBuildSettings.development);
			Assert.False(PlayerSettings.stripEngineCode);
			// Once everything matches, the next repaint shows the disabled green Done button in
			// place of Auto Config.
			var shown = Fresh.Repaint();
			Assert.DoesNotContain("Auto Config", shown);
			Assert.Contains("[Done] green disabled", shown);
		});

		[Fact]
		public void PluginsPanelFindsTheTargetAndListsTheMissingLibraries() => Fresh.Run(() =>
		{
			Fresh.Menu(Window);
			var shown = Fresh.Repaint();
			// The trailing newline pins the name to plain Windows, the result for the default
			// StandaloneWindows target with no files present.
			Assert.Contains("Build Target: Windows\n", shown);
			Assert.Contains("Assets/Plugins/x86_64/welvano.dll", shown);
			Assert.Contains("Assets/WELVANO/Libs/WELVANOWrapper_Windows.XML", shown);
			Assert.Contains("[Refresh]", shown);

			// The Vive wrapper is found with its XML under Assets/Vive, while the native
			// welvano.dll is still absent.
			Fresh.Touch("Assets/WELVANO/Libs/WELVANOWrapper_Windows_Vive.dll", "Assets/Vive/WELVANOWrapper_Windows_Vive.XML");
			EditorUserBuildSettings.activeBuildTarget = BuildTarget.StandaloneWindows64;
			shown = Fresh.Repaint();
			Assert.Contains("Build Target: Windows_Vive", shown);
			Assert.Contains("Managed Plugins: True", shown);
			Assert.Contains("Native Plugins: False", shown);

			EditorUserBuildSettings.activeBuildTarget = BuildTarget.WebGL;
			Assert.Contains("[Platform not supported] red", Fresh.Repaint());
		});

		[Fact]
		public void BuildHereBuildsTheWindowsPlayerAndIOSShowsTheBuildTip() => Fresh.Run(() =>
		{
			Fresh.Touch("Assets/Plugins/x86/welvano.dll", "Assets/Plugins/x86_64/welvano.dll",
				"Assets/WELVANO/Libs/WELVANOWrapper_Windows.dll", "Assets/WELVANO/Libs/WELVANOWrapper_Windows.XML",
				"Assets/Plugins/iOS/WelvanoTools.mm", "Assets/Plugins/iOS/WelvanoTools.h", "Assets/WELVANO/Libs/WELVANOWrapper_IOS.dll");
			EditorUserBuildSettings.development = true;
			// The disabled scene must not reach the build.
			EditorBuildSettings.scenes = new[] { new EditorBuildSettingsScene("Assets/Main.unity", true), new EditorBuildSettingsScene("Assets/Off.unity", false) };
			Fresh.Menu(Window);
			EditorHost.Click("Build here");
			Fresh.Repaint();
			// The player is written under the project folder and named after it; Fresh names that
			// folder Game.
			var player = File.ReadAllText("WELVANO_Builds/Windows/Game.exe");
			Assert.Contains("Development", player);
			Assert.Contains("Assets/Main.unity", player);
			Assert.DoesNotContain("Assets/Off.unity", player);

			EditorUserBuildSettings.activeBuildTarget = BuildTarget.iOS;
			var shown = Fresh.Repaint();
			Assert.Contains("This player can't be built from here", shown);
			Assert.DoesNotContain("Build here", shown);
		});

		[Fact]
		public void PrepareForBuildAppliesTheSettingsOnAndroid() => Fresh.Run(() =>
		{
			EditorUserBuildSettings.activeBuildTarget = BuildTarget.Android;
			PlayerSettings.strippingLevel = StrippingLevel.StripAssemblies;
			PlayerSettings.SetPropertyInt("ScriptingBackend", (int)ScriptingImplementation.IL2CPP, BuildTargetGroup.Android);
			// Runs without opening the window; its console output is captured so the numbered step
			// list can be checked.
			var log = Fresh.Printed(() => Fresh.Menu("WELVANO/Tools/PrepareForBuild"));
			Assert.True(EditorUserBuildSettings.development);
			Assert.Equal(StrippingLevel.Disabled, PlayerSettings.strippingLevel);
			// With no wrapper files in the project, an IL2CPP Android backend is set back to
			// Mono2x.
			Assert.Equal((int)ScriptingImplementation.Mono2x, PlayerSettings.GetPropertyInt("ScriptingBackend", BuildTargetGroup.Android));
			Assert.True(PlayerSettings.Android.forceSDCardPermission);
			Assert.Contains("1. Write Access -> External (SDCard)", log);
		});
	}
}

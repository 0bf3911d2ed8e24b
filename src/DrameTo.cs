/*
 * An editor window that checks whether the project is set up for a profiling build, shows each
 * relevant setting as an editable control on every repaint and writes the control's value straight
 * back to the settings. OnGUI draws three panels in a fixed order: build settings, plugin
 * presence, then the start-build panel. The first two set the static flags bBuildSettingsDone and
 * bPluginsDone, which the third reads in the same pass, so that order must stay. Settings APIs
 * that some engine versions lack (scripting backend, engine-code stripping) are reached through
 * reflection and cached in lazily filled fields. AutoConfig applies the recommended values in one
 * step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEditor;
using DrameTo.Local;

namespace WELVANO
{
	public class DrameTo : EditorWindow
	{
		/// <summary>
		/// Local mirror of the backend choice. Unknown remains when the backend was never read
		/// (reflection failed, or the target is neither iOS nor Android), and the build-settings
		/// check treats Unknown as acceptable.
		/// </summary>
		enum ScriptBackend
		{
			Mono2x,
			IL2CPP,
			Unknown
		}

		/// <summary>
		/// Seeds the static fields before the window opens, then restores the saved locale, which
		/// defaults to en_US.
		/// </summary>
		[MenuItem("Tools/WELVANO GOT/SDK Integration", false, 6)]
		public static void ShowWELVANOChecker()
		{
			// Init
			eWELVANOTarget = WELVANOTools.Target;
			eStrippingLevel = PlayerSettings.strippingLevel;
			bDevelopmentBuild = EditorUserBuildSettings.development;
			eColorSpace = PlayerSettings.colorSpace;
			EditorWindow.GetWindow(typeof(DrameTo), false, "WELVANOTools");

			// Locale
			Localization.eLocale eLocale = Localization.eLocale.en_US;
			string localePreference = EditorPrefs.GetString("welvano_locale", "en_US");

			// Enum.Parse throws on a stored name that is not in eLocale, including an empty
			// string; the empty catch keeps en_US in that case.
			try
			{
				eLocale = (Localization.eLocale)Enum.Parse(typeof(Localization.eLocale), localePreference);
			}
			catch (Exception)
			{
			}

			Localization.Instance.SetLocale(eLocale);
		}


		/// <summary>
		/// Built on first use, which happens inside OnGUI, and reused afterwards; the zeroed margin
		/// lets the stacked panels sit flush against each other.
		/// </summary>
		GUIStyle _textAreaStyle = null;
		GUIStyle textAreaStyle
		{
			get
			{
				if (_textAreaStyle == null)
				{
					_textAreaStyle = new GUIStyle("textField");
					_textAreaStyle.margin = new RectOffset(0, 0, 0, 0);
				}
				return _textAreaStyle;
			}
		}

		/// <summary>
		/// Assigned only in CheckBuildSettingsGUI for iOS or Android_IL2CPP targets on matching
		/// versions. Until then it stays null, and AutoConfig skips the stripEngineCode reset.
		/// </summary>
		private static PropertyInfo bStripEngineCodeProperty = null;

		private static Vector2 scrollPosition = Vector2.zero;

		/// <summary>
		/// Static, so it survives repaints. When the value read back matches neither IL2CPP nor
		/// Mono2x, the previous choice stays in place.
		/// </summary>
		private static ScriptBackend eScriptBackend = ScriptBackend.Unknown;

		/// <summary>
		/// Unsupported, together with the null lists below, forces the first plugin check to run.
		/// </summary>
		private WELVANOTarget lastTarget = WELVANOTarget.Unsupported;
		private List<string> lostNativeLib = null;
		private List<string> lostManagedLib = null;

		private static WELVANOTarget eWELVANOTarget = WELVANOTarget.Unsupported;
		private static StrippingLevel eStrippingLevel = StrippingLevel.Disabled;
		private static ColorSpace eColorSpace = UnityEngine.ColorSpace.Gamma;
		private static bool bStripEngineCode = false;
		private static bool bDevelopmentBuild = false;
		private static bool bNativeLibIncluded = false;
		private static bool bManagedLibIncluded = false;
		private static bool bBuildSettingsDone = false;
		private static bool bPluginsDone = false;
		private static string welvanoKey = "";

		#region format that matched in many platform
		private static System.Type _scriptingImplementation_Type = null;
		private static System.Type ScriptingImplementation_Type
		{
			get {
				// Looks up the enum by name in the editor assembly. A null result is not cached,
				// so the lookup is retried on each access, and every backend step is skipped while
				// it stays null.
				if (_scriptingImplementation_Type == null) _scriptingImplementation_Type = System.Reflection.Assembly.GetAssembly(typeof(Editor)).GetType("UnityEditor.ScriptingImplementation");
				return _scriptingImplementation_Type;
			}
		}
		#endregion

		#region GetPropertyInt cache
		private System.Reflection.MethodInfo _getPropertyInt_Method = null;
		private System.Reflection.MethodInfo GetPropertyInt_Method
		{
			get
			{
				// Matches the overload (string name, BuildTargetGroup); it is null if this editor
				// has no such overload.
				if (_getPropertyInt_Method == null) _getPropertyInt_Method = typeof(PlayerSettings).GetMethod("GetPropertyInt", new System.Type[] { typeof(string), typeof(BuildTargetGroup) });
				return _getPropertyInt_Method;
			}
		}
		#endregion

		#region SetPropertyInt cache
		/// <summary>
		/// Static because AutoConfig is static; it matches (string name, int value,
		/// BuildTargetGroup).
		/// </summary>
		private static System.Reflection.MethodInfo _setPropertyInt_Method = null;
		private static System.Reflection.MethodInfo SetPropertyInt_Method {
			get {
				if (_setPropertyInt_Method == null) _setPropertyInt_Method = typeof(PlayerSettings).GetMethod("SetPropertyInt", new System.Type[] { typeof(string), typeof(int), typeof(BuildTargetGroup) });
				return _setPropertyInt_Method;
			}
		}

		#endregion

		#region auto config method
		/// <summary>
		/// Disables stripping, enables a development build and clears stripEngineCode once that
		/// property has been found. For Android it picks the backend that matches the package:
		/// IL2CPP for Android_IL2CPP, Mono2x for the other Android targets. It leaves the iOS
		/// backend and the color space untouched.
		/// </summary>
		public static void AutoConfig()
		{
			eWELVANOTarget = WELVANOTools.Target;
			PlayerSettings.strippingLevel = StrippingLevel.Disabled;
			EditorUserBuildSettings.development = true;
			if (bStripEngineCodeProperty != null) {
				bStripEngineCodeProperty.SetValue(null, false, null);
			}

			if (WELVANOTools.IsAndroidTarget(eWELVANOTarget))
			{
                if (SetPropertyInt_Method != null && ScriptingImplementation_Type != null) {
					if (eWELVANOTarget != WELVANOTarget.Android_IL2CPP)
						SetPropertyInt_Method.Invoke (null, new object[] {"ScriptingBackend", (int)System.Enum.Parse (ScriptingImplementation_Type, "Mono2x", true), BuildTargetGroup.Android });
					else
						SetPropertyInt_Method.Invoke (null, new object[] {"ScriptingBackend", (int)System.Enum.Parse (ScriptingImplementation_Type, "IL2CPP", true), BuildTargetGroup.Android });
				}
			}
		}
		#endregion

		#region GUI of build settings
		/// <summary>
		/// Each control reads the live setting, shows it and writes the value back on every
		/// repaint, even when it is unchanged. At the end the method derives bBuildSettingsDone
		/// from the values seen in this pass.
		/// </summary>
		void CheckBuildSettingsGUI()
		{
			eWELVANOTarget = WELVANOTools.Target;
			EditorGUILayout.BeginVertical(textAreaStyle, GUILayout.MinHeight(10));
			{
				EditorGUILayout.LabelField("Build Settings", EditorStyles.boldLabel);

				// The prefix test covers 5.x and 20xx editors. iOS on other versions only gets the
				// legacy-mono tip, unless the version starts with 4.7.
				if (WELVANOTools.IsIPhoneTarget(eWELVANOTarget) && (Application.unityVersion.StartsWith("5") || Application.unityVersion.StartsWith("20")))
				{
					if (ScriptingImplementation_Type != null && SetPropertyInt_Method != null && GetPropertyInt_Method != null)
					{
						int il2cppIndex = (int)System.Enum.Parse(ScriptingImplementation_Type, "IL2CPP", true);
						int mono2xIndex = (int)System.Enum.Parse(ScriptingImplementation_Type, "Mono2x", true);

						object obj = GetPropertyInt_Method.Invoke(null, new object[] { "ScriptingBackend", BuildTargetGroup.iOS });
						if (obj != null)
						{
							// The boxed enum is converted to an int through its string form.
							int val = int.Parse(obj.ToString());
							if (val == il2cppIndex)
								eScriptBackend = ScriptBackend.IL2CPP;
							else if (val == mono2xIndex)
								eScriptBackend = ScriptBackend.Mono2x;
							eScriptBackend = (ScriptBackend)EditorGUILayout.EnumPopup("Script Backend", eScriptBackend);


							int toSet = 0;
							if (eScriptBackend == ScriptBackend.IL2CPP)
								toSet = il2cppIndex;
							else if (eScriptBackend == ScriptBackend.Mono2x)
								toSet = mono2xIndex;
							// The popup's choice is written back immediately, so the user's edit
							// takes effect in the same repaint.
							SetPropertyInt_Method.Invoke(null, new object[] { "ScriptingBackend", toSet, BuildTargetGroup.iOS });
							// The tip appears only on 5.0 and 5.1 editors and only for a
							// non-Mono2x backend.
							if (eScriptBackend != ScriptBackend.Mono2x && (Application.unityVersion.StartsWith("5.0") || Application.unityVersion.StartsWith("5.1")))
							{
								EditorGUILayout.HelpBox(Localization.Instance.Get("Recommend mono legacy"), MessageType.Info);
							}
						}
					}
				}
				else if (WELVANOTools.IsIPhoneTarget(eWELVANOTarget) && !Application.unityVersion.StartsWith("4.7"))
				{
					EditorGUILayout.HelpBox(Localization.Instance.Get("Recommend mono legacy"), MessageType.Info);
				}

				if (WELVANOTools.IsAndroidTarget(eWELVANOTarget) && (Application.unityVersion.StartsWith("5") || Application.unityVersion.StartsWith("20")))
				{
					if (ScriptingImplementation_Type != null && SetPropertyInt_Method != null && GetPropertyInt_Method != null)
					{
						int il2cppIndex = (int)System.Enum.Parse(ScriptingImplementation_Type, "IL2CPP", true);
						int mono2xIndex = (int)System.Enum.Parse(ScriptingImplementation_Type, "Mono2x", true);

						object obj = GetPropertyInt_Method.Invoke(null, new object[] { "ScriptingBackend", BuildTargetGroup.Android });
						if (obj != null)
						{
							int val = int.Parse(obj.ToString());
							if (val == il2cppIndex)
								eScriptBackend = ScriptBackend.IL2CPP;
							else if (val == mono2xIndex)
								eScriptBackend = ScriptBackend.Mono2x;
							eScriptBackend = (ScriptBackend)EditorGUILayout.EnumPopup("Script Backend", eScriptBackend);

							int toSet = 0;
							if (eScriptBackend == ScriptBackend.IL2CPP)
								toSet = il2cppIndex;
							else if (eScriptBackend == ScriptBackend.Mono2x)
								toSet = mono2xIndex;
							SetPropertyInt_Method.Invoke(null, new object[] { "ScriptingBackend", toSet, BuildTargetGroup.Android });

							// Backend and package must agree. For example, IL2CPP with an Android
							// target shows "not for android il2cpp", while Mono2x with
							// Android_IL2CPP shows "is for android il2cpp".
							if (eScriptBackend == ScriptBackend.IL2CPP)
							{
								if (eWELVANOTarget == WELVANOTarget.Android_IL2CPP)
								{
									EditorGUILayout.HelpBox(Localization.Instance.Get("Recommend mono"), MessageType.Info);
								}
								else if (eWELVANOTarget == WELVANOTarget.Android)
								{
									EditorGUILayout.HelpBox(Localization.Instance.Get("Package is not for android il2cpp"), MessageType.Error);
								}
								else if (eWELVANOTarget != WELVANOTarget.Android_IL2CPP && eWELVANOTarget != WELVANOTarget.Unsupported)
								{
									EditorGUILayout.HelpBox(Localization.Instance.Get("Android il2cpp vr is not supported"), MessageType.Error);
								}
							}
							else
							{
								if (eWELVANOTarget == WELVANOTarget.Android_IL2CPP)
								{
									EditorGUILayout.HelpBox(Localization.Instance.Get("Package is for android il2cpp"), MessageType.Error);
								}
							}
						}
					}
				}
				else if (eWELVANOTarget == WELVANOTarget.Android_IL2CPP)
				{
					EditorGUILayout.HelpBox(Localization.Instance.Get("Package is for android il2cpp"), MessageType.Error);
				}
				if ((WELVANOTools.IsIPhoneTarget(eWELVANOTarget) || eWELVANOTarget == WELVANOTarget.Android_IL2CPP) && (Application.unityVersion.StartsWith("5") || Application.unityVersion.StartsWith("20")))
				{
					// The property is fetched again on every repaint. Its toggle appears only
					// while the backend is IL2CPP, so bStripEngineCode otherwise keeps its last
					// value, which starts as false.
					bStripEngineCodeProperty = typeof(PlayerSettings).GetProperty("stripEngineCode");
					if (eScriptBackend == ScriptBackend.IL2CPP && bStripEngineCodeProperty != null) {
						bStripEngineCode = (bool)bStripEngineCodeProperty.GetValue (null, null);
						bStripEngineCode = EditorGUILayout.Toggle ("Strip Engine Code", bStripEngineCode);
						bStripEngineCodeProperty.SetValue (null, bStripEngineCode, null);
						if (bStripEngineCode) {
							EditorGUILayout.HelpBox (Localization.Instance.Get ("Strip Engine Code Disable"), MessageType.Error);
						}
					}
				}

				// Stripping level is neither shown nor written for Android_IL2CPP, so
				// eStrippingLevel keeps its previous value there.
				if (eWELVANOTarget != WELVANOTarget.Android_IL2CPP)
				{
					eStrippingLevel = PlayerSettings.strippingLevel;
					eStrippingLevel = (StrippingLevel)EditorGUILayout.EnumPopup("Stripping Disabled", eStrippingLevel);
					PlayerSettings.strippingLevel = eStrippingLevel;
					if (eStrippingLevel != StrippingLevel.Disabled)
					{
						EditorGUILayout.HelpBox(Localization.Instance.Get("Stripping Disable"), MessageType.Error);
					}
				}
				bDevelopmentBuild = EditorUserBuildSettings.development;
				bDevelopmentBuild = EditorGUILayout.Toggle("Development Build", bDevelopmentBuild);
				EditorUserBuildSettings.development = bDevelopmentBuild;
				if (!bDevelopmentBuild)
				{
					EditorGUILayout.HelpBox(Localization.Instance.Get("Development Build Enable"), MessageType.Error);
				}

				// Example: with a development build, Mono2x and Disabled stripping the result is
				// true. IL2CPP with stripEngineCode on gives false. With Unknown, only the
				// development-build flag counts.
				bBuildSettingsDone = bDevelopmentBuild && (eScriptBackend == ScriptBackend.Unknown || (eScriptBackend == ScriptBackend.Mono2x && eStrippingLevel == StrippingLevel.Disabled) || (eScriptBackend == ScriptBackend.IL2CPP && bStripEngineCode == false));
				// Android adds one more rule: the backend must match the package, meaning Mono2x
				// or Unknown for the plain Android targets and IL2CPP for Android_IL2CPP.
				if (WELVANOTools.IsAndroidTarget(eWELVANOTarget))
				{
					if (eWELVANOTarget != WELVANOTarget.Android_IL2CPP)
					{
						bBuildSettingsDone = bBuildSettingsDone && (eScriptBackend == ScriptBackend.Mono2x || eScriptBackend == ScriptBackend.Unknown);
					}
					else {
						bBuildSettingsDone = bBuildSettingsDone && (eScriptBackend == ScriptBackend.IL2CPP);
					}
				}
				// The color-space control appears only for the Windows targets and only on
				// versions that do not start with "201".
				if (!Application.unityVersion.StartsWith("201"))
				{
					if (eWELVANOTarget == WELVANOTarget.Windows || eWELVANOTarget == WELVANOTarget.Windows_Deepoon || eWELVANOTarget == WELVANOTarget.Windows_Oculus || eWELVANOTarget == WELVANOTarget.Windows_Vive || eWELVANOTarget == WELVANOTarget.Windows_ThreeGlasses)
					{
						eColorSpace = (ColorSpace)EditorGUILayout.EnumPopup("Color Space", PlayerSettings.colorSpace);
						// Choosing Uninitialized is ignored so that it never reaches
						// PlayerSettings.
						if (eColorSpace != UnityEngine.ColorSpace.Uninitialized)
							PlayerSettings.colorSpace = eColorSpace;
						if (PlayerSettings.colorSpace == UnityEngine.ColorSpace.Linear)
						{
							EditorGUILayout.HelpBox(Localization.Instance.Get("Gamma Tip"), MessageType.Warning);
						}
					}
				}
				if (WELVANOTools.IsAndroidTarget(eWELVANOTarget))
				{
					// Forced on every repaint with no control to turn it off; the warning explains
					// why.
					PlayerSettings.Android.forceSDCardPermission = true;
					EditorGUILayout.HelpBox(Localization.Instance.Get("Write Access Tip"), MessageType.Warning);
				}

				// Auto Config appears only while settings are incomplete. The background color is
				// reset to white so later controls are not tinted.
				if (!bBuildSettingsDone) {
					GUI.backgroundColor = Color.red;
					if (GUILayout.Button (Localization.Instance.Get ("Auto Config")))
					{
						AutoConfig ();
					}
					GUI.backgroundColor = Color.white;
				}
				else {
					WELVANOTools.ShowDisabledDone();
				}
							
			}
			EditorGUILayout.EndVertical();

		}
		#endregion
		/// <summary>
		/// Shows whether the target's plugins are present and sets bPluginsDone from the lists of
		/// missing native and managed libraries.
		/// </summary>
		void CheckPluginsSettingsGUI()
		{
			eWELVANOTarget = WELVANOTools.Target;

			EditorGUILayout.BeginVertical(textAreaStyle, GUILayout.MinHeight(10));
			{
				EditorGUILayout.LabelField("Plugins Settings", EditorStyles.boldLabel);


				EditorGUILayout.LabelField("Build Target", eWELVANOTarget.ToString()); 

				if (eWELVANOTarget == WELVANOTarget.Unsupported)
				{
					GUI.backgroundColor = Color.red;
					GUILayout.Button(Localization.Instance.Get("Platform not supported"));
					GUI.backgroundColor = Color.white;
					// The vertical group must be closed before the early return, or the layout
					// Begin/End calls would not pair up. No plugins are ready for this target.
					bPluginsDone = false;
					EditorGUILayout.EndVertical();
					return;
				}

				// The lists are cached per window and rebuilt only on first use, after Refresh, or
				// when the target changes (for example, Android to Windows).
				if (this.lostNativeLib == null || this.lostManagedLib == null || this.lastTarget != eWELVANOTarget)
				{
					this.lostNativeLib = WELVANOTools.CheckNativePlugin(eWELVANOTarget);
					this.lostManagedLib = WELVANOTools.CheckManagedPlugin(eWELVANOTarget);
					this.lastTarget = eWELVANOTarget;
				}
				// A list counts as included only when it is non-null and empty.
				bNativeLibIncluded = (this.lostNativeLib != null && this.lostNativeLib.Count == 0);
				// The disabled group turns the toggles into read-only indicators.
				EditorGUI.BeginDisabledGroup(true);
				EditorGUILayout.Toggle("Native Plugins", bNativeLibIncluded);
				if (!bNativeLibIncluded)
				{
					StringBuilder nativeMessage = new StringBuilder("Lost native library(ies) :");
					for (int i = 0, size = lostNativeLib.Count; i < size; i++)
					{
						nativeMessage.Append("\n").Append(lostNativeLib[i]);
					}
					EditorGUILayout.HelpBox(nativeMessage.ToString(), MessageType.Error);
				}
				EditorGUI.EndDisabledGroup();

				bManagedLibIncluded = (this.lostManagedLib != null && this.lostManagedLib.Count == 0);
				EditorGUI.BeginDisabledGroup(true);
				EditorGUILayout.Toggle("Managed Plugins", bManagedLibIncluded);
				if (!bManagedLibIncluded)
				{
					StringBuilder managedMessage = new StringBuilder("Lost managed library(ies) :");
					for (int i = 0, size = lostManagedLib.Count; i < size; i++)
					{
						managedMessage.Append("\n").Append(lostManagedLib[i]);
					}
					EditorGUILayout.HelpBox(managedMessage.ToString(), MessageType.Error);
				}
				EditorGUI.EndDisabledGroup();

				// The Refresh button is drawn while any library is missing. Clearing both lists
				// makes the next repaint check again.
				if ((!bNativeLibIncluded || !bManagedLibIncluded) && GUILayout.Button(Localization.Instance.Get("Refresh")))
				{
					this.lostNativeLib = null;
					this.lostManagedLib = null;

				}

				bPluginsDone = bNativeLibIncluded && bManagedLibIncluded;

				if (!bPluginsDone) {
					GUI.backgroundColor = Color.red;
					// The click result is ignored; the red button serves as a visible banner.
					GUILayout.Button (Localization.Instance.Get ("Reimport Tip"));
					GUI.backgroundColor = Color.white;
				}
				else {
					WELVANOTools.ShowDisabledDone ();
				}	


			}
			EditorGUILayout.EndVertical();

		}


		void ShowManualStepsGUI()
		{
			{
				EditorGUILayout.BeginVertical(textAreaStyle, GUILayout.MinHeight(10));
				{
					EditorGUILayout.LabelField("Manual Steps", EditorStyles.boldLabel);
					GUILayout.Label(Localization.Instance.Get("Follow Step Tip"));
				}

				EditorGUILayout.EndVertical();
			}
		}

		/// <summary>
		/// Shows one of three states. If both checks passed but canBuild is false, it shows a tip.
		/// If both passed and canBuild is true, it offers a build button. Otherwise it shows a red
		/// not-ready banner.
		/// </summary>
		void ShowStartBuildGUI(bool canBuild)
		{
			EditorGUILayout.BeginVertical(textAreaStyle, GUILayout.MinHeight(10));
			{
				EditorGUILayout.LabelField("Start Build", EditorStyles.boldLabel);
				if (!canBuild && bBuildSettingsDone && bPluginsDone)
				{
					GUILayout.Label(Localization.Instance.Get("Build Tip"));
				}
				else if(bBuildSettingsDone && bPluginsDone)
				{
					EditorGUILayout.BeginVertical();
					{
						EditorGUILayout.BeginHorizontal();
						GUILayout.Label(Localization.Instance.Get("Manual Build Tip"));
						if (GUILayout.Button(Localization.Instance.Get("Build here")))
						{
							if (!BuildPipeline.isBuildingPlayer)
							{
								// Queued through delayCall so the build starts after this GUI pass
								// instead of inside it. It is skipped while a player build is
								// already running.
								EditorApplication.delayCall += WELVANOTools.BuildWELVANOPlayer;
							}
						}
						EditorGUILayout.EndHorizontal();
						GUILayout.Label(Localization.Instance.Get("Player Folder Tip"));
					}
					EditorGUILayout.EndVertical();
				}
				else {
					GUI.backgroundColor = Color.red;
					GUILayout.Button(Localization.Instance.Get("Not Ready Tip"));
					GUI.backgroundColor = Color.white;
				}

				GUILayout.Space(5);
			}
			EditorGUILayout.EndVertical();
		}

		
		/// <summary>
		/// The scroll position is static, so it persists between repaints and is shared by every
		/// open instance of this window.
		/// </summary>
		void OnGUI()
		{
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);
			{
				EditorGUILayout.LabelField("Configuration", EditorStyles.boldLabel);
				EditorGUILayout.BeginHorizontal();
				{
					GUILayout.Space(5);
					EditorGUILayout.BeginVertical();
					{
						CheckBuildSettingsGUI();
						GUILayout.Space(5);
						CheckPluginsSettingsGUI();
						GUILayout.Space(5);
						ShowStartBuildGUI(WELVANOTools.CanBuildWELVANOPlayer());
					}
					EditorGUILayout.EndVertical();
						
				}
				GUILayout.Space(5);
				EditorGUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
		}
	}
}

/*
 * Editor-side helper that works out which SDK variant the project is set up for, checks that the
 * variant's plugin files are in the project, and builds a development player into a per-variant
 * folder. The Target property drives everything: it reads the active build target, then picks a
 * variant. When an assembly whose name contains WELVANOLib is loaded, only the two plain platforms
 * are possible; otherwise it tests which variant's managed wrapper files exist, in a fixed
 * priority order. Three static tables map each variant to its native files, managed files and
 * output extension, and CheckManagedPlugin can rewrite entries in the managed table when a file
 * has moved. The chosen variant is cached until the active build target changes.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using DrameTo.Local;

namespace WELVANO
{
    internal static class WELVANOTools
    {
        /// <summary>
        /// Cached detection result; null means it must be recomputed, which Target forces whenever
        /// the active build target differs from _buildTarget.
        /// </summary>
        private static WELVANOTarget? _target;
        /// <summary>
        /// Build target that the cached _target was computed for, used to notice platform switches.
        /// </summary>
        private static BuildTarget? _buildTarget;
        /// <summary>
        /// Cached result of the assembly scan in CheckGotSdk; once set it is never cleared, so the
        /// scan runs only once.
        /// </summary>
        private static bool? _gotSdk;

        /// <summary>
        /// Native plugin files per variant, read by CheckNativePlugin and GetNeededFile4Tartget.
        /// Several Android variants list no native files, so they pass the native check trivially;
        /// the .bundle entries name directories, which CheckNativePlugin accepts as present.
        /// </summary>
        private static readonly Dictionary<WELVANOTarget, List<string>> nativeLibPath4Target = new Dictionary<WELVANOTarget, List<string>> {
            { WELVANOTarget.Android, new List<string> {
                "Assets/Plugins/Android/libs/x86/libuwa.so",
                "Assets/Plugins/Android/libs/armeabi-v7a/libuwa.so"
            }},
            { WELVANOTarget.Android_IL2CPP, new List<string> { } },
            { WELVANOTarget.Android_GoogleCardboard, new List<string> { } },
            { WELVANOTarget.Android_MiVR, new List<string> { } },
            { WELVANOTarget.Android_PicoVR, new List<string> { } },
            { WELVANOTarget.Android_Oculus, new List<string> { } },

            { WELVANOTarget.Windows, new List<string> {
                "Assets/Plugins/x86/welvano.dll",
                "Assets/Plugins/x86_64/welvano.dll"
            }},
            { WELVANOTarget.Windows_Oculus, new List<string> {
                "Assets/Plugins/x86/welvano.dll",
                "Assets/Plugins/x86_64/welvano.dll"
            }},
            { WELVANOTarget.Windows_Deepoon, new List<string> {
                "Assets/Plugins/x86/welvano.dll",
                "Assets/Plugins/x86_64/welvano.dll"
            }},
            { WELVANOTarget.Windows_Vive, new List<string> {
                "Assets/Plugins/x86/welvano.dll",
                "Assets/Plugins/x86_64/welvano.dll"
            }},
            { WELVANOTarget.Windows_ThreeGlasses, new List<string> {
                "Assets/Plugins/x86/welvano.dll",
                "Assets/Plugins/x86_64/welvano.dll"
            }},


            { WELVANOTarget.iPhone_Default, new List<string> {
                "Assets/Plugins/iOS/libulua.a",
                "Assets/Plugins/iOS/WelvanoTools.mm",
                "Assets/Plugins/iOS/WelvanoTools.h",
                "Assets/Plugins/iOS/WelvanoAppController.mm"
            }},
            { WELVANOTarget.iPhone_SLua, new List<string> {
                "Assets/Plugins/iOS/WelvanoTools.mm",
                "Assets/Plugins/iOS/WelvanoTools.h",
                "Assets/Plugins/iOS/WelvanoAppController.mm"
            }},
            { WELVANOTarget.iPhone_ULua, new List<string> {
                "Assets/Plugins/iOS/WelvanoTools.mm",
                "Assets/Plugins/iOS/WelvanoTools.h",
                "Assets/Plugins/iOS/WelvanoAppController.mm"
            }},
            { WELVANOTarget.iPhone_ToLua, new List<string> {
                "Assets/Plugins/iOS/WelvanoTools.mm",
                "Assets/Plugins/iOS/WelvanoTools.h",
                "Assets/Plugins/iOS/WelvanoAppController.mm"
            }},
            { WELVANOTarget.IOS, new List<string> {
                "Assets/Plugins/iOS/WelvanoTools.mm",
                "Assets/Plugins/iOS/WelvanoTools.h"
            }},

            { WELVANOTarget.OSX, new List<string> {
                "Assets/Plugins/welvano.bundle",
                "Assets/Plugins/ulua.bundle"
            }},
            { WELVANOTarget.OSX_ULua, new List<string> {
                "Assets/Plugins/welvano.bundle",
                "Assets/Plugins/ulua.bundle"
            }},
            { WELVANOTarget.OSX_ToLua, new List<string> {
                "Assets/Plugins/welvano.bundle"
            }},
            { WELVANOTarget.OSX_SLua, new List<string> {
                "Assets/Plugins/welvano.bundle"
            }}
        };

        /// <summary>
        /// Managed wrapper files per variant. Target also uses this table to detect the variant: a
        /// variant counts as set up when every path listed here exists. CheckManagedPlugin may
        /// replace an entry with a path found elsewhere under Assets, so the contents can differ
        /// from these literals during a session.
        /// </summary>
        private static readonly Dictionary<WELVANOTarget, List<string>> managedLibPath4Target = new Dictionary<WELVANOTarget, List<string>> {
            { WELVANOTarget.Android, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Android.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Android.XML"
            }},
            { WELVANOTarget.Android_IL2CPP, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_IL2CPP.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_IL2CPP.XML"
            }},
            { WELVANOTarget.Android_GoogleCardboard, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_GoogleCardboard.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_GoogleCardboard.XML"
            }},
            { WELVANOTarget.Android_Oculus, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_Oculus.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_Oculus.XML"
            }},
            { WELVANOTarget.Android_MiVR, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_MiVR.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_MiVR.XML"
            }},
            { WELVANOTarget.Android_PicoVR, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_PicoVR.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Android_PicoVR.XML"
            }},


            { WELVANOTarget.Windows, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows.XML"
            }},
            { WELVANOTarget.Windows_Oculus, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows_Oculus.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows_Oculus.XML"
            }},
            { WELVANOTarget.Windows_Deepoon, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows_Deepoon.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows_Deepoon.XML"
            }},
            { WELVANOTarget.Windows_ThreeGlasses, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows_ThreeGlasses.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows_ThreeGlasses.XML"
            }},
            { WELVANOTarget.Windows_Vive, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows_Vive.dll",
                "Assets/WELVANO/Libs/WELVANOWrapper_Windows_Vive.XML"
            }},


            { WELVANOTarget.iPhone_Default, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_iPhone_Default.dll",
            }},
            { WELVANOTarget.iPhone_ULua, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_iPhone_ULua.dll",
            }},
            { WELVANOTarget.iPhone_ToLua, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_iPhone_ToLua.dll",
            }},
            { WELVANOTarget.iPhone_SLua, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_iPhone_SLua.dll",
            }},
            { WELVANOTarget.OSX, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_All_OSX.dll",
            }},
            { WELVANOTarget.IOS, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_IOS.dll",
            }},
            { WELVANOTarget.OSX_ULua, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_OSX_ULua.dll",
            }}, 
            { WELVANOTarget.OSX_ToLua, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_OSX_ToLua.dll",
            }}, 
            { WELVANOTarget.OSX_SLua, new List<string> {
                "Assets/WELVANO/Libs/WELVANOWrapper_OSX_SLua.dll",
            }}
        };

        /// <summary>
        /// Output file extension appended to the project name by BuildWELVANOPlayer. The iPhone and
        /// IOS rows are not read there, because CanBuildWELVANOPlayer rejects those targets before
        /// the lookup.
        /// </summary>
        private static readonly Dictionary<WELVANOTarget, string> ext4Target = new Dictionary<WELVANOTarget, string> {
            { WELVANOTarget.Android, ".apk"},
            { WELVANOTarget.Android_GoogleCardboard, ".apk"},
            { WELVANOTarget.Android_Oculus, ".apk"},
            { WELVANOTarget.Android_MiVR, ".apk"},
            { WELVANOTarget.Android_PicoVR, ".apk"},
            { WELVANOTarget.Android_IL2CPP, ".apk"},

            { WELVANOTarget.Windows, ".exe"},
            { WELVANOTarget.Windows_Oculus, ".exe"},
            { WELVANOTarget.Windows_Deepoon, ".exe"},
            { WELVANOTarget.Windows_Vive, ".exe"},
            { WELVANOTarget.Windows_ThreeGlasses, ".exe"},

            { WELVANOTarget.iPhone_Default, ""},
            { WELVANOTarget.iPhone_ULua, ""},
            { WELVANOTarget.iPhone_ToLua, ""},
            { WELVANOTarget.iPhone_SLua, ""},
            { WELVANOTarget.IOS, ""},

            { WELVANOTarget.OSX, ".app"},
            { WELVANOTarget.OSX_ULua, ".app"},
            { WELVANOTarget.OSX_ToLua, ".app"},
            { WELVANOTarget.OSX_SLua, ".app"}
        };

        public static string ManagedFolder = null;

        public static bool IsIPhoneTarget(WELVANOTarget target)
        {
            return target == WELVANOTarget.IOS
                || target == WELVANOTarget.iPhone_Default
                || target == WELVANOTarget.iPhone_ULua
                || target == WELVANOTarget.iPhone_ToLua
                || target == WELVANOTarget.iPhone_SLua;
        }

        /// <summary>
        /// Tools.PrepareForBuild uses this to decide whether to apply the Android-only permission
        /// setting.
        /// </summary>
        public static bool IsAndroidTarget(WELVANOTarget target)
        {
            return target == WELVANOTarget.Android
                || target == WELVANOTarget.Android_GoogleCardboard
                || target == WELVANOTarget.Android_IL2CPP
                || target == WELVANOTarget.Android_MiVR
                || target == WELVANOTarget.Android_Oculus
                || target == WELVANOTarget.Android_PicoVR;
        }

        /// <summary>
        /// Resolves the SDK variant for the active build target. The first read records the build
        /// target. Later reads compare it with the current one and drop the cached variant when it
        /// has changed, so a platform switch in Build Settings is picked up on the next read. A
        /// read may also call CheckManagedPlugin, which can rewrite the managed table.
        /// </summary>
        public static WELVANOTarget Target
        {
            get
            {
                if (!_buildTarget.HasValue)
                {
                    _buildTarget = EditorUserBuildSettings.activeBuildTarget;
                }
                if (_buildTarget != EditorUserBuildSettings.activeBuildTarget)
                {
                    _buildTarget = EditorUserBuildSettings.activeBuildTarget;
                    _target = null;
                }
                if (_target.HasValue)
                {
                    return _target.Value;
                }

                // When an assembly whose name contains WELVANOLib is loaded, no file checks are
                // made. Both Windows build targets map to Windows, Android maps to Android, and
                // every other platform, macOS and iOS included, is Unsupported.
                if (CheckGotSdk())
                {
                    switch (_buildTarget)
                    {
                        case BuildTarget.StandaloneWindows:
                        case BuildTarget.StandaloneWindows64:
                            _target = WELVANOTarget.Windows;
                            break;

                        case BuildTarget.Android:
                            _target = WELVANOTarget.Android;
                            break;

                        default:
                            _target = WELVANOTarget.Unsupported;
                            break;
                    }
                    return _target.Value;
                }
                else
                {
                    // Otherwise each platform tries its variants in a fixed order and takes the
                    // first one whose managed files all exist, falling back to the plain variant.
                    // For example, on Windows with both the Vive and Deepoon wrappers present,
                    // Windows_Vive wins.
                    switch (_buildTarget)
                    {
                        case BuildTarget.StandaloneOSXIntel:
                        case BuildTarget.StandaloneOSXIntel64:
                        case BuildTarget.StandaloneOSXUniversal:
                            if (CheckTargetBuild(WELVANOTarget.OSX_SLua))
                                _target = WELVANOTarget.OSX_SLua;
                            else if (CheckTargetBuild(WELVANOTarget.OSX_ULua))
                                _target = WELVANOTarget.OSX_ULua;
                            else if (CheckTargetBuild(WELVANOTarget.OSX_ToLua))
                                _target = WELVANOTarget.OSX_ToLua;
                            else
                                _target = WELVANOTarget.OSX;
                            break;

                        case BuildTarget.StandaloneWindows:
                        case BuildTarget.StandaloneWindows64:
                            // Windows_Oculus is chosen only when no file-based variant matched and
                            // CheckOculusBuild reports the VR setting on; its wrapper files are
                            // not checked here.
                            if (CheckTargetBuild(WELVANOTarget.Windows_Vive))
                                _target = WELVANOTarget.Windows_Vive;
                            else if (CheckTargetBuild(WELVANOTarget.Windows_Deepoon))
                                _target = WELVANOTarget.Windows_Deepoon;
                            else if (CheckTargetBuild(WELVANOTarget.Windows_ThreeGlasses))
                                _target = WELVANOTarget.Windows_ThreeGlasses;
                            else if (CheckOculusBuild())
                                _target = WELVANOTarget.Windows_Oculus;
                            else
                                _target = WELVANOTarget.Windows;
                            break;

                        case BuildTarget.Android:
                            // This follows the same pattern as Windows: the IL2CPP, Cardboard,
                            // MiVR and PicoVR wrappers are tested in that order before the VR
                            // setting decides Android_Oculus.
                            if (CheckTargetBuild(WELVANOTarget.Android_IL2CPP))
                                _target = WELVANOTarget.Android_IL2CPP;
                            else if (CheckTargetBuild(WELVANOTarget.Android_GoogleCardboard))
                                _target = WELVANOTarget.Android_GoogleCardboard;
                            else if (CheckTargetBuild(WELVANOTarget.Android_MiVR))
                                _target = WELVANOTarget.Android_MiVR;
                            else if (CheckTargetBuild(WELVANOTarget.Android_PicoVR))
                                _target = WELVANOTarget.Android_PicoVR;
                            else if (CheckOculusBuild())
                                _target = WELVANOTarget.Android_Oculus;
                            else
                                _target = WELVANOTarget.Android;
                            break;

                        case BuildTarget.iOS:
                            // IOS is tested before the Lua variants, so a project with both the
                            // IOS wrapper and, say, the SLua wrapper resolves to IOS;
                            // iPhone_Default is the fallback.
                            if (CheckTargetBuild(WELVANOTarget.IOS))
                                _target = WELVANOTarget.IOS;
                            else if (CheckTargetBuild(WELVANOTarget.iPhone_SLua))
                                _target = WELVANOTarget.iPhone_SLua;
                            else if (CheckTargetBuild(WELVANOTarget.iPhone_ULua))
                                _target = WELVANOTarget.iPhone_ULua;
                            else if (CheckTargetBuild(WELVANOTarget.iPhone_ToLua))
                                _target = WELVANOTarget.iPhone_ToLua;
                            else
                                _target = WELVANOTarget.iPhone_Default;
                            break;

                        // Any platform not listed above is Unsupported, which makes
                        // CanBuildWELVANOPlayer return false.
                        default:
                            _target = WELVANOTarget.Unsupported;
                            break;
                    }
                    return _target.Value;
                }
            }
        }

        /// <summary>
        /// Scans the assemblies loaded in the current AppDomain once and caches whether any full
        /// name contains WELVANOLib; later calls return the cached flag.
        /// </summary>
        public static bool CheckGotSdk()
        {
            if (!_gotSdk.HasValue)
            {
                // Set to false before the scan so that a scan which finds nothing still caches a
                // value.
                _gotSdk = false;
                var assemblys = System.AppDomain.CurrentDomain.GetAssemblies();
                foreach (var assembly in assemblys)
                {
                    if (assembly.FullName.Contains("WELVANOLib"))
                    {
                        _gotSdk = true;
                        break;
                    }
                }
            }
            return _gotSdk.Value;
        }

        /// <summary>
        /// Draws a green, non-clickable button labelled with the localized Done text. It uses
        /// GUILayout, so it must be called from an editor OnGUI pass. The background colour is
        /// reset to white, not to whatever it was before.
        /// </summary>
        public static void ShowDisabledDone()
        {
            EditorGUI.BeginDisabledGroup(true);
            GUI.backgroundColor = Color.green;
            GUILayout.Button(Localization.Instance.Get("Done"));
            GUI.backgroundColor = Color.white;
            EditorGUI.EndDisabledGroup();
        }

        /// <summary>
        /// Concatenates the native paths, then the managed paths, for a target. Both tables are
        /// indexed directly, so a target without an entry, such as Unsupported, throws
        /// KeyNotFoundException. The managed paths include any relocation CheckManagedPlugin has
        /// already applied.
        /// </summary>
        public static List<string> GetNeededFile4Tartget(WELVANOTarget target)
        {
            var retList = new List<string>();
            retList.AddRange(nativeLibPath4Target[target]);
            retList.AddRange(managedLibPath4Target[target]);
            return retList;
        }

        /// <summary>
        /// Returns the managed paths for a target that are still missing: an empty list when all
        /// are present, or null when the target has no row. A missing file is searched for by name
        /// anywhere under Application.dataPath. Exactly one match counts as found and replaces the
        /// table entry, while zero or several matches leave the file reported as missing.
        /// </summary>
        public static List<string> CheckManagedPlugin(WELVANOTarget eWELVANOTarget)
        {
            var lackOfList = new List<string>();

            if (!managedLibPath4Target.ContainsKey(eWELVANOTarget))
            {
                return null;
            }

            // Replacements are collected here and applied after the loop, because changing the
            // list while iterating it with foreach would throw InvalidOperationException.
            Dictionary<string, string> changeDic = null;
            foreach (var dllPath in managedLibPath4Target[eWELVANOTarget])
            {
                if (!File.Exists(dllPath))
                {
                    var name = Path.GetFileName(dllPath);
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    // For example, if Assets/WELVANO/Libs/WELVANOWrapper_Windows.dll is absent but
                    // one copy exists in a subfolder such as Assets/SDK, GetFiles returns that
                    // copy's full path under dataPath, and that path takes the old entry's place.
                    var findFiles = Directory.GetFiles(Application.dataPath, name, SearchOption.AllDirectories);
                    if (findFiles.Length == 1)
                    {
                        if (changeDic == null)
                            changeDic = new Dictionary<string, string>();
                        changeDic.Add(dllPath, findFiles[0]);
                    }
                    else
                    {
                        lackOfList.Add(dllPath);
                    }
                }
            }

            if (changeDic != null)
            {
                foreach (var item in changeDic)
                {
                    // The replacement is appended, so it moves to the end of the list. It is an
                    // absolute path, unlike the relative literals it replaces.
                    managedLibPath4Target[eWELVANOTarget].Remove(item.Key);
                    managedLibPath4Target[eWELVANOTarget].Add(item.Value);
                }
            }
            
            return lackOfList;
        }

        /// <summary>
        /// Reports native files that are missing, with no relocation search. An entry counts as
        /// present when it exists as a file, or when it ends in .bundle and exists as a directory.
        /// Targets with an empty list always return an empty result, and targets without a row
        /// return null.
        /// </summary>
        public static List<string> CheckNativePlugin(WELVANOTarget eWELVANOTarget)
        {
            var lackOfList = new List<string>();

            if (!nativeLibPath4Target.ContainsKey(eWELVANOTarget))
            {
                return null;
            }

            foreach (var libPath in nativeLibPath4Target[eWELVANOTarget])
            {
                if (!File.Exists(libPath))
                {
                    if (!(libPath.EndsWith(".bundle") && Directory.Exists(libPath)))
                    {
                        lackOfList.Add(libPath);
                    }
                }
            }

            return lackOfList;
        }

        /// <summary>
        /// Reads PlayerSettings.virtualRealitySupported through reflection, so no compile-time
        /// reference to the property is needed; if the property is absent the result is false. The
        /// value goes through ToString and bool.Parse, which accepts the True/False text a boolean
        /// produces.
        /// </summary>
        private static bool CheckOculusBuild()
        {
            var openVR = false;
            var info = typeof(PlayerSettings).GetProperty("virtualRealitySupported");
            if (info != null)
            {
                openVR = bool.Parse(info.GetValue(null, null).ToString());
            }
            return openVR;
        }

        /// <summary>
        /// A variant matches when CheckManagedPlugin finds no missing files. The result is
        /// dereferenced directly, so this relies on the target having a row in the managed table,
        /// which holds for every target the Target property passes in.
        /// </summary>
        private static bool CheckTargetBuild(WELVANOTarget target)
        {
            return CheckManagedPlugin(target).Count == 0;
        }

        /// <summary>
        /// Rejects Unsupported and all iOS variants: IOS by value, and the others by name, since
        /// each remaining iOS variant's name contains iPhone.
        /// </summary>
        public static bool CanBuildWELVANOPlayer()
        {
            return WELVANOTools.Target != WELVANOTarget.Unsupported && WELVANOTools.Target != WELVANOTarget.IOS && !WELVANOTools.Target.ToString().Contains("iPhone");
        }

        /// <summary>
        /// Does nothing when the target can't be built. Otherwise it builds a development player of
        /// the enabled scenes into WELVANO_Builds/&lt;variant&gt;/&lt;project
        /// name&gt;&lt;extension&gt;, relative to the working directory, creating the folders
        /// first. For example, project folder MyGame and variant Windows_Vive give
        /// WELVANO_Builds/Windows_Vive/MyGame.exe.
        /// </summary>
        public static void BuildWELVANOPlayer()
        {
            if (!CanBuildWELVANOPlayer())
            {
                return;
            }
            var outputPath = string.Format("WELVANO_Builds/{0}", WELVANOTools.Target);
            if (!Directory.Exists("WELVANO_Builds"))
            {
                Directory.CreateDirectory("WELVANO_Builds");
            }
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }
            outputPath = outputPath + "/" + GetProjectName() + ext4Target[WELVANOTools.Target];

            // BuildPipeline.BuildPlayer is looked up by reflection for the overload taking scene
            // paths, output path, BuildTarget and BuildOptions. If that overload isn't found, an
            // error is logged and nothing is built. The player is built for the editor's active
            // build target with the Development and ShowBuiltPlayer options.
            var info = typeof(BuildPipeline).GetMethod("BuildPlayer", new Type[] {
                typeof(string[]), typeof(string), typeof(BuildTarget), typeof(BuildOptions)
            });
            if (info != null)
                info.Invoke(null, new object[] { GetScenePaths(), outputPath, EditorUserBuildSettings.activeBuildTarget, BuildOptions.Development | BuildOptions.ShowBuiltPlayer });
            else
                Debug.LogError("WELVANO: API \"BuildPlayer\" not found. Please build the player manually.");
        }

        /// <summary>
        /// Application.dataPath ends in the Assets folder, so the second-to-last segment is the
        /// project folder name. For example, C:/Work/MyGame/Assets splits into C:, Work, MyGame and
        /// Assets, which gives MyGame.
        /// </summary>
        private static string GetProjectName()
        {
            var s = Application.dataPath.Split('/');
            return s[s.Length - 2];
        }

        /// <summary>
        /// Collects the paths of scenes enabled in Build Settings, in their listed order. Disabled
        /// scenes are skipped, and the array is empty if no scene is enabled.
        /// </summary>
        private static string[] GetScenePaths()
        {
            List<string> scenes = new List<string>();
            for (int i = 0; i < EditorBuildSettings.scenes.Length; i++)
            {
                if (EditorBuildSettings.scenes[i].enabled)
                {
                    scenes.Add(EditorBuildSettings.scenes[i].path);
                }
            }
            return scenes.ToArray();
        }
    }
}

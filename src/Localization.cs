/*
 * The texts that the SDK Integration window shows, one table per locale. Get returns the text of
 * a key in the current locale, and the key itself where that locale has no text for it.
 */
using System.Collections.Generic;

namespace DrameTo.Local
{
	/// <summary>
	/// One shared instance holds the chosen table, so a SetLocale call changes what every later Get
	/// returns, wherever it is called from.
	/// </summary>
	public class Localization
	{
		/// <summary>
		/// Only zh_CN selects the Chinese table; any other value, including a cast number, selects
		/// English.
		/// </summary>
		public enum eLocale
		{
			en_US,
			zh_CN
		}

		/// <summary>
		/// Both tables hold the same keys, so a key added to only one shows as the bare key in the
		/// other locale. Several English texts equal their keys, such as "Refresh", so for those
		/// the fallback and the entry look the same.
		/// </summary>
		private static readonly Dictionary<string, string> en_US = new Dictionary<string, string> {
			{ "Recommend mono legacy", "The Mono (legacy) scripting backend is recommended for a profiling build." },
			{ "Recommend mono", "The Mono scripting backend is recommended for a profiling build; this package works with IL2CPP too." },
			{ "Package is not for android il2cpp", "This SDK package is not for Android IL2CPP: set the scripting backend to Mono2x, or import the Android IL2CPP package." },
			{ "Android il2cpp vr is not supported", "IL2CPP is not supported with this Android VR package: set the scripting backend to Mono2x." },
			{ "Package is for android il2cpp", "This SDK package is for Android IL2CPP: set the scripting backend to IL2CPP." },
			{ "Strip Engine Code Disable", "Turn Strip Engine Code off." },
			{ "Stripping Disable", "Set the stripping level to Disabled." },
			{ "Development Build Enable", "Turn Development Build on." },
			{ "Gamma Tip", "The color space is Linear; Gamma is recommended for a profiling build." },
			{ "Write Access Tip", "Write Access is set to External (SDCard) so that the SDK can save its data on the device." },
			{ "Auto Config", "Auto Config" },
			{ "Platform not supported", "Platform not supported" },
			{ "Refresh", "Refresh" },
			{ "Reimport Tip", "SDK files are missing: import the SDK package again, then press Refresh." },
			{ "Follow Step Tip", "Follow the steps above, then build the player." },
			{ "Build Tip", "This player can't be built from here: build it from File > Build Settings." },
			{ "Manual Build Tip", "Build from File > Build Settings, or:" },
			{ "Build here", "Build here" },
			{ "Player Folder Tip", "The player is written to WELVANO_Builds/<target>/ in the project folder." },
			{ "Not Ready Tip", "Not ready: mend the settings and plugins above first." },
			{ "Done", "Done" }
		};

		/// <summary>
		/// Each entry is the zh_CN wording for the en_US entry with the same English key.
		/// </summary>
		private static readonly Dictionary<string, string> zh_CN = new Dictionary<string, string> {
			{ "Recommend mono legacy", "性能分析构建建议使用 Mono（旧版）脚本后端。" },
			{ "Recommend mono", "性能分析构建建议使用 Mono 脚本后端；此包也可用于 IL2CPP。" },
			{ "Package is not for android il2cpp", "此 SDK 包不适用于 Android IL2CPP：请将脚本后端设为 Mono2x，或导入 Android IL2CPP 包。" },
			{ "Android il2cpp vr is not supported", "此 Android VR 包不支持 IL2CPP：请将脚本后端设为 Mono2x。" },
			{ "Package is for android il2cpp", "此 SDK 包适用于 Android IL2CPP：请将脚本后端设为 IL2CPP。" },
			{ "Strip Engine Code Disable", "请关闭 Strip Engine Code。" },
			{ "Stripping Disable", "请将剥离级别设为 Disabled。" },
			{ "Development Build Enable", "请开启 Development Build。" },
			{ "Gamma Tip", "当前色彩空间为 Linear；性能分析构建建议使用 Gamma。" },
			{ "Write Access Tip", "写入权限已设为 External (SDCard)，以便 SDK 在设备上保存数据。" },
			{ "Auto Config", "自动配置" },
			{ "Platform not supported", "不支持此平台" },
			{ "Refresh", "刷新" },
			{ "Reimport Tip", "缺少 SDK 文件：请重新导入 SDK 包，然后点击刷新。" },
			{ "Follow Step Tip", "按以上步骤操作，然后构建播放器。" },
			{ "Build Tip", "无法在此构建该播放器：请通过 File > Build Settings 构建。" },
			{ "Manual Build Tip", "通过 File > Build Settings 构建，或：" },
			{ "Build here", "在此构建" },
			{ "Player Folder Tip", "播放器输出到项目文件夹下的 WELVANO_Builds/<目标>/。" },
			{ "Not Ready Tip", "尚未就绪：请先修正以上设置和插件。" },
			{ "Done", "完成" }
		};

		private static Localization _instance = null;
		public static Localization Instance
		{
			get
			{
				// Created on the first read and kept for the rest of the process; it shows English
				// until SetLocale is called.
				if (_instance == null)
				{
					_instance = new Localization();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Points at one of the two static tables rather than a copy, so switching locale only
		/// swaps a reference.
		/// </summary>
		private Dictionary<string, string> texts = en_US;

		public void SetLocale(eLocale locale)
		{
			// SetLocale(eLocale.zh_CN) followed by Get("Done") gives "完成";
			// SetLocale(eLocale.en_US) makes it "Done" again.
			texts = locale == eLocale.zh_CN ? zh_CN : en_US;
		}

		public string Get(string key)
		{
			string text;
			// A missing key comes back unchanged, so Get("Unknown") returns "Unknown"; a null key
			// throws ArgumentNullException from the dictionary.
			return texts.TryGetValue(key, out text) ? text : key;
		}
	}
}

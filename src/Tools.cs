/*
 * Editor menu command that runs DrameTo.AutoConfig, then, only for an Android variant, forces
 * SD-card write permission, and logs the list of changes for the branch taken.
 */
using UnityEditor;
using UnityEngine;

namespace WELVANO
{
    public class Tools
    {
        [UnityEditor.MenuItem("WELVANO/Tools/PrepareForBuild", false, 0)]
        public static void PrepareForBuild()
        {
            DrameTo.AutoConfig();
            // Target re-resolves when the active platform has changed, so this follows the current
            // Build Settings.
            if (WELVANOTools.IsAndroidTarget(WELVANOTools.Target))
            {
                PlayerSettings.Android.forceSDCardPermission = true;

                Debug.Log("[WELVANO SDK] Changes :\n1. Write Access -> External (SDCard)\n2. Stripping Level -> Desabled\n3. Development Build -> True\n4. Strip Engine Code -> Disabled");
            }
            else
            {
                Debug.Log("[WELVANO SDK] Changes made :\n1. Stripping Level -> Disabled\n2. Development Build -> True\n3. Strip Engine Code -> Disabled");
            }
        }
    }
}

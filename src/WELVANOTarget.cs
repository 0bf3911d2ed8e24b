namespace WELVANO
{
    /// <summary>
    /// The SDK package that a project holds, found by WELVANOTools.Target from the build target
    /// and the wrapper files present; Unsupported where the build target has none.
    /// </summary>
    public enum WELVANOTarget
    {
        Unsupported,

        Android,
        Android_IL2CPP,
        Android_GoogleCardboard,
        Android_MiVR,
        Android_PicoVR,
        Android_Oculus,

        Windows,
        Windows_Oculus,
        Windows_Deepoon,
        Windows_Vive,
        Windows_ThreeGlasses,

        iPhone_Default,
        iPhone_SLua,
        iPhone_ULua,
        iPhone_ToLua,
        IOS,

        OSX,
        OSX_ULua,
        OSX_ToLua,
        OSX_SLua
    }
}

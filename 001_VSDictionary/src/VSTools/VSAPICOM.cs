/*
 * Adds to the same partial VSAPI class one import bound by explicit entry name with Unicode
 * marshaling, so its text reaches native code as UTF-16, not ANSI.
 */
using System.Runtime.InteropServices;

namespace VSTools
{
    // ========================
    // VoiceSommelier API 宣言
    //  VSAPICOM.cs
    // ========================
    public partial class VSAPI
    {
        #region "API 宣言 C言語文字列版"
        [DllImport("VST.dll", EntryPoint = "vs_lib_get_accent_infoW", CharSet = CharSet.Unicode)]
        public static extern int vs_lib_get_accent_infoW(string iPronText, 
            int iTryAccPos, out int oAccPosPron, out int oAccPosText, out int oAccLenText);
        #endregion
    }
}

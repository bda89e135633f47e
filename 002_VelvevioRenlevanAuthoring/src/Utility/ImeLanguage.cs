/*
 * Uses the Japanese IME's IFELanguage COM interface to get readings for Japanese text. The
 * constructor initializes COM on the calling thread, resolves the MSIME.Japan ProgID, then creates
 * and opens the engine. If any step fails, it calls Dispose, which leaves engine null so
 * GetYomiCandidates returns an empty list. GetYomiCandidates requests reverse conversions and
 * collects one string per result. Dispose closes the engine and balances the CoInitialize call,
 * which COM requires on the thread that made it.
 */
using System;
using System.Speech.Synthesis;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// 言語変換クラス
    /// </summary>
    public class ImeLanguage : IDisposable
    {
        /// <summary>
        /// S_OK.
        /// </summary>
        private const int S_OK = 0;
        private const int CLSCTX_LOCAL_SERVER = 4;
        private const int CLSCTX_INPROC_SERVER = 1;
        private const int CLSCTX_INPROC_HANDLER = 2;
        /// <summary>
        /// 1 | 4 = 5, so CoCreateInstance may use either an in-process or a local server.
        /// </summary>
        private const int CLSCTX_SERVER = CLSCTX_INPROC_SERVER | CLSCTX_LOCAL_SERVER;

        /// <summary>
        /// dwRequestパラメータ。
        /// 変換を行うなら、FELANG_REQ_CONV。
        /// 逆変換なら、FELANG_REQ_REV。
        /// </summary>
        private const uint FELANG_REQ_CONV = 0x00010000;
        private const uint FELANG_REQ_REV = 0x00030000;

        /// <summary>
        /// dwCModeのフラグ値
        /// FELANG_CMODE_PRECONVは変換文節を1文節にするなら設定する
        /// FELANG_CMODE_MERGECANDは変換候補の列挙のときに２つ以上かな漢字変換へ変換すると
        /// 変な結果になることがあるので、その時はつける。
        /// </summary>
        private const uint FELANG_CMODE_PRECONV = 0x00000200;
        private const uint FELANG_CMODE_MERGECAND = 0x00001000;
        private const uint FELANG_CMODE_PHRASEPREDICT = 0x10000000;

        /// <summary>
        /// Set right after CoInitialize, whatever that returned; Dispose uses it to call
        /// CoUninitialize at most once.
        /// </summary>
        private bool comInitialized = false;

        public ImeLanguage()
        {
            CoInitialize(IntPtr.Zero);
            comInitialized = true;

            // Japanese version of IME is used to convert Yomi string
            // since we suppose that text to rea in Renlevan is written in Japanese.
            Guid LanguageGuid;
            if (CLSIDFromString("MSIME.Japan", out LanguageGuid) != S_OK)
            {
                Dispose();
                return;
            }

            IntPtr punk;
            if (CoCreateInstance(LanguageGuid, IntPtr.Zero, CLSCTX_SERVER, riid, out punk) != S_OK)
            {
                Dispose();
                return;
            }

            // Wraps the returned interface pointer in a runtime-callable wrapper typed as
            // IFELanguage.
            engine = Marshal.GetTypedObjectForIUnknown(punk, typeof(IFELanguage)) as IFELanguage;

            if (engine.Open() != S_OK)
            {
                Dispose();
                return;
            }
        }

        /// <summary>
        /// ニュウリョク文字列を変換する
        /// </summary>
        /// <param name="str">変換文字列</param>
        /// <returns>文字列結果</returns>
        public List<string> GetYomiCandidates(string str)
        {
            List<string> list = new List<string>();
            IntPtr morpResultArray;

            // The input first goes through TtsSingleton.Instance.ReplaceCCS2BCS, and the engine is
            // given the converted string's length.
            string convStr = TtsSingleton.Instance.ReplaceCCS2BCS(str);

            int length = convStr.Length;

            while (true)
            {
                // engine is null after a failed construction or after Dispose, and the list
                // collected so far is returned.
                if( engine == null ) return list;

                int result = engine.GetJMorphResult(
                    FELANG_REQ_REV,
                    FELANG_CMODE_PRECONV | FELANG_CMODE_MERGECAND | FELANG_CMODE_PHRASEPREDICT,
                    length,  // FELANG_REQ_REV+FELANG_CMODE_PHRASEPREDICT時には、length=変換結果を得たい文字数 
                    convStr,
                    IntPtr.Zero,
                    out morpResultArray
                    );

                // Only the first call passes the text. Later calls pass null and 0, and the loop
                // adds one string per call until the engine returns a non-zero code or a null
                // result pointer.
                convStr = null;
                length = 0;

                if (result != S_OK || morpResultArray == IntPtr.Zero)
                {
                    break;
                }

                // Reads a string pointer at offset 4 and a 16-bit character count at offset 8
                // (sizeof(ulong)) from the returned block.
                string resultString = Marshal.PtrToStringUni(
                    Marshal.ReadIntPtr(morpResultArray, 4),
                    Marshal.ReadInt16(morpResultArray, sizeof(ulong)));
              
                list.Add(resultString);

                // Each block is freed after PtrToStringUni has copied its string into a managed
                // string.
                CoTaskMemFree(morpResultArray);
                morpResultArray = IntPtr.Zero;
            }

            return list;
        }

        /// <summary>
        /// Dispose suppresses this finalizer. This runs on the finalizer thread, so it makes no COM
        /// calls and only drops the references.
        /// </summary>
        ~ImeLanguage()
        {
            engine = null;
            comInitialized = false;
        }

        public void Dispose()
        {
            // Any exception from Close is swallowed, so CoUninitialize and SuppressFinalize still
            // run.
            try
            {
                if (engine != null)
                {
                    engine.Close();
                    engine = null;
                }
            }
            catch (Exception)
            {
            }

            if (comInitialized)
            {
                CoUninitialize();
                comInitialized = false;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// geneの変換に使うインターフェイス定義。
        /// IUnknown由来。
        /// </summary>
        [ComImport]
        [Guid("019F7152-E6DB-11D0-83C3-00C04FDDB82E")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IFELanguage
        {
            /// <summary>
            /// Calls go through the COM vtable in the order declared here, so Open, Close and
            /// GetJMorphResult must keep this order.
            /// </summary>
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            int Open();

            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            int Close();

            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            int GetJMorphResult(uint request, uint cmode, int length,
                [MarshalAs(UnmanagedType.LPWStr)] string input, IntPtr info, out IntPtr result);
        }
        private IFELanguage engine = null;

        [DllImport("ole32.dll", EntryPoint = "CLSIDFromString")]
        private static extern int CLSIDFromString(
            [MarshalAs(UnmanagedType.LPWStr)] string lpsz,
            out Guid pclsid
            );
        [DllImport("ole32.dll")]
        private static extern int CoCreateInstance(
            [MarshalAs(UnmanagedType.LPStruct)] Guid rclsid,
            IntPtr unkOuter,
            uint clsContext,
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            out IntPtr rpv
            );
        /// <summary>
        /// Same GUID as the IFELanguage ComImport attribute, so CoCreateInstance returns the
        /// interface pointer that GetTypedObjectForIUnknown then wraps.
        /// </summary>
        private Guid riid = new Guid("019F7152-E6DB-11D0-83C3-00C04FDDB82E");

        [DllImport("ole32.dll")]
        private static extern int CoInitialize(IntPtr reserved);

        [DllImport("ole32.dll")]
        private static extern int CoUninitialize();

        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr pv);
    }
}

/*
 * Declares the constants and native entry points of VST.dll for a text-to-speech engine: error
 * codes, option IDs and option values, sampling rates and PCM formats, and the imported functions.
 * A voice handle from VST_OpenVoice feeds the VSTV_ calls, a utility handle from VST_OpenUtility
 * plus a voice handle feeds the VSTU_ calls, and a player handle from VSP_OpenPlayer feeds the
 * VSPP_ calls. Every import returns an int status that can be compared with the VS_Error
 * constants, and every string parameter in this file uses default ANSI marshaling.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VSTools
{
    // =======================
    // VS API
    // =======================
    public partial class VSAPI
    {
        // ========================
        // VoiceSommelier API 宣言
        //  VSAPI.cs
        //      組込み版
        // ========================
        public const int VS_ErrorNone = 0;
        /// <summary>
        /// Errors fall into two bands, -90001 to -90011 and -100000 to -100017, with VS_ErrorNone
        /// as 0; keep any new code unique, since callers can switch on these values.
        /// </summary>
        public const int VS_ErrorTTSLocked = -90001;
        public const int VS_ErrorTTSLockTimeOut = -90002;
        public const int VS_ErrorInTTSProcess = -90003;
        public const int VS_ErrorNotMatchBps = -90004;
        public const int VS_ErrorInstanceMax = -90005;
        public const int VS_ErrorInvalidFormat = -90006;
        public const int VS_ErrorInUtilityProcess = -90007;
        public const int VS_ErrorInvalidOpt = -90008;
        public const int VS_ErrorInvalidDic = -90009;
        public const int VS_ErrorInvalidSoftKey = -90010;
        public const int VS_ErrorLicenseFile = -90011;
        public const int VS_ErrorNotInitialized = -100000;
        public const int VS_ErrorInvalidParameter = -100001;
        public const int VS_ErrorNLPInitFail = -100002;
        public const int VS_ErrorPRSInitFail = -100003;
        public const int VS_ErrorSYNInitFail = -100004;
        public const int VS_ErrorTooLongText = -100005;
        public const int VS_ErrorInvalidText = -100006;
        public const int VS_ErrorNLPProcessFail = -100007;
        public const int VS_ErrorPRSProcessFail = -100008;
        public const int VS_ErrorSYNProcessFail = -100009;
        public const int VS_ErrorNotSupported = -100010;
        public const int VS_ErrorFileSystem = -100011;
        public const int VS_ErrorBufferOverflow = -100012;
        public const int VS_ErrorNotFinalized = -100013;
        public const int VS_ErrorFileNotFound = -100014;
        public const int VS_ErrorOutOfMemory = -100015;
        public const int VS_ErrorFatal = -100016;
        public const int VS_ErrorOutOfBuffer = -100017;

        /// <summary>
        /// Option IDs match the int iOption parameter of VSTV_GetOption, VSTV_SetOption and
        /// VSTV_ResetOption; they cover 1 to 32 with no gaps, but RapidSpeechRatio (32) is listed
        /// out of order between 27 and 28, so check the whole block before choosing a new number.
        /// </summary>
        public const int kVS_OptionAnalyze_ReadSymbolType = 1;
        public const int kVS_OptionAnalyze_ReadTelExpression = 2;
        public const int kVS_OptionAnalyze_ReadNumberExpression = 3;
        public const int kVS_OptionAnalyze_ReadEDateExpression = 4;
        public const int kVS_OptionAnalyze_ReadEnglishExpression = 5;
        public const int kVS_OptionAnalyze_RomajiMethod = 6;
        public const int kVS_OptionAnalyze_ReadDateExpression = 7;
        public const int kVS_OptionAnalyze_ReadTimeExpression = 8;
        public const int kVS_OptionAnalyze_ReadDayWExpression = 9;
        public const int kVS_OptionAnalyze_NasalConvertType = 10;
        public const int kVS_OptionAnalyze_UnvoicingConvertType = 11;
        public const int kVS_OptionAnalyze_UnvoicingPhraseEndConvertType = 12;
        public const int kVS_OptionAnalyze_ChoonConvertType = 13;
        public const int kVS_OptionAnalyze_EnableFurigana = 14;
        public const int kVS_OptionAnalyze_EnableFurigana2 = 15;
        public const int kVS_OptionAnalyze_MaxPhraseOnsetsuNum = 16;
        public const int kVS_OptionAnalyze_MaxAccentOnsetsuNum = 17;
        public const int kVS_OptionAnalyze_MinEnglishChrNum = 18;
        public const int kVS_OptionSpeech_Speed = 19;
        public const int kVS_OptionSpeech_AccentAmp = 20;
        public const int kVS_OptionSpeech_Intonation = 21;
        public const int kVS_OptionSpeech_Pitch = 22;
        public const int kVS_OptionSpeech_Pause = 23;
        public const int kVS_OptionSpeech_EndPauseLength = 24;
        public const int kVS_OptionSpeech_Echo = 25;
        public const int kVS_OptionSpeech_EchoDelay = 26;
        public const int kVS_OptionSpeech_EchoRatio = 27;
        public const int kVS_OptionSpeech_RapidSpeechRatio = 32;
        public const int kVS_OptionSpeech_Volume = 28;
        public const int kVS_OptionSpeech_VoiceDataSamplingRate = 29;
        public const int kVS_OptionAnalyze_Language = 30;
        public const int kVS_OptionAnalyze_Gender = 31;
        /// <summary>
        /// Voice options beyond the kVS_Option IDs above. VSTV_OPTION_UT (set to 1) lets the
        /// VSTU_ utility calls speak with the voice; numbered after the last ID above.
        /// </summary>
        public static class vstOPT
        {
            public const int VSTV_OPTION_UT = 33;
        }
        /// <summary>
        /// Generic off, on and automatic values for option setters.
        /// </summary>
        public const int VS_OPT_OFF = 0;
        public const int VS_OPT_ON = 1;
        public const int VS_OPT_AUTO = 2;
        /// <summary>
        /// English modes are numbered 0, 1, 3 and 4; no constant in this group has value 2.
        /// </summary>
        public const int VS_English_OnlyA = 0;
        public const int VS_English_DicEngA = 1;
        public const int VS_English_OnlyDic = 3;
        public const int VS_English_Romaji = 4;
        public const int VS_Romaji_Hepburn = 0;
        public const int VS_Romaji_Kunrei = 1;
        public const int VS_Romaji_Extended = 2;

        /// <summary>
        /// Rates in samples per second, in the form the int rate parameters of VSTV_SetSoundFormat,
        /// VSTV_GetSoundFormat and VSP_OpenPlayer take.
        /// </summary>
        public const int VS_PcmFormat_SamplingRate_08 = 8000;
        public const int VS_PcmFormat_SamplingRate_11 = 11025;
        public const int VS_PcmFormat_SamplingRate_16 = 16000;
        public const int VS_PcmFormat_SamplingRate_22 = 22050;
        public const int VS_PcmFormat_SamplingRate_32 = 32000;
        public const int VS_PcmFormat_SamplingRate_44 = 44100;
        public const int VS_PcmFormat_SamplingRate_48 = 48000;

        /// <summary>
        /// Sample encoding IDs 1 to 3 for the int PCM format parameters below.
        /// </summary>
        public const int VS_PcmFormat_LinearPcm16 = 1;
        public const int VS_PcmFormat_LinearPcm08 = 2;
        public const int VS_PcmFormat_M_LawPcm08 = 3;

        /// <summary>
        /// Same value (0x3BD = 957) as the Windows wave-output done message, for comparing against
        /// an incoming window message number.
        /// </summary>
        public const int MM_WOM_DONE = 0x3BD;

        #region "API 宣言"
        /// <summary>
        /// Takes one reserved string; the parameterless overload at the end passes null for it.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VST_InitTTS(string iReserved);

        [DllImport("VST.dll")]
        public static extern int VST_TermTTS();

        /// <summary>
        /// Native code writes the new voice handle through oTTSVoice; the work-area size and three
        /// paths are passed as given.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VST_OpenVoice(int iWorkAreaSize, 
            string iVoicePath, 
            string iUserDicPath, 
            string iDefOptionPath, 
            ref System.IntPtr oTTSVoice);

        /// <summary>
        /// The handle goes by ref so the native side can write back to the caller's variable.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VST_CloseVoice(ref System.IntPtr ioTTSVoice);

        /// <summary>
        /// oValue is an out parameter, so the caller's variable needs no value before the call and
        /// receives the native result.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSTV_GetOption(System.IntPtr iTTSVoice, 
            int iOption, out int oValue);
        
        [DllImport("VST.dll")]
        public static extern int VSTV_SetOption(System.IntPtr iTTSVoice,
            int iOption, int iValue);

        [DllImport("VST.dll")]
        public static extern int VSTV_ResetOption(System.IntPtr iTTSVoice,
            int iOption);

        [DllImport("VST.dll")]
        public static extern int VSTV_LoadOption(System.IntPtr iTTSVoice,
            string iFilePath);
        
        [DllImport("VST.dll")]
        public static extern int VSTV_SaveOption(System.IntPtr iTTSVoice,
            string iFilePath);

        [DllImport("VST.dll")]
        public static extern int VSTV_TextToFile(System.IntPtr iTTSVoice,
            string iText, string iWavFilePath);

        [DllImport("VST.dll")]
        public static extern int VSTV_PronToFile(System.IntPtr iTTSVoice,
            string iPron, string iWavFilePath);

        /// <summary>
        /// oPron is marshaled as a writable native buffer sized by the StringBuilder's capacity;
        /// set that capacity to at least iPronLen before the call so native writes stay inside it.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSTV_TextToPron(System.IntPtr iTTSVoice, 
            string iText, int iPronLen, StringBuilder oPron);

        /// <summary>
        /// Native code fills oPcmLength and oPcmBufPtr; the pointer refers to unmanaged memory the
        /// garbage collector does not track, and VSTV_FreePcmBuffer16 below accepts such a pointer
        /// together with the voice handle.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSTV_TextToPcm16(System.IntPtr iTTSVoice,
            string iText, ref int oPcmLength, ref System.IntPtr oPcmBufPtr);
        
        [DllImport("VST.dll")]
        public static extern int VSTV_TextToPcm08(System.IntPtr iTTSVoice,
            string iText, ref int oPcmLength, ref System.IntPtr oPcmBufPtr);
        
        [DllImport("VST.dll")]
        public static extern int VSTV_PronToPcm16(System.IntPtr iTTSVoice,
            string iPron, ref int oPcmLength, ref System.IntPtr oPcmBufPtr);

        [DllImport("VST.dll")]
        public static extern int VSTV_PronToPcm08(System.IntPtr iTTSVoice,
            string iPron, ref int oPcmLength, ref System.IntPtr oPcmBufPtr);

        /// <summary>
        /// The pointer is passed by value, so the caller's variable keeps the old address after the
        /// call.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSTV_FreePcmBuffer16(System.IntPtr iTTSVoice,
            System.IntPtr iPcmBufPtr);

        [DllImport("VST.dll")]
        public static extern int VSTV_FreePcmBuffer08(System.IntPtr iTTSVoice,
            System.IntPtr iPcmBufPtr);

        /// <summary>
        /// Three outputs by ref: sampling rate, PCM format ID and a 16-bit channel count, in the
        /// units of the VS_PcmFormat_ constants.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSTV_GetSoundFormat(System.IntPtr iTTSVoice,
            ref int oSamplingRate, ref int oPcmFormat, ref short oChannels);

        [DllImport("VST.dll")]
        public static extern int VSTV_SetSoundFormat(System.IntPtr iTTSVoice,
            int iSamplingRate, int iPcmFormat, short iChannels);

        /// <summary>
        /// Lock and unlock take no handle, so whatever they guard is not tied to one voice.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VST_LockTTS();

        [DllImport("VST.dll")]
        public static extern int VST_UnlockTTS();

        [DllImport("VST.dll")]
        public static extern int VSTV_ChangeUserDic(System.IntPtr iTTSVoice,
            string iUserDicPath);

        /// <summary>
        /// Needs no handle; it takes two file paths, destination dictionary first.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSD_ConvertUserDic(string iDicFilePath,
            string iSrcFilePath);

        /// <summary>
        /// The utility handle is written through oUtil; the VSTU_ calls take it together with a
        /// voice handle.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VST_OpenUtility(ref System.IntPtr oUtil);

        [DllImport("VST.dll")]
        public static extern int VST_CloseUtility(ref System.IntPtr ioUtil);

        [DllImport("VST.dll")]
        public static extern int VSTU_AbortUtility(System.IntPtr iUtil);

        [DllImport("VST.dll")]
        public static extern int VSTU_StopTalker(System.IntPtr iUtil);

        [DllImport("VST.dll")]
        public static extern int VSTU_PauseTalker(System.IntPtr iUtil);
        
        [DllImport("VST.dll")]
        public static extern int VSTU_RestartTalker(System.IntPtr iUtil);

        [DllImport("VST.dll")]
        public static extern int VSTU_TextToFile(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iText, string iWavFilePath);
        
        [DllImport("VST.dll")]
        public static extern int VSTU_TextToHTx(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iText, string iHTxFilePath);

        /// <summary>
        /// Same StringBuilder rule as VSTV_TextToPron: capacity at least iWordPronLen.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSTU_TextToWordPron(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iText, int iWordPronLen, StringBuilder oWordPron);

        [DllImport("VST.dll")]
        public static extern int VSTU_FileToFile(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iTextFilePath, string iWavFilePath);
                
        /// <summary>
        /// Talker variants add a window handle, an int parameter and a short iSync flag, the short
        /// mapping to a 16-bit native value.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSTU_TextTalker(System.IntPtr iUtil, 
            System.IntPtr iTTSVoice, string iText, System.IntPtr iWndHandle, int iParam, short iSync);

        [DllImport("VST.dll")]
        public static extern int VSTU_PronTalker(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iPron, System.IntPtr iWndHandle, int iParam, short iSync);

        [DllImport("VST.dll")]
        public static extern int VSTU_FileToHTx(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iTextFilePath, string iHTxFilePath);

        [DllImport("VST.dll")]
        public static extern int VSTU_FileTalker(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iTextFilePath, System.IntPtr iWndHandle, int iParam, short iSync);

        [DllImport("VST.dll")]
        public static extern int VSTU_HTxTalker(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iHTxFilePath, System.IntPtr iWndHandle, int iParam, short iSync);

        [DllImport("VST.dll")]
        public static extern int VSTU_HTxToFile(System.IntPtr iUtil,
            System.IntPtr iTTSVoice, string iHTxFilePath, string iWavFilePath);

        /// <summary>
        /// Playback calls need no voice; VSP_OpenPlayer takes a rate, format and channel count plus
        /// a window handle and parameter, and the player handle it writes feeds the VSPP_ calls.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSP_InitPlayLibrary();
        
        [DllImport("VST.dll")]
        public static extern int VSP_TermPlayLibrary();
        
        [DllImport("VST.dll")]
        public static extern int VSP_OpenPlayer(ref System.IntPtr oPlayer,
            int iSamplesParSec, int iPcmFormat, short iChannels, 
            System.IntPtr iWndHandle, int iParam);

        [DllImport("VST.dll")]
        public static extern int VSP_ClosePlayer(ref System.IntPtr ioPlayer);

        /// <summary>
        /// Reports two flags through refs, oPlaying and oPause.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSPP_IsPlaying(System.IntPtr iPlayer,
            ref int oPlaying, ref int oPause);

        [DllImport("VST.dll")]
        public static extern int VSPP_Stop(System.IntPtr iPlayer);

        [DllImport("VST.dll")]
        public static extern int VSPP_Pause(System.IntPtr iPlayer);

        [DllImport("VST.dll")]
        public static extern int VSPP_Restart(System.IntPtr iPlayer);

        /// <summary>
        /// The length is unsigned and the data goes as a raw unmanaged pointer, so data held in a
        /// managed array must be pinned or copied to unmanaged memory for the call.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSPP_AddPcmData(System.IntPtr iPlayer,
            uint iPcmDataLen, System.IntPtr iPcmData);

        [DllImport("VST.dll")]
        public static extern int VSPP_GetPosition(System.IntPtr iPlayer,
            ref int oTimeMS);

        /// <summary>
        /// Same StringBuilder rule as VSTV_TextToPron: capacity at least iBufLen.
        /// </summary>
        [DllImport("VST.dll")]
        public static extern int VSTV_GetPronunciation(System.IntPtr iTTSVoice,
            string iText, int iBufLen, StringBuilder oBuf);
        #endregion

        /// <summary>
        /// VST初期化関数(Reserved省略版)
        /// </summary>
        /// <returns></returns>
        public static int VST_InitTTS()
        {
            // Any exception from the native call, such as DllNotFoundException when VST.dll cannot
            // be loaded or EntryPointNotFoundException, becomes VS_ErrorFatal so callers only see
            // an int status.
            try
            {
                return VST_InitTTS(null);
            }
            catch
            {
                return VS_ErrorFatal;
            }
        }

        /// <summary>
        /// 空のコンストラクタ
        /// 
        /// </summary>
        public VSAPI()
        {
            // Every member is static; an instance carries no state.
            return;
        }
    }
}

/*
 * Stand-in for VST.dll, the native speech engine that VSTools/VSAPI.cs and VSAPICOM.cs call
 * (no registry serves it). 001_VSDictionary/VSDictionary.csproj builds this file with gcc into
 * a shared object named VST.dll beside VSDictionary.exe, where mono loads it.
 *
 * 004's Velvevio.Utility.Tts.Draviria.VelvevioVoiceSommelier (and the audio library's SommelierDecoder
 * over it) calls the same engine; its entry points are here too.
 *
 * The engine is not rebuilt. Its licence check stays in force: no key is made, so VST_InitTTS
 * refuses every key (VS_ErrorInvalidSoftKey), and every call that needs the engine answers
 * VS_ErrorNotInitialized. Only the text helper vs_lib_get_accent_infoW, which needs no engine,
 * does its work. Strings come in as the callers marshal them (no CharSet: UTF-8 under mono;
 * vs_lib_get_accent_infoW's CharSet.Unicode: UTF-16).
 *
 * Only the entry points that callers use are exported, grouped by the part of the API they
 * belong to; add new ones in their group.
 */
#define VS_API __attribute__((visibility("default")))

#define VS_ErrorNone 0
#define VS_ErrorInvalidSoftKey (-90010)
#define VS_ErrorNotInitialized (-100000)
#define VS_ErrorInvalidParameter (-100001)

/* ---- Engine: start, licence, end ---- */

VS_API int VST_InitTTS(const char *iReserved)
{
  (void)iReserved;
  return VS_ErrorInvalidSoftKey;
}

VS_API int VST_TermTTS(void)
{
  return VS_ErrorNotInitialized;
}

/* ---- Voice (VST_OpenVoice, VSTV_) ---- */

VS_API int VST_OpenVoice(int iWorkAreaSize, const char *iVoicePath, const char *iUserDicPath,
                         const char *iDefOptionPath, void **oTTSVoice)
{
  (void)iWorkAreaSize; (void)iVoicePath; (void)iUserDicPath; (void)iDefOptionPath; (void)oTTSVoice;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_SetOption(void *iTTSVoice, int iOption, int iValue)
{
  (void)iTTSVoice; (void)iOption; (void)iValue;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_GetPronunciation(void *iTTSVoice, const char *iText, int iBufLen, char *oBuf)
{
  (void)iTTSVoice; (void)iText;
  if (oBuf != 0 && iBufLen > 0)
    oBuf[0] = '\0';
  return VS_ErrorNotInitialized;
}

VS_API int VST_CloseVoice(void **ioTTSVoice)
{
  (void)ioTTSVoice;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_GetOption(void *iTTSVoice, int iOption, int *oValue)
{
  (void)iTTSVoice; (void)iOption;
  if (oValue != 0)
    *oValue = 0;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_TextToPron(void *iTTSVoice, const char *iText, int iPronLen, char *oPron)
{
  (void)iTTSVoice; (void)iText;
  if (oPron != 0 && iPronLen > 0)
    oPron[0] = '\0';
  return VS_ErrorNotInitialized;
}

/* Text or pronunciation to PCM: no engine, so no buffer is made. */
static int no_pcm(int *ioLength, void **ioBuf)
{
  if (ioLength != 0)
    *ioLength = 0;
  if (ioBuf != 0)
    *ioBuf = 0;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_TextToPcm16(void *iTTSVoice, const char *iText, int *ioLength, void **ioBuf)
{
  (void)iTTSVoice; (void)iText;
  return no_pcm(ioLength, ioBuf);
}

VS_API int VSTV_TextToPcm08(void *iTTSVoice, const char *iText, int *ioLength, void **ioBuf)
{
  (void)iTTSVoice; (void)iText;
  return no_pcm(ioLength, ioBuf);
}

VS_API int VSTV_PronToPcm16(void *iTTSVoice, const char *iPron, int *ioLength, void **ioBuf)
{
  (void)iTTSVoice; (void)iPron;
  return no_pcm(ioLength, ioBuf);
}

VS_API int VSTV_FreePcmBuffer16(void *iTTSVoice, void *iBuf)
{
  (void)iTTSVoice; (void)iBuf;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_FreePcmBuffer08(void *iTTSVoice, void *iBuf)
{
  (void)iTTSVoice; (void)iBuf;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_GetSoundFormat(void *iTTSVoice, int *oRate, int *oFormat, short *oChannels)
{
  (void)iTTSVoice; (void)oRate; (void)oFormat; (void)oChannels;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_SetSoundFormat(void *iTTSVoice, int iRate, int iFormat, short iChannels)
{
  (void)iTTSVoice; (void)iRate; (void)iFormat; (void)iChannels;
  return VS_ErrorNotInitialized;
}

VS_API int VSTV_ChangeUserDic(void *iTTSVoice, const char *iUserDicPath)
{
  (void)iTTSVoice; (void)iUserDicPath;
  return VS_ErrorNotInitialized;
}

/* ---- User dictionary (VSD_) ---- */

VS_API int VSD_ConvertUserDic(const char *iDicFilePath, const char *iSrcFilePath)
{
  (void)iDicFilePath; (void)iSrcFilePath;
  return VS_ErrorNotInitialized;
}

/* ---- Utility (VST_OpenUtility, VSTU_) ---- */

VS_API int VST_OpenUtility(void **oUtil)
{
  (void)oUtil;
  return VS_ErrorNotInitialized;
}

VS_API int VST_CloseUtility(void **ioUtil)
{
  (void)ioUtil;
  return VS_ErrorNotInitialized;
}

VS_API int VSTU_AbortUtility(void *iUtil)
{
  (void)iUtil;
  return VS_ErrorNotInitialized;
}

VS_API int VSTU_TextTalker(void *iUtil, void *iTTSVoice, const char *iText, void *iWndHandle,
                           int iParam, short iSync)
{
  (void)iUtil; (void)iTTSVoice; (void)iText; (void)iWndHandle; (void)iParam; (void)iSync;
  return VS_ErrorNotInitialized;
}

VS_API int VSTU_StopTalker(void *iUtil)
{
  (void)iUtil;
  return VS_ErrorNotInitialized;
}

VS_API int VSTU_PauseTalker(void *iUtil)
{
  (void)iUtil;
  return VS_ErrorNotInitialized;
}

VS_API int VSTU_RestartTalker(void *iUtil)
{
  (void)iUtil;
  return VS_ErrorNotInitialized;
}

VS_API int VSTU_TextToWordPron(void *iUtil, void *iTTSVoice, const char *iText, int iWordPronLen,
                               char *oWordPron)
{
  (void)iUtil; (void)iTTSVoice; (void)iText;
  if (oWordPron != 0 && iWordPronLen > 0)
    oWordPron[0] = '\0';
  return VS_ErrorNotInitialized;
}

/* ---- Text library (vs_lib_): needs no engine ---- */

/* Small kana (ァィゥェォャュョヮ and their hiragana) sound with the kana before them. */
static int is_small_kana(unsigned int cp)
{
  static const unsigned int small[] = {
    0x30A1, 0x30A3, 0x30A5, 0x30A7, 0x30A9, 0x30E3, 0x30E5, 0x30E7, 0x30EE,
    0x3041, 0x3043, 0x3045, 0x3047, 0x3049, 0x3083, 0x3085, 0x3087, 0x308E,
  };
  unsigned int i;
  for (i = 0; i < sizeof small / sizeof small[0]; i++)
    if (small[i] == cp)
      return 1;
  return 0;
}

/*
 * The accent iTryAccPos counts the characters of the reading up to the accented one (1 = the
 * first). The accented part starts at that character (oAccPosText, from 1) and takes in the small
 * kana that follow it (oAccLenText characters); oAccPosPron is its mora number. The accent mark
 * goes after the part, at oAccPosText + oAccLenText - 1. An accent outside the reading gives
 * zeros and VS_ErrorInvalidParameter.
 */
VS_API int vs_lib_get_accent_infoW(const unsigned short *iPronText, int iTryAccPos, int *oAccPosPron,
                                   int *oAccPosText, int *oAccLenText)
{
  const unsigned short *s = iPronText;
  unsigned int cp;
  int index = 0, mora = 0, len = 0;

  *oAccPosPron = *oAccPosText = *oAccLenText = 0;
  if (s == 0 || iTryAccPos < 1)
    return VS_ErrorInvalidParameter;
  while (*s)
  {
    cp = *s++;
    index++;
    if (index < iTryAccPos)
    {
      if (!is_small_kana(cp))
        mora++;
    }
    else if (index == iTryAccPos)
    {
      mora++;
      len = 1;
    }
    else if (is_small_kana(cp))
      len++;
    else
      break;
  }
  if (len == 0)
    return VS_ErrorInvalidParameter;
  *oAccPosPron = mora;
  *oAccPosText = iTryAccPos;
  *oAccLenText = len;
  return VS_ErrorNone;
}

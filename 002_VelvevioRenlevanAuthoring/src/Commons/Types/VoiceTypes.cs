namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 読み上げ音声の種類。
    /// The value is the phrase's stored TtsType and its position in the phrase list's voice
    /// choices (PhraseViewModel.VoiceSynthesisList): Default first, the four built-in voices, the
    /// two pauses, silence, then Sapi, where the installed SAPI voices begin (Sapi + index).
    /// TtsSettingViewModel drops entries of its voice lists by position, so the order is fixed.
    /// </summary>
    public enum VoiceTypes
    {
        [VoiceName("TtsSettingDialogVoiceNormalCaption")]
        Default = 0,
        [VoiceName("VoiceTypes_Voice1"), VoicePath(@"VoiceData\Voice01\voice01.dax")]
        Voice1 = 1,
        [VoiceName("VoiceTypes_Voice2"), VoicePath(@"VoiceData\Voice02\voice02.dax")]
        Voice2 = 2,
        [VoiceName("VoiceTypes_Voice3"), VoicePath(@"VoiceData\Voice03\voice03.dax")]
        Voice3 = 3,
        [VoiceName("VoiceTypes_Voice4"), VoicePath(@"VoiceData\Voice04\voice04.dax")]
        Voice4 = 4,
        [VoiceName("VoiceTypes_Short")]
        Short = 5,
        [VoiceName("VoiceTypes_Long")]
        Long = 6,
        [VoiceName("VoiceTypes_None")]
        None = 7,
        [VoiceName("VoiceTypes_Sapi")]
        Sapi = 8,
    }
}

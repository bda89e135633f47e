namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// フレーズ検出の無音長。The value is in milliseconds (saved as RecordingVoiceLessTime).
    /// </summary>
    public enum PhraseDetectTypes
    {
        Length_01 = 100,
        Length_02 = 200,
        Length_03 = 300,
        Length_04 = 400,
        Length_05 = 500,
        Length_06 = 600,
        Length_07 = 700,
        Length_08 = 800,
        Length_09 = 900,
        Length_10 = 1000,
    }
}

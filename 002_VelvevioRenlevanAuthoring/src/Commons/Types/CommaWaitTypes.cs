/*
 * Ten pauses whose values are the milliseconds themselves: steps of 50 up to 300, then steps of
 * 100 up to 800.
 */
namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 読点の休止時間。The value is in milliseconds (TtsSettings.CommaWait).
    /// </summary>
    public enum CommaWaitTypes
    {
        Length_100 = 100,
        Length_150 = 150,
        Length_200 = 200,
        Length_250 = 250,
        Length_300 = 300,
        Length_400 = 400,
        Length_500 = 500,
        Length_600 = 600,
        Length_700 = 700,
        Length_800 = 800,
    }
}

namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 録音の増幅。RecordSoundCommands reads 1 as no boost. No member is 0, so every one is listed.
    /// </summary>
    public enum SoundBoostTypes
    {
        Boost_0dB = 1,
        Boost_3dB,
        Boost_6dB,
        Boost_9dB,
        Boost_12dB,
    }
}

namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// 再生終了の通知（endTime は再生を終えた位置 ms）
    /// </summary>
    public delegate void EndCallBack(int endTime);

    /// <summary>
    /// 再生中のピークレベルの通知（0～32767、elapsedTime は再生開始位置からの経過 ms）
    /// </summary>
    public delegate void PeakCallBack(int levelR, int levelL, int elapsedTime);

    /// <summary>
    /// 録音中のピークレベルの通知（0～32767）
    /// </summary>
    public delegate void PeakLevelCallBack(int levelR, int levelL);

    /// <summary>
    /// 録音したPCMの通知（録音終了時は length 0）
    /// </summary>
    public delegate void RecordCallBack(byte[] data, int length);

    /// <summary>
    /// 句検出の通知（時間は録音ファイル上の ms、state は Start 0, Detect 1, Novoc 2, NovocMid 3,
    /// PhraseStart 4, End -1, WriteError -2, TimeUpError -3）
    /// </summary>
    public delegate void DetectCallBack(int startPhrase, int endPhrase, int state);

    /// <summary>
    /// 波形表示用に間引いた録音データの通知（length 点、elapsedTime は録音の経過 ms）
    /// </summary>
    public delegate void FeedRecordCallBack(short[] data, int length, int elapsedTime);
}

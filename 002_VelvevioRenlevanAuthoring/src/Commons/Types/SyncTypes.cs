namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 音声の同期種別 (AudioElement.SyncType). New marks the first phrase of a new sync group,
    /// the value AudioElement.Sync.
    /// </summary>
    public enum SyncTypes
    {
        New = 1,
    }
}

namespace Velvevio.Utility.Event
{
    /// <summary>
    /// 戻り値を返すイベントハンドラ
    /// </summary>
    public delegate object ReturnObjectEventHandler<T>(object sender, T e);
}

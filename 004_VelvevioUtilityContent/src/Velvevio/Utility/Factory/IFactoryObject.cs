namespace Velvevio.Utility.Factory
{
    /// <summary>
    /// SimpleFactory が生成するオブジェクト
    /// </summary>
    public interface IFactoryObject
    {
    }
}

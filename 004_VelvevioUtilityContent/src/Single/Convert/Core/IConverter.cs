namespace Velvevio.Utility.Content.Single.Convert.Core
{
    public interface IConverter
    {
    }
}

using System.IO;
using System.Text.RegularExpressions;

namespace Velvevio.Utility.Content.Access
{
    /// <summary>
    /// Elements are opaque objects, read back only through GetName, GetAttribute and GetValue of
    /// the same instance; in the CSV readers they are string[] rows.
    /// </summary>
    public interface IVelvevioAccess
    {
        string Path { get; }

        /// <summary>
        /// ファイルパス
        /// 
        /// 返値
        /// 処理結果：
        /// true:成功
        /// false:失敗
        /// </summary>
        bool Load(string path);

        /// <summary>
        /// ファイルパス、ファイルモード
        /// 
        /// 返値
        /// 処理結果：
        /// true:成功
        /// false:失敗
        /// </summary>
        bool Load(string path, FileMode mode);

        /// <summary>
        /// 引数：
        /// true:保存
        /// false:保存しない
        /// </summary>
        void Close(bool save);

        /// <summary>
        /// 識別子に対応する要素を返す
        /// </summary>
        /// <param name="id">対象要素の識別子</param>
        /// <returns></returns>
        object GetElement(string id);

        /// <summary>
        /// 種別名に対応する要素の配列を返す
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        object[] GetElements(string name);

        /// <summary>
        /// 種別名と識別子に対応する要素の配列を返す
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        object[] GetElements(string name, string id);

        /// <summary>
        /// 正規表現に一致する要素の配列を返す
        /// </summary>
        /// <param name="regex"></param>
        /// <returns></returns>
        object[] GetElements(Regex regex);

		/// <summary>
		/// CsvAccess and CsvAccess2 throw NotSupportedException for these navigation calls.
		/// </summary>
		object GetNextElement(object obj);

		object GetPrevElement(object obj);

		object[] GetChildElements(object obj, string name);

		object GetFirstChildElement(object obj);

		object GetLastChildElement(object obj);

        object GetParentElement(object obj);

        /// <summary>
        /// The CSV readers return an empty string, not null, for an unknown element or attribute
        /// name.
        /// </summary>
        string GetAttribute(object obj, string name);

        object[] GetAttributes(object obj);

        /// <summary>
        /// 要素の種別名を返す
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        string GetName(object obj);

        /// <summary>
        /// sect/textと、skip/textのtextの場合にのみ、
        /// 値を返す。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        string GetValue(object obj);
    }
}

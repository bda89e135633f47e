/*
 * Writes records of delimited text to a TextWriter supplied by the caller. Each WriteLine turns
 * every value into a field through GetSeparatedValue, joins the fields with the separator taken
 * from FieldSeparator, and ends the record with CRLF. A field is wrapped in double quotes, with
 * inner quotes doubled, whenever it contains a line break, a quote or the separator. One instance
 * therefore produces CSV or TSV depending on its separator. The class only writes to the writer;
 * flushing and closing it stay with the caller.
 */
using System.Collections.Specialized;
using System.Data;
using System.IO;

namespace Velvevio.Utility.FileFormat.Csv
{
    /// <summary>
    /// FieldSeparatorで指定された形式で、TextWriterオブジェクトを経由してストリームまたはファイルにデータを記述します。
    /// </summary>
    public class SeparatedValueWriter
    {
        /// <summary>
        /// TextWriterオブジェクトを経由して所定の形式でストリームまたはファイルにデータを記述するWriterクラスを初期化します。
        /// </summary>
        /// <param name="tw">書き込みを行うTextWriterオブジェクト。</param>
        /// <param name="separator">区切りフォーマット。</param>
        public SeparatedValueWriter(TextWriter tw, FieldSeparator separator)
        {
            writer = tw;
            // The separator text is captured once here, and a null separator throws
            // NullReferenceException at construction.
            fieldSeparator = separator.ToString();
        }

        /// <summary>
        /// 区切り文字で区切られた文字列、および、行終端記号を書き込みます。
        /// </summary>
        /// <param name="objectArray">objectの配列。</param>
        /// <exception cref="System.IO.IOException">ストリームの一部を読み込めません。
        /// ディスクがいっぱいになるなどの I/O エラーが発生しました。</exception>
        public void WriteLine(params object[] objectArray)
        {
            // Values are written in argument order. A call with no values writes only the CRLF,
            // giving an empty record.
            StringCollection stringCollection = new StringCollection();
            // 各項目を集める
            foreach (object objObject in objectArray)
            {
                stringCollection.Add(GetSeparatedValue(objObject));
            }

            // 取り出しやすいように文字列配列に変換する
            string[] stringArray = new string[stringCollection.Count];
            stringCollection.CopyTo(stringArray, 0);
            // The whole record goes out in one Write call, so nothing is written if a field
            // conversion throws first.
            WriteImpl(string.Join(fieldSeparator, stringArray) + RecordSeparator);
        }

        /// <summary>
        /// 区切り文字で区切られた文字列、および、行終端記号を書き込みます。
        /// </summary>
        /// <param name="row">DataRow型オブジェクト。</param>
        /// <exception cref="System.IO.IOException">ストリームの一部を読み込めません。
        /// ディスクがいっぱいになるなどの I/O エラーが発生しました。</exception>
        public void WriteLine(DataRow row)
        {
            // Fields follow the DataRow's column order. DBNull values print as empty fields
            // because their ToString is empty.
            StringCollection stringCollection = new StringCollection();
            // 各項目を集める
            foreach (object objObject in row.ItemArray)
            {
                stringCollection.Add(GetSeparatedValue(objObject));
            }

            // 取り出しやすいように文字列配列に変換する
            string[] stringArray = new string[stringCollection.Count];
            stringCollection.CopyTo(stringArray, 0);
            WriteImpl(string.Join(fieldSeparator, stringArray) + RecordSeparator);

        }


        /// <summary>
        /// 区切り文字で区切られた項目に変換します。
        /// </summary>
        /// <param name="obj">項目。</param>
        /// <returns>区切り文字で区切られた項目を表す文字列。</returns>
        private string GetSeparatedValue(object obj)
        {
            string tmpsep = null;
            // 値がnullの場合は空白文字列を返す
            if (obj == null)
            {
                // A null value becomes an empty field with no quotes.
                tmpsep = string.Empty;
            }
            else
            {
                string retStr = obj.ToString();

                // With a comma separator, the value say "hi", ok becomes "say ""hi"", ok", while a
                // plain value such as 42 is written as is. Leading or trailing spaces alone do not
                // cause quoting.
                if (ContainsLineBreaks(retStr) || ContainsTextModifier(retStr) || ContainsFieldSeparator(retStr))
                {

                    // 文字列の修飾文字が含まれている場合は２回に変更する
                    retStr = retStr.Replace(TextModifier, TextModifier + TextModifier);

                    // 修飾文字を前後に付与する
                    retStr = TextModifier + retStr + TextModifier;
                }

                // 文字列を返す
                tmpsep = retStr;
            }
            return tmpsep;
        }

        /// <summary>
        /// TextWriterオブジェクトを使用して文字列の書き込みを行います。
        /// </summary>
        /// <param name="text">書き込む文字列。</param>
        /// <exception cref="System.IO.IOException">ストリームの一部を読み込めません。
        /// ディスクがいっぱいになるなどの I/O エラーが発生しました。</exception>
        private void WriteImpl(string text)
        {
            writer.Write(text);
        }

        /// <summary>
        /// 改行文字が含まれるかどうかを返します。
        /// </summary>
        /// <param name="value">文字列。</param>
        /// <returns>改行文字が含まれる場合はtrue、含まれない場合はfalseを返します。</returns>
        private bool ContainsLineBreaks(string value)
        {
            var ret = false;
            // A lone CR or a lone LF is enough to force quoting; a CRLF pair is not needed.
            if (value.Contains("\r") || value.Contains("\n"))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 文字列の修飾文字が含まれるかどうかを返します。
        /// </summary>
        /// <param name="value">文字列。</param>
        /// <returns>文字列の修飾文字が含まれる場合はtrue、含まれない場合はfalseを返します。</returns>
        private bool ContainsTextModifier(string value)
        {
            var ret = false;
            if (value.Contains(TextModifier))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 区切り文字が含まれるかどうかを返します。
        /// </summary>
        /// <param name="value">文字列。</param>
        /// <returns>区切り文字が含まれる場合はtrue、含まれない場合はfalseを返します。</returns>
        private bool ContainsFieldSeparator(string value)
        {
            var ret = false;
            // This compares against the whole separator string, which is a comma for CSV and a tab
            // for TSV.
            if (value.Contains(fieldSeparator))
            {
                ret = true;
            }
            return ret;
        }

        // 文字列の修飾文字
        private const string TextModifier = "\"";
        // 行の終端記号
        private const string RecordSeparator = "\r\n";
        // 区切りフォーマット文字列
        private readonly string fieldSeparator;
        // 書き込みを行うTextWriter
        private TextWriter writer;
    }
}

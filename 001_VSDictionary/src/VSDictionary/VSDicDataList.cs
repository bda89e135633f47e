using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace VSDictionary
{
  /// <summary>
  /// 辞書データ一覧. Holds the entries of one dictionary, numbers them from 1 in the order they
  /// are added (a number is not reused after a delete), and reads and writes them as CSV, one entry
  /// a line in the field order that VSDicData(int, string[]) reads.
  /// </summary>
  internal class VSDicDataList
  {
    #region 列挙型

    /// <summary>
    /// CSVの形式
    /// </summary>
    public enum eCsvMode
    {
      /// <summary>Ver.1.05以前のCSV: the first 12 fields, without TekiyoMode</summary>
      NormalCsvMode = 0,
      /// <summary>拡張CSV: all 13 fields, TekiyoMode last</summary>
      ExtendCsvMode = 1,
    }

    #endregion

    #region プロパティ

    private List<VSDicData> _List = new List<VSDicData>();
    private int _LastItemNo = 0;

    /// <summary>
    /// 単語数
    /// </summary>
    public int Count
    {
      get { return _List.Count; }
    }

    /// <summary>
    /// 一覧の index 番目の単語
    /// </summary>
    public VSDicData this[int index]
    {
      get { return _List[index]; }
    }

    private bool _IsChanged;
    /// <summary>
    /// 辞書が保存後に変更されたか否か
    /// </summary>
    public bool IsChanged
    {
      get { return _IsChanged; }
      set { _IsChanged = value; }
    }

    private string _DicFile = string.Empty;
    /// <summary>
    /// 辞書ファイルのパス (新規辞書では空文字列)
    /// </summary>
    public string DicFile
    {
      get { return _DicFile; }
      set { _DicFile = value; }
    }

    #endregion

    /// <summary>
    /// 新規辞書作成
    /// </summary>
    public void CreateNewDic()
    {
      _List.Clear();
      _LastItemNo = 0;
      _IsChanged = false;
      _DicFile = string.Empty;
    }

    /// <summary>
    /// 辞書ファイル(拡張CSV)を開く
    /// </summary>
    /// <returns>読み込めた単語数</returns>
    public int OpenDic(string path, ref int errorCount)
    {
      CreateNewDic();
      int count = ReadCsv(path, ref errorCount);
      _IsChanged = false;
      _DicFile = path;
      return count;
    }

    /// <summary>
    /// CSVファイル(どちらの形式でも)の単語を辞書に追加する
    /// </summary>
    /// <returns>追加できた単語数</returns>
    public int ImportCsv(string path, ref int errorCount)
    {
      int count = ReadCsv(path, ref errorCount);
      if (count > 0)
      {
        _IsChanged = true;
      }
      return count;
    }

    /// <summary>
    /// A record that VSDicData refuses (empty or too long word or reading, too few fields), that
    /// is not valid CSV, or whose word is already in the dictionary is counted in errorCount.
    /// </summary>
    private int ReadCsv(string path, ref int errorCount)
    {
      int count = 0;
      using (TextFieldParser parser = new TextFieldParser(path, Encoding.Default))
      {
        parser.SetDelimiters(",");
        while (!parser.EndOfData)
        {
          try
          {
            VSDicData data = new VSDicData(_LastItemNo + 1, parser.ReadFields());
            if (IsExistsWord(data.Word))
            {
              throw new ArgumentException("同一表記の単語が登録されています。");
            }
            AddItem(ref data);
            count++;
          }
          catch (Exception)
          {
            errorCount++;
          }
        }
      }
      return count;
    }

    /// <summary>
    /// CSVファイルに書き出す
    /// </summary>
    /// <returns>成功:true 失敗:false</returns>
    public bool ExportCsv(string path, eCsvMode mode)
    {
      try
      {
        using (StreamWriter writer = new StreamWriter(path, false, Encoding.Default))
        {
          foreach (VSDicData data in _List)
          {
            List<string> fields = new List<string>(new string[] {
              data.Word, data.Pron, data.Parse,
              CsvBoolean(data.Rendaku), CsvBoolean(data.IgnorePrevJoin), CsvBoolean(data.IgnoreNextJoin),
              CsvBoolean(data.PrefKana), CsvBoolean(data.ChouSon),
              CsvDate(data.CreateDate), CsvDate(data.UpdateDate),
              CsvField(data.Author), CsvField(data.Comment),
            });
            if (mode == eCsvMode.ExtendCsvMode)
            {
              fields.Add(data.TekiyoMode.ToString());
            }
            writer.WriteLine(string.Join(",", fields.ToArray()));
          }
        }
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    private static string CsvBoolean(bool value)
    {
      return value ? "1" : "0";
    }

    private static string CsvDate(DateTime value)
    {
      return value.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Free text is quoted when it holds a comma, a quote or a line break.
    /// </summary>
    private static string CsvField(string value)
    {
      if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
      {
        return value;
      }
      return "\"" + value.Replace("\"", "\"\"") + "\"";
    }

    /// <summary>
    /// 同一表記の単語が登録済みか否か (表記は VSDicData.Word と同じく整えて比べる)
    /// </summary>
    public bool IsExistsWord(string word)
    {
      string check_word = VSDicData.CheckWord(word);
      foreach (VSDicData data in _List)
      {
        if (data.Word == check_word)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// 単語を追加する (項番を自動採番して data.ItemNo に設定する)
    /// </summary>
    public void AddItem(ref VSDicData data)
    {
      _LastItemNo++;
      data.ItemNo = _LastItemNo;
      _List.Add(data);
      _IsChanged = true;
    }

    /// <summary>
    /// 項番から一覧の位置を返す (無ければ -1)
    /// </summary>
    public int GetIndex(int itemNo)
    {
      return _List.FindIndex(delegate(VSDicData data) { return data.ItemNo == itemNo; });
    }

    /// <summary>
    /// 項番の単語を削除する
    /// </summary>
    public void Delete(int itemNo)
    {
      int index = GetIndex(itemNo);
      if (index >= 0)
      {
        _List.RemoveAt(index);
        _IsChanged = true;
      }
    }
  }
}

/*
 * Holds one user-dictionary record for a text-to-speech engine: a written form, a katakana reading
 * with at most one accent mark, a part of speech from a fixed list, several flags, two timestamps,
 * an author, a comment and an apply mode. The Word and Pron setters clean their input and throw
 * ArgumentException when the result is empty, too long or has more than one accent mark. A reading
 * passes through CheckPron (widen, convert to katakana, drop disallowed characters), then
 * NormalizePronString (long-vowel rewrite table), then MakePronText, which asks the native VSAPI
 * library where to insert the mark. The string-array constructor fills every field from one row
 * and parses flags, dates and mode leniently. Word2Pron is a static helper that asks the engine
 * for a word's reading and accent and applies the same filtering.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using VSTools;

namespace VSDictionary
{
  internal class VSDicData
  {
    #region 定数

    /// <summary>
    /// 表記の最大文字数
    /// </summary>
    public const int MaxWordLength = 15;

    /// <summary>
    /// 読みの最大文字数
    /// </summary>
    public const int MaxPronLength = 15;

    /// <summary>
    /// 品詞(固有名詞) ※Parseプロパティの設定値
    /// </summary>
    public const string Parse0 = "固有名詞";

    /// <summary>
    /// 品詞(固有名詞姓地) ※Parseプロパティの設定値
    /// </summary>
    public const string Parse1 = "固有名詞姓地";

    /// <summary>
    /// 品詞(固有名詞名) ※Parseプロパティの設定値
    /// </summary>
    public const string Parse2 = "固有名詞名";

    /// <summary>
    /// 品詞(普通名詞) ※Parseプロパティの設定値
    /// </summary>
    public const string Parse3 = "普通名詞";

    /// <summary>
    /// 品詞(サ変名詞) ※Parseプロパティの設定値
    /// </summary>
    public const string Parse4 = "さ変名詞";

    /// <summary>
    /// 品詞(呼称名詞) ※Parseプロパティの設定値
    /// </summary>
    public const string Parse5 = "呼称名詞";

    #endregion

    #region 列挙型

    /// <summary>
    /// 適用モード
    /// </summary>
    public enum eTekiyoMode
    {
      /// <summary>ノーマルモード</summary>
      NormalMode = 0,
      /// <summary>スーパーモード</summary>
      SuperMode = 1,
      /// <summary>パワーモード</summary>
      PowerMode = 2,
    }
    
    #endregion

    #region プロパティ

    /// <summary>
    /// The only accent marker kept in _Pron; ConvWide and CheckPron turn an ASCII apostrophe into
    /// this character, so both ' and ’ are accepted on input.
    /// </summary>
    private const char _AccentMark = '’';

    private eTekiyoMode _TekiyoMode;
    /// <summary>
    /// 適用モード
    /// </summary>
    public int TekiyoMode
    {
      get
      {
        // Returns 0 for any enum value other than the three named ones.
        switch (_TekiyoMode)
        {
          case eTekiyoMode.NormalMode:
          case eTekiyoMode.SuperMode:
          case eTekiyoMode.PowerMode:
            return (int)_TekiyoMode;
          default:
            return 0;
        }
      }
      set
      {
        // Any number other than 0, 1 or 2 falls back to NormalMode; for example 7, or the 0 that
        // CheckInt returns for unparsable text.
        switch (value)
        {
          case 0:
            _TekiyoMode = eTekiyoMode.NormalMode;
            break;
          case 1:
            _TekiyoMode = eTekiyoMode.SuperMode;
            break;
          case 2:
            _TekiyoMode = eTekiyoMode.PowerMode;
            break;
          default:
            _TekiyoMode = eTekiyoMode.NormalMode;
            break;
        }
      }
    }

    /// <summary>
    /// 適用モードがスーパーモードか否かを取得または設定する
    /// </summary>
    public bool TekiyoModeIsSuper
    {
      get
      {
        return (_TekiyoMode == eTekiyoMode.SuperMode);
      }
      set
      {
        // Setting false always selects NormalMode, so clearing this flag on a PowerMode record
        // also leaves PowerMode.
        if (value)
        {
          _TekiyoMode = eTekiyoMode.SuperMode;
        }
        else
        {
          _TekiyoMode = eTekiyoMode.NormalMode;
        }
      }
    }

    private int _ItemNo;
    /// <summary>
    /// リストビュー項目番号
    /// </summary>
    public int ItemNo
    {
      get { return _ItemNo; }
      set { _ItemNo = value; }
    }

    private string _Word;
    /// <summary>
    /// 表記
    /// </summary>
    public string Word
    {
      get { return _Word; }
      set
      {
        // CheckWord trims again, widens and strips punctuation, so the checks below see the
        // cleaned text: "テスト。" becomes "テスト" with length 3. A null value throws
        // NullReferenceException from Trim before any check.
        string word = CheckWord(value.Trim());
        if (word.Length == 0)
        {
          throw new ArgumentException("表記が未設定のレコードです。");
        }
        else if (word.Length > VSDicData.MaxWordLength)
        {
          // Length above 15 means 16 or more, which is what the message says.
          throw new ArgumentException("表記が16文字以上のレコードです。");
        }
        _Word = word;
      }
    }

    private string _Pron;
    /// <summary>
    /// 読み
    /// </summary>
    public string Pron
    {
      get { return _Pron; }
      set
      {
        // CheckPron has already turned ASCII apostrophes into the mark and removed non-katakana
        // characters, so "か'な1" arrives here as "カ’ナ".
        string data = CheckPron(value.Trim());
        // The mark-free reading is what the emptiness and length checks use, so the mark does not
        // count toward MaxPronLength.
        string pron = data.Replace(_AccentMark.ToString(), "");
        if (pron.Length == 0)
        {
          throw new ArgumentException("読みが未設定のレコードです。");
        }
        // a_pos is the mark's index in the filtered text, which equals the number of kana before
        // it. With no mark, IndexOf and LastIndexOf both return -1 and the duplicate check passes.
        int a_pos = data.IndexOf(_AccentMark);
        if (a_pos != data.LastIndexOf(_AccentMark))
        {
          throw new ArgumentException("複数のアクセント記号が設定されているレコードです。");
        }

        if (pron.Length > VSDicData.MaxPronLength)
        {
          throw new ArgumentException("読みが16文字以上のレコードです。");
        }

        // Runs after the length check; collapsing ーー can only shorten the text, and every table
        // rule swaps three characters for three.
        pron = NormalizePronString(pron);
        // An a_pos of -1 or 0 stores the reading without a mark. Otherwise it is passed as the
        // accent number, for example "カ’ナ" gives pron "カナ" and accent 1.
        _Pron = MakePronText(pron, a_pos);
      }
    }
     
    /// <summary>
    /// アクセント記号を取り除いた読みを取得する
    /// </summary>
    public string PronWithoutAccent
    {
      // Empty until Pron or SetPronText is called, because InitData sets _Pron to String.Empty.
      get { return _Pron.Replace(_AccentMark.ToString(), ""); }
    }
     
    /// <summary>
    /// アクセント位置を取得する
    /// </summary>
    public int PronAccentPos
    {
      get 
      {
        // Returns the count of kana before the mark; 0 means no accent, and a mark at index 0
        // would also read as 0.
        int accent_pos = _Pron.IndexOf(_AccentMark);
        // アクセント無し
        if (accent_pos < 0) accent_pos = 0;

        return accent_pos;
      }
    }

    /// <summary>
    /// 読みとアクセント情報から、読みを設定する
    /// </summary>
    /// <param name="pron"></param>
    /// <param name="accent"></param>
    public void SetPronText(string pron, int accent)
    {
      // Skips the CheckPron filter, the length and duplicate-mark checks and NormalizePronString
      // that the Pron setter applies, and stores whatever MakePronText returns.
      _Pron = VSDicData.MakePronText(pron, accent);
    }

    /// <summary>
    /// 自然数のアクセント番号から、アクセント文字列の挿入位置を返す
    /// </summary>
    /// <param name="pron">読み</param>
    /// <param name="accent">自然数のアクセント位置</param>
    /// <param name="len">アクセント箇所の長さ</param>
    /// <returns>アクセント文字列挿入位置の数値 (1～)</returns>
    public static int CheckAccentPos(string pron, int accent, out int len)
    {
      int lparens;
      int st_pos, ed_pos;
      // The native call fills st_pos and ed_pos; the insertion index is st_pos + ed_pos - 1 and
      // len is ed_pos, so st_pos 2 with ed_pos 1 gives index 2 and len 1.
      VSAPI.vs_lib_get_accent_infoW(pron, accent, out lparens, out st_pos, out ed_pos);
      len = ed_pos;
      return (st_pos + ed_pos - 1);
    }

    /// <summary>
    /// 自然数のアクセント番号から、アクセント文字列の挿入位置を返す
    /// </summary>
    /// <param name="pron">読み</param>
    /// <param name="accent">自然数のアクセント位置</param>
    /// <returns>アクセント文字列挿入位置の数値 (1～)</returns>
    public static int CheckAccentPos(string pron, int accent)
    {
      int lparens;
      int st_pos, ed_pos;
      // Same calculation as the overload above, without reporting the length.
      VSAPI.vs_lib_get_accent_infoW(pron, accent, out lparens, out st_pos, out ed_pos);
      return (st_pos + ed_pos - 1);
    }

    /// <summary>
    /// 読みとアクセント情報から、アクセントマーク付きの読みを作成する
    /// (アクセント位置が不正な場合、読みをそのまま返す)
    /// </summary>
    /// <param name="pron"></param>
    /// <param name="accent"></param>
    /// <returns></returns>
    public static string MakePronText(string pron, int accent)
    {
      // Zero or a negative accent means no accent, and pron comes back unchanged.
      if (accent > 0)
      {
        int pos = VSDicData.CheckAccentPos(pron, accent);
        // A non-positive position is treated as invalid. A positive position larger than
        // pron.Length makes String.Insert throw ArgumentOutOfRangeException, which the
        // string-array constructor catches.
        if (pos > 0)
        {
          return pron.Insert(pos, _AccentMark.ToString());
        }
        else
        {
          // アクセント位置異常
          return pron;
        }
      }

      return pron;
    }

    /// <summary>
    /// 表記の文字列確認
    /// </summary>
    /// <param name="word"></param>
    public static string CheckWord(string word)
    {
      // ConvWide also turns an ASCII apostrophe into the accent mark, and no step below removes
      // that mark from the written form.
      StringBuilder work_word = new StringBuilder(ConvWide(word.Trim()));

      // 「。」削除 
      work_word.Replace("。", "");
      // The pairs of a period followed by a space are removed before the lone periods, so the
      // space goes together with the period; in the other order the space would stay.
      work_word.Replace("．　", "");
      work_word.Replace("． ", "");
      work_word.Replace("｡", "");
      work_word.Replace(".　", "");
      work_word.Replace(". ", "");
      work_word.Replace("．", "");
      work_word.Replace(".", "");
      // 「、」削除
      work_word.Replace("、", "");
      // Each mark is removed wherever it appears, not only at the end, so "あ、い" becomes "あい".
      work_word.Replace("，", "");
      work_word.Replace("､", "");
      work_word.Replace(",", "");
      // 「？」削除
      work_word.Replace("？", "");
      work_word.Replace("?", "");
      // 「！」削除
      work_word.Replace("！", "");
      work_word.Replace("!", "");
      // 「『』」削除
      work_word.Replace("『", "");
      work_word.Replace("』", "");

      return work_word.ToString();
    }

    /// <summary>
    /// 読みの対象文字列を確認
    /// </summary>
    /// <param name="pron">対象文字列</param>
    public static string CheckPron(string pron)
    {
      // Before filtering, the apostrophe becomes the mark, and Wide|Katakana turns half-width text
      // and hiragana into full-width katakana, so "かな" and "ｶﾅ" both give "カナ".
      StringBuilder work_pron = new StringBuilder(Strings.StrConv(pron.Replace('\'', _AccentMark), VbStrConv.Wide | VbStrConv.Katakana));

      // 文字数分のループを回す
      for (int i = 0, j = work_pron.Length; i < j; i++)
      {
        // 「ァ」～「ロ」の範囲外で
        if ((12449 > work_pron[i]) || (12525 < work_pron[i]))
        {
          // 「ワ」～「ヴ」の範囲外でもあり
          if ((12527 > work_pron[i]) || (12532 < work_pron[i]))
          {
            // 「ー」とアクセント記号以外の文字はNG
            if ((12540 != work_pron[i]) && (_AccentMark != work_pron[i]))
            {
              // Removing a character shifts the rest left. i steps back so the same index is
              // checked again, and j shrinks to the new length; "カ１ナ" loses index 1 and then "ナ"
              // is checked at index 1.
              work_pron.Remove(i, 1);
              i -= 1;
              j -= 1;
            }
          }
        }
      }

      return work_pron.ToString();
    }

    /// <summary>
    /// 指入力で普通に入力した場合、
    /// 元々のVS2006では設定可能だが
    /// 本システムのシミュレータでは
    /// 出力されない異常値を正常な値に変更する関数
    /// </summary>
    /// <param name="inStr">異常値を含む読み文字列</param>
    /// <returns>正常な表記に変化させた読み文字列</returns>
    public static string NormalizePronString(string inStr)
    {
      // The loop is needed because Replace handles non-overlapping matches: "ーーー" becomes "ーー" on
      // the first pass and "ー" on the second.
      while (inStr.IndexOf("ーー") >= 0) // 伸ばし棒 => 伸ばし棒x1
      {
        inStr = inStr.Replace("ーー", "ー");
      }

      DataTable dt = null;
      try
      {
        dt = new DataTable();
        // The rule table is rebuilt and disposed on every call.
        GetIllegalCharactersTable(ref dt);

        foreach (DataRow row in dt.Rows)
        {
          // Rules run in table order. A replacement can create a new match, so each rule repeats:
          // "アアーアー" becomes "アアアアー" and then "アアアアア".
          while (inStr.IndexOf(row["before_string"].ToString()) >= 0) // アアー => アアア、カアー => カアア、などなど…
          {
            inStr = inStr.Replace(
              row["before_string"].ToString(),
              row["after_string"].ToString()
              );
          }
        }
      }
      catch
      {
      }
      finally
      {
        // Any exception while building or applying the table is swallowed above, and the string as
        // far as it was processed is returned; the table is still disposed.
        if (dt != null)
        {
          dt.Dispose();
          dt = null;
        }
      }
      return inStr;
    }

    /// <summary>
    /// 指入力でアクセント入力後「ー」を入力すると出ることがある異常な表記を
    /// 正常なものにするためのマップＩＤ対応テーブルの作成
    /// </summary>
    /// <param name="dt">作成するデータテーブル</param>
    private static void GetIllegalCharactersTable(ref DataTable dt)
    {
      // テーブル定義
      dt.Columns.Add("id", System.Type.GetType("System.Int32"));
      // These column names must match the row["before_string"] and row["after_string"] lookups in
      // NormalizePronString.
      dt.Columns.Add("before_string", System.Type.GetType("System.String"));
      dt.Columns.Add("after_string", System.Type.GetType("System.String"));

      // 行レコードの作成
      System.Data.DataRow row = dt.NewRow();

      // テーブルのセット
      SetIllegalCharactersTableRow(ref dt, row, 1, "アアー", "アアア");
      // Each rule replaces a ー that follows a kana and a vowel with a repeat of that vowel, for
      // example "カアー" becomes "カアア". The rules cover the vowels ア, イ, ウ, エ and オ in both large and
      // small form, with ids 1 to 162.
      SetIllegalCharactersTableRow(ref dt, row, 2, "カアー", "カアア");
      SetIllegalCharactersTableRow(ref dt, row, 3, "サアー", "サアア");
      SetIllegalCharactersTableRow(ref dt, row, 4, "タアー", "タアア");
      SetIllegalCharactersTableRow(ref dt, row, 5, "ナアー", "ナアア");
      SetIllegalCharactersTableRow(ref dt, row, 6, "ハアー", "ハアア");
      SetIllegalCharactersTableRow(ref dt, row, 7, "マアー", "マアア");
      SetIllegalCharactersTableRow(ref dt, row, 8, "ヤアー", "ヤアア");
      SetIllegalCharactersTableRow(ref dt, row, 9, "ラアー", "ラアア");
      SetIllegalCharactersTableRow(ref dt, row, 10, "ワアー", "ワアア");
      SetIllegalCharactersTableRow(ref dt, row, 11, "ガアー", "ガアア");
      SetIllegalCharactersTableRow(ref dt, row, 12, "ザアー", "ザアア");
      SetIllegalCharactersTableRow(ref dt, row, 13, "ダアー", "ダアア");
      SetIllegalCharactersTableRow(ref dt, row, 14, "バアー", "バアア");
      SetIllegalCharactersTableRow(ref dt, row, 15, "パアー", "パアア");
      SetIllegalCharactersTableRow(ref dt, row, 16, "アァー", "アァァ");
      SetIllegalCharactersTableRow(ref dt, row, 17, "カァー", "カァァ");
      SetIllegalCharactersTableRow(ref dt, row, 18, "サァー", "サァァ");
      SetIllegalCharactersTableRow(ref dt, row, 19, "タァー", "タァァ");
      SetIllegalCharactersTableRow(ref dt, row, 20, "ナァー", "ナァァ");
      SetIllegalCharactersTableRow(ref dt, row, 21, "ハァー", "ハァァ");
      SetIllegalCharactersTableRow(ref dt, row, 22, "マァー", "マァァ");
      SetIllegalCharactersTableRow(ref dt, row, 23, "ヤァー", "ヤァァ");
      SetIllegalCharactersTableRow(ref dt, row, 24, "ラァー", "ラァァ");
      SetIllegalCharactersTableRow(ref dt, row, 25, "ワァー", "ワァァ");
      SetIllegalCharactersTableRow(ref dt, row, 26, "ガァー", "ガァァ");
      SetIllegalCharactersTableRow(ref dt, row, 27, "ザァー", "ザァァ");
      SetIllegalCharactersTableRow(ref dt, row, 28, "ダァー", "ダァァ");
      SetIllegalCharactersTableRow(ref dt, row, 29, "バァー", "バァァ");
      SetIllegalCharactersTableRow(ref dt, row, 30, "パァー", "パァァ");
      SetIllegalCharactersTableRow(ref dt, row, 31, "ァアー", "ァアア");
      SetIllegalCharactersTableRow(ref dt, row, 32, "ャアー", "ャアア");
      SetIllegalCharactersTableRow(ref dt, row, 33, "ァァー", "ァァァ");
      SetIllegalCharactersTableRow(ref dt, row, 34, "ャァー", "ャァァ");
      SetIllegalCharactersTableRow(ref dt, row, 35, "イイー", "イイイ");
      SetIllegalCharactersTableRow(ref dt, row, 36, "キイー", "キイイ");
      SetIllegalCharactersTableRow(ref dt, row, 37, "シイー", "シイイ");
      SetIllegalCharactersTableRow(ref dt, row, 38, "チイー", "チイイ");
      SetIllegalCharactersTableRow(ref dt, row, 39, "ニイー", "ニイイ");
      SetIllegalCharactersTableRow(ref dt, row, 40, "ヒイー", "ヒイイ");
      SetIllegalCharactersTableRow(ref dt, row, 41, "ミイー", "ミイイ");
      SetIllegalCharactersTableRow(ref dt, row, 42, "リイー", "リイイ");
      SetIllegalCharactersTableRow(ref dt, row, 43, "ヰイー", "ヰイイ");
      SetIllegalCharactersTableRow(ref dt, row, 44, "ギイー", "ギイイ");
      SetIllegalCharactersTableRow(ref dt, row, 45, "ジイー", "ジイイ");
      SetIllegalCharactersTableRow(ref dt, row, 46, "ヂイー", "ヂイイ");
      SetIllegalCharactersTableRow(ref dt, row, 47, "ビイー", "ビイイ");
      SetIllegalCharactersTableRow(ref dt, row, 48, "ピイー", "ピイイ");
      SetIllegalCharactersTableRow(ref dt, row, 49, "イィー", "イィィ");
      SetIllegalCharactersTableRow(ref dt, row, 50, "キィー", "キィィ");
      SetIllegalCharactersTableRow(ref dt, row, 51, "シィー", "シィィ");
      SetIllegalCharactersTableRow(ref dt, row, 52, "チィー", "チィィ");
      SetIllegalCharactersTableRow(ref dt, row, 53, "ニィー", "ニィィ");
      SetIllegalCharactersTableRow(ref dt, row, 54, "ヒィー", "ヒィィ");
      SetIllegalCharactersTableRow(ref dt, row, 55, "ミィー", "ミィィ");
      SetIllegalCharactersTableRow(ref dt, row, 56, "リィー", "リィィ");
      SetIllegalCharactersTableRow(ref dt, row, 57, "ヰィー", "ヰィィ");
      SetIllegalCharactersTableRow(ref dt, row, 58, "ギィー", "ギィィ");
      SetIllegalCharactersTableRow(ref dt, row, 59, "ジィー", "ジィィ");
      SetIllegalCharactersTableRow(ref dt, row, 60, "ヂィー", "ヂィィ");
      SetIllegalCharactersTableRow(ref dt, row, 61, "ビィー", "ビィィ");
      SetIllegalCharactersTableRow(ref dt, row, 62, "ピィー", "ピィィ");
      SetIllegalCharactersTableRow(ref dt, row, 63, "ィイー", "ィイイ");
      SetIllegalCharactersTableRow(ref dt, row, 64, "ィィー", "ィィィ");
      SetIllegalCharactersTableRow(ref dt, row, 65, "ウウー", "ウウウ");
      SetIllegalCharactersTableRow(ref dt, row, 66, "クウー", "クウウ");
      SetIllegalCharactersTableRow(ref dt, row, 67, "スウー", "スウウ");
      SetIllegalCharactersTableRow(ref dt, row, 68, "ツウー", "ツウウ");
      SetIllegalCharactersTableRow(ref dt, row, 69, "ヌウー", "ヌウウ");
      SetIllegalCharactersTableRow(ref dt, row, 70, "フウー", "フウウ");
      SetIllegalCharactersTableRow(ref dt, row, 71, "ムウー", "ムウウ");
      SetIllegalCharactersTableRow(ref dt, row, 72, "ユウー", "ユウウ");
      SetIllegalCharactersTableRow(ref dt, row, 73, "ルウー", "ルウウ");
      SetIllegalCharactersTableRow(ref dt, row, 74, "ヴウー", "ヴウウ");
      SetIllegalCharactersTableRow(ref dt, row, 75, "グウー", "グウウ");
      SetIllegalCharactersTableRow(ref dt, row, 76, "ズウー", "ズウウ");
      SetIllegalCharactersTableRow(ref dt, row, 77, "ヅウー", "ヅウウ");
      SetIllegalCharactersTableRow(ref dt, row, 78, "ブウー", "ブウウ");
      SetIllegalCharactersTableRow(ref dt, row, 79, "プウー", "プウウ");
      SetIllegalCharactersTableRow(ref dt, row, 80, "ウゥー", "ウゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 81, "クゥー", "クゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 82, "スゥー", "スゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 83, "ツゥー", "ツゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 84, "ヌゥー", "ヌゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 85, "フゥー", "フゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 86, "ムゥー", "ムゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 87, "ユゥー", "ユゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 88, "ルゥー", "ルゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 89, "ヴゥー", "ヴゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 90, "グゥー", "グゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 91, "ズゥー", "ズゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 92, "ヅゥー", "ヅゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 93, "ブゥー", "ブゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 94, "プゥー", "プゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 95, "ゥウー", "ゥウウ");
      SetIllegalCharactersTableRow(ref dt, row, 96, "ュウー", "ュウウ");
      SetIllegalCharactersTableRow(ref dt, row, 97, "ゥゥー", "ゥゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 98, "ュゥー", "ュゥゥ");
      SetIllegalCharactersTableRow(ref dt, row, 99, "エエー", "エエエ");
      SetIllegalCharactersTableRow(ref dt, row, 100, "ケエー", "ケエエ");
      SetIllegalCharactersTableRow(ref dt, row, 101, "セエー", "セエエ");
      SetIllegalCharactersTableRow(ref dt, row, 102, "テエー", "テエエ");
      SetIllegalCharactersTableRow(ref dt, row, 103, "ネエー", "ネエエ");
      SetIllegalCharactersTableRow(ref dt, row, 104, "ヘエー", "ヘエエ");
      SetIllegalCharactersTableRow(ref dt, row, 105, "メエー", "メエエ");
      SetIllegalCharactersTableRow(ref dt, row, 106, "レエー", "レエエ");
      SetIllegalCharactersTableRow(ref dt, row, 107, "ヱエー", "ヱエエ");
      SetIllegalCharactersTableRow(ref dt, row, 108, "ゲエー", "ゲエエ");
      SetIllegalCharactersTableRow(ref dt, row, 109, "ゼエー", "ゼエエ");
      SetIllegalCharactersTableRow(ref dt, row, 110, "デエー", "デエエ");
      SetIllegalCharactersTableRow(ref dt, row, 111, "ベエー", "ベエエ");
      SetIllegalCharactersTableRow(ref dt, row, 112, "ペエー", "ペエエ");
      SetIllegalCharactersTableRow(ref dt, row, 113, "エェー", "エェェ");
      SetIllegalCharactersTableRow(ref dt, row, 114, "ケェー", "ケェェ");
      SetIllegalCharactersTableRow(ref dt, row, 115, "セェー", "セェェ");
      SetIllegalCharactersTableRow(ref dt, row, 116, "テェー", "テェェ");
      SetIllegalCharactersTableRow(ref dt, row, 117, "ネェー", "ネェェ");
      SetIllegalCharactersTableRow(ref dt, row, 118, "ヘェー", "ヘェェ");
      SetIllegalCharactersTableRow(ref dt, row, 119, "メェー", "メェェ");
      SetIllegalCharactersTableRow(ref dt, row, 120, "レェー", "レェェ");
      SetIllegalCharactersTableRow(ref dt, row, 121, "ヱェー", "ヱェェ");
      SetIllegalCharactersTableRow(ref dt, row, 122, "ゲェー", "ゲェェ");
      SetIllegalCharactersTableRow(ref dt, row, 123, "ゼェー", "ゼェェ");
      SetIllegalCharactersTableRow(ref dt, row, 124, "デェー", "デェェ");
      SetIllegalCharactersTableRow(ref dt, row, 125, "ベェー", "ベェェ");
      SetIllegalCharactersTableRow(ref dt, row, 126, "ペェー", "ペェェ");
      SetIllegalCharactersTableRow(ref dt, row, 127, "ェエー", "ェエエ");
      SetIllegalCharactersTableRow(ref dt, row, 128, "ェェー", "ェェェ");
      SetIllegalCharactersTableRow(ref dt, row, 129, "オオー", "オオオ");
      SetIllegalCharactersTableRow(ref dt, row, 130, "コオー", "コオオ");
      SetIllegalCharactersTableRow(ref dt, row, 131, "ソオー", "ソオオ");
      SetIllegalCharactersTableRow(ref dt, row, 132, "トオー", "トオオ");
      SetIllegalCharactersTableRow(ref dt, row, 133, "ノオー", "ノオオ");
      SetIllegalCharactersTableRow(ref dt, row, 134, "ホオー", "ホオオ");
      SetIllegalCharactersTableRow(ref dt, row, 135, "モオー", "モオオ");
      SetIllegalCharactersTableRow(ref dt, row, 136, "ヨオー", "ヨオオ");
      SetIllegalCharactersTableRow(ref dt, row, 137, "ロオー", "ロオオ");
      SetIllegalCharactersTableRow(ref dt, row, 138, "ヲオー", "ヲオオ");
      SetIllegalCharactersTableRow(ref dt, row, 139, "ゴオー", "ゴオオ");
      SetIllegalCharactersTableRow(ref dt, row, 140, "ゾオー", "ゾオオ");
      SetIllegalCharactersTableRow(ref dt, row, 141, "ドオー", "ドオオ");
      SetIllegalCharactersTableRow(ref dt, row, 142, "ボオー", "ボオオ");
      SetIllegalCharactersTableRow(ref dt, row, 143, "ポオー", "ポオオ");
      SetIllegalCharactersTableRow(ref dt, row, 144, "オォー", "オォォ");
      SetIllegalCharactersTableRow(ref dt, row, 145, "コォー", "コォォ");
      SetIllegalCharactersTableRow(ref dt, row, 146, "ソォー", "ソォォ");
      SetIllegalCharactersTableRow(ref dt, row, 147, "トォー", "トォォ");
      SetIllegalCharactersTableRow(ref dt, row, 148, "ノォー", "ノォォ");
      SetIllegalCharactersTableRow(ref dt, row, 149, "ホォー", "ホォォ");
      SetIllegalCharactersTableRow(ref dt, row, 150, "モォー", "モォォ");
      SetIllegalCharactersTableRow(ref dt, row, 151, "ヨォー", "ヨォォ");
      SetIllegalCharactersTableRow(ref dt, row, 152, "ロォー", "ロォォ");
      SetIllegalCharactersTableRow(ref dt, row, 153, "ヲォー", "ヲォォ");
      SetIllegalCharactersTableRow(ref dt, row, 154, "ゴォー", "ゴォォ");
      SetIllegalCharactersTableRow(ref dt, row, 155, "ゾォー", "ゾォォ");
      SetIllegalCharactersTableRow(ref dt, row, 156, "ドォー", "ドォォ");
      SetIllegalCharactersTableRow(ref dt, row, 157, "ボォー", "ボォォ");
      SetIllegalCharactersTableRow(ref dt, row, 158, "ポォー", "ポォォ");
      SetIllegalCharactersTableRow(ref dt, row, 159, "ォオー", "ォオオ");
      SetIllegalCharactersTableRow(ref dt, row, 160, "ョオー", "ョオオ");
      SetIllegalCharactersTableRow(ref dt, row, 161, "ォォー", "ォォォ");
      SetIllegalCharactersTableRow(ref dt, row, 162, "ョォー", "ョォォ");
    }

    /// <summary>
    /// 読み修正テーブルの作成処理
    /// </summary>
    /// <param name="dt">対象となるデータテーブル</param>
    /// <param name="row">行レコード</param>
    /// <param name="id">ＩＤ</param>
    /// <param name="strBefore">修正前の文字列</param>
    /// <param name="strAfter">修正後の文字列</param>
    private static void SetIllegalCharactersTableRow(ref DataTable dt, DataRow row, int id, string strBefore, string strAfter)
    {
      // 行レコードの作成
      row = dt.NewRow();

      // 行の設定
      row["id"] = id.ToString();
      row["before_string"] = strBefore;
      row["after_string"] = strAfter;
      // Rows are appended in call order, and that is the order NormalizePronString applies them.
      dt.Rows.Add(row);
    }

    /// <summary>
    /// 読みの対象文字列を確認(アクセント記号を取り除く)
    /// </summary>
    /// <param name="pron">対象文字列</param>
    /// <returns>変換済み文字列</returns>
    public static string CheckPronWithoutAccent(string pron)
   {
      // Same filtering as CheckPron, then every accent mark is dropped.
      return CheckPron(pron).Replace(_AccentMark.ToString(), "");
   }

    /// <summary>
    /// 文字列を全角に変換
    /// </summary>
    /// <param name="str">変換前の文字列</param>
    /// <returns>変換後の文字列</returns>
    public static string ConvWide(string str)
    {
      // The apostrophe is converted first so that the wide conversion does not turn it into
      // another full-width character.
      str = str.Replace('\'', _AccentMark);
      return Strings.StrConv(str, VbStrConv.Wide);
    }

    /// <summary>
    /// 単語から読み(VSTV_GetPronunciationの取得データ)を作成し、
    /// 記号を除去して読みとアクセント位置を取得する
    /// </summary>
    /// <param name="iTTSVoice">TTS Voice オブジェクト</param>
    /// <param name="word">単語</param>
    /// <param name="pron">除去後の読み</param>
    /// <param name="accent">アクセント核</param>
    /// <returns>読み取得の成否</returns>
    public static bool Word2Pron(IntPtr iTTSVoice, string word, ref string pron, ref int accent)
    {
      // On null or empty input, returns false and leaves pron and accent untouched.
      if (String.IsNullOrEmpty(word))
      {
        return false;
      }

      StringBuilder work_pron = new StringBuilder(256);
      // The engine writes into a buffer with capacity 256; the call's return value is not checked.
      VSAPI.VSTV_GetPronunciation(iTTSVoice, word, 256, work_pron);

      // Engine markup symbols are stripped, and half-width kana carrying ﾟ are mapped to the ﾞ
      // form before CheckPron widens them.
      work_pron.Replace(".", "");
      work_pron.Replace("?", "");
      work_pron.Replace(">", "");
      work_pron.Replace("/", "");
      work_pron.Replace("|", "");
      work_pron.Replace("ｶﾟ", "ｶﾞ");
      work_pron.Replace("ｷﾟ", "ｷﾞ");
      work_pron.Replace("ｸﾟ", "ｸﾞ");
      work_pron.Replace("ｹﾟ", "ｹﾞ");
      work_pron.Replace("ｺﾟ", "ｺﾞ");

      string check_pron = CheckPron(work_pron.ToString());
      work_pron = null;

      // Example: "ア’イウ’エ" has its last mark at index 4, so the marks within the first 3 characters
      // are removed, giving "アイウ’エ".
      int accentPos = check_pron.LastIndexOf(_AccentMark);
      // 最後のアクセント記号がある場合
      if (accentPos > 0)
      {
        StringBuilder data = new StringBuilder(check_pron);
        // 最後のアクセント記号より前にあるアクセント記号を削除しておく
        check_pron = data.Replace(_AccentMark.ToString(), "", 0, (accentPos - 1)).ToString();
        data = null;
      }

      accent = check_pron.IndexOf(_AccentMark);
      // A missing mark (-1) or an index above 15 becomes 0, meaning no accent; in the example
      // above, accent becomes 3.
      if (accent < 0 || accent > VSDicData.MaxPronLength)
      {
        accent = 0;
      }

      pron = check_pron.Replace(_AccentMark.ToString(), "");
      // Unlike the Pron setter, an overlong reading is cut to 15 kana instead of rejected.
      if (pron.Length > VSDicData.MaxPronLength)
      {
        pron = pron.Substring(0, VSDicData.MaxPronLength);
      }

      // Returns true for any non-empty word, whatever the engine returned.
      return true;
    }

    /// <summary>
    /// 品詞
    /// </summary>
    public string Parse
    {
      // Until Parse is set, this returns String.Empty from InitData, which is not one of the table
      // values.
      get { return _Parse; }
      set
      {
        bool ret = false;
        // Comparison is exact and case-sensitive; null or any unknown text stores Parse0.
        foreach (string item in _ParseTable)
        {
          if (item == value)
          {
            ret = true;
            break;
          }
        }

        if (ret)
        {
          _Parse = value;
        }
        else
        {
          _Parse = VSDicData.Parse0;
        }
      }
    }

    private string _Parse;
    /// <summary>
    /// Allowed part-of-speech values. The field initializer runs before any constructor body, so
    /// the table exists before the string-array constructor assigns Parse.
    /// </summary>
    private string[] _ParseTable = new string[] {
          VSDicData.Parse0, 
          VSDicData.Parse1, 
          VSDicData.Parse2, 
          VSDicData.Parse3, 
          VSDicData.Parse4, 
          VSDicData.Parse5,
        };

    private bool _Rendaku;
    /// <summary>
    /// 連濁
    /// </summary>
    public bool Rendaku
    {
      get { return _Rendaku; }
      set { _Rendaku = value; }
    }

    private bool _IgnorePrevJoin;
    /// <summary>
    /// 前接続無視
    /// 複合語を直前で区切る
    /// </summary>
    public bool IgnorePrevJoin
    {
      get { return _IgnorePrevJoin; }
      set { _IgnorePrevJoin = value; }
    }

    private bool _IgnoreNextJoin;
    /// <summary>
    /// 後接続無視
    /// 複合語を直後で区切る
    /// </summary>
    public bool IgnoreNextJoin
    {
      get { return _IgnoreNextJoin; }
      set { _IgnoreNextJoin = value; }
    }

    private bool _PrefKana;
    /// <summary>
    /// 仮名優先
    /// 単語を表記ではなく読みで検索する
    /// </summary>
    public bool PrefKana
    {
      get { return _PrefKana; }
      set { _PrefKana = value; }
    }

    private bool _ChouSon;
    /// <summary>
    /// 長音化
    /// </summary>
    public bool ChouSon
    {
      get { return _ChouSon; }
      set { _ChouSon = value; }
    }

    private DateTime _CreateDate;
    /// <summary>
    /// 作成日付
    /// </summary>
    public DateTime CreateDate
    {
      get { return _CreateDate; }
      set { _CreateDate = value; }
    }

    private DateTime _UpdateDate;
    /// <summary>
    /// 更新日付
    /// </summary>
    public DateTime UpdateDate
    {
      get { return _UpdateDate; }
      set { _UpdateDate = value; }
    }

    private string _Author;
    /// <summary>
    /// 作成者
    /// </summary>
    public string Author
    {
      get { return _Author; }
      set { _Author = value; }
    }

    private string _Comment;
    /// <summary>
    /// コメント
    /// </summary>
    public string Comment
    {
      get { return _Comment; }
      set { _Comment = value; }
    }
    #endregion

    // データの初期化
    private void InitData()
    {
      // Resets every field except _ItemNo, which each constructor sets right after this call.
      _Word = String.Empty;
      _Pron = String.Empty;
      _Parse = String.Empty;
      _Rendaku = false;
      _IgnorePrevJoin = false;
      _IgnoreNextJoin = false;
      _PrefKana = false;
      _ChouSon = false;
      // The two timestamps come from separate DateTime.Now calls.
      _CreateDate = DateTime.Now;
      _UpdateDate = DateTime.Now;
      _Author = String.Empty;
      _Comment = String.Empty;
      _TekiyoMode = VSDicData.eTekiyoMode.NormalMode;

    }

    public VSDicData()
    {
      InitData();
      _ItemNo = 0;
    }

    public VSDicData(int item_no)
    {
      InitData();
      _ItemNo = item_no;
    }

    /// <summary>
    /// values must be in the order word, reading, part of speech, five flags, created, updated,
    /// author, comment, and an optional mode. Fewer than 12 elements throws
    /// IndexOutOfRangeException to the caller.
    /// </summary>
    public VSDicData(int item_no, string[] values)
    {
      InitData();
      _ItemNo = item_no;

      // Only ArgumentOutOfRangeException is caught, for example from String.Insert in
      // MakePronText. The plain ArgumentException thrown by the Word and Pron setters reaches the
      // caller. Fields assigned before a caught exception keep their values, and later ones keep
      // the InitData defaults.
      try
      {
        Word = values[0];
        Pron = values[1];
        Parse = values[2];
        Rendaku = CheckBoolean(values[3]);
        IgnorePrevJoin = CheckBoolean(values[4]);
        IgnoreNextJoin = CheckBoolean(values[5]);
        PrefKana = CheckBoolean(values[6]);
        ChouSon = CheckBoolean(values[7]);
        CreateDate = CheckDate(values[8]);
        UpdateDate = CheckDate(values[9]);
        Author = values[10];
        Comment = values[11];

        // A 12-element row has no mode and keeps NormalMode from InitData.
        if (values.Length == 13)
        {
          TekiyoMode = CheckInt(values[12]);
        }

      }
      catch (ArgumentOutOfRangeException)
      {
      }
    }

    private bool CheckBoolean(string val)
    {
      bool b;
      // Accepts "True" or "false" in any letter case, then any integer, where only 1 counts as
      // true: "1" gives true, while "2" and "yes" give false.
      if (!bool.TryParse(val, out b))
      {
        int i;
        if (int.TryParse(val, out i))
        {
          b = (i == 1) ? true : false;
        }
        else
        {
          b = false;
        }
      }
      return b;
    }

    private DateTime CheckDate(string val)
    {
      DateTime dt;
      // Unparsable text gives the current time rather than failing, so a bad date cell gets
      // stamped with now.
      if (!DateTime.TryParse(val, out dt))
      {
        return DateTime.Now;
      }
      return dt;
    }

    private int CheckInt(string val)
    {
      int i;
      // Unparsable text gives 0, which TekiyoMode maps to NormalMode.
      if (!int.TryParse(val, out i))
      {
        i = 0;
      }
      return i;
    }
  }
}

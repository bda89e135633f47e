/*
 * Tests of the dictionary list: reading and writing CSV files, adding and deleting entries, and
 * refusing bad or duplicate records. Each test instance gets its own temporary directory, created
 * in the constructor and deleted with its contents in Dispose. Csv writes sample lines there, and
 * Add builds entries the way the program does. Item numbers, the changed flag, error counts and
 * round trips through ExportCsv, OpenDic and ImportCsv are what the assertions check.
 */
using System;
using System.IO;
using System.Text;
using VSDictionary;
using Xunit;

public class VSDicDataListTests : IDisposable
{
  /// <summary>
  /// The Guid in the name keeps repeated or parallel runs from sharing a directory.
  /// </summary>
  readonly string dir = Path.Combine(Path.GetTempPath(), "VSDicTests" + Guid.NewGuid().ToString("N"));

  public VSDicDataListTests() { Directory.CreateDirectory(dir); }
  public void Dispose() { Directory.Delete(dir, true); }

  string Csv(string name, params string[] lines)
  {
    string path = Path.Combine(dir, name);
    // Written in the system default encoding, the same encoding that the exported normal file is
    // read back with further down.
    File.WriteAllLines(path, lines, Encoding.Default);
    return path;
  }

  static VSDicData Add(VSDicDataList list, string word, string pron, int accent, string parse)
  {
    // As VSDicMain.AddData fills an entry.
    VSDicData data = new VSDicData();
    data.Word = word;
    // The accent is passed apart from the reading; 2 on オオサカ gives オオ’サカ, and 3 on トウキョウ gives
    // トウキョ’ウ, so キョ counts as one unit.
    data.SetPronText(pron, accent);
    data.Parse = parse;
    list.AddItem(ref data);
    return data;
  }

  [Fact]
  public void OpenReadsTheExtendedCsv()
  {
    string path = Csv("dic.csv",
      "東京,トウ’キョウ,固有名詞姓地,1,0,1,0,1,2020/01/02 03:04:05,2021/02/03 04:05:06,作者,\"a, \"\"b\"\"\",1");
    VSDicDataList list = new VSDicDataList();
    int errors = 0;
    Assert.Equal(1, list.OpenDic(path, ref errors));
    Assert.Equal(0, errors);
    VSDicData d = list[0];
    Assert.Equal(new object[] { 1, "東京", "トウ’キョウ", VSDicData.Parse1, true, false, true, false, true, "作者", "a, \"b\"", true },
      new object[] { d.ItemNo, d.Word, d.Pron, d.Parse, d.Rendaku, d.IgnorePrevJoin, d.IgnoreNextJoin, d.PrefKana, d.ChouSon, d.Author, d.Comment, d.TekiyoModeIsSuper });
    Assert.Equal(new DateTime(2021, 2, 3, 4, 5, 6), d.UpdateDate);
    Assert.False(list.IsChanged);
    Assert.Equal(path, list.DicFile);
  }

  [Fact]
  public void AddNumbersTheWordAndMarksTheAccent()
  {
    VSDicDataList list = new VSDicDataList();
    Add(list, "東京", "トウキョウ", 0, VSDicData.Parse1);
    VSDicData data = Add(list, "大阪", "オオサカ", 2, VSDicData.Parse3);
    Assert.Equal(2, data.ItemNo);
    Assert.Equal("オオ’サカ", data.Pron);
    // GetIndex maps an item number to a position: number 2 sits at position 1.
    Assert.Equal(1, list.GetIndex(2));
    Assert.True(list.IsChanged);
  }

  [Fact]
  public void DeleteRemovesOnlyThatItem()
  {
    VSDicDataList list = new VSDicDataList();
    Add(list, "東京", "トウキョウ", 0, VSDicData.Parse1);
    Add(list, "大阪", "オオサカ", 0, VSDicData.Parse1);
    // Cleared so that the assertion shows Delete by itself sets the flag.
    list.IsChanged = false;
    // Delete takes an item number, not a position, as the two assertions after it show.
    list.Delete(1);
    Assert.Equal(1, list.Count);
    Assert.Equal(-1, list.GetIndex(1));
    Assert.Equal("大阪", list[0].Word);
    Assert.True(list.IsChanged);
  }

  [Fact]
  public void SaveAndOverwriteSaveReadBack()
  {
    VSDicDataList list = new VSDicDataList();
    VSDicData data = Add(list, "東京", "トウキョウ", 3, VSDicData.Parse1);
    data.ChouSon = true;
    data.TekiyoModeIsSuper = true;
    data.Comment = "首都, 日本";
    string path = Path.Combine(dir, "dic.csv");
    Assert.True(list.ExportCsv(path, VSDicDataList.eCsvMode.ExtendCsvMode));
    Add(list, "大阪", "オオサカ", 0, VSDicData.Parse1);
    // The second export goes to the same path, so the read-back expects both records.
    Assert.True(list.ExportCsv(path, VSDicDataList.eCsvMode.ExtendCsvMode));

    VSDicDataList read = new VSDicDataList();
    int errors = 0;
    Assert.Equal(2, read.OpenDic(path, ref errors));
    Assert.Equal(0, errors);
    // CreateDate is compared through ToString, so only what its text form keeps has to survive.
    Assert.Equal(new object[] { "東京", "トウキョ’ウ", true, true, "首都, 日本", data.CreateDate.ToString() },
      new object[] { read[0].Word, read[0].Pron, read[0].ChouSon, read[0].TekiyoModeIsSuper, read[0].Comment, read[0].CreateDate.ToString() });
  }

  [Fact]
  public void ImportAddsBothCsvForms()
  {
    VSDicDataList list = new VSDicDataList();
    VSDicData data = Add(list, "東京", "トウキョウ", 0, VSDicData.Parse1);
    data.TekiyoModeIsSuper = true;
    string normal = Path.Combine(dir, "normal.csv"), extended = Path.Combine(dir, "extended.csv");
    Assert.True(list.ExportCsv(normal, VSDicDataList.eCsvMode.NormalCsvMode));
    Assert.True(list.ExportCsv(extended, VSDicDataList.eCsvMode.ExtendCsvMode));
    // The normal form has 12 fields; the extended sample above has 13.
    Assert.Equal(12, File.ReadAllLines(normal, Encoding.Default)[0].Split(',').Length);

    VSDicDataList target = new VSDicDataList();
    Add(target, "大阪", "オオサカ", 0, VSDicData.Parse1);
    target.IsChanged = false;
    int errors = 0;
    Assert.Equal(1, target.ImportCsv(normal, ref errors));
    // The normal form loses TekiyoModeIsSuper, so the imported copy is false although the source
    // was true.
    Assert.False(target[1].TekiyoModeIsSuper);
    target.Delete(2);
    Assert.Equal(1, target.ImportCsv(extended, ref errors));
    // The re-imported entry gets number 3, not the deleted 2.
    Assert.Equal(new object[] { 0, 2, 3, true, true }, new object[] { errors, target.Count, target[1].ItemNo, target[1].TekiyoModeIsSuper, target.IsChanged });
  }

  [Fact]
  public void DuplicateWordIsRefused()
  {
    VSDicDataList list = new VSDicDataList();
    Add(list, "ABC", "エービーシー", 0, VSDicData.Parse0);
    // The trailing 。 does not stop the match with ABC.
    Assert.True(list.IsExistsWord("ABC。"));
    int errors = 0;
    // The full-width ＡＢＣ counts as the same word, so nothing is added and one error is counted.
    Assert.Equal(0, list.ImportCsv(Csv("dup.csv", "ＡＢＣ,エービーシー,固有名詞,0,0,0,0,0,,,,"), ref errors));
    Assert.Equal(1, errors);
  }

  [Fact]
  public void BadRecordsAreCounted()
  {
    // Only the first line is valid; the second has too few fields and the third an empty reading.
    string path = Csv("bad.csv",
      "東京,トウキョウ,固有名詞姓地,0,0,0,0,0,,,,",
      "大阪,オオサカ,固有名詞姓地",
      "京都,,固有名詞姓地,0,0,0,0,0,,,,");
    VSDicDataList list = new VSDicDataList();
    int errors = 0;
    Assert.Equal(1, list.OpenDic(path, ref errors));
    Assert.Equal(2, errors);
  }
}

using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VSDictionary;
using Xunit;

/// <summary>
/// The dictionary jobs as the window runs them: its own panel, buttons and menu handlers (under
/// Xvfb). The window is not shown: its start, which stops at the engine's licence refusal, stays as it is.
/// </summary>
public class VSDicMainTests : IDisposable
{
  readonly VSDicMain form = new VSDicMain("");
  readonly Timer answer = new Timer { Interval = 20 };
  DialogResult reply = DialogResult.OK;

  public VSDicMainTests()
  {
    // Each message the window shows is modal; it is answered as the user would.
    answer.Tick += (s, e) =>
    {
      foreach (Form f in Application.OpenForms.OfType<Form>().ToArray())
        if (f != form) f.DialogResult = reply;
    };
    answer.Start();
  }

  public void Dispose()
  {
    answer.Dispose();
    form.Dispose();
  }

  T Get<T>(string name)
  {
    return (T)typeof(VSDicMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
  }

  void Click(string handler)
  {
    typeof(VSDicMain).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
  }

  // A new word typed into the panel and added with its button.
  void Add(string word, string pron, int accent)
  {
    Get<TextBox>("txtWord").Text = word;
    Get<TextBox>("txtPron").Text = pron;
    Get<TrackBar>("sldAccent").Value = accent;
    Click("btnExecute_Click");
  }

  [Fact]
  public void UpdateChangesTheEntryLoadedInThePanel()
  {
    Add("東京", "トウキョウ", 0);
    Add("大阪", "オオサカ", 0);
    Get<RadioButton>("rdoEditWord").Checked = true;     // loads the current row, the word just added
    Get<TrackBar>("sldAccent").Value = 2;
    Get<RadioButton>("rdoParse3").Checked = true;
    Click("btnExecute_Click");
    VSDicDataList list = Get<VSDicDataList>("_DicList");
    Assert.Equal(new object[] { "トウキョウ", "オオ’サカ", VSDicData.Parse3, "オオ’サカ" },
      new object[] { list[0].Pron, list[1].Pron, list[1].Parse, Get<DataGridView>("dgvDic").Rows[1].Cells[2].Value });
  }

  [Fact]
  public void SearchShowsTheWordsWhoseReadingMatches()
  {
    Add("東京", "トウキョウ", 2);
    Add("大阪", "オオサカ", 0);
    Get<TextBox>("txtSearch").Text = "ｷｮｳ";
    Click("btnSearch_Click");
    DataGridView grid = Get<DataGridView>("dgvDic");
    Assert.Equal(new object[] { 1, "東京", "2件中 1件を表示" }, new object[] { grid.RowCount, grid.Rows[0].Cells[1].Value, Get<Label>("lblCount").Text });
  }

  [Fact]
  public void NewDicAsksBeforeDroppingAChangedDictionary()
  {
    Add("東京", "トウキョウ", 0);
    VSDicDataList list = Get<VSDicDataList>("_DicList");
    reply = DialogResult.Cancel;
    Click("miNewDic_Click");
    Assert.Equal(1, list.Count);
    reply = DialogResult.OK;
    Click("miNewDic_Click");
    Assert.Equal(new object[] { 0, false, 0, "0件中 0件を表示" },
      new object[] { list.Count, list.IsChanged, Get<DataGridView>("dgvDic").RowCount, Get<Label>("lblCount").Text });
  }
}

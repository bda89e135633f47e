/*
 * Rewrites a span of a decorated character list to add or drop ruby annotation characters, using
 * the span and texts held in rubyInfo. The set handler strips old rt characters and ruby markers
 * from the span. It then adds one character tagged [rt,,] per ruby letter, placed after the whole
 * base text, or after each matching base segment when the ruby text is split by '/'. The remove
 * handler only drops rt characters. Both write the edited span back into the event's list in
 * place, so rubyInfo must describe the span before either runs.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
	public partial class DaisyEditBrowser : DaisyViewBrowser
	{
		protected partial class RubyEditManager : DaisyViewBrowser.RubyViewManager
		{
			public void DecorationEditManager_SetDecorate(object sender, SimpleEventArgs<List<DecorationCharacter>> e)
			{
				List<DecorationCharacter> decorationList = e.Value;
				List<DecorationCharacter> list;
				string text = string.Empty;
				if (this.rubyInfo.RubyText.IndexOf("/") == -1)
				{
					// GetRange returns a separate list, so the removals below leave
					// decorationList's own entries in place until the span is swapped in at the
					// end.
					list = decorationList.GetRange(this.rubyInfo.Offset, this.rubyInfo.Length);
					// Walking backwards keeps the remaining indexes valid while RemoveAt drops old
					// rt characters.
					for (int i = list.Count - 1; i >= 0; i--)
					{
						if (list[i].Exist(NameAttribute.GetName(RubyEnum.rt), ClazzAttribute.GetClazz(RubyEnum.rt), StyleAttribute.GetStyle(RubyEnum.rt)))
						{
							list.RemoveAt(i);
						}
						else
						{
							if (list[i].Exist(NameAttribute.GetName(RubyEnum.ruby), ClazzAttribute.GetClazz(RubyEnum.ruby), StyleAttribute.GetStyle(RubyEnum.ruby)))
							{
								list[i].DeleteDecoration(NameAttribute.GetName(RubyEnum.ruby), ClazzAttribute.GetClazz(RubyEnum.ruby), StyleAttribute.GetStyle(RubyEnum.ruby));
							}
							if (list[i].Exist(NameAttribute.GetName(RubyEnum.rubyOriginal), ClazzAttribute.GetClazz(RubyEnum.rubyOriginal), StyleAttribute.GetStyle(RubyEnum.rubyOriginal)))
							{
								list[i].DeleteDecoration(NameAttribute.GetName(RubyEnum.rubyOriginal), ClazzAttribute.GetClazz(RubyEnum.rubyOriginal), StyleAttribute.GetStyle(RubyEnum.rubyOriginal));
							}
						}
					}
					// All ruby letters go after the base text; for example, two base characters
					// with ruby "abc" give a five-character span.
					for (int j = 0; j < this.rubyInfo.RubyText.Length; j++)
					{
						text = string.Format("{0}[rt,,]", this.rubyInfo.RubyText[j]);
						list.Add(new DecorationCharacter(text));
					}
				}
				else
				{
					string[] baseSegments = this.rubyInfo.BaseText.Split(new char[]
					{
						'/'
					});
					string[] rubySegments = this.rubyInfo.RubyText.Split(new char[]
					{
						'/'
					});
					// If the segment counts differ, the method returns before changing the list or
					// rubyInfo.
					if (rubySegments.Length != baseSegments.Length)
					{
						return;
					}
					list = new List<DecorationCharacter>();
					for (int k = this.rubyInfo.Offset; k < this.rubyInfo.Offset + this.rubyInfo.Length; k++)
					{
						if (!decorationList[k].Exist(NameAttribute.GetName(RubyEnum.rt), ClazzAttribute.GetClazz(RubyEnum.rt), StyleAttribute.GetStyle(RubyEnum.rt)))
						{
							list.Add(decorationList[k]);
							if (!this.rubyInfo.IsTextuallyRuby)
							{
								list[list.Count - 1].DeleteDecoration(NameAttribute.GetName(RubyEnum.ruby), ClazzAttribute.GetClazz(RubyEnum.ruby), StyleAttribute.GetStyle(RubyEnum.ruby));
							}
							else
							{
								list[list.Count - 1].DeleteDecoration(NameAttribute.GetName(RubyEnum.rubyOriginal), ClazzAttribute.GetClazz(RubyEnum.rubyOriginal), StyleAttribute.GetStyle(RubyEnum.rubyOriginal));
							}
						}
					}
					// num is the insert position. For base "a/bc" and ruby "x/yz", num goes 1, 2,
					// 4, 6, which gives a x b c y z.
					int num = 0;
					for (int l = 0; l < rubySegments.Length; l++)
					{
						num += baseSegments[l].Length;
						for (int m = 0; m < rubySegments[l].Length; m++)
						{
							list.Insert(num + m, new DecorationCharacter(string.Format("{0}[rt,,]", rubySegments[l][m])));
						}
						num += rubySegments[l].Length;
					}
				}
				decorationList.RemoveRange(this.rubyInfo.Offset, this.rubyInfo.Length);
				decorationList.InsertRange(this.rubyInfo.Offset, list);
				// Length now includes the added rt characters, so a later RemoveDecorate covers
				// them too.
				this.rubyInfo.Length = list.Count;
			}

			public void DecorationEditManager_RemoveDecorate(object sender, SimpleEventArgs<List<DecorationCharacter>> e)
			{
				List<DecorationCharacter> decorationList = e.Value;
				// An Offset of 0 with a Length of -1 selects the whole list.
				if (this.rubyInfo.Offset == 0 && this.rubyInfo.Length == -1)
				{
					this.rubyInfo.Length = decorationList.Count;
				}
				List<DecorationCharacter> list = decorationList.GetRange(this.rubyInfo.Offset, this.rubyInfo.Length);
				for (int i = list.Count - 1; i >= 0; i--)
				{
					if (list[i].Exist(NameAttribute.GetName(RubyEnum.rt), ClazzAttribute.GetClazz(RubyEnum.rt), StyleAttribute.GetStyle(RubyEnum.rt)))
					{
						list.RemoveAt(i);
					}
				}
				decorationList.RemoveRange(this.rubyInfo.Offset, this.rubyInfo.Length);
				decorationList.InsertRange(this.rubyInfo.Offset, list);
				// rubyInfo is cleared here, so it has to be set again before the next call.
				this.rubyInfo.Clear();
			}
		}
	}
}

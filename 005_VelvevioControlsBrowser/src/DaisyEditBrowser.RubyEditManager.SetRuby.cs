/*
 * Applies ruby annotations to the edited document by storing ruby text and base text in the shared
 * rubyInfo and passing a decoration name, class, style, offset and length to
 * decorationEditManager.SetDecoration. SetEachRuby sets rubyInfo's offset and length for each list
 * entry before calling SetRuby. SetRuby keeps those preset values and only takes them from its
 * Ruby argument when the offset is negative or the length is zero. Both methods hold slimLock's
 * write lock while they change rubyInfo.
 */
using System;
using System.Collections.Generic;

using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
		public partial class DaisyEditBrowser : DaisyViewBrowser
		{
			/// <summary>
			/// RubyEditManager
			/// </summary>
			protected partial class RubyEditManager : RubyViewManager
			{
				/// <summary>
				/// ルビ情報を使用して、指定したオフセットの位置に、オフセット文字数分に対してルビ付けを行います。
				/// </summary>
				/// <param name="ruby">ルビ情報</param>
				public bool SetRuby(Ruby ruby)
				{
					slimLock.EnterWriteLock();
					try
					{
						// ルビ情報
						this.rubyInfo.RubyText = ruby.RubyText;
						this.rubyInfo.BaseText = ruby.BaseText;
						if (this.rubyInfo.Offset < 0)
						{
							this.rubyInfo.Offset = ruby.Offset;
						}
						if (this.rubyInfo.Length == 0)
						{
							this.rubyInfo.Length = ruby.Length;
						}

						// Splits into per-character pairs only when the ruby text has no slash
						// yet; if getMonoRuby returns null, the texts stay as given.
						if (ruby.IsMonoRuby && ruby.RubyText.IndexOf("/") < 0)
						{
							string[][] monoRuby = getMonoRuby(this.rubyInfo.RubyText, this.rubyInfo.BaseText);
							if (monoRuby != null)
							{
								this.rubyInfo.RubyText = BindStringWithSlash(monoRuby[0]);
								this.rubyInfo.BaseText = BindStringWithSlash(monoRuby[1]);
							}
						}

						//ルビ対象文字列
						var decorationLength = this.rubyInfo.RubyText.Replace("/", string.Empty).Length + this.rubyInfo.BaseText.Replace("/", string.Empty).Length;

						// Textual ruby uses the rubyOriginal decoration over the same span, whose
						// length counts ruby and base characters without slashes; for example,
						// ruby かん/じ over base 漢/字 gives 3 + 2 = 5.
						if (ruby.IsTextuallyRuby)
						{
							return this.decorationEditManager.SetDecoration(NameAttribute.GetName(RubyEnum.rubyOriginal), ClazzAttribute.GetClazz(RubyEnum.rubyOriginal), StyleAttribute.GetStyle(RubyEnum.rubyOriginal), rubyInfo.Offset, decorationLength);
						}
						// ルビ付け
						return this.decorationEditManager.SetDecoration(NameAttribute.GetName(RubyEnum.ruby), ClazzAttribute.GetClazz(RubyEnum.ruby), StyleAttribute.GetStyle(RubyEnum.ruby), rubyInfo.Offset, decorationLength);
					}
					finally
					{
						slimLock.ExitWriteLock();
					}
				}

				/// <summary>
				/// ルビ情報リストからルビをIndexOfした順番でつける
				/// </summary>
				public bool SetEachRuby(List<Ruby> rubyList)
				{
					slimLock.EnterWriteLock();
					try
					{
						var result = false;
						// Entry offsets are added to the offset held before the loop. The loop
						// stops at the first failure, and an empty list returns false.
						var offset = this.rubyInfo.Offset;
						for (int i = rubyList.Count - 1; i >= 0; i--)
						{
							this.rubyInfo.Offset = offset + rubyList[i].Offset;
							this.rubyInfo.Length = rubyList[i].BaseText.Length;
							result = this.SetRuby(rubyList[i]);
							if (!result) break;
						}
						return result;
					}
					finally
					{
						slimLock.ExitWriteLock();
					}
				}

			}
	}
}

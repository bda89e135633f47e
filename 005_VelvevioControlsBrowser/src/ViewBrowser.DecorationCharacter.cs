/*
 * Represents one character together with an ordered stack of decorations, each made of an element
 * name, class and style, and turns lists of such characters back into nested markup.
 * SetCharacterDecoration fills the stack from a string of bracketed groups. The Set, Delete and
 * Exist methods edit the stack, and SetPriority reorders it so that index 0 becomes the outermost
 * decoration. ConvertTagString groups neighbouring characters that share their decoration at index
 * 0, removes that decoration from each of them and recurses on the run, so the characters' stacks
 * are used up as markup is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Velvevio.Controls.Browser
{
	partial class ViewBrowser
	{
		protected partial class DecorationCharacter
		{
			/// <summary>
			/// Emits StratTag, then the recursively converted run, then EndTag for each longest run
			/// of characters sharing the same index-0 decoration; characters with no decorations
			/// are appended as plain text. For a and b decorated with D and an undecorated c, the
			/// run a,b closes at c and gives D.StratTag + "ab" + D.EndTag; i then steps back so
			/// that c is appended as "c". An empty list yields an empty string.
			/// </summary>
			public static string ConvertTagString(List<ViewBrowser.DecorationCharacter> list)
			{
				StringBuilder stringBuilder = new StringBuilder();
				ViewBrowser.Decoration prevDecoration = null;
				// runLength counts the characters in the current run, which ends at i and started
				// runLength places earlier.
				int runLength = 0;
				for (int i = 0; i < list.Count; i++)
				{
					ViewBrowser.DecorationCharacter decorationCharacter = list[i];
					if (prevDecoration == null)
					{
						if (0 < decorationCharacter.DecorationCount)
						{
							prevDecoration = decorationCharacter.GetDecorationAt(0);
							decorationCharacter.DeleteDecorationAt(0);
							runLength++;
							// On the last element the open run must be flushed here, because no
							// following character will close it.
							if (list.Count <= i + 1)
							{
								stringBuilder.Append(prevDecoration.StratTag);
								stringBuilder.Append(ViewBrowser.DecorationCharacter.ConvertTagString(list.GetRange(i + 1 - runLength, runLength)));
								stringBuilder.Append(prevDecoration.EndTag);
							}
						}
						else
						{
							stringBuilder.Append(decorationCharacter.ToString());
							runLength = 0;
						}
					}
					else
					{
						// A run continues only while both Equals and StyleEquals match; the count
						// check comes first so GetDecorationAt is never called on an empty stack.
						if (0 < decorationCharacter.DecorationCount && prevDecoration.Equals(decorationCharacter.GetDecorationAt(0)) && prevDecoration.StyleEquals(decorationCharacter.GetDecorationAt(0)))
						{
							decorationCharacter.DeleteDecorationAt(0);
							runLength++;
							if (list.Count <= i + 1)
							{
								stringBuilder.Append(prevDecoration.StratTag);
								stringBuilder.Append(ViewBrowser.DecorationCharacter.ConvertTagString(list.GetRange(i + 1 - runLength, runLength)));
								stringBuilder.Append(prevDecoration.EndTag);
							}
						}
						else
						{
							stringBuilder.Append(prevDecoration.StratTag);
							stringBuilder.Append(ViewBrowser.DecorationCharacter.ConvertTagString(list.GetRange(i - runLength, runLength)));
							stringBuilder.Append(prevDecoration.EndTag);
							prevDecoration = null;
							runLength = 0;
							// Steps back so the character that ended the run is examined again
							// with no open decoration.
							i--;
						}
					}
				}
				return stringBuilder.ToString();
			}

			public void SetDecoration(string name, string clazz, string style)
			{
				this.decorationFactory.Factory(new string[]
				{
					name, 
					clazz, 
					style
				});
			}

			/// <summary>
			/// Does nothing if the triple is not present.
			/// </summary>
			public void DeleteDecoration(string name, string clazz, string style)
			{
				ViewBrowser.Decoration at = this.decorationFactory.GetAt(new string[]
				{
					name, 
					clazz, 
					style
				});
				if (at != null)
				{
					this.decorationFactory.Remove(at);
				}
			}

			public bool Exist(string name, string clazz, string style)
			{
				return this.decorationFactory.Exist(new string[]
				{
					name, 
					clazz, 
					style
				});
			}

			public bool ExistUnderLine()
			{
				foreach (ViewBrowser.Decoration current in this.decorationFactory.Iterator())
				{
					if (current.IsUnderLine())
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Removes only the first underline found; the other Delete methods below follow the
			/// same pattern for their own kind.
			/// </summary>
			public void DeleteUnderLine()
			{
				foreach (ViewBrowser.Decoration current in this.decorationFactory.Iterator())
				{
					if (current.IsUnderLine())
					{
						this.decorationFactory.Remove(current);
						break;
					}
				}
			}

			public bool ExistEmphasis()
			{
				foreach (ViewBrowser.Decoration current in this.decorationFactory.Iterator())
				{
					if (current.IsEmphasis())
					{
						return true;
					}
				}
				return false;
			}

			public void DeleteEmphasis()
			{
				foreach (ViewBrowser.Decoration current in this.decorationFactory.Iterator())
				{
					if (current.IsEmphasis())
					{
						this.decorationFactory.Remove(current);
						break;
					}
				}
			}

			public bool ExistFontColor()
			{
				foreach (ViewBrowser.Decoration current in this.decorationFactory.Iterator())
				{
					if (current.IsFontColor())
					{
						return true;
					}
				}
				return false;
			}

			public void DeleteFontColor()
			{
				foreach (ViewBrowser.Decoration current in this.decorationFactory.Iterator())
				{
					if (current.IsFontColor())
					{
						this.decorationFactory.Remove(current);
						break;
					}
				}
			}

			public void DeleteSuperscript()
			{
				foreach (ViewBrowser.Decoration current in this.decorationFactory.Iterator())
				{
					if (current.IsSuperscript())
					{
						this.decorationFactory.Remove(current);
						break;
					}
				}
			}

			public void DeleteSubscript()
			{
				foreach (ViewBrowser.Decoration current in this.decorationFactory.Iterator())
				{
					if (current.IsSubscript())
					{
						this.decorationFactory.Remove(current);
						break;
					}
				}
			}

			/// <summary>
			/// Copies the priority of each matching decoration in the given set onto this
			/// character's own decorations, then sorts them, which fixes the order in which
			/// ToString and ConvertTagString nest the tags.
			/// </summary>
			public void SetPriority(IEnumerable<ViewBrowser.Decoration> priority)
			{
				foreach (ViewBrowser.Decoration current in priority)
				{
					foreach (ViewBrowser.Decoration decoration in this.decorationFactory.Iterator())
					{
						if (decoration.Equals(current))
						{
							decoration.Priority = current.Priority;
							break;
						}
					}
				}
				this.decorationFactory.Sort();
			}

			public ViewBrowser.Decoration GetDecorationAt(int index)
			{
				return this.decorationFactory.GetAt(index);
			}

			public void DeleteDecorationAt(int index)
			{
				this.decorationFactory.DeleteAt(index);
			}

			public override string ToString()
			{
				if (this.decorationFactory.Count == 0)
				{
					return this.character.ToString();
				}
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(this.character);
				// Walking from the last decoration to the first, each start tag is put in front
				// and each end tag behind, so decoration 0 ends up outermost: for d0 and d1 the
				// result is d0.StratTag d1.StratTag c d1.EndTag d0.EndTag.
				for (int i = this.decorationFactory.Count - 1; 0 <= i; i--)
				{
					stringBuilder.Insert(0, this.decorationFactory.GetAt(i).StratTag);
					stringBuilder.Append(this.decorationFactory.GetAt(i).EndTag);
				}
				return stringBuilder.ToString();
			}

			/// <summary>
			/// The first char of value becomes the character, and any remainder is read as
			/// bracketed groups of name, class and style.
			/// </summary>
			protected void SetCharacterDecoration(string value)
			{
				if (!string.IsNullOrEmpty(value) && 0 < value.Length)
				{
					this.character = value[0];
					if (1 < value.Length)
					{
						string input = value;
						// When the character itself is '[' followed by a group, dropping it stops
						// the bracket regex from taking it as the start of the first group.
						if (input.IndexOf("[[") == 0)
						{
							input = input.Remove(0, 1);
						}
						char[] trimChars = new char[]
						{
							',',
							'\'',
							' '
						};
						MatchCollection matchCollection = Regex.Matches(input, "\\[[^\\]]+\\]");
						for (int i = 0; i < matchCollection.Count; i++)
						{
							// Each group's inner text is split on commas, and single-quoted fields
							// are kept whole. Priorities rise to 0 at the last group, so three
							// groups get -2, -1 and 0.
							MatchCollection fields = Regex.Matches(matchCollection[i].Value.Substring(1, matchCollection[i].Value.Length - 2), "(?:^|,)(?:'((?:[^']|'')*)'|([^,']*))");
							(this.decorationFactory.Factory(new string[]
							{
								fields[0].Value.Trim(trimChars), 
								fields[1].Value.Trim(trimChars), 
								fields[2].Value.Trim(trimChars)
							}) as ViewBrowser.Decoration).Priority = i - matchCollection.Count + 1;
						}
					}
				}
			}
		}
	}
}

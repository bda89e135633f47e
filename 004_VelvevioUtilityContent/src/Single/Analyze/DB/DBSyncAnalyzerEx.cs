/*
 * Builds and walks a synchronization tree for one section whose phrases and audio come from an
 * access object instead of a sync file. OpenSyncContent rebuilds the tree only when the requested
 * section changes. SetSyncInfo does the build: it turns each phrase and audio record into an
 * element through ConvertElement, wraps each phrase in a par node, and groups runs of phrases
 * under table nodes as TableDictionary describes. syncHashtable maps each phrase's SyncID to its
 * text node. DBAnalyzer must be assigned before a section is opened, because the build reads its
 * SectionLastPhrase list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.DB.Express;
using System.Windows.Forms;
using Velvevio.Utility.Content.Single.Analyze.Core;



namespace Velvevio.Utility.Content.Single.Analyze.DB
{
	public class DBSyncAnalyzerEx:AbstractSyncAnalyzerOfTree
	{

		 public DBSyncAnalyzerEx(IVelvevioAccess access)
		 {
			 this.dom = access;
		 }

		 public DBAnalyzer DBAnalyzer
		 {
			 protected get;
			 set;
		 }

		 /// <summary>
		 /// Keyed by section ID. In each array, element 0 is the SyncID of the phrase that opens a
		 /// table, and the array length is how many par nodes that table holds.
		 /// </summary>
		 public Dictionary<string, List<string[]>> TableDictionary
		 {
			 get;
			 set;
		 }

		 protected string SectionID
		 {
			 get;
			 set;
		 }

		public override bool OpenSyncContent(string syncPath, bool begin)
		{
			rwlock.EnterWriteLock();
			try
			{
				IsAnalyze = true;
				// Rebuilding only on a new section lets the same section be reopened at begin or
				// end while keeping its tree and hashtable.
				if (string.IsNullOrEmpty(SectionID) || !SectionID.Equals(syncPath))
				{
					SectionID = syncPath;
					SetSyncInfo();
				}
				Current = begin ? BaseElement.Begin : BaseElement.End;
				current = null;
				if (TotalElapsedTime >= 0 && TimeInThisFile >= 0)
				{
					// Example: with TotalElapsedTime 1000 and TimeInThisFile 300, opening at begin
					// gives 1000 and opening at end gives 1300. A negative value in either field
					// means the time is unknown, so -1 is used.
					ElapsedTime = begin ? TotalElapsedTime : TotalElapsedTime + TimeInThisFile;
				}
				else
				{
					ElapsedTime = -1;
				}
				return IsAnalyze;
			}
			catch (Exception)
			{
				// A failure while building resets state through CloseSyncContentCore, and the
				// method returns IsAnalyze as it stands after that reset.
				CloseSyncContentCore();
				return IsAnalyze;
			}
			finally
			{
				rwlock.ExitWriteLock();
			}
		}

		public override void CloseSyncContent()
		{
			rwlock.EnterWriteLock();
			try
			{
				// Clearing SectionID forces the next OpenSyncContent to rebuild, even for the same
				// path.
				SectionID = string.Empty;
				syncHashtable.Clear();
				if (syncTreeNode != null)
				{
					syncTreeNode.Remove();
				}
				IsAnalyze = false;
				Current = null;
			}
			finally
			{
				rwlock.ExitWriteLock();
			}
		}

		protected override IVelvevioAccess CreateVelvevioDom()
		{
			return dom;
		}

		protected override void SetSyncInfo()
		{
			// Each build starts from a new root tagged with a SeqElement. If the section has no
			// phrase list, that root stays empty.
			syncTreeNode = new TreeNode();
			syncTreeNode.Tag = new SeqElement();

			TreeNode parentNode = null;
			BaseElement element = null;
			List<string[]> tableList = new List<string[]>();
			Dictionary<string, List<string[]>> tblDictionary = TableDictionary;
			if (tblDictionary != null && tblDictionary.ContainsKey(SectionID))
			{
				tableList.AddRange(tblDictionary[SectionID]);
			}

			syncHashtable.Clear();
			object[] phraseList = dom.GetElements("secphrase", SectionID);
			if (phraseList != null)
			{
				List<AudioElement> audioList = new List<AudioElement>();
				foreach (object obj in dom.GetElements("secaudio", SectionID))
				{
					element = ConvertElement(obj);
					if (element != null && element is AudioElement)
					{
						audioList.Add((AudioElement)element);
					}
				}

                TextElement lastTextInSection = null;

				string currentTextPath=null;
				int index = 0;

				foreach (object obj in phraseList)
				{
					element = ConvertElement(obj);
					if (element != null && element is TextElement)
					{
						TextElement ttElement = (TextElement)element;
                        // If SectionLastPhrase is empty, every text element overwrites this, so
                        // the section's final text wins. Otherwise the first text whose TextID
                        // appears in the list is kept.
                        if(0 < this.DBAnalyzer.SectionLastPhrase.Count)
                        {
                            if(null == lastTextInSection && 
                                0 <= this.DBAnalyzer.SectionLastPhrase.FindIndex(delegate (string n) {return n.Equals(ttElement.TextID); }))
                            {
                                lastTextInSection = ttElement;
                            }
                        }
                        else
                        {
                            lastTextInSection = ttElement;
                        }

						// Only the next unused table is compared, so tables must be listed in
						// phrase order. Example: with [["p5","x","y"]], phrase p5 opens a table
						// node, and p5 plus the next two phrases go under it. After the third par
						// node, parentNode is reset.
						if (index < tableList.Count && ttElement.SyncID.Equals(tableList[index][0]))
						{
							parentNode = new TreeNode();
							parentNode.Tag = (new SeqElement() { Class = "table" });
							syncTreeNode.Nodes.Add(parentNode);
							index++;
						}

						ParElement par = new ParElement();
						string name = dom.GetName(obj);
						if (name.Equals("skippable"))
						{
							par.IsSkippable = true;
							par.SkippableType = GetSkippableType(obj);
							par.Value = dom.GetValue(obj);
						}
						else if (name.Equals("group"))
						{
							par.IsGroup = true;
						}

						TreeNode pnode = new TreeNode();
						pnode.Tag = par;

						// A phrase without its own Url inherits the last non-empty Url seen
						// earlier in the section.
						if (string.IsNullOrEmpty(ttElement.Url))
						{
							ttElement.Url = currentTextPath;
						}
						else
						{
							currentTextPath = ttElement.Url;
						}
						TreeNode tnode = new TreeNode();
						tnode.Tag = element;
						pnode.Nodes.Add(tnode);
						// The hashtable points at the text node, not at its par node.
						syncHashtable.Add(element.SyncID, tnode);

						if (parentNode != null)
						{
							parentNode.Nodes.Add(pnode);
							if (parentNode.Nodes.Count == tableList[index - 1].Length)
							{
								parentNode = null;
							}
						}
						else
						{
							// Audio is attached only to phrases outside tables, and only the first
							// audio element with a matching SyncID is used.
							foreach (AudioElement aelement in audioList)
							{
								if (element.SyncID.Equals(aelement.SyncID))
								{
									tnode = new TreeNode();
									tnode.Tag = aelement;
									pnode.Nodes.Add(tnode);
									break;
								}
							}
							syncTreeNode.Nodes.Add(pnode);
						}
					}
				}

                if (null != lastTextInSection)
                {
                    lastTextInSection.IsLastTextInSection = true;
                }
			}
		}

		protected override BaseElement ConvertElement(object obj)
		{
			if (obj != null)
			{
				if (obj is TreeNode)
				{
					// Tree nodes built by SetSyncInfo already carry their element in Tag.
					return (BaseElement)((TreeNode)obj).Tag;
				}

				string name = dom.GetName(obj);
				switch (name)
				{
					case "section":
					case "skippable":
					case "group":
					case "sentence":
						TextElement tt = new TextElement();

						switch (name)
						{
							case "section":
								tt.TextType = ElementType.Section;
								break;
							case "skippable":
								tt.TextType = ElementType.Skippable;
								tt.SkipName = dom.GetAttribute(obj, "skippabletype");
								break;
							case "group":
								tt.TextType = ElementType.Block;
								break;
							case "sentence":
								tt.TextType = ElementType.Text;
								break;
						}

						String phraseID = dom.GetAttribute(obj, "phraseid");

						if (name.Equals("section"))
						{
							tt.NaviID = dom.GetAttribute(obj, "sectionid");
						}
						else
						{
							// Phrases other than sections take the section currently being
							// analyzed as their NaviID.
							tt.NaviID = SectionID;
						}
						tt.SyncID = phraseID;
						tt.TextID = dom.GetAttribute(obj, "textid");

						object root=dom.GetElement(string.Empty);
						string rootpath = dom.GetAttribute(root, "rootpath");

						if (!string.IsNullOrEmpty(dom.GetAttribute(obj, "textpath")))
						{
							// textpath is resolved against the root element's rootpath. Forcing
							// exactly one trailing separator keeps Uri from dropping the last
							// folder of rootpath when it combines the two.
							tt.Url = new Uri(new Uri(rootpath.TrimEnd(Path.DirectorySeparatorChar)+
								Path.DirectorySeparatorChar), dom.GetAttribute(obj, "textpath")).LocalPath;
						}
						// bool.Parse and short.Parse throw if the attribute is missing or
						// malformed. When reached through OpenSyncContent, that lands in its catch
						// block.
						tt.Mark = bool.Parse(dom.GetAttribute(obj, "mark"));
						tt.Comment = dom.GetAttribute(obj, "comment");
						tt.TtsType = short.Parse(dom.GetAttribute(obj, "ttstype"));
						if (tt.TtsType == DBAccess.TypeTtsSapi)
						{
							tt.SapiVoice = dom.GetAttribute(obj, "sapivoice");
						}

						if (!string.IsNullOrEmpty(dom.GetAttribute(obj, "audiopath")))
						{
							tt.Voice = dom.GetAttribute(obj, "audiopath");
						}

						return tt;

					case "audio":
						AudioElement au = new AudioElement();

						au.SyncID = dom.GetAttribute(obj, "phraseid");
						string audiopath = dom.GetAttribute(obj, "audiopath");
						if (!string.IsNullOrEmpty(audiopath))
						{
							// Only the file name of the audio path is kept.
							au.AudioPath = Path.GetFileName(audiopath);
						}

						au.Length = long.Parse(dom.GetAttribute(obj, "length"));
						au.MillsBegin = long.Parse(dom.GetAttribute(obj, "timeoffset"));
						// Example: a timeoffset of 2000 and a length of 500 give MillsBegin 2000
						// and MillsEnd 2500.
						au.MillsEnd = au.MillsBegin + au.Length;
						au.SyncType = short.Parse(dom.GetAttribute(obj, "synctype"));

						return au;
				}
			}
			return null;
		}

		/// <summary>
		/// Maps the skippabletype attribute to an element type. Unrecognized or missing values give
		/// None.
		/// </summary>
		protected ElementType GetSkippableType(object obj)
		{
			switch (dom.GetAttribute(obj, "skippabletype"))
			{
				case "page-normal":
					return ElementType.PageNormal;

				case "page-front":
					return ElementType.PageFront;

				case "page-special":
					return ElementType.PageSpecial;

				case "annotation":
					return ElementType.Annotation;

				case "note":
					return ElementType.Note;

				case "noteref":
					return ElementType.Noteref;

				case "sidebar":
					return ElementType.Sidebar;

				case "prodnote":
					return ElementType.Prodnote;

				case "linenumber":
					return ElementType.LineNumber;

				default:
					return ElementType.None;
			}
		}

	}
}

/*
 * Hosts the sentence editor's embedded browser and handles its events. The constructor subscribes
 * to the browser's context-menu, popup-menu, document and crash events. It then hides the ruby
 * menu entries when Settings.Default.RestrictedTtsFunction is set. On a crash, the body HTML
 * reported by the browser is converted to XHTML, spliced into the file the browser was showing and
 * passed as a string to the text save command. When loaded, the browser zoom is matched to the
 * main window's scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Controls.Browser;
using Awesomium.Core;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using System.Xml.Linq;
using System.IO;

namespace Velvevio.Renlevan.Authoring.SubWindows
{
	/// <summary>
	/// SentenceEditWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class SentenceEditWindow : ContentControl
	{
		
		/// <summary>
		/// A StringWriter that reports UTF-8 instead of the default UTF-16, so XDocument.Save
		/// writes an XML declaration naming utf-8 even though the text is built in memory.
		/// </summary>
		protected class StringWriterEx : System.IO.StringWriter
		{
			private System.Text.Encoding encoding = System.Text.Encoding.UTF8;

			public StringWriterEx() { }

			public StringWriterEx(IFormatProvider formatProvider) : base(formatProvider) { }

			public StringWriterEx(StringBuilder sb) : base(sb) { }

			public StringWriterEx(StringBuilder sb, IFormatProvider formatProvider) : base(sb, formatProvider) { }

			public override Encoding Encoding
			{
				get
				{
					return encoding;
				}
			}
		}

		public SentenceEditWindow()
		{
			this.InitializeComponent();

			// Insert code required on object creation below this point.
			this.editBrowser.DocumentCompletedEvent += this.EditBrowser_DocumentReady;
			this.editBrowser.ShowContextMenu += this.EditBrowser_ShowContextMenu;
			this.editBrowser.ShowPopupMenu += this.EditBrowser_ShowPopupMenu;
			this.editBrowser.Crashing += this.EditBrowser_Crashing;
			this.InitialSettings();
		}

		/// <summary>
		/// Opens this control's WPF ContextMenu and marks the browser event handled.
		/// </summary>
		protected void EditBrowser_ShowContextMenu(object sender, Awesomium.Core.ContextMenuEventArgs e)
		{
			this.ContextMenu.IsOpen = true;
			e.Handled = true;
		}

		protected void EditBrowser_ShowPopupMenu(object sender, PopupMenuEventArgs e)
		{
			e.Handled = true;
		}

		protected void EditBrowser_DocumentReady(object sender, UrlEventArgs e)
		{
		}

		protected void EditBrowser_Crashing(object sender, CrashingEventArgs e)
		{
			// A null or empty body means nothing is saved.
			var bodyInnerHtml = e.BodyInnerHtml;

			if (!string.IsNullOrEmpty(bodyInnerHtml))
			{

				var converter = new HTML2XHTMLLib.XHTMLUtilities();
				var xhtml = converter.convertToXHTML("<body>" + bodyInnerHtml + "</body>");
				XElement body = XElement.Parse(xhtml, LoadOptions.PreserveWhitespace);
				// The file to update is the browser's current Source, read from its local path.
				// Both this file and the new body keep whitespace, so text spacing survives the
				// round trip.
				XDocument document = XDocument.Load(WindowStateManager.SentenceEditViewModel.BrowserControl.Source.LocalPath, LoadOptions.PreserveWhitespace);

				// ブラウザのXHTMLデータを、本データとして上書きする
				document.Descendants().Where(el => el.Name.LocalName.Equals("body")).First().ReplaceWith(body);

				//デフォルトネームスペースをローカルネームスペースに変えてしまうので削除
				document.Descendants().Where(el => el.Name.LocalName.Equals("body")).First().Attributes().Where(a => a.IsNamespaceDeclaration).Remove();

				// DisableFormatting writes the tree without reindenting, leaving the preserved
				// whitespace unchanged.
				var output = new StringBuilder();
				using (StringWriter str = new StringWriterEx(output))
				{
					document.Save(str, SaveOptions.DisableFormatting);
					Velvevio.Renlevan.Authoring.Commands.TextEditCommands.SaveCommand.Execute(output.ToString());
				}
			}
		}		

		protected virtual void Root_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.DataContext != null)
			{
				var vm = this.DataContext as SentenceEditViewModel;
				vm.BrowserControl = this.editBrowser;
				vm.ContextMenuControl = this.contextMenu;
			}
		}

		/// <summary>
		/// 初期設定を行う
		/// </summary>
		private void InitialSettings()
		{
			if (Settings.Default.RestrictedTtsFunction)
			{
				this.mnuRubySeparator.Visibility = System.Windows.Visibility.Collapsed;
				this.mnuRubySet.Visibility = System.Windows.Visibility.Collapsed;
				this.mnuRubyDelete.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		/// <summary>
		/// 本文編集ウィンドウの初期表示時、メイン画面の拡大率を参照して比率を合わせる.
		/// </summary>
		private void ContentControl_Loaded(object sender, RoutedEventArgs e)
		{
			// メイン画面の拡大率を参照して比率を合わせる.
			var vm = WindowStateManager.MainWindow.DataContext as MainWindowVewModel;
			if (vm != null)
			{
				// A Scale of 1.25 gives 125; the cast truncates, so 0.999 gives 99. Zoom is
				// assigned only when it differs from the browser's current zoom.
				int zoom = (int)(vm.Scale * 100.0);
				if (zoom != this.editBrowser.CurrentZoom)
				{
					this.editBrowser.Zoom = zoom;
				}
			}
		}
	}
}

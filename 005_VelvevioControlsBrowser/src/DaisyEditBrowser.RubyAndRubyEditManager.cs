/*
 * Declares a PhraseModified event on PhraseEditManager, defines Ruby as a mutable record of ruby
 * text, base text, position and two flags, and sets up RubyEditManager. The manager's constructor
 * gives its own DecorationEditManager a priority for each named RubyEnum value. It then subscribes
 * to that manager's set and remove events, starts with an empty Ruby and creates a reentrant
 * reader-writer lock.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Awesomium.Core;
using Microsoft.CSharp.RuntimeBinder;

namespace Velvevio.Controls.Browser {
	public partial class DaisyEditBrowser : DaisyViewBrowser {
		//##########################################################################
		//## PhraseEditManager
		//##########################################################################
		#region class PhraseEditManager

		protected partial class PhraseEditManager {

			#region events

			public event EventHandler<SimpleEventArgs<string>> PhraseModified;

			#endregion
		}

		#endregion

		//##########################################################################
		//## Ruby
		//##########################################################################
		#region class Ruby

		public class Ruby {

			#region variables

			/// <summary>
			/// Offset is -1 whenever no ruby position is held, which Clear sets, so callers can
			/// tell "unset" apart from offset 0.
			/// </summary>
			public int Offset;
			public int Length;

			#endregion

			#region constructor

			/// <summary>
			/// Calling Clear gives a new Ruby the same empty state as a reset one.
			/// </summary>
			public Ruby () {
				Clear();
			}

			#endregion


			#region properties

			public string RubyText { get; set; }
			public string BaseText { get; set; }

			public bool IsTextuallyRuby { get; set; }
			public bool IsMonoRuby { get; set; }

			#endregion

			#region methods

			public void Clear () {
				RubyText = string.Empty;
				BaseText = string.Empty;
				Offset = -1;
				Length = 0;
				IsTextuallyRuby = false;
				IsMonoRuby = false;
			}

			#endregion
		}

		#endregion

		//##########################################################################
		//## RubyEditManager
		//##########################################################################
		#region class RubyEditManager

		protected partial class RubyEditManager : DaisyViewBrowser.RubyViewManager {

			#region variables

			protected ViewBrowser.DecorationEditManager decorationEditManager;
			protected Ruby rubyInfo;

			protected ReaderWriterLockSlim slimLock;

			#endregion

			#region constructor

			public RubyEditManager (DaisyEditBrowser outer)
				: base (outer) {

				decorationEditManager = new ViewBrowser.DecorationEditManager(outer);
				// Values whose NameAttribute name is null or empty are skipped and get no
				// decoration priority.
				foreach (RubyEnum p in Enum.GetValues(typeof(RubyEnum))) {
					if (!String.IsNullOrEmpty(NameAttribute.GetName(p))) {
						decorationEditManager.SetDecorationPriority(
								NameAttribute.GetName(p),
								ClazzAttribute.GetClazz(p),
								StyleAttribute.GetStyle(p),
								PriorityAttribute.GetPriority(p));
					}
				}
				decorationEditManager.RemoveDecorate += DecorationEditManager_RemoveDecorate;
				decorationEditManager.SetDecorate += DecorationEditManager_SetDecorate;
				rubyInfo = new Ruby();

				// SupportsRecursion lets a thread already holding the lock enter it again instead
				// of getting a LockRecursionException.
				slimLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
			}

			#endregion
		}

		#endregion
	}
}

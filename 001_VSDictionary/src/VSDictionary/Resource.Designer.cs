using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;

namespace VSDictionary
{
	[System.Diagnostics.DebuggerNonUserCode(), 
		System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Resource
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Resource()
		{
		}

		/// <summary>
		/// このクラスでキャッシュされている ResourceManager インスタンスを返します。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get {
				// Built on first access. There is no lock, so two threads may each build one and
				// the last assignment wins.
				if ((object.ReferenceEquals(resourceMan, null))) {
					// The base name must match the embedded resource name, or lookups fail.
					resourceMan = new ResourceManager("VSDictionary.Resource", typeof(Resource).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// すべての単体に対する CurrentUICulture 
		/// プロパティをオーバーライドします。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			// null makes lookups use the thread's CurrentUICulture.
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static Icon main {
			get {
				// Returns null when no "main" resource exists, and the cast then also yields null.
				object resource = ResourceManager.GetObject("main", resourceCulture);
				return ((Icon)(resource));
			}
		}
	}
}

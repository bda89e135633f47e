using System.Data.SqlClient;


namespace Velvevio.Properties
{
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.4.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		/// <summary>
		/// Accesor for current instance of this class.
		/// </summary>
		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		/// <summary>
		/// プロジェクト保存用DB文字列
		/// </summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
		[global::System.Configuration.DefaultSettingValueAttribute("Data Source=localhost\\SQLPLEXTALK;Initial Catalog=ProjectDatabase;Integrated Secu" +
			"rity=True")]
		public string ProjectDatabaseConnectionString
		{
			get
			{
				return ((string)(this["ProjectDatabaseConnectionString"]));
			}
		}

	    /// <summary>
	    /// オーディオ保存用DB文字列
	    /// </summary>
	    [global::System.Configuration.ApplicationScopedSettingAttribute()]
	    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	    [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
	    [global::System.Configuration.DefaultSettingValueAttribute("Data Source=localhost\\SQLEXPRESS;Integrated Security=True")]
	    public string DataSourceConnectionString
	    {
	        get
	        {
	            return ((string)(this["DataSourceConnectionString"]));
	        }
	    }

	    /// <summary>
	    /// DB保存用文字列
	    /// </summary>
	    [global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
		[global::System.Configuration.DefaultSettingValueAttribute("Data Source=localhost\\SQLPLEXTALK;Initial Catalog=ProjectDatabase2;Integrated Secu" +
			"rity=True")]
		public string ProjectDatabase2ConnectionString
		{
			get
			{
				return ((string)(this["ProjectDatabase2ConnectionString"]));
			}
		}

	}
}

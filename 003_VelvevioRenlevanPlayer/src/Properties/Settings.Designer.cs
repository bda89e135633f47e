namespace Velvevio.Renlevan.Player.Properties
{
	/// <summary>
	/// The player's settings. Scoped to the application are the values that only the install sets: the
	/// registry value names, the decryption key (none is kept), the default dock layout and the data folder.
	/// The rest are the user's and are written back by Save.
	/// </summary>
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.4.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Velvevio\RenlevanPlayer")]
		public string AppDataPath
		{
			get
			{
				return ((string)(this["AppDataPath"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"Authentication")]
		public string AuthenticationRegistryKey
		{
			get
			{
				return ((string)(this["AuthenticationRegistryKey"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"")]
		public string CryptKEY
		{
			get
			{
				return ((string)(this["CryptKEY"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"<layout><splitPane location=""DockedLeft"" width=""300"" height=""NaN""><contentPane name=""sectionWindow"" visibility=""Visible"" /><contentPane name=""pageWindow"" visibility=""Visible"" /><contentPane name=""skippableWindow"" visibility=""Visible"" /></splitPane><splitPane location=""DockedRight"" width=""160"" height=""NaN""><contentPane name=""levelMeterWindow"" visibility=""Visible"" /></splitPane></layout>")]
		public string DefaultWindowSetting
		{
			get
			{
				return ((string)(this["DefaultWindowSetting"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"RestrictedTTS")]
		public string RestrictedTTSRegistryKey
		{
			get
			{
				return ((string)(this["RestrictedTTSRegistryKey"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"UserGroup")]
		public string UserGroupRegistryKey
		{
			get
			{
				return ((string)(this["UserGroupRegistryKey"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"100")]
		public uint BookmarkFileMaxNum
		{
			get
			{
				return ((uint)(this["BookmarkFileMaxNum"]));
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"1")]
		public int Authentication
		{
			get
			{
				return ((int)(this["Authentication"]));
			}
			set
			{
				this["Authentication"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool RestrictedTtsFunction
		{
			get
			{
				return ((bool)(this["RestrictedTtsFunction"]));
			}
			set
			{
				this["RestrictedTtsFunction"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"")]
		public string OrganizationName
		{
			get
			{
				return ((string)(this["OrganizationName"]));
			}
			set
			{
				this["OrganizationName"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"0")]
		public int WindowsLanguage
		{
			get
			{
				return ((int)(this["WindowsLanguage"]));
			}
			set
			{
				this["WindowsLanguage"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"0")]
		public int InputLanguage
		{
			get
			{
				return ((int)(this["InputLanguage"]));
			}
			set
			{
				this["InputLanguage"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"ＭＳ ゴシック")]
		public string DefaultFontFamily
		{
			get
			{
				return ((string)(this["DefaultFontFamily"]));
			}
			set
			{
				this["DefaultFontFamily"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"")]
		public string UserFontSize
		{
			get
			{
				return ((string)(this["UserFontSize"]));
			}
			set
			{
				this["UserFontSize"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool UserRubyVisible
		{
			get
			{
				return ((bool)(this["UserRubyVisible"]));
			}
			set
			{
				this["UserRubyVisible"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool UserImageVisible
		{
			get
			{
				return ((bool)(this["UserImageVisible"]));
			}
			set
			{
				this["UserImageVisible"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"Black")]
		public global::System.Drawing.Color UserTextColor
		{
			get
			{
				return ((global::System.Drawing.Color)(this["UserTextColor"]));
			}
			set
			{
				this["UserTextColor"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"White")]
		public global::System.Drawing.Color UserBackColor
		{
			get
			{
				return ((global::System.Drawing.Color)(this["UserBackColor"]));
			}
			set
			{
				this["UserBackColor"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"Yellow")]
		public global::System.Drawing.Color UserSelectColor
		{
			get
			{
				return ((global::System.Drawing.Color)(this["UserSelectColor"]));
			}
			set
			{
				this["UserSelectColor"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"True")]
		public bool IsNormalPageSkip
		{
			get
			{
				return ((bool)(this["IsNormalPageSkip"]));
			}
			set
			{
				this["IsNormalPageSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"True")]
		public bool IsFrontPageSkip
		{
			get
			{
				return ((bool)(this["IsFrontPageSkip"]));
			}
			set
			{
				this["IsFrontPageSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"True")]
		public bool IsSpecialPageSkip
		{
			get
			{
				return ((bool)(this["IsSpecialPageSkip"]));
			}
			set
			{
				this["IsSpecialPageSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool IsNoteSkip
		{
			get
			{
				return ((bool)(this["IsNoteSkip"]));
			}
			set
			{
				this["IsNoteSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool IsReferenceNoteSkip
		{
			get
			{
				return ((bool)(this["IsReferenceNoteSkip"]));
			}
			set
			{
				this["IsReferenceNoteSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool IsProdNoteSkip
		{
			get
			{
				return ((bool)(this["IsProdNoteSkip"]));
			}
			set
			{
				this["IsProdNoteSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool IsSidebarSkip
		{
			get
			{
				return ((bool)(this["IsSidebarSkip"]));
			}
			set
			{
				this["IsSidebarSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool IsAnnotationSkip
		{
			get
			{
				return ((bool)(this["IsAnnotationSkip"]));
			}
			set
			{
				this["IsAnnotationSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"True")]
		public bool IsLineNoSkip
		{
			get
			{
				return ((bool)(this["IsLineNoSkip"]));
			}
			set
			{
				this["IsLineNoSkip"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"1")]
		public int VoiceType
		{
			get
			{
				return ((int)(this["VoiceType"]));
			}
			set
			{
				this["VoiceType"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"C:\ProgramData\Velvevio\RenlevanPlayer\user.dic")]
		public string DicPath
		{
			get
			{
				return ((string)(this["DicPath"]));
			}
			set
			{
				this["DicPath"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"400")]
		public int CommaWait
		{
			get
			{
				return ((int)(this["CommaWait"]));
			}
			set
			{
				this["CommaWait"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"800")]
		public int PeriodWait
		{
			get
			{
				return ((int)(this["PeriodWait"]));
			}
			set
			{
				this["PeriodWait"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"5")]
		public int OriginalVolume
		{
			get
			{
				return ((int)(this["OriginalVolume"]));
			}
			set
			{
				this["OriginalVolume"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"100")]
		public int OriginalSpeed
		{
			get
			{
				return ((int)(this["OriginalSpeed"]));
			}
			set
			{
				this["OriginalSpeed"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"")]
		public string SapiVoiceType
		{
			get
			{
				return ((string)(this["SapiVoiceType"]));
			}
			set
			{
				this["SapiVoiceType"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"100")]
		public int SapiVolume
		{
			get
			{
				return ((int)(this["SapiVolume"]));
			}
			set
			{
				this["SapiVolume"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"0")]
		public int SapiSpeed
		{
			get
			{
				return ((int)(this["SapiSpeed"]));
			}
			set
			{
				this["SapiSpeed"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"10")]
		public int UserVolumeValue
		{
			get
			{
				return ((int)(this["UserVolumeValue"]));
			}
			set
			{
				this["UserVolumeValue"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"2")]
		public int UserSpeedValue
		{
			get
			{
				return ((int)(this["UserSpeedValue"]));
			}
			set
			{
				this["UserSpeedValue"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool UserMainWindowMaximum
		{
			get
			{
				return ((bool)(this["UserMainWindowMaximum"]));
			}
			set
			{
				this["UserMainWindowMaximum"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"768")]
		public double UserMainWindowHeight
		{
			get
			{
				return ((double)(this["UserMainWindowHeight"]));
			}
			set
			{
				this["UserMainWindowHeight"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"1024")]
		public double UserMainWindowWidth
		{
			get
			{
				return ((double)(this["UserMainWindowWidth"]));
			}
			set
			{
				this["UserMainWindowWidth"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"")]
		public string UserWindowSetting
		{
			get
			{
				return ((string)(this["UserWindowSetting"]));
			}
			set
			{
				this["UserWindowSetting"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"False")]
		public bool UserQATIsMinimum
		{
			get
			{
				return ((bool)(this["UserQATIsMinimum"]));
			}
			set
			{
				this["UserQATIsMinimum"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"AboveRibbon")]
		public string UserQATLocation
		{
			get
			{
				return ((string)(this["UserQATLocation"]));
			}
			set
			{
				this["UserQATLocation"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"")]
		public string UserQATItems
		{
			get
			{
				return ((string)(this["UserQATItems"]));
			}
			set
			{
				this["UserQATItems"] = value;
			}
		}
	}
}

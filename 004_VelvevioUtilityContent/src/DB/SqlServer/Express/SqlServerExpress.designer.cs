#pragma warning disable 1591

namespace Velvevio.Utility.Content.DB.SqlServer.Express
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.t_project")]
	public class t_project : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _projectid;
		
		private string _name;
		
		private string _rootpath;
		
		private System.Nullable<int> _samplingrate;
		
		private System.Nullable<int> _channel;
		
		private long _maxphraseid;
		
		private long _maxtextid;
		
		private System.Nullable<long> _doctitle;
		
		private System.Nullable<long> _docauthor;
		
		private bool _syncheading;
		
		private long _sourceid;
		
		private string _comment;
		
		private System.DateTime _creationdate;
		
		private System.DateTime _lastaccessdate;

		private System.DateTime _lastupdate;

		private EntitySet<t_meta> _t_meta;

		private EntitySet<t_phrase> _t_phrase;

		public t_project()
		{
			this._t_meta = new EntitySet<t_meta>(new Action<t_meta>(this.attach_t_meta), new Action<t_meta>(this.detach_t_meta));
			this._t_phrase = new EntitySet<t_phrase>(new Action<t_phrase>(this.attach_t_phrase), new Action<t_phrase>(this.detach_t_phrase));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_projectid", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
		public long projectid
		{
			get
			{
				return this._projectid;
			}
			set
			{
				if ((this._projectid != value))
				{
					this.SendPropertyChanging();
					this._projectid = value;
					this.SendPropertyChanged("projectid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name", DbType="NVarChar(256)")]
		public string name
		{
			get
			{
				return this._name;
			}
			set
			{
				if ((this._name != value))
				{
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rootpath", DbType="NVarChar(MAX)")]
		public string rootpath
		{
			get
			{
				return this._rootpath;
			}
			set
			{
				if ((this._rootpath != value))
				{
					this.SendPropertyChanging();
					this._rootpath = value;
					this.SendPropertyChanged("rootpath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_samplingrate", DbType="Int")]
		public System.Nullable<int> samplingrate
		{
			get
			{
				return this._samplingrate;
			}
			set
			{
				if ((this._samplingrate != value))
				{
					this.SendPropertyChanging();
					this._samplingrate = value;
					this.SendPropertyChanged("samplingrate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_channel", DbType="Int")]
		public System.Nullable<int> channel
		{
			get
			{
				return this._channel;
			}
			set
			{
				if ((this._channel != value))
				{
					this.SendPropertyChanging();
					this._channel = value;
					this.SendPropertyChanged("channel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_maxphraseid", DbType="BigInt NOT NULL")]
		public long maxphraseid
		{
			get
			{
				return this._maxphraseid;
			}
			set
			{
				if ((this._maxphraseid != value))
				{
					this.SendPropertyChanging();
					this._maxphraseid = value;
					this.SendPropertyChanged("maxphraseid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_maxtextid", DbType="BigInt NOT NULL")]
		public long maxtextid
		{
			get
			{
				return this._maxtextid;
			}
			set
			{
				if ((this._maxtextid != value))
				{
					this.SendPropertyChanging();
					this._maxtextid = value;
					this.SendPropertyChanged("maxtextid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_doctitle", DbType="BigInt")]
		public System.Nullable<long> doctitle
		{
			get
			{
				return this._doctitle;
			}
			set
			{
				if ((this._doctitle != value))
				{
					this.SendPropertyChanging();
					this._doctitle = value;
					this.SendPropertyChanged("doctitle");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_docauthor", DbType="BigInt")]
		public System.Nullable<long> docauthor
		{
			get
			{
				return this._docauthor;
			}
			set
			{
				if ((this._docauthor != value))
				{
					this.SendPropertyChanging();
					this._docauthor = value;
					this.SendPropertyChanged("docauthor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_syncheading", DbType="Bit NOT NULL")]
		public bool syncheading
		{
			get
			{
				return this._syncheading;
			}
			set
			{
				if ((this._syncheading != value))
				{
					this.SendPropertyChanging();
					this._syncheading = value;
					this.SendPropertyChanged("syncheading");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sourceid", DbType="BigInt NOT NULL")]
		public long sourceid
		{
			get
			{
				return this._sourceid;
			}
			set
			{
				if ((this._sourceid != value))
				{
					this.SendPropertyChanging();
					this._sourceid = value;
					this.SendPropertyChanged("sourceid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_comment", DbType="NVarChar(MAX)")]
		public string comment
		{
			get
			{
				return this._comment;
			}
			set
			{
				if ((this._comment != value))
				{
					this.SendPropertyChanging();
					this._comment = value;
					this.SendPropertyChanged("comment");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_creationdate", DbType="DateTime NOT NULL")]
		public System.DateTime creationdate
		{
			get
			{
				return this._creationdate;
			}
			set
			{
				if ((this._creationdate != value))
				{
					this.SendPropertyChanging();
					this._creationdate = value;
					this.SendPropertyChanged("creationdate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_lastaccessdate", DbType="DateTime NOT NULL")]
		public System.DateTime lastaccessdate
		{
			get
			{
				return this._lastaccessdate;
			}
			set
			{
				if ((this._lastaccessdate != value))
				{
					this.SendPropertyChanging();
					this._lastaccessdate = value;
					this.SendPropertyChanged("lastaccessdate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_lastupdate", DbType="DateTime NOT NULL")]
		public System.DateTime lastupdate
		{
			get
			{
				return this._lastupdate;
			}
			set
			{
				if ((this._lastupdate != value))
				{
					this.SendPropertyChanging();
					this._lastupdate = value;
					this.SendPropertyChanged("lastupdate");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_project_t_meta", Storage="_t_meta", ThisKey="projectid", OtherKey="projectid")]
		public EntitySet<t_meta> t_meta
		{
			get
			{
				return this._t_meta;
			}
			set
			{
				this._t_meta.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_project_t_phrase", Storage="_t_phrase", ThisKey="projectid", OtherKey="projectid")]
		public EntitySet<t_phrase> t_phrase
		{
			get
			{
				return this._t_phrase;
			}
			set
			{
				this._t_phrase.Assign(value);
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void attach_t_meta(t_meta entity)
		{
			this.SendPropertyChanging();
			entity.t_project = this;
		}
		
		private void detach_t_meta(t_meta entity)
		{
			this.SendPropertyChanging();
			entity.t_project = null;
		}
		
		private void attach_t_phrase(t_phrase entity)
		{
			this.SendPropertyChanging();
			entity.t_project = this;
		}
		
		private void detach_t_phrase(t_phrase entity)
		{
			this.SendPropertyChanging();
			entity.t_project = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.t_section")]
	public class t_section : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _projectid;
		
		private long _sectionid;
		
		private short _level;
		
		private string _caption;
		
		private string _comment;
		
		private long _audiolength;
		
		private bool _enable;
		
		private System.Nullable<System.DateTime> _lastupdate;
		
		private EntityRef<t_phrase> _t_phrase;
		
		public t_section()
		{
			this._t_phrase = default(EntityRef<t_phrase>);
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_projectid", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
		public long projectid
		{
			get
			{
				return this._projectid;
			}
			set
			{
				if ((this._projectid != value))
				{
					if (this._t_phrase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._projectid = value;
					this.SendPropertyChanged("projectid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sectionid", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
		public long sectionid
		{
			get
			{
				return this._sectionid;
			}
			set
			{
				if ((this._sectionid != value))
				{
					if (this._t_phrase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._sectionid = value;
					this.SendPropertyChanged("sectionid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[level]", Storage="_level", DbType="SmallInt NOT NULL")]
		public short level
		{
			get
			{
				return this._level;
			}
			set
			{
				if ((this._level != value))
				{
					this.SendPropertyChanging();
					this._level = value;
					this.SendPropertyChanged("level");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_caption", DbType="NVarChar(MAX)")]
		public string caption
		{
			get
			{
				return this._caption;
			}
			set
			{
				if ((this._caption != value))
				{
					this.SendPropertyChanging();
					this._caption = value;
					this.SendPropertyChanged("caption");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_comment", DbType="NVarChar(MAX)")]
		public string comment
		{
			get
			{
				return this._comment;
			}
			set
			{
				if ((this._comment != value))
				{
					this.SendPropertyChanging();
					this._comment = value;
					this.SendPropertyChanged("comment");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_audiolength", DbType="BigInt NOT NULL")]
		public long audiolength
		{
			get
			{
				return this._audiolength;
			}
			set
			{
				if ((this._audiolength != value))
				{
					this.SendPropertyChanging();
					this._audiolength = value;
					this.SendPropertyChanged("audiolength");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_enable", DbType="Bit NOT NULL")]
		public bool enable
		{
			get
			{
				return this._enable;
			}
			set
			{
				if ((this._enable != value))
				{
					this.SendPropertyChanging();
					this._enable = value;
					this.SendPropertyChanged("enable");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_lastupdate", DbType="DateTime")]
		public System.Nullable<System.DateTime> lastupdate
		{
			get
			{
				return this._lastupdate;
			}
			set
			{
				if ((this._lastupdate != value))
				{
					this.SendPropertyChanging();
					this._lastupdate = value;
					this.SendPropertyChanged("lastupdate");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_phrase_t_section", Storage="_t_phrase", ThisKey="projectid,sectionid", OtherKey="projectid,phraseid", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public t_phrase t_phrase
		{
			get
			{
				return this._t_phrase.Entity;
			}
			set
			{
				t_phrase previousValue = this._t_phrase.Entity;
				if (((previousValue != value) 
							|| (this._t_phrase.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._t_phrase.Entity = null;
						previousValue.t_section = null;
					}
					this._t_phrase.Entity = value;
					if ((value != null))
					{
						value.t_section = this;
						this._projectid = value.projectid;
						this._sectionid = value.phraseid;
					}
					else
					{
						this._projectid = default(long);
						this._sectionid = default(long);
					}
					this.SendPropertyChanged("t_phrase");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.t_file")]
	public class t_file : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _projectid;
		
		private long _fileid;
		
		private string _name;
		
		private bool _verticalwrite;
		
		private bool _enable;
		
		private System.Nullable<System.DateTime> _lastupdate;
		
		private EntityRef<t_phrase> _t_phrase;
		
		public t_file()
		{
			this._t_phrase = default(EntityRef<t_phrase>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_projectid", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
		public long projectid
		{
			get
			{
				return this._projectid;
			}
			set
			{
				if ((this._projectid != value))
				{
					if (this._t_phrase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._projectid = value;
					this.SendPropertyChanged("projectid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fileid", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
		public long fileid
		{
			get
			{
				return this._fileid;
			}
			set
			{
				if ((this._fileid != value))
				{
					if (this._t_phrase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._fileid = value;
					this.SendPropertyChanged("fileid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name", DbType="NVarChar(MAX)")]
		public string name
		{
			get
			{
				return this._name;
			}
			set
			{
				if ((this._name != value))
				{
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_verticalwrite", DbType="Bit NOT NULL")]
		public bool verticalwrite
		{
			get
			{
				return this._verticalwrite;
			}
			set
			{
				if ((this._verticalwrite != value))
				{
					this.SendPropertyChanging();
					this._verticalwrite = value;
					this.SendPropertyChanged("verticalwrite");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_enable", DbType="Bit NOT NULL")]
		public bool enable
		{
			get
			{
				return this._enable;
			}
			set
			{
				if ((this._enable != value))
				{
					this.SendPropertyChanging();
					this._enable = value;
					this.SendPropertyChanged("enable");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_lastupdate", DbType="DateTime")]
		public System.Nullable<System.DateTime> lastupdate
		{
			get
			{
				return this._lastupdate;
			}
			set
			{
				if ((this._lastupdate != value))
				{
					this.SendPropertyChanging();
					this._lastupdate = value;
					this.SendPropertyChanged("lastupdate");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_phrase_t_file", Storage="_t_phrase", ThisKey="projectid,fileid", OtherKey="projectid,phraseid", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public t_phrase t_phrase
		{
			get
			{
				return this._t_phrase.Entity;
			}
			set
			{
				t_phrase previousValue = this._t_phrase.Entity;
				if (((previousValue != value) 
							|| (this._t_phrase.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._t_phrase.Entity = null;
						previousValue.t_file = null;
					}
					this._t_phrase.Entity = value;
					if ((value != null))
					{
						value.t_file = this;
						this._projectid = value.projectid;
						this._fileid = value.phraseid;
					}
					else
					{
						this._projectid = default(long);
						this._fileid = default(long);
					}
					this.SendPropertyChanged("t_phrase");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591

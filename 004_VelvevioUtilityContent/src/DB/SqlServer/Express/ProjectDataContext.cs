/*
 * Maps a SQL Server database onto LINQ to SQL objects. A DataContext subclass exposes one typed
 * table per entity class, and each entity class is tied to a dbo table through attributes read by
 * the shared AttributeMappingSource. Each entity raises PropertyChanging before a mapped value is
 * stored and PropertyChanged after it, which is how the context records edits for SubmitChanges.
 * t_audio and t_skippable use the same composite key (projectid, phraseid) as their t_phrase row,
 * which makes each a one-to-one child of it. Association setters keep both ends of a link in step
 * and copy the parent's key into the child. For that reason the key setters throw once a parent
 * reference has been loaded or assigned.
 */
namespace Velvevio.Utility.Content.DB.SqlServer.Express
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ProjectDatabase2")]
	public partial class ProjectDataContext : System.Data.Linq.DataContext
	{
		/// <summary>
		/// Built once and shared by every context created through the first three constructors, so
		/// the attribute metadata on these classes is reflected over only once per process.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

    #region 拡張可能メソッドの定義
    /// <summary>
    /// Hook for another part of this partial class. If no part supplies a body, the compiler drops
    /// the calls, and each constructor below then ends with no extra work.
    /// </summary>
    partial void OnCreated();
    #endregion

		/// <summary>
		/// Takes its connection string from the application settings, so it works only where that
		/// setting is configured.
		/// </summary>
		public ProjectDataContext() : 
				base(global::Velvevio.Properties.Settings.Default.ProjectDatabase2ConnectionString, mappingSource)
		{
			OnCreated();
		}

		/// <summary>
		/// Accepts whatever DataContext accepts as a string: a connection string, a server name or
		/// a database file path.
		/// </summary>
		public ProjectDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

		public ProjectDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

		/// <summary>
		/// The parameter hides the static field of the same name, so base receives the caller's
		/// mapping source rather than the shared one.
		/// </summary>
		public ProjectDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

		public ProjectDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

		/// <summary>
		/// Each property returns the context's Table for one entity class. Queries built on it run
		/// as SQL only when enumerated, and rows added or removed through it are written on
		/// SubmitChanges.
		/// </summary>
		public System.Data.Linq.Table<t_audio> t_audio
		{
			get
			{
				return this.GetTable<t_audio>();
			}
		}

		public System.Data.Linq.Table<t_skippable> t_skippable
		{
			get
			{
				return this.GetTable<t_skippable>();
			}
		}

		public System.Data.Linq.Table<t_meta> t_meta
		{
			get
			{
				return this.GetTable<t_meta>();
			}
		}

		public System.Data.Linq.Table<t_phrase> t_phrase
		{
			get
			{
				return this.GetTable<t_phrase>();
			}
		}

		public System.Data.Linq.Table<t_project> t_project
		{
			get
			{
				return this.GetTable<t_project>();
			}
		}

		public System.Data.Linq.Table<t_section> t_section
		{
			get
			{
				return this.GetTable<t_section>();
			}
		}

		public System.Data.Linq.Table<t_file> t_file
		{
			get
			{
				return this.GetTable<t_file>();
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.t_audio")]
	public partial class t_audio : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared by every instance. It carries an empty property name, so PropertyChanging
		/// listeners learn only that some mapped value is about to change, and no allocation is
		/// made per set.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// projectid and audioid together form the primary key and also the foreign key into
		/// t_phrase (projectid, phraseid), so audioid always names the phrase this row belongs to.
		/// </summary>
		private long _projectid;
		
		private long _audioid;
		
		private string _name;
		
		private long _offset;
		
		private long _length;
		
		private short _synctype;
		
		private bool _enable;
		
		private System.Nullable<System.DateTime> _lastupdate;
		
		/// <summary>
		/// Holds the lazily loaded parent phrase. The default value is neither loaded nor assigned,
		/// which is the state the key setters test before they allow a change.
		/// </summary>
		private EntityRef<t_phrase> _t_phrase;
		
    #region 拡張可能メソッドの定義
    /// <summary>
    /// For each column, the Changing hook receives the new value before it is stored and the
    /// Changed hook runs after the events. Both compile away when no body is supplied.
    /// </summary>
    partial void OnCreated();
    partial void OnprojectidChanging(long value);
    partial void OnprojectidChanged();
    partial void OnaudioidChanging(long value);
    partial void OnaudioidChanged();
    partial void OnnameChanging(string value);
    partial void OnnameChanged();
    partial void OnoffsetChanging(long value);
    partial void OnoffsetChanged();
    partial void OnlengthChanging(long value);
    partial void OnlengthChanged();
    partial void OnsynctypeChanging(short value);
    partial void OnsynctypeChanged();
    partial void OnenableChanging(bool value);
    partial void OnenableChanged();
    partial void OnlastupdateChanging(System.Nullable<System.DateTime> value);
    partial void OnlastupdateChanged();
    #endregion
		
		public t_audio()
		{
			this._t_phrase = default(EntityRef<t_phrase>);
			OnCreated();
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
				// Assigning the value already held returns without events, so the context does not
				// mark the row as modified.
				if ((this._projectid != value))
				{
					// Once a parent phrase is loaded or assigned, the key is dictated by that
					// phrase, and editing it here would make key and reference disagree. To move
					// the row, assign t_phrase instead.
					if (this._t_phrase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					// The order is: hook, then PropertyChanging so the tracker can capture the
					// original values, then store, then PropertyChanged, then hook. If the store
					// came before PropertyChanging, the tracker would see the new value as the
					// original.
					this.OnprojectidChanging(value);
					this.SendPropertyChanging();
					this._projectid = value;
					this.SendPropertyChanged("projectid");
					this.OnprojectidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_audioid", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
		public long audioid
		{
			get
			{
				return this._audioid;
			}
			set
			{
				if ((this._audioid != value))
				{
					if (this._t_phrase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnaudioidChanging(value);
					this.SendPropertyChanging();
					this._audioid = value;
					this.SendPropertyChanged("audioid");
					this.OnaudioidChanged();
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
				// String != compares contents, so assigning an equal string, or null over null,
				// raises nothing.
				if ((this._name != value))
				{
					this.OnnameChanging(value);
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("name");
					this.OnnameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_offset", DbType="BigInt NOT NULL")]
		public long offset
		{
			get
			{
				return this._offset;
			}
			set
			{
				if ((this._offset != value))
				{
					this.OnoffsetChanging(value);
					this.SendPropertyChanging();
					this._offset = value;
					this.SendPropertyChanged("offset");
					this.OnoffsetChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_length", DbType="BigInt NOT NULL")]
		public long length
		{
			get
			{
				return this._length;
			}
			set
			{
				if ((this._length != value))
				{
					this.OnlengthChanging(value);
					this.SendPropertyChanging();
					this._length = value;
					this.SendPropertyChanged("length");
					this.OnlengthChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_synctype", DbType="SmallInt NOT NULL")]
		public short synctype
		{
			get
			{
				return this._synctype;
			}
			set
			{
				if ((this._synctype != value))
				{
					this.OnsynctypeChanging(value);
					this.SendPropertyChanging();
					this._synctype = value;
					this.SendPropertyChanged("synctype");
					this.OnsynctypeChanged();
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
					this.OnenableChanging(value);
					this.SendPropertyChanging();
					this._enable = value;
					this.SendPropertyChanged("enable");
					this.OnenableChanged();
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
					this.OnlastupdateChanging(value);
					this.SendPropertyChanging();
					this._lastupdate = value;
					this.SendPropertyChanged("lastupdate");
					this.OnlastupdateChanged();
				}
			}
		}
		
		/// <summary>
		/// Links this row to its phrase on (projectid, audioid) = (projectid, phraseid).
		/// DeleteOnNull means that once this reference is set to null, the row is deleted at
		/// SubmitChanges rather than orphaned. DeleteRule is recorded for schema generation and has
		/// no effect on the in-memory objects.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_phrase_t_audio", Storage="_t_phrase", ThisKey="projectid,audioid", OtherKey="projectid,phraseid", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public t_phrase t_phrase
		{
			get
			{
				return this._t_phrase.Entity;
			}
			set
			{
				t_phrase previousValue = this._t_phrase.Entity;
				// The second test lets even a first assignment of the current value go through,
				// which marks the reference as assigned and so locks the key setters.
				if (((previousValue != value) 
							|| (this._t_phrase.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// This side is cleared before the old phrase is told to drop its link.
						// When the phrase's t_audio setter calls back into this setter with null,
						// it then finds null already stored and an assigned reference, and does
						// nothing, which stops the two setters from recursing forever.
						this._t_phrase.Entity = null;
						previousValue.t_audio = null;
					}
					this._t_phrase.Entity = value;
					if ((value != null))
					{
						// The phrase's setter calls back here with this same phrase. Since
						// _t_phrase already holds it, that callback is a no-op. The keys are then
						// copied from the phrase: a phrase with projectid 3 and phraseid 17 gives
						// this row projectid 3 and audioid 17.
						value.t_audio = this;
						// The fields are written directly, so the key-setter check and the per-key
						// events are skipped. Only the "t_phrase" change is announced.
						this._projectid = value.projectid;
						this._audioid = value.phraseid;
					}
					else
					{
						// Clearing the parent resets both key parts to 0. Because DeleteOnNull is
						// set, the row is then due for deletion rather than an update to key 0.
						this._projectid = default(long);
						this._audioid = default(long);
					}
					this.SendPropertyChanged("t_phrase");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Checks for a null event before raising it, so an entity with no listener attached, such
		/// as one not yet known to a context, can still be edited.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike SendPropertyChanging, this names the changed property and allocates new event
		/// arguments on every call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.t_skippable")]
	public partial class t_skippable : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Plays the same role as in t_audio: one empty-name argument shared for all
		/// PropertyChanging events.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// The same shape as t_audio: (projectid, skippableid) is both the primary key and the
		/// foreign key to t_phrase (projectid, phraseid).
		/// </summary>
		private long _projectid;
		
		private long _skippableid;
		
		private string _type;
		
		private string _value;
		
		private bool _auto;
		
		private bool _enable;
		
		private System.Nullable<System.DateTime> _lastupdate;
		
		/// <summary>
		/// Lazily loaded parent phrase. Until it is loaded or assigned, the two key setters accept
		/// changes.
		/// </summary>
		private EntityRef<t_phrase> _t_phrase;
		
    #region 拡張可能メソッドの定義
    partial void OnCreated();
    partial void OnprojectidChanging(long value);
    partial void OnprojectidChanged();
    partial void OnskippableidChanging(long value);
    partial void OnskippableidChanged();
    partial void OntypeChanging(string value);
    partial void OntypeChanged();
    partial void OnvalueChanging(string value);
    partial void OnvalueChanged();
    partial void OnautoChanging(bool value);
    partial void OnautoChanged();
    partial void OnenableChanging(bool value);
    partial void OnenableChanged();
    partial void OnlastupdateChanging(System.Nullable<System.DateTime> value);
    partial void OnlastupdateChanged();
    #endregion
		
		public t_skippable()
		{
			this._t_phrase = default(EntityRef<t_phrase>);
			OnCreated();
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
				// An equal value raises nothing, and a differing value is refused once the parent
				// phrase reference is set.
				if ((this._projectid != value))
				{
					// Move the row by assigning t_phrase, which copies both key parts, rather than
					// by editing the key here.
					if (this._t_phrase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnprojectidChanging(value);
					this.SendPropertyChanging();
					this._projectid = value;
					this.SendPropertyChanged("projectid");
					this.OnprojectidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_skippableid", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
		public long skippableid
		{
			get
			{
				return this._skippableid;
			}
			set
			{
				if ((this._skippableid != value))
				{
					if (this._t_phrase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnskippableidChanging(value);
					this.SendPropertyChanging();
					this._skippableid = value;
					this.SendPropertyChanged("skippableid");
					this.OnskippableidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_type", DbType="NVarChar(32)")]
		public string type
		{
			get
			{
				return this._type;
			}
			set
			{
				if ((this._type != value))
				{
					this.OntypeChanging(value);
					this.SendPropertyChanging();
					this._type = value;
					this.SendPropertyChanged("type");
					this.OntypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_value", DbType="NVarChar(MAX)")]
		public string value
		{
			get
			{
				return this._value;
			}
			set
			{
				if ((this._value != value))
				{
					this.OnvalueChanging(value);
					this.SendPropertyChanging();
					this._value = value;
					this.SendPropertyChanged("value");
					this.OnvalueChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_auto", DbType="Bit NOT NULL")]
		public bool auto
		{
			get
			{
				return this._auto;
			}
			set
			{
				if ((this._auto != value))
				{
					this.OnautoChanging(value);
					this.SendPropertyChanging();
					this._auto = value;
					this.SendPropertyChanged("auto");
					this.OnautoChanged();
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
					this.OnenableChanging(value);
					this.SendPropertyChanging();
					this._enable = value;
					this.SendPropertyChanged("enable");
					this.OnenableChanged();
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
					this.OnlastupdateChanging(value);
					this.SendPropertyChanging();
					this._lastupdate = value;
					this.SendPropertyChanged("lastupdate");
					this.OnlastupdateChanged();
				}
			}
		}
		
		/// <summary>
		/// One-to-one link on (projectid, skippableid) = (projectid, phraseid). Setting it to null
		/// marks the row for deletion at SubmitChanges because of DeleteOnNull.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_phrase_t_skippable", Storage="_t_phrase", ThisKey="projectid,skippableid", OtherKey="projectid,phraseid", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public t_phrase t_phrase
		{
			get
			{
				return this._t_phrase.Entity;
			}
			set
			{
				t_phrase previousValue = this._t_phrase.Entity;
				// Clearing, reassigning and copying the key work as in t_audio.t_phrase, including
				// the first-assignment case that locks the key setters.
				if (((previousValue != value) 
							|| (this._t_phrase.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared first so that the callback from the old phrase's t_skippable
						// setter finds null already stored and stops.
						this._t_phrase.Entity = null;
						previousValue.t_skippable = null;
					}
					this._t_phrase.Entity = value;
					if ((value != null))
					{
						// The phrase's setter calls back with the same phrase and returns at once.
						// The key is then taken from it, so skippableid becomes the phrase's
						// phraseid.
						value.t_skippable = this;
						this._projectid = value.projectid;
						this._skippableid = value.phraseid;
					}
					else
					{
						// Both key parts drop to 0 when the phrase is removed, and the row becomes
						// a deletion candidate.
						this._projectid = default(long);
						this._skippableid = default(long);
					}
					this.SendPropertyChanged("t_phrase");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before every mapped change so the context can snapshot original values.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Raised after the store, with the property's name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.t_meta")]
	public partial class t_meta : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Part of the composite key and the foreign key to t_project. The setter refuses changes
		/// once a project reference is set.
		/// </summary>
		private long _projectid;
		
		private long _metaid;
		
		private string _name;
		
		private string _content;
		
		private string _scheme;
		
		private System.Nullable<System.DateTime> _lastupdate;
		
		private EntityRef<t_project> _t_project;
		
    #region 拡張可能メソッドの定義
    partial void OnCreated();
    partial void OnprojectidChanging(long value);
    partial void OnprojectidChanged();
    partial void OnmetaidChanging(long value);
    partial void OnmetaidChanged();
    partial void OnnameChanging(string value);
    partial void OnnameChanged();
    partial void OncontentChanging(string value);
    partial void OncontentChanged();
    partial void OnschemeChanging(string value);
    partial void OnschemeChanged();
    partial void OnlastupdateChanging(System.Nullable<System.DateTime> value);
    partial void OnlastupdateChanged();
    #endregion
		
		public t_meta()
		{
			this._t_project = default(EntityRef<t_project>);
			OnCreated();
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
					if (this._t_project.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnprojectidChanging(value);
					this.SendPropertyChanging();
					this._projectid = value;
					this.SendPropertyChanged("projectid");
					this.OnprojectidChanged();
				}
			}
		}
		
		/// <summary>
		/// The database assigns metaid on insert (IDENTITY). AutoSync.OnInsert reads the new value
		/// back into this property after SubmitChanges, so before insertion it holds whatever was
		/// set, usually 0. Its setter has no reference check because metaid is not part of any
		/// foreign key.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_metaid", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long metaid
		{
			get
			{
				return this._metaid;
			}
			set
			{
				if ((this._metaid != value))
				{
					this.OnmetaidChanging(value);
					this.SendPropertyChanging();
					this._metaid = value;
					this.SendPropertyChanged("metaid");
					this.OnmetaidChanged();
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
					this.OnnameChanging(value);
					this.SendPropertyChanging();
					this._name = value;
					this.SendPropertyChanged("name");
					this.OnnameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_content", DbType="NVarChar(MAX)")]
		public string content
		{
			get
			{
				return this._content;
			}
			set
			{
				if ((this._content != value))
				{
					this.OncontentChanging(value);
					this.SendPropertyChanging();
					this._content = value;
					this.SendPropertyChanged("content");
					this.OncontentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_scheme", DbType="NVarChar(MAX)")]
		public string scheme
		{
			get
			{
				return this._scheme;
			}
			set
			{
				if ((this._scheme != value))
				{
					this.OnschemeChanging(value);
					this.SendPropertyChanging();
					this._scheme = value;
					this.SendPropertyChanged("scheme");
					this.OnschemeChanged();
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
					this.OnlastupdateChanging(value);
					this.SendPropertyChanging();
					this._lastupdate = value;
					this.SendPropertyChanged("lastupdate");
					this.OnlastupdateChanged();
				}
			}
		}
		
		/// <summary>
		/// Many rows per project. The project exposes a t_meta collection that this setter keeps in
		/// step. Setting the reference to null marks this row for deletion at SubmitChanges because
		/// of DeleteOnNull.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_project_t_meta", Storage="_t_project", ThisKey="projectid", OtherKey="projectid", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public t_project t_project
		{
			get
			{
				return this._t_project.Entity;
			}
			set
			{
				t_project previousValue = this._t_project.Entity;
				if (((previousValue != value) 
							|| (this._t_project.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._t_project.Entity = null;
						// The reference is cleared before the row is removed from the old
						// project's collection, so any callback into this setter finds nothing
						// left to undo.
						previousValue.t_meta.Remove(this);
					}
					this._t_project.Entity = value;
					if ((value != null))
					{
						// Added to the new project's collection, then the projectid is copied.
						// Moving a row from project 2 to project 5 therefore leaves projectid 5
						// and the row listed only under project 5.
						value.t_meta.Add(this);
						this._projectid = value.projectid;
					}
					else
					{
						// With no project, projectid falls back to 0.
						this._projectid = default(long);
					}
					this.SendPropertyChanged("t_project");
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.t_phrase")]
	public partial class t_phrase : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared empty-name PropertyChanging argument, as in the other entities.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _projectid;
		
		private long _phraseid;
		
		private string _type;
		
		private string _comment;
		
		private bool _mark;
		
		private System.Nullable<short> _tts;
		
		private string _textid;
		
		private long _phraseorder;
		
		private bool _enable;
		
		private System.Nullable<System.DateTime> _lastupdate;
		
		/// <summary>
		/// The four references below are unique dependents keyed on this phrase's (projectid,
		/// phraseid). This class holds no key for them.
		/// </summary>
		private EntityRef<t_audio> _t_audio;
		
		private EntityRef<t_skippable> _t_skippable;
		
		private EntityRef<t_section> _t_section;
		
		private EntityRef<t_file> _t_file;
		
		/// <summary>
		/// The only reference where this phrase is the child. Its presence locks the projectid
		/// setter.
		/// </summary>
		private EntityRef<t_project> _t_project;
		
    #region 拡張可能メソッドの定義
    partial void OnCreated();
    partial void OnprojectidChanging(long value);
    partial void OnprojectidChanged();
    partial void OnphraseidChanging(long value);
    partial void OnphraseidChanged();
    partial void OntypeChanging(string value);
    partial void OntypeChanged();
    partial void OncommentChanging(string value);
    partial void OncommentChanged();
    partial void OnmarkChanging(bool value);
    partial void OnmarkChanged();
    partial void OnttsChanging(System.Nullable<short> value);
    partial void OnttsChanged();
    partial void OntextidChanging(string value);
    partial void OntextidChanged();
    partial void OnphraseorderChanging(long value);
    partial void OnphraseorderChanged();
    partial void OnenableChanging(bool value);
    partial void OnenableChanged();
    partial void OnlastupdateChanging(System.Nullable<System.DateTime> value);
    partial void OnlastupdateChanged();
    #endregion
		
		public t_phrase()
		{
			this._t_audio = default(EntityRef<t_audio>);
			this._t_skippable = default(EntityRef<t_skippable>);
			this._t_section = default(EntityRef<t_section>);
			this._t_file = default(EntityRef<t_file>);
			this._t_project = default(EntityRef<t_project>);
			OnCreated();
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
					// Once the owning project reference is set, projectid follows the project and
					// cannot be edited directly.
					if (this._t_project.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnprojectidChanging(value);
					this.SendPropertyChanging();
					this._projectid = value;
					this.SendPropertyChanged("projectid");
					this.OnprojectidChanged();
				}
			}
		}
		
		/// <summary>
		/// Not part of a foreign key here, so it is never locked. Changing it does not rewrite
		/// audioid, skippableid or the other dependents' keys already copied from it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_phraseid", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
		public long phraseid
		{
			get
			{
				return this._phraseid;
			}
			set
			{
				if ((this._phraseid != value))
				{
					this.OnphraseidChanging(value);
					this.SendPropertyChanging();
					this._phraseid = value;
					this.SendPropertyChanged("phraseid");
					this.OnphraseidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_type", DbType="NVarChar(32)")]
		public string type
		{
			get
			{
				return this._type;
			}
			set
			{
				if ((this._type != value))
				{
					this.OntypeChanging(value);
					this.SendPropertyChanging();
					this._type = value;
					this.SendPropertyChanged("type");
					this.OntypeChanged();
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
					this.OncommentChanging(value);
					this.SendPropertyChanging();
					this._comment = value;
					this.SendPropertyChanged("comment");
					this.OncommentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_mark", DbType="Bit NOT NULL")]
		public bool mark
		{
			get
			{
				return this._mark;
			}
			set
			{
				if ((this._mark != value))
				{
					this.OnmarkChanging(value);
					this.SendPropertyChanging();
					this._mark = value;
					this.SendPropertyChanged("mark");
					this.OnmarkChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_tts", DbType="SmallInt")]
		public System.Nullable<short> tts
		{
			get
			{
				return this._tts;
			}
			set
			{
				// Nullable comparison: null to null raises nothing, while null to 0 or 0 to null
				// counts as a change.
				if ((this._tts != value))
				{
					this.OnttsChanging(value);
					this.SendPropertyChanging();
					this._tts = value;
					this.SendPropertyChanged("tts");
					this.OnttsChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_textid", DbType="NVarChar(128)")]
		public string textid
		{
			get
			{
				return this._textid;
			}
			set
			{
				if ((this._textid != value))
				{
					this.OntextidChanging(value);
					this.SendPropertyChanging();
					this._textid = value;
					this.SendPropertyChanged("textid");
					this.OntextidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_phraseorder", DbType="BigInt NOT NULL")]
		public long phraseorder
		{
			get
			{
				return this._phraseorder;
			}
			set
			{
				if ((this._phraseorder != value))
				{
					this.OnphraseorderChanging(value);
					this.SendPropertyChanging();
					this._phraseorder = value;
					this.SendPropertyChanged("phraseorder");
					this.OnphraseorderChanged();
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
					this.OnenableChanging(value);
					this.SendPropertyChanging();
					this._enable = value;
					this.SendPropertyChanged("enable");
					this.OnenableChanged();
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
					this.OnlastupdateChanging(value);
					this.SendPropertyChanging();
					this._lastupdate = value;
					this.SendPropertyChanged("lastupdate");
					this.OnlastupdateChanged();
				}
			}
		}
		
		/// <summary>
		/// The principal side of the t_audio link: IsForeignKey=false and IsUnique=true, so there
		/// is at most one audio row per phrase. This setter never touches keys. The dependent's own
		/// setter copies this phrase's projectid and phraseid into it.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_phrase_t_audio", Storage="_t_audio", ThisKey="projectid,phraseid", OtherKey="projectid,audioid", IsUnique=true, IsForeignKey=false)]
		public t_audio t_audio
		{
			get
			{
				return this._t_audio.Entity;
			}
			set
			{
				t_audio previousValue = this._t_audio.Entity;
				if (((previousValue != value) 
							|| (this._t_audio.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._t_audio.Entity = null;
						// Dropping the old audio through its setter resets its key to 0. Because
						// its association has DeleteOnNull, that audio row is deleted at
						// SubmitChanges.
						previousValue.t_phrase = null;
					}
					this._t_audio.Entity = value;
					if ((value != null))
					{
						// The audio's setter calls back into this property with the same audio and
						// finds nothing to change, then copies this phrase's key into the audio.
						value.t_phrase = this;
					}
					this.SendPropertyChanged("t_audio");
				}
			}
		}
		
		/// <summary>
		/// Unique dependent on (projectid, phraseid) = (projectid, skippableid). Replacing it
		/// detaches the previous t_skippable in the same way, which makes that row due for
		/// deletion.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_phrase_t_skippable", Storage="_t_skippable", ThisKey="projectid,phraseid", OtherKey="projectid,skippableid", IsUnique=true, IsForeignKey=false)]
		public t_skippable t_skippable
		{
			get
			{
				return this._t_skippable.Entity;
			}
			set
			{
				t_skippable previousValue = this._t_skippable.Entity;
				if (((previousValue != value) 
							|| (this._t_skippable.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._t_skippable.Entity = null;
						previousValue.t_phrase = null;
					}
					this._t_skippable.Entity = value;
					if ((value != null))
					{
						value.t_phrase = this;
					}
					this.SendPropertyChanged("t_skippable");
				}
			}
		}
		
		/// <summary>
		/// Unique dependent on (projectid, phraseid) = (projectid, sectionid). Linking and
		/// unlinking go through the dependent's t_phrase property.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_phrase_t_section", Storage="_t_section", ThisKey="projectid,phraseid", OtherKey="projectid,sectionid", IsUnique=true, IsForeignKey=false)]
		public t_section t_section
		{
			get
			{
				return this._t_section.Entity;
			}
			set
			{
				t_section previousValue = this._t_section.Entity;
				if (((previousValue != value) 
							|| (this._t_section.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._t_section.Entity = null;
						previousValue.t_phrase = null;
					}
					this._t_section.Entity = value;
					if ((value != null))
					{
						value.t_phrase = this;
					}
					this.SendPropertyChanged("t_section");
				}
			}
		}
		
		/// <summary>
		/// Unique dependent on (projectid, phraseid) = (projectid, fileid). Assigning a file calls
		/// value.t_phrase = this, so the file's side decides how its key follows.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_phrase_t_file", Storage="_t_file", ThisKey="projectid,phraseid", OtherKey="projectid,fileid", IsUnique=true, IsForeignKey=false)]
		public t_file t_file
		{
			get
			{
				return this._t_file.Entity;
			}
			set
			{
				t_file previousValue = this._t_file.Entity;
				if (((previousValue != value) 
							|| (this._t_file.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._t_file.Entity = null;
						previousValue.t_phrase = null;
					}
					this._t_file.Entity = value;
					if ((value != null))
					{
						value.t_phrase = this;
					}
					this.SendPropertyChanged("t_file");
				}
			}
		}
		
		/// <summary>
		/// Many phrases per project. The setter moves this phrase between projects' t_phrase
		/// collections and copies projectid, but leaves phraseid alone. Setting it to null marks
		/// the phrase for deletion at SubmitChanges because of DeleteOnNull.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="t_project_t_phrase", Storage="_t_project", ThisKey="projectid", OtherKey="projectid", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public t_project t_project
		{
			get
			{
				return this._t_project.Entity;
			}
			set
			{
				t_project previousValue = this._t_project.Entity;
				if (((previousValue != value) 
							|| (this._t_project.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._t_project.Entity = null;
						// The old project's collection is updated only after this reference is
						// cleared, so a callback into this setter stops at once.
						previousValue.t_phrase.Remove(this);
					}
					this._t_project.Entity = value;
					if ((value != null))
					{
						value.t_phrase.Add(this);
						this._projectid = value.projectid;
					}
					else
					{
						// With no project, projectid reverts to 0, which the database's NOT NULL
						// foreign key would reject unless the row is deleted.
						this._projectid = default(long);
					}
					this.SendPropertyChanged("t_project");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called just before any mapped field or reference changes.
		/// </summary>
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

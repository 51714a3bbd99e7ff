/*
 * LINQ to SQL context for the raw ozone database: OzRawDBFile exposes four tables as typed
 * properties, and Oz_dev maps the oz_dev table from its attributes. The context's change tracker
 * listens to each entity's PropertyChanging and PropertyChanged, so every Oz_dev setter raises
 * Changing before storing a new value and Changed after, which lets SubmitChanges find and write
 * the modified rows.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;



namespace VELNONIA.OzData
{
    public class OzRawDBFile : DataContext
    {
        /// <summary>
        /// Shared by every context built through the first two constructors, so the attribute
        /// mapping is created once and reused.
        /// </summary>
        static MappingSource mappingSource = new AttributeMappingSource();

        public OzRawDBFile(string connection) :
            base(connection, mappingSource)
        {
        }

        public OzRawDBFile(IDbConnection connection) :
            base(connection, mappingSource)
        {
        }

        /// <summary>
        /// The mappingSource parameter hides the static field here, so the caller's mapping
        /// replaces the attribute mapping.
        /// </summary>
        public OzRawDBFile(string connection, MappingSource mappingSource) :
            base(connection, mappingSource)
        {
        }

        public OzRawDBFile(IDbConnection connection, MappingSource mappingSource) :
            base(connection, mappingSource)
        {
        }

        public Table<Oz_dev> Oz_dev
        {
            get
            {
                // GetTable hands back the context's table for the entity; queries on it run
                // against the connection only when enumerated.
                return this.GetTable<Oz_dev>();
            }
        }

        public Table<Oz_raw> Oz_raw
        {
            get
            {
                return this.GetTable<Oz_raw>();
            }
        }

        public Table<Oz_running_param> Oz_running_param
        {
            get
            {
                return this.GetTable<Oz_running_param>();
            }
        }

        public Table<Oz_sailing> Oz_sailing
        {
            get
            {
                return this.GetTable<Oz_sailing>();
            }
        }
    }

    [Table(Name = "oz_dev")]
    public class Oz_dev : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private Guid _DevID;
        private string _ComputingParam;
        private string _DevName;
        private string _Comment;

        public Oz_dev()
        {
        }

        /// <summary>
        /// devID is the primary key, which LINQ to SQL uses to find the row on update or delete, so
        /// it has to be unique and set.
        /// </summary>
        [Column(Name = "devID", Storage = "_DevID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid DevID
        {
            get
            {
                return this._DevID;
            }
            set
            {
                // An equal value raises no events, so the row isn't marked as changed.
                if ((this._DevID != value))
                {
                    // Changing fires before the field is written so the change tracker can keep
                    // the original value for the update.
                    this.SendPropertyChanging();
                    this._DevID = value;
                    this.SendPropertyChanged("DevID");
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never keeps this NText column out of the concurrency check, since SQL Server
        /// can't compare NText with = in a WHERE clause.
        /// </summary>
        [Column(Name = "computingParam", Storage = "_ComputingParam", DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string ComputingParam
        {
            get
            {
                return this._ComputingParam;
            }
            set
            {
                if ((this._ComputingParam != value))
                {
                    this.SendPropertyChanging();
                    this._ComputingParam = value;
                    this.SendPropertyChanged("ComputingParam");
                }
            }
        }

        [Column(Name = "devName", Storage = "_DevName", DbType = "NVarChar(100)")]
        public string DevName
        {
            get
            {
                return this._DevName;
            }
            set
            {
                if ((this._DevName != value))
                {
                    this.SendPropertyChanging();
                    this._DevName = value;
                    this.SendPropertyChanged("DevName");
                }
            }
        }

        [Column(Name = "comment", Storage = "_Comment", DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string Comment
        {
            get
            {
                return this._Comment;
            }
            set
            {
                if ((this._Comment != value))
                {
                    this.SendPropertyChanging();
                    this._Comment = value;
                    this.SendPropertyChanged("Comment");
                }
            }
        }

        #region 更改通知
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// One shared args object with an empty name is sent on every PropertyChanging, so
        /// subscribers can't tell which property is about to change.
        /// </summary>
        static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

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

        #endregion
    }
}

namespace VELNONIA.OzData
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="oz_raw")]
	public class Oz_raw : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.DateTime _AcquiredAt;
		
		private System.Data.Linq.Binary _Ch_266;
		
		private System.Data.Linq.Binary _Ch_289;
		
		private System.Data.Linq.Binary _Ch_316;
		
		private System.Data.Linq.Binary _Photon_266;
		
		private System.Data.Linq.Binary _Photon_289;
		
		private System.Data.Linq.Binary _Photon_316;
		
		private float _Energy_266;
		
		private float _Energy_289;
		
		private float _Energy_316;
		
		private float _Latitude;
		
		private float _Longitude;
		
		private float _Altitude;
		
		private float _Temperature;
		
		private float _Humidity;
		
		private float _DevHumidity;
		
		private float _DevTemperature;
		
		private float _Baro;
		
		private float _Wd;
		
		private float _Ws;
		
		private float _Resolution;
		
		private int _Acc_count;
		
		public Oz_raw()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="acquiredAt", Storage="_AcquiredAt", DbType="DateTime NOT NULL", IsPrimaryKey=true)]
		public System.DateTime AcquiredAt
		{
			get
			{
				return this._AcquiredAt;
			}
			set
			{
				if ((this._AcquiredAt != value))
				{
					this.SendPropertyChanging();
					this._AcquiredAt = value;
					this.SendPropertyChanged("AcquiredAt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="ch_266", Storage="_Ch_266", DbType="Image NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Ch_266
		{
			get
			{
				return this._Ch_266;
			}
			set
			{
				if ((this._Ch_266 != value))
				{
					this.SendPropertyChanging();
					this._Ch_266 = value;
					this.SendPropertyChanged("Ch_266");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="ch_289", Storage="_Ch_289", DbType="Image NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Ch_289
		{
			get
			{
				return this._Ch_289;
			}
			set
			{
				if ((this._Ch_289 != value))
				{
					this.SendPropertyChanging();
					this._Ch_289 = value;
					this.SendPropertyChanged("Ch_289");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="ch_316", Storage="_Ch_316", DbType="Image NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Ch_316
		{
			get
			{
				return this._Ch_316;
			}
			set
			{
				if ((this._Ch_316 != value))
				{
					this.SendPropertyChanging();
					this._Ch_316 = value;
					this.SendPropertyChanged("Ch_316");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="photon_266", Storage="_Photon_266", DbType="Image NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Photon_266
		{
			get
			{
				return this._Photon_266;
			}
			set
			{
				if ((this._Photon_266 != value))
				{
					this.SendPropertyChanging();
					this._Photon_266 = value;
					this.SendPropertyChanged("Photon_266");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="photon_289", Storage="_Photon_289", DbType="Image NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Photon_289
		{
			get
			{
				return this._Photon_289;
			}
			set
			{
				if ((this._Photon_289 != value))
				{
					this.SendPropertyChanging();
					this._Photon_289 = value;
					this.SendPropertyChanged("Photon_289");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="photon_316", Storage="_Photon_316", DbType="Image NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Photon_316
		{
			get
			{
				return this._Photon_316;
			}
			set
			{
				if ((this._Photon_316 != value))
				{
					this.SendPropertyChanging();
					this._Photon_316 = value;
					this.SendPropertyChanged("Photon_316");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="energy_266", Storage="_Energy_266", DbType="Float NOT NULL")]
		public float Energy_266
		{
			get
			{
				return this._Energy_266;
			}
			set
			{
				if ((this._Energy_266 != value))
				{
					this.SendPropertyChanging();
					this._Energy_266 = value;
					this.SendPropertyChanged("Energy_266");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="energy_289", Storage="_Energy_289", DbType="Float NOT NULL")]
		public float Energy_289
		{
			get
			{
				return this._Energy_289;
			}
			set
			{
				if ((this._Energy_289 != value))
				{
					this.SendPropertyChanging();
					this._Energy_289 = value;
					this.SendPropertyChanged("Energy_289");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="energy_316", Storage="_Energy_316", DbType="Float NOT NULL")]
		public float Energy_316
		{
			get
			{
				return this._Energy_316;
			}
			set
			{
				if ((this._Energy_316 != value))
				{
					this.SendPropertyChanging();
					this._Energy_316 = value;
					this.SendPropertyChanged("Energy_316");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="latitude", Storage="_Latitude", DbType="Float NOT NULL")]
		public float Latitude
		{
			get
			{
				return this._Latitude;
			}
			set
			{
				if ((this._Latitude != value))
				{
					this.SendPropertyChanging();
					this._Latitude = value;
					this.SendPropertyChanged("Latitude");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="longitude", Storage="_Longitude", DbType="Float NOT NULL")]
		public float Longitude
		{
			get
			{
				return this._Longitude;
			}
			set
			{
				if ((this._Longitude != value))
				{
					this.SendPropertyChanging();
					this._Longitude = value;
					this.SendPropertyChanged("Longitude");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="altitude", Storage="_Altitude", DbType="Float NOT NULL")]
		public float Altitude
		{
			get
			{
				return this._Altitude;
			}
			set
			{
				if ((this._Altitude != value))
				{
					this.SendPropertyChanging();
					this._Altitude = value;
					this.SendPropertyChanged("Altitude");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="temperature", Storage="_Temperature", DbType="Float NOT NULL")]
		public float Temperature
		{
			get
			{
				return this._Temperature;
			}
			set
			{
				if ((this._Temperature != value))
				{
					this.SendPropertyChanging();
					this._Temperature = value;
					this.SendPropertyChanged("Temperature");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="humidity", Storage="_Humidity", DbType="Float NOT NULL")]
		public float Humidity
		{
			get
			{
				return this._Humidity;
			}
			set
			{
				if ((this._Humidity != value))
				{
					this.SendPropertyChanging();
					this._Humidity = value;
					this.SendPropertyChanged("Humidity");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="devHumidity", Storage="_DevHumidity", DbType="Float NOT NULL")]
		public float DevHumidity
		{
			get
			{
				return this._DevHumidity;
			}
			set
			{
				if ((this._DevHumidity != value))
				{
					this.SendPropertyChanging();
					this._DevHumidity = value;
					this.SendPropertyChanged("DevHumidity");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="devTemperature", Storage="_DevTemperature", DbType="Float NOT NULL")]
		public float DevTemperature
		{
			get
			{
				return this._DevTemperature;
			}
			set
			{
				if ((this._DevTemperature != value))
				{
					this.SendPropertyChanging();
					this._DevTemperature = value;
					this.SendPropertyChanged("DevTemperature");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="baro", Storage="_Baro", DbType="Float NOT NULL")]
		public float Baro
		{
			get
			{
				return this._Baro;
			}
			set
			{
				if ((this._Baro != value))
				{
					this.SendPropertyChanging();
					this._Baro = value;
					this.SendPropertyChanged("Baro");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="wd", Storage="_Wd", DbType="Float NOT NULL")]
		public float Wd
		{
			get
			{
				return this._Wd;
			}
			set
			{
				if ((this._Wd != value))
				{
					this.SendPropertyChanging();
					this._Wd = value;
					this.SendPropertyChanged("Wd");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="ws", Storage="_Ws", DbType="Float NOT NULL")]
		public float Ws
		{
			get
			{
				return this._Ws;
			}
			set
			{
				if ((this._Ws != value))
				{
					this.SendPropertyChanging();
					this._Ws = value;
					this.SendPropertyChanged("Ws");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="resolution", Storage="_Resolution", DbType="Float NOT NULL")]
		public float Resolution
		{
			get
			{
				return this._Resolution;
			}
			set
			{
				if ((this._Resolution != value))
				{
					this.SendPropertyChanging();
					this._Resolution = value;
					this.SendPropertyChanged("Resolution");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="acc_count", Storage="_Acc_count", DbType="Int NOT NULL")]
		public int Acc_count
		{
			get
			{
				return this._Acc_count;
			}
			set
			{
				if ((this._Acc_count != value))
				{
					this.SendPropertyChanging();
					this._Acc_count = value;
					this.SendPropertyChanged("Acc_count");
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

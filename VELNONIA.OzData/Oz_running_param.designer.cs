namespace VELNONIA.OzData
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="oz_running_param")]
	public class Oz_running_param : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.DateTime _AcquiredAt;
		
		private System.Nullable<float> _Gas_pressure;
		
		private System.Nullable<float> _Laser_energy;
		
		private System.Nullable<float> _Dev_humidity;
		
		private System.Nullable<float> _Dev_temperature;
		
		private System.Nullable<float> _Env_humidity;
		
		private System.Nullable<float> _Env_temperature;
		
		private System.Nullable<float> _Env_baro;
		
		private System.Nullable<float> _Env_wind_direction;
		
		private System.Nullable<float> _Env_wind_speed;
		
		private System.Nullable<float> _Cooler_temperature;
		
		private System.Nullable<float> _Crystal_temperature;
		
		private System.Nullable<float> _Dev_Consumption;
		
		public Oz_running_param()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="gas_pressure", Storage="_Gas_pressure", DbType="Float")]
		public System.Nullable<float> Gas_pressure
		{
			get
			{
				return this._Gas_pressure;
			}
			set
			{
				if ((this._Gas_pressure != value))
				{
					this.SendPropertyChanging();
					this._Gas_pressure = value;
					this.SendPropertyChanged("Gas_pressure");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="laser_energy", Storage="_Laser_energy", DbType="Float")]
		public System.Nullable<float> Laser_energy
		{
			get
			{
				return this._Laser_energy;
			}
			set
			{
				if ((this._Laser_energy != value))
				{
					this.SendPropertyChanging();
					this._Laser_energy = value;
					this.SendPropertyChanged("Laser_energy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="dev_humidity", Storage="_Dev_humidity", DbType="Float")]
		public System.Nullable<float> Dev_humidity
		{
			get
			{
				return this._Dev_humidity;
			}
			set
			{
				if ((this._Dev_humidity != value))
				{
					this.SendPropertyChanging();
					this._Dev_humidity = value;
					this.SendPropertyChanged("Dev_humidity");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="dev_temperature", Storage="_Dev_temperature", DbType="Float")]
		public System.Nullable<float> Dev_temperature
		{
			get
			{
				return this._Dev_temperature;
			}
			set
			{
				if ((this._Dev_temperature != value))
				{
					this.SendPropertyChanging();
					this._Dev_temperature = value;
					this.SendPropertyChanged("Dev_temperature");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="env_humidity", Storage="_Env_humidity", DbType="Float")]
		public System.Nullable<float> Env_humidity
		{
			get
			{
				return this._Env_humidity;
			}
			set
			{
				if ((this._Env_humidity != value))
				{
					this.SendPropertyChanging();
					this._Env_humidity = value;
					this.SendPropertyChanged("Env_humidity");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="env_temperature", Storage="_Env_temperature", DbType="Float")]
		public System.Nullable<float> Env_temperature
		{
			get
			{
				return this._Env_temperature;
			}
			set
			{
				if ((this._Env_temperature != value))
				{
					this.SendPropertyChanging();
					this._Env_temperature = value;
					this.SendPropertyChanged("Env_temperature");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="env_baro", Storage="_Env_baro", DbType="Float")]
		public System.Nullable<float> Env_baro
		{
			get
			{
				return this._Env_baro;
			}
			set
			{
				if ((this._Env_baro != value))
				{
					this.SendPropertyChanging();
					this._Env_baro = value;
					this.SendPropertyChanged("Env_baro");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="env_wind_direction", Storage="_Env_wind_direction", DbType="Float")]
		public System.Nullable<float> Env_wind_direction
		{
			get
			{
				return this._Env_wind_direction;
			}
			set
			{
				if ((this._Env_wind_direction != value))
				{
					this.SendPropertyChanging();
					this._Env_wind_direction = value;
					this.SendPropertyChanged("Env_wind_direction");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="env_wind_speed", Storage="_Env_wind_speed", DbType="Float")]
		public System.Nullable<float> Env_wind_speed
		{
			get
			{
				return this._Env_wind_speed;
			}
			set
			{
				if ((this._Env_wind_speed != value))
				{
					this.SendPropertyChanging();
					this._Env_wind_speed = value;
					this.SendPropertyChanged("Env_wind_speed");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="cooler_temperature", Storage="_Cooler_temperature", DbType="Float")]
		public System.Nullable<float> Cooler_temperature
		{
			get
			{
				return this._Cooler_temperature;
			}
			set
			{
				if ((this._Cooler_temperature != value))
				{
					this.SendPropertyChanging();
					this._Cooler_temperature = value;
					this.SendPropertyChanged("Cooler_temperature");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="crystal_temperature", Storage="_Crystal_temperature", DbType="Float")]
		public System.Nullable<float> Crystal_temperature
		{
			get
			{
				return this._Crystal_temperature;
			}
			set
			{
				if ((this._Crystal_temperature != value))
				{
					this.SendPropertyChanging();
					this._Crystal_temperature = value;
					this.SendPropertyChanged("Crystal_temperature");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="dev_Consumption", Storage="_Dev_Consumption", DbType="Float")]
		public System.Nullable<float> Dev_Consumption
		{
			get
			{
				return this._Dev_Consumption;
			}
			set
			{
				if ((this._Dev_Consumption != value))
				{
					this.SendPropertyChanging();
					this._Dev_Consumption = value;
					this.SendPropertyChanged("Dev_Consumption");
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

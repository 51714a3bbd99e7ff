CREATE TABLE oz_raw (
    acquiredAt DATETIME NOT NULL PRIMARY KEY,
    ch_266 IMAGE NOT NULL, ch_289 IMAGE NOT NULL, ch_316 IMAGE NOT NULL,
    photon_266 IMAGE NOT NULL, photon_289 IMAGE NOT NULL, photon_316 IMAGE NOT NULL,
    energy_266 FLOAT NOT NULL, energy_289 FLOAT NOT NULL, energy_316 FLOAT NOT NULL,
    latitude FLOAT NOT NULL, longitude FLOAT NOT NULL, altitude FLOAT NOT NULL,
    temperature FLOAT NOT NULL, humidity FLOAT NOT NULL,
    devHumidity FLOAT NOT NULL, devTemperature FLOAT NOT NULL,
    baro FLOAT NOT NULL, wd FLOAT NOT NULL, ws FLOAT NOT NULL,
    resolution FLOAT NOT NULL, acc_count INT NOT NULL
);
CREATE TABLE oz_dev (
    devID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    computingParam NTEXT, devName NVARCHAR(100), comment NTEXT
);
CREATE TABLE oz_running_param (
    acquiredAt DATETIME NOT NULL PRIMARY KEY,
    gas_pressure FLOAT, laser_energy FLOAT, dev_humidity FLOAT, dev_temperature FLOAT,
    env_humidity FLOAT, env_temperature FLOAT, env_baro FLOAT,
    env_wind_direction FLOAT, env_wind_speed FLOAT,
    cooler_temperature FLOAT, crystal_temperature FLOAT, dev_Consumption FLOAT
);

/*
 * Round-trips rows through OzRawDBFile, a context with InsertOnSubmit and SubmitChanges, over a
 * SQLite file that each test creates from oz_tables.sql. Each test writes with one connection and
 * context and disposes both, then reads back through a fresh pair, so the values come from the
 * file and not from a context cache. Arrays are stored as Binary with ToBinary and read back with
 * ToFloatArray or ToInt32Array.
 */
using System;
using System.IO;
using System.Linq;
using DaldaRen.Tools;
using Mono.Data.Sqlite;
using VELNONIA.OzData;
using Xunit;

namespace Lidar.Tests.OzData
{
    /// <summary>SQLite stands in for SQL Server: the context gets a SqliteConnection.</summary>
    public class OzRawDBFileTests
    {
        static string CreateDatabase()
        {
            // Each test gets a new GUID-named file in the temp folder, so no test sees another
            // test's rows.
            string file = Path.Combine(Path.GetTempPath(), "oz-" + Guid.NewGuid().ToString("N") + ".db");
            using (var connection = Open(file))
            using (var command = connection.CreateCommand())
            {
                // The schema script is read from an OzData folder under the test output directory,
                // so it must be copied there with the build.
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OzData", "oz_tables.sql"));
                command.ExecuteNonQuery();
            }
            return file;
        }

        static SqliteConnection Open(string file)
        {
            // The caller owns the opened connection. Its using block disposes the connection after
            // the context that was built on it.
            var connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            return connection;
        }

        [Fact]
        public void StoresAndReadsBackARawProfile()
        {
            string file = CreateDatabase();
            DateTime at = new DateTime(2024, 3, 1, 12, 0, 0);
            float[] ch266 = { 1.5f, 2.5f, 3.5f };
            int[] photons = { 10, 20, 30 };
            using (var connection = Open(file))
            using (var db = new OzRawDBFile(connection))
            {
                db.Oz_raw.InsertOnSubmit(new Oz_raw
                {
                    AcquiredAt = at, Ch_266 = ch266.ToBinary(), Ch_289 = ch266.ToBinary(), Ch_316 = ch266.ToBinary(),
                    Photon_266 = photons.ToBinary(), Photon_289 = photons.ToBinary(), Photon_316 = photons.ToBinary(),
                    Latitude = 39.9f, Resolution = 7.5f, Acc_count = 3000,
                });
                // SubmitChanges writes the pending insert. Disposing the context without calling
                // it would leave the row unwritten.
                db.SubmitChanges();
            }
            using (var connection = Open(file))
            using (var db = new OzRawDBFile(connection))
            {
                // ToList runs the time-window query in the database, and Single then checks in
                // memory that exactly one row matched.
                Oz_raw row = db.Oz_raw.Where(r => r.AcquiredAt >= at.AddMinutes(-1) && r.AcquiredAt < at.AddMinutes(1)).ToList().Single();
                Assert.Equal(at, row.AcquiredAt);
                Assert.Equal(ch266, row.Ch_266.ToFloatArray());
                Assert.Equal(photons, row.Photon_316.ToInt32Array());
                Assert.Equal(7.5f, row.Resolution);
                Assert.Equal(3000, row.Acc_count);
                // A strict greater-than on the same instant finds nothing, which shows that the
                // stored time does not come back later than the inserted one.
                Assert.Empty(db.Oz_raw.Where(r => r.AcquiredAt > at).ToList());
            }
        }

        [Fact]
        public void StoresADeviceByItsGuid()
        {
            string file = CreateDatabase();
            Guid id = Guid.NewGuid();
            using (var connection = Open(file))
            using (var db = new OzRawDBFile(connection))
            {
                // The second device leaves ComputingParam unset and gives the GUID query a row it
                // must skip.
                db.Oz_dev.InsertOnSubmit(new Oz_dev { DevID = id, DevName = "ozone-1", ComputingParam = "<p/>" });
                db.Oz_dev.InsertOnSubmit(new Oz_dev { DevID = Guid.NewGuid(), DevName = "ozone-2" });
                db.SubmitChanges();
            }
            using (var connection = Open(file))
            using (var db = new OzRawDBFile(connection))
            {
                Oz_dev dev = db.Oz_dev.Where(d => d.DevID == id).ToList().Single();
                Assert.Equal("ozone-1", dev.DevName);
                Assert.Equal("<p/>", dev.ComputingParam);
            }
        }

        [Fact]
        public void ReadsRunningParamsWithAMissingReading()
        {
            string file = CreateDatabase();
            DateTime at = new DateTime(2024, 3, 1, 12, 0, 0);
            using (var connection = Open(file))
            using (var db = new OzRawDBFile(connection))
            {
                db.Oz_running_param.InsertOnSubmit(new Oz_running_param { AcquiredAt = at, Laser_energy = 12.5f });
                db.SubmitChanges();
            }
            using (var connection = Open(file))
            using (var command = connection.CreateCommand())
            {
                // Raw SQL sets the column to NULL outside the context, the way a missing reading
                // would leave it. The DateTime parameter must match the value the context stored.
                command.CommandText = "UPDATE oz_running_param SET gas_pressure = NULL WHERE acquiredAt = @at";
                command.Parameters.AddWithValue("@at", at);
                // Exactly one row must change, which confirms that the parameterised time matches
                // the stored one.
                Assert.Equal(1, command.ExecuteNonQuery());
            }
            using (var connection = Open(file))
            using (var db = new OzRawDBFile(connection))
            {
                Oz_running_param row = db.Oz_running_param.Where(r => r.AcquiredAt == at).ToList().Single();
                Assert.Equal(12.5f, row.Laser_energy);
                // A NULL gas_pressure reads back as null, so Gas_pressure must be a nullable
                // property.
                Assert.Null(row.Gas_pressure);
            }
        }
    }
}

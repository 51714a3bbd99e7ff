/*
 * Drives FTPUtility against a Python FTP server from tests/Tools/ftpserver.py, started for each
 * test on a free local port with a temporary root folder and the user lidar with password secret.
 * WithServer builds a client for that server, runs the test body with the root path, and ends the
 * server when the body returns or throws. The class is in the network collection, so xUnit does
 * not run it in parallel with other tests in that collection.
 */
using System;
using System.IO;
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    [Collection("network")]
    public class FtpTests
    {
        static void WithServer(Action<FTPUtility, string> test)
        {
            string root = TempFolder.Create();
            using (var server = new LocalServer(port => LocalServer.RepoFile("tests/Tools/ftpserver.py") + " " + port + " " + root + " lidar secret"))
            {
                // FTPPort takes a string. Passing root lets a test place or check files on the
                // server's disk directly.
                test(new FTPUtility { FTPIP = "127.0.0.1", FTPPort = server.Port.ToString(), UserName = "lidar", Password = "secret" }, root);
            }
        }

        [Fact]
        public void UploadsListsDownloadsRenamesAndDeletes()
        {
            WithServer((ftp, root) =>
            {
                string name = "scan" + Guid.NewGuid().ToString("N") + ".dat";
                // Upload is given only the bare name, so the test writes the local file under the
                // application base folder with a unique name.
                string local = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + name;
                File.WriteAllText(local, "range bins 7.5 m");
                try
                {
                    Assert.True(ftp.Upload(name, name));
                    Assert.Contains(name, ftp.GetFileList());
                    // 16 is the byte length of the text written above.
                    Assert.Equal(16, ftp.GetFileSize(name));

                    string target = TempFolder.Create();
                    // Download reports the local path it wrote through its out parameter.
                    Assert.True(ftp.Download(target, "/" + name, out string written));
                    Assert.Equal("range bins 7.5 m", File.ReadAllText(written));

                    Assert.True(ftp.Rename("/" + name, "renamed.dat"));
                    // Rename takes a bare new name. GetFileList with an empty string lists the
                    // same root folder.
                    Assert.Contains("renamed.dat", ftp.GetFileList(""));
                    Assert.True(ftp.DeleteFileName("/renamed.dat"));
                    // Once the only file is deleted, the listing comes back as null rather than as
                    // an empty array.
                    Assert.Null(ftp.GetFileList());
                }
                finally { File.Delete(local); }
            });
        }

        [Fact]
        public void FoldersAreProbedMadeAndRemoved()
        {
            WithServer((ftp, root) =>
            {
                // DirectoryIsExist reports false for a missing folder and creates it, so the
                // second call finds the folder.
                Assert.False(ftp.DirectoryIsExist("data"));
                Assert.True(ftp.DirectoryIsExist("data"));
                // Each line of the detail listing ends with a space and then the entry name.
                Assert.Contains(ftp.GetFilesDetailList(), line => line.EndsWith(" data"));
                ftp.DelDir("/data");
                Assert.False(Directory.Exists(Path.Combine(root, "data")));
            });
        }

        [Fact]
        public void MissingRemoteFilesGiveFalseOrTheErrorText()
        {
            WithServer((ftp, root) =>
            {
                string target = TempFolder.Create();
                Assert.False(ftp.Download(target, "/none.dat", out string error));
                // A failed download returns false and puts an error text in the out parameter.
                Assert.StartsWith("因", error);
                Assert.False(ftp.Rename("/none.dat", "other.dat"));
                Assert.False(ftp.DeleteFileName("/none.dat"));
                Assert.Equal(0, ftp.GetFileSize("none.dat"));

                File.WriteAllText(Path.Combine(target, "here.dat"), "");
                // An existing local file with the same name makes Download refuse, and the error
                // text names that file.
                Assert.False(ftp.Download(target, "/here.dat", out error));
                Assert.Contains("here.dat", error);

                File.WriteAllText(Path.Combine(root, "cut.dat"), "range bins 7.5 m");
                Assert.False(ftp.Download(target, "/cut.dat", out error));
                // The download of the server's cut.dat is expected to fail. Download must then
                // leave nothing at the target path.
                Assert.False(File.Exists(Path.Combine(target, "cut.dat")), "a broken download leaves no part file");
            });
        }
    }
}

/*
 * Builds a small folder tree in a fresh temp directory, zips the whole folder and then a single
 * file, unzips each archive into its own new folder and compares file contents. A second test
 * expects FileNotFoundException when a source or target is missing. TempFolder gives each test its
 * own directory, so runs do not share files.
 */
using System.IO;
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    public class ZipHelperTests
    {
        [Fact]
        public void ZipsAndUnzipsAFolderAndAFile()
        {
            string root = TempFolder.Create();
            string source = Path.Combine(root, "data");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "profile A");
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "profile B");

            // The archive is written to root as folder.zip, which the UnZip call below reads.
            ZipHelper.ZipDirectory(source, root, "folder", false);
            string folderOut = Path.Combine(root, "folderOut");
            Directory.CreateDirectory(folderOut);
            // Null means no password is given for this archive.
            ZipHelper.UnZip(Path.Combine(root, "folder.zip"), folderOut, null);
            // Entry names keep the part after the last backslash: the whole path under Mono.
            Assert.Equal("profile A", File.ReadAllText(Unzipped(folderOut, "a.txt")));
            Assert.Equal("profile B", File.ReadAllText(Unzipped(folderOut, "b.txt")));

            // The archive takes the file name without its extension, so a.txt becomes a.zip in
            // root.
            ZipHelper.ZipFile(Path.Combine(source, "a.txt"), root);
            string fileOut = Path.Combine(root, "fileOut");
            Directory.CreateDirectory(fileOut);
            // A password is passed to UnZip even though ZipFile took none, and the content must
            // still come back unchanged.
            ZipHelper.UnZip(Path.Combine(root, "a.zip"), fileOut, "ZIP_PASSWORD_PLACEHOLDER");
            Assert.Equal("profile A", File.ReadAllText(Unzipped(fileOut, "a.txt")));
        }

        static string Unzipped(string folder, string name)
        {
            // Searches every subfolder because entry paths may differ by platform; Assert.Single
            // fails on zero or several matches and otherwise returns the one path.
            return Assert.Single(Directory.GetFiles(folder, name, SearchOption.AllDirectories));
        }

        [Fact]
        public void MissingSourcesAndTargetsThrow()
        {
            string root = TempFolder.Create();
            Assert.Throws<FileNotFoundException>(() => ZipHelper.ZipFile(Path.Combine(root, "none.txt"), root));
            // Only two arguments are passed, so ZipDirectory's other parameters take their
            // defaults.
            Assert.Throws<FileNotFoundException>(() => ZipHelper.ZipDirectory(Path.Combine(root, "none"), root));
            // The target folder does not exist, and UnZip must throw rather than create it.
            Assert.Throws<FileNotFoundException>(() => ZipHelper.UnZip("x.zip", Path.Combine(root, "none"), null));
        }
    }

    static class TempFolder
    {
        public static string Create()
        {
            // A random name under a shared lidar-tests folder keeps tests apart, and
            // CreateDirectory also makes that parent folder if it is missing.
            string path = Path.Combine(Path.GetTempPath(), "lidar-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }
    }
}

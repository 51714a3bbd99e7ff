/*
 * Builds and extracts zip archives with SharpZipLib. ZipFile stores one file as a single entry;
 * ZipDirectory walks a tree through the recursive ZipDirectoryEntries, naming each entry by its
 * path relative to the root. Both write ZipedPath\name.zip, replacing any file there, and set a
 * password unless IsEncrypt is false. UnZip reads entries into an existing directory and uses
 * IsUnderDirectory to skip any entry whose resolved path falls outside it. Paths are joined with
 * backslashes throughout.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.BZip2;

namespace DaldaRen.Tools
{
    public class ZipHelper
    {
        /// <summary>
        /// 压缩一个文件
        /// </summary>
        /// <param name="FileToZip">要压缩的文件</param>
        /// <param name="ZipedPath">压缩后存放的目录</param>
        /// <param name="ZipedFileName">压缩后的文件名，为空则按被压缩的文件名存</param>
        /// <param name="CompressionLevel">压缩质量0(低)--9(高)</param>
        /// <param name="BlockSize">缓冲区</param>
        public static void ZipFile(string FileToZip, string ZipedPath, string ZipedFileName = "", int CompressionLevel = 5, int BlockSize = 2048, bool IsEncrypt = true)
        {
            //如果文件没有找到，则报错
            if (!File.Exists(FileToZip))
            {
                throw new FileNotFoundException("指定要压缩的文件: " + FileToZip + " 不存在!");
            }
            // For example, C:\data\a.log with no ZipedFileName becomes ZipedPath\a.zip.
            string zipFileName = string.IsNullOrEmpty(ZipedFileName) ? ZipedPath + "\\" + Path.GetFileNameWithoutExtension(FileToZip) + ".zip"
                                                                       : ZipedPath + "\\" + ZipedFileName + ".zip";
            using (FileStream zipFileStream = File.Create(zipFileName))
            {
                using (ZipOutputStream zipOutputStream = new ZipOutputStream(zipFileStream))
                {
                    using (FileStream sourceStream = new FileStream(FileToZip, FileMode.Open, FileAccess.Read))
                    {
                        // Only the text after the last backslash is kept, so the entry carries no
                        // directory part.
                        string entryName = FileToZip.Substring(FileToZip.LastIndexOf("\\") + 1);

                        ZipEntry zipEntry = new ZipEntry(entryName);
                        if (IsEncrypt)
                        {
                            zipOutputStream.Password = "ZIP_PASSWORD_PLACEHOLDER";
                        }
                        zipOutputStream.PutNextEntry(zipEntry);
                        zipOutputStream.SetLevel(CompressionLevel);
                        byte[] buffer = new byte[BlockSize];
                        int size = 0;
                        try
                        {
                            do
                            {
                                // Copies in BlockSize chunks until Read returns 0 at the end of
                                // the file.
                                size = sourceStream.Read(buffer, 0, buffer.Length);
                                zipOutputStream.Write(buffer, 0, size);
                            } while (size > 0);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                        sourceStream.Close();
                    }
                    // Finish writes the archive's central directory, which readers need to list
                    // the entries.
                    zipOutputStream.Finish();
                    zipOutputStream.Close();
                }
                zipFileStream.Close();
            }
        }

        /// <summary>
        /// 压缩目录
        /// </summary>
        /// <param name="DirectoryToZip"></param>
        /// <param name="ZipedPath"></param>
        /// <param name="ZipedFileName"></param>
        public static void ZipDirectory(string DirectoryToZip, string ZipedPath, string ZipedFileName = "", bool IsEncrypt = true)
        {
            //如果目录不存在，则报错
            if (!Directory.Exists(DirectoryToZip))
            {
                throw new FileNotFoundException("指定的目录: " + DirectoryToZip + " 不存在!");
            }
            string zipFileName = string.IsNullOrEmpty(ZipedFileName) ? ZipedPath + "\\" + new DirectoryInfo(DirectoryToZip).Name + ".zip"
                                                                      : ZipedPath + "\\" + ZipedFileName + ".zip";
            using (FileStream zipFileStream = File.Create(zipFileName))
            {
                using (ZipOutputStream zipOutputStream = new ZipOutputStream(zipFileStream))
                {
                    if (IsEncrypt)
                    {
                        zipOutputStream.Password = "ZIP_PASSWORD_PLACEHOLDER";
                    }
                    // An empty parentPath makes the root's contents top-level entries.
                    ZipDirectoryEntries(DirectoryToZip, zipOutputStream, "");
                }
            }
        }

        private static void ZipDirectoryEntries(string strDirectory, ZipOutputStream s, string parentPath)
        {
            // The trailing separator lets strDirectory + "Log" below match the full path that
            // GetFileSystemEntries returns for a child named Log.
            if (strDirectory[strDirectory.Length - 1] != Path.DirectorySeparatorChar)
            {
                strDirectory += Path.DirectorySeparatorChar;
            }

            Crc32 crc = new Crc32();
            string[] filenames = Directory.GetFileSystemEntries(strDirectory);
            // Only files become entries, so an empty directory, or one holding only skipped Log
            // folders, leaves nothing in the archive.
            foreach (string file in filenames)// 遍历所有的文件和目录
            {

                if (Directory.Exists(file))// 先当作目录处理如果存在这个目录就递归Copy该目录下面的文件
                {
                    // A subdirectory named exactly Log, compared case-sensitively, is skipped with
                    // all its contents; the check runs at every level, not only at the root.
                    if (file == strDirectory + "Log")
                        continue;

                    string pPath = parentPath;
                    // The child's name plus a backslash extends the prefix; for root\sub\x.txt the
                    // entry becomes sub\x.txt.
                    pPath += file.Substring(file.LastIndexOf("\\") + 1);
                    pPath += "\\";
                    ZipDirectoryEntries(file, s, pPath);
                }

                else // 否则直接压缩文件
                {
                    //打开压缩文件
                    using (FileStream fs = File.OpenRead(file))
                    {
                        // Each file is read whole into memory so that its CRC and size can be set
                        // on the entry before PutNextEntry writes the header.
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);

                        string fileName = parentPath + file.Substring(file.LastIndexOf("\\") + 1);
                        ZipEntry entry = new ZipEntry(fileName);
                        entry.DateTime = DateTime.Now;
                        entry.Size = fs.Length;

                        fs.Close();

                        crc.Reset();
                        crc.Update(buffer);

                        entry.Crc = crc.Value;
                        s.PutNextEntry(entry);

                        s.Write(buffer, 0, buffer.Length);
                    }
                }
            }
        }

        /// <summary>
        /// 解压功能(解压压缩文件到指定目录)
        /// </summary>
        /// <param name="ZipFile">待解压的文件</param>
        /// <param name="TargetDirectory">指定解压目标目录</param>
        public static void UnZip(string ZipFile, string TargetDirectory, string Password, bool OverWrite = true)
        {
            if (!Directory.Exists(TargetDirectory))
            {
                throw new FileNotFoundException("指定的目录: " + TargetDirectory + " 不存在!");
            }
            // The trailing backslash matters to IsUnderDirectory: with base C:\out\, a path in
            // C:\outer fails the prefix test.
            if (!TargetDirectory.EndsWith("\\"))
            {
                TargetDirectory += "\\";
            }
            string targetFullPath = Path.GetFullPath(TargetDirectory);
            using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(ZipFile)))
            {
                #region 解压加密文件
                zipInputStream.Password = Password;
                #endregion
                ZipEntry theEntry;
                while ((theEntry = zipInputStream.GetNextEntry()) != null)
                {

                    string directoryName = "";
                    string entryName = theEntry.Name;

                    // Entry a/b/c.txt gives directoryName a\b\ and file name c.txt; a top-level
                    // c.txt gives directoryName \ alone, and GetFullPath collapses the doubled
                    // separator so the check sees the target itself.
                    if (entryName != "")
                        directoryName = Path.GetDirectoryName(entryName) + "\\";

                    string entryFileName = Path.GetFileName(entryName);
                    // An entry whose directory resolves outside the target, such as ..\x.txt, is
                    // skipped with its data unread; GetNextEntry then moves past it.
                    if (!IsUnderDirectory(targetFullPath, TargetDirectory + directoryName))
                        continue;
                    Directory.CreateDirectory(TargetDirectory + directoryName); //生成解压目录
                    // An entry with an empty file name, such as one ending in a slash, only
                    // creates its directory.
                    if (entryFileName != "")  //解压出来可能是空目录
                    {
                        if (!IsUnderDirectory(targetFullPath, TargetDirectory + directoryName + entryFileName))
                            continue;

                        // A file is written when it does not exist yet, or when it exists and
                        // OverWrite is true; otherwise the existing file is kept and the entry is
                        // skipped.
                        if ((File.Exists(TargetDirectory + directoryName + entryFileName)) & OverWrite || (!File.Exists(TargetDirectory + directoryName + entryFileName)))
                        {
                            using (FileStream streamWriter = File.Create(TargetDirectory + directoryName + entryFileName))
                            {

                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {

                                    // Read returns 0 at the end of the current entry's data, not
                                    // at the end of the archive.
                                    size = zipInputStream.Read(data, 0, data.Length);
                                    if (size > 0) streamWriter.Write(data, 0, size);
                                    else
                                    {
                                        break;
                                    }

                                }
                                streamWriter.Close();
                            }
                        }
                    }

                }
                zipInputStream.Close();
            }
        }

        private static bool IsUnderDirectory(string baseFullPath, string path)
        {
            string fullPath = Path.GetFullPath(path);
            // The first test accepts the base directory itself given without a trailing backslash;
            // any other path must start with the base path, compared ignoring case.
            if (!fullPath.EndsWith("\\") && string.Equals(fullPath + "\\", baseFullPath, StringComparison.OrdinalIgnoreCase))
                return true;
            return fullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase);
        }
    }
}

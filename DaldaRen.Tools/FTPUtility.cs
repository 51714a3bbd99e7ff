using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;

using Common.Log;

namespace DaldaRen.Tools
{
    public class FTPUtility
    {
        /// <summary>
        /// Setters store the value only when it differs and validate nothing. Every method reads
        /// the fields again when it builds its URI, so a change applies from the next call on.
        /// </summary>
        public string FTPIP
        {
            get { return _ftpIP; }
            set {
                if ( _ftpIP != value )
                    _ftpIP = value;
            }
        }

        /// <summary>
        /// Kept as text and pasted into the URI as it is; it defaults to "21".
        /// </summary>
        public string FTPPort
        {
            get { return _ftpPort; }
            set
            {
                if (_ftpPort != value)
                    _ftpPort = value;
            }
        }

        public string UserName
        {
            get { return _username; }
            set
            {
                if (_username != value)
                    _username = value;
            }
        }

        public string Password
        {
            get { return _password; }
            set {
                if (_password != value)
                    _password = value;
            }
        }


        /// <summary>
        /// Replaces _objReqFtp with a new request for path. new Uri throws UriFormatException on a
        /// malformed string, and that exception goes to the calling method's catch, or further up
        /// for MakeDir and Upload. Credentials are taken from the fields at this moment.
        /// </summary>
        private void Connect(String path)//连接ftp
        {
            _objReqFtp = (FtpWebRequest)FtpWebRequest.Create(new Uri(path));

            _objReqFtp.UseBinary = true;//关于UseBinary的释意强烈推荐大家来看表达性文档
            _objReqFtp.EnableSsl = false;
            _objReqFtp.Credentials = new NetworkCredential(_username, _password);
        }

        /// <summary>
        /// Shared by GetFileList and GetFilesDetailList: WRMethods chooses a name-only or a
        /// detailed listing. The reply is read line by line into one string, which is then split
        /// into one entry per line.
        /// </summary>
        private string[] GetFileList(string path, string WRMethods)
        {
            StringBuilder result = new StringBuilder();

            Encoding encoding = Encoding.Default;
            WebResponse response = null;

            try
            {
                Connect(path);
                _objReqFtp.Method = WRMethods;

                response = _objReqFtp.GetResponse();

                // The encoding is chosen before the reader below is built on the same response
                // stream.
                encoding = GetEncodingEncode(response);

                StreamReader reader = new StreamReader(response.GetResponseStream(), encoding);
                string line = reader.ReadLine();
                while (line != null)
                {
                    result.Append(line);
                    result.Append("\n");
                    line = reader.ReadLine();
                }
                // Drops the trailing newline so the split leaves no empty last entry: "a\nb\n"
                // becomes "a\nb", which gives {"a", "b"}. With no lines at all, LastIndexOf gives
                // -1, Remove throws and the catch returns null, so an empty directory and a
                // failure give the same result.
                result.Remove(result.ToString().LastIndexOf('\n'), 1);
                reader.Close();
                response.Close();
                _objReqFtp = null;

                return result.ToString().Split('\n');
            }
            catch (Exception ex)
            {
                LogUtility.Error( String.Format("FTPUtility GetFileList throw an exception ... {0} \r\n{1}",ex.Message,ex.StackTrace));
                if (response != null)
                    response.Close();
                return null;
                
            }
        }

        /// <summary>
        /// Takes CurrentEncoding from a StreamReader built with no explicit encoding and never read
        /// from. UTF-8 is kept, the platform default is replaced by GB2312, and any other value is
        /// returned unchanged.
        /// </summary>
        private static Encoding GetEncodingEncode(WebResponse response)
        {
            Encoding encoding = Encoding.Default;
            StreamReader tempreader = new StreamReader(response.GetResponseStream());
            encoding = tempreader.CurrentEncoding;

            if (encoding == Encoding.UTF8)
            {
                encoding = Encoding.UTF8;
            }
            else if (encoding == Encoding.Default)
            {
                encoding = Encoding.GetEncoding("GB2312");
            }

            return encoding;
        }

        public string[] GetFileList(string path)
        {
            return GetFileList("ftp://" + _ftpIP + ":" + _ftpPort + "/" + path, WebRequestMethods.Ftp.ListDirectory);
        }

        public string[] GetFileList()
        {
            return GetFileList("ftp://" + _ftpIP + ":" + _ftpPort + "/", WebRequestMethods.Ftp.ListDirectory);
        }

        public bool Upload(String filename,String targetPath)
        {
            // The local file is found by pasting filename straight onto the application base
            // directory with no separator added, so filename is relative to that directory.
            FileInfo fileInf = new FileInfo(string.Format("{0}{1}", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, filename));
            
            string uri = "ftp://" + _ftpIP + ":" + _ftpPort + "/" + targetPath;

            Connect(uri);

            //默认为true，连接不会被关闭
            // 在一个命令之后被执行
            _objReqFtp.UsePassive = false;//关于UsePassive的释意强烈推荐大家来看表达性文档
            _objReqFtp.KeepAlive = false;//关于KeepAlive的释意强烈推荐大家来看表达性文档
            _objReqFtp.Method = WebRequestMethods.Ftp.UploadFile;


            // Announces the upload size, taken from the local file's length, before any byte is
            // sent.
            _objReqFtp.ContentLength = fileInf.Length;
            int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int contentLen;

            // Opened outside the try, so a missing or locked local file throws to the caller
            // instead of returning false; the finally below covers only the steps that follow.
            FileStream fs = fileInf.OpenRead();

            try
            {

                using (Stream strm = _objReqFtp.GetRequestStream())
                {
                    // 把上传的文件写入流
                    contentLen = fs.Read(buff, 0, buffLength);
                    // Copies in 2048-byte chunks until Read returns 0 at end of file. The last
                    // chunk may be shorter, which is why only contentLen bytes are written.
                    while (contentLen != 0)
                    {
                        strm.Write(buff, 0, contentLen);
                        contentLen = fs.Read(buff, 0, buffLength);
                    }
                    // 关闭两个流

                    _objReqFtp = null;//关于Web Request 关闭的问题强烈推荐大家来看表达性文档
                }
                // true means every byte was written to the request stream; no server reply is read
                // here.
                return true;
            }
            catch (Exception ex)
            {

                LogUtility.Error (String.Format("FTPUtility Upload throw an exception ... {0} \r\n{1}",  ex.Message,ex.StackTrace));
                return false;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

        }

        /// <summary>
        /// fileName is appended right after the port, so it must start with "/". The file is saved
        /// under filePath by its bare name. On success errorinfo holds the local path written; on
        /// failure it holds the reason, and a partly written file is deleted.
        /// </summary>
        public bool Download(string filePath, string fileName,out string errorinfo)
        {
            string newFileName = null;
            try
            {

                String onlyFileName = Path.GetFileName(fileName);
                newFileName = filePath + "\\" + onlyFileName;

                // Refuses to overwrite: an existing local file ends the call with a message before
                // any connection is made.
                if (File.Exists(newFileName))
                {
                    errorinfo = string.Format("本地文件{0}已存在,无法下载", newFileName);
                    return false;
                }

                string url = "ftp://" + _ftpIP + ":" + _ftpPort + fileName;
                Connect(url);
                _objReqFtp.Credentials = new NetworkCredential(_username, _password);


                // No Method is set, so the request uses the FtpWebRequest default, DownloadFile.
                using (FtpWebResponse ftpWebResponse = (FtpWebResponse)_objReqFtp.GetResponse())
                {
                    using (Stream ftpStream = ftpWebResponse.GetResponseStream())
                    {
                        int bufferSize = 2048;
                        int readCount;
                        byte[] buffer = new byte[bufferSize];

                        // The first chunk is read before the local file is created, so a failure
                        // on that first read leaves nothing on disk.
                        readCount = ftpStream.Read(buffer, 0, bufferSize);
                       
                        using (FileStream outputStream = new FileStream(newFileName, FileMode.Create))
                        {
                            while (readCount > 0)
                            {
                                outputStream.Write(buffer, 0, readCount);
                                readCount = ftpStream.Read(buffer, 0, bufferSize);
                            }

                            _objReqFtp = null;

                            errorinfo = outputStream.Name;

                        }
                    }
                }

                return true;
            }
            catch(Exception ex)
            {
                // A file that existed was refused above, so a file here was written by this call.
                if (File.Exists(newFileName))
                    File.Delete(newFileName);
                errorinfo = string.Format("因{0},无法下载", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Answers by trying to create dirName. If MakeDir succeeds, the directory did not exist,
        /// false is returned and the new directory stays on the server. Any exception, including
        /// network or permission errors, gives true.
        /// </summary>
        public bool DirectoryIsExist(string dirName)
        {
            try
            {
                MakeDir(dirName);

                return false;
            }
            catch
            {
                return true;
            }
        }


        /// <summary>
        /// Joins the parts as text only; host, port and substring are not checked.
        /// </summary>
        public string GetFtpUri(string substring)
        {
            string uri = "ftp://" + _ftpIP +":"+_ftpPort+ "/" + substring;
            return uri;
        }
 

        public bool DeleteFileName(string fileName)
        {
            try
            {
                string uri = "ftp://" + _ftpIP + ":" + _ftpPort + fileName;

                Connect(uri);
                _objReqFtp.KeepAlive = false;
                _objReqFtp.Method = WebRequestMethods.Ftp.DeleteFile;

                FtpWebResponse response = (FtpWebResponse)_objReqFtp.GetResponse();

                // Success is decided by these two status codes only; any other code that arrives
                // without an exception still yields false.
                bool result = response.StatusCode == FtpStatusCode.CommandOK || response.StatusCode == FtpStatusCode.FileActionOK;
                                
                response.Close();
                _objReqFtp = null;

                return result;
            }
            catch (Exception ex)
            {
                LogUtility.Error(String.Format("FTPUtility DeleteFileName throw an exception ... {0} \r\n{1}", ex.Message, ex.StackTrace));

                return false;
            }
        }

        /// <summary>
        /// There is no try/catch here, so any failure from GetResponse reaches the caller;
        /// DirectoryIsExist uses that as its answer.
        /// </summary>
        public void MakeDir(string dirName)
        {
            string uri = GetFtpUri(dirName);
            

            Connect(uri);
            _objReqFtp.Method = WebRequestMethods.Ftp.MakeDirectory;

            FtpWebResponse response = (FtpWebResponse)_objReqFtp.GetResponse();
            response.Close();
            _objReqFtp = null;
        }

        /// <summary>
        /// dirName needs a leading "/". Failures are logged and swallowed, so the caller cannot
        /// tell whether the directory was removed.
        /// </summary>
        public void DelDir(string dirName)
        {
            try
            {
                string uri = "ftp://" + _ftpIP + ":" + _ftpPort + dirName;
                Connect(uri);

                _objReqFtp.Method = WebRequestMethods.Ftp.RemoveDirectory;

                FtpWebResponse response = (FtpWebResponse)_objReqFtp.GetResponse();
                response.Close();
                _objReqFtp = null;
            }
            catch (Exception ex)
            {
                LogUtility.Error(String.Format("FTPUtility DelDir throw an exception ... {0} \r\n{1}", ex.Message, ex.StackTrace));
            }
            
        }


        /// <summary>
        /// Only the name part of filename is used, so the size is looked up in the server root.
        /// Returns 0 on any failure, which looks the same as an empty file.
        /// </summary>
        public long GetFileSize(string filename)
        {
            long fileSize = 0;
            try
            {
                FileInfo fileInf = new FileInfo(filename);

                String uriString = "ftp://" + _ftpIP + ":" + _ftpPort + "/" + fileInf.Name;
                Connect(uriString);

                _objReqFtp.Method = WebRequestMethods.Ftp.GetFileSize;

                FtpWebResponse response = (FtpWebResponse)_objReqFtp.GetResponse();

                // FtpWebResponse exposes the server's reply to the size request as ContentLength.
                fileSize = response.ContentLength;

                response.Close();
                _objReqFtp = null;
            }
            catch (Exception ex)
            {
                LogUtility.Error(String.Format("FTPUtility GetFileSize throw an exception ... {0} \r\n{1}", ex.Message, ex.StackTrace));
            }

            return fileSize;
        }

        /// <summary>
        /// currentFilename needs a leading "/". newFilename goes to RenameTo as given and is
        /// interpreted by the server.
        /// </summary>
        public bool Rename(string currentFilename, string newFilename)
        {
            try
            {
                string uri = "ftp://" + _ftpIP + ":" + _ftpPort + currentFilename;

                Connect(uri);
                _objReqFtp.Method = WebRequestMethods.Ftp.Rename;
                _objReqFtp.RenameTo = newFilename;

                FtpWebResponse response = (FtpWebResponse)_objReqFtp.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                if (ftpStream != null) ftpStream.Close();

                bool result = response.StatusCode == FtpStatusCode.CommandOK || response.StatusCode == FtpStatusCode.FileActionOK;

                response.Close();
                _objReqFtp = null;

                return result;
            }
            catch (Exception ex)
            {
                LogUtility.Error(String.Format("FTPUtility Rename throw an exception ... {0} \r\n{1}", ex.Message, ex.StackTrace));
                return false;
            }
        }

        /// <summary>
        /// Works like GetFileList but uses ListDirectoryDetails, so each entry is a full listing
        /// line whose layout depends on the server.
        /// </summary>
        public string[] GetFilesDetailList()
        {
            return GetFileList("ftp://" + _ftpIP + ":" + _ftpPort + "/", WebRequestMethods.Ftp.ListDirectoryDetails);
        }

        public string[] GetFilesDetailList(string path)
        {
            return GetFileList("ftp://" + _ftpIP + ":" + _ftpPort + "/" + path, WebRequestMethods.Ftp.ListDirectoryDetails);
        }

        private string _ftpIP = string.Empty;
        private string _ftpPort = "21";
        private string _username = string.Empty;
        private string  _password = string.Empty;
        /// <summary>
        /// The one request in flight. Connect sets it, and it is cleared after each successful
        /// operation but left set when an operation fails.
        /// </summary>
        private FtpWebRequest _objReqFtp = null;
    }
}

/*
 * Delegate types for reporting download progress in bytes and WebDownload completion.
 */
namespace DaldaRen.Tools
{
    public delegate void DownloadCompleteHandler(WebDownload wd);
    public delegate void DownloadProgressHandler(int bytesRead, int totalBytes);
}

/*
 * Plain enumerations naming a download type, a map tile source and a map display style.
 */
namespace DaldaRen.Tools
{
    public enum DownloadType
    {
        Unspecified = 0,
        Wms
    }

    public enum MapSource
    {
        GoogleMap = 0,
        AMap = 1,
        BaiduMap = 2,
        Tianditu = 3
    }

    public enum MapStyle
    {
        Road = 0,
        Hybird = 1,
        Satellite = 2
    }

}

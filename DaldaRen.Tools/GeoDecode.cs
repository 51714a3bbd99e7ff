using Common.Log;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;


namespace DaldaRen.Tools
{
    /// <summary>
    /// 地理编码类
    /// 主要用于通过在线地图服务将经纬度解码为地址信息
    /// </summary>

    public class GeoDecode
    {

        /// <summary>
        /// 通过 天地图JSON来实现地理编码（Input 经纬度，返回地址信息）
        /// </summary>
        /// <param name="location"></param>
        /// <param name="ak"></param>
        /// <returns></returns>
        public static string DecodeFromGPS(GeoLocation location, string ak)
        {
            // Returns the formatted address from the Tianditu geocoder. It returns an empty string
            // when location is null, when the request fails, or when the reply has no address
            // component.
            string decodedLocString = "";
            if (location != null)
            {
                // ak is sent as the tk service key. Longitude and latitude are placed by key name
                // inside the postStr JSON.
                string url = "http://api.tianditu.gov.cn/geocoder?postStr={'lon':" + location.Longitude.ToString(CultureInfo.InvariantCulture)+ ",'lat':" + location.Latitude.ToString(CultureInfo.InvariantCulture)+ ",'ver':1}&type=geocode&tk=" + ak;

                HttpWebRequest wbRequest;
                HttpWebResponse wbResponse = null;

                //The key expressions here are the first two expressions. The first statement defines a string that contains the URL of the HTTP resource we want to access. The second statement creates a WebRequest object instance and calls the WebRequest class' Create method (which must be passed the URL of the resource to access) to initialize the object. You can call the Create method without having to know whether the protocol that the URL describes is supported or not, Therefore, you can use Create to request access to resources whose protocols may change periodically.

                wbRequest = (HttpWebRequest)WebRequest.Create(url);
                wbRequest.UserAgent = "Mozilla / 5.0(Windows NT 10.0; Win64; x64; rv: 74.0) Gecko / 20100101 Firefox / 74.0";

                try
                {

                    wbResponse = (HttpWebResponse)wbRequest.GetResponse();


                    using (StreamReader sr = new StreamReader(wbResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        decodedLocString = sr.ReadToEnd();

                        var resultObj = Newtonsoft.Json.JsonConvert.DeserializeObject<GeocoderSearchResponse>(decodedLocString);

                        // formatted_address is taken only when addressComponent is present, even
                        // though no field of addressComponent is read.
                        if (resultObj != null && resultObj.result != null && resultObj.result.addressComponent !=null)                         
                            decodedLocString =resultObj.result.formatted_address;
                        else
                            decodedLocString = string.Empty;
                    }

                }
                catch
                {
                    decodedLocString = string.Empty;
                }
            }

            return decodedLocString;
        }


        /// <summary>
        /// Queries the Baidu reverse geocoder with WGS-84 coordinates, latitude first in the
        /// location parameter. A null location or any failure returns an empty XmlDocument, never
        /// null.
        /// </summary>
        public static XmlDocument DecodeXMLFromGPS(GeoLocation location, string ak)
        {
            XmlDocument decodedLocXMLDoc = new XmlDocument();

            if (location != null)
            {
                string url = String.Format(CultureInfo.InvariantCulture, "http://api.map.baidu.com/reverse_geocoding/v3/?ak={0}&coordtype=wgs84ll&location={1},{2}", ak, location.Latitude,location.Longitude);

                HttpWebRequest wbRequest;
                HttpWebResponse wbResponse = null;

                //The key expressions here are the first two expressions. The first statement defines a string that contains the URL of the HTTP resource we want to access. The second statement creates a WebRequest object instance and calls the WebRequest class' Create method (which must be passed the URL of the resource to access) to initialize the object. You can call the Create method without having to know whether the protocol that the URL describes is supported or not, Therefore, you can use Create to request access to resources whose protocols may change periodically.

                wbRequest = (HttpWebRequest)WebRequest.Create(url);

                try
                {

                    wbResponse = (HttpWebResponse)wbRequest.GetResponse();


                    using (StreamReader sr = new StreamReader(wbResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        string str = sr.ReadToEnd();

                        decodedLocXMLDoc = new XmlDocument();
                        decodedLocXMLDoc.LoadXml(str);
                    }

                }
                catch
                {

                }
            }


            return decodedLocXMLDoc;
        }


        /// <summary>
        /// Sends the same Tianditu request as DecodeFromGPS but returns the whole parsed reply. It
        /// is null when location is null or anything fails, so callers must check result and its
        /// members themselves.
        /// </summary>
        public static GeocoderSearchResponse DecodeJsonFromGPS(GeoLocation location, string ak)
        {
            GeocoderSearchResponse decodedLocJson = null;

            if (location != null)
            {
                string url = "http://api.tianditu.gov.cn/geocoder?postStr={'lon':" + location.Longitude.ToString(CultureInfo.InvariantCulture) + ",'lat':" + location.Latitude.ToString(CultureInfo.InvariantCulture) + ",'ver':1}&type=geocode&tk=" + ak;

                HttpWebRequest wbRequest;

                wbRequest = (HttpWebRequest)WebRequest.Create(url);

                wbRequest.UserAgent = "Mozilla / 5.0(Windows NT 10.0; Win64; x64; rv: 74.0) Gecko / 20100101 Firefox / 74.0";


                HttpWebResponse wbResponse = null;

                try
                {

                    wbResponse = (HttpWebResponse)wbRequest.GetResponse();


                    using (StreamReader sr = new StreamReader(wbResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        string str = sr.ReadToEnd();
                        
                        decodedLocJson = Newtonsoft.Json.JsonConvert.DeserializeObject<GeocoderSearchResponse>(str); 

                    }

                }
                catch
                {

                }
            }

            return decodedLocJson;
        }

    }

    #region Decode Entities



    /// <summary>
    /// Property names match the reply's JSON keys, which Json.NET maps by name; renaming one leaves
    /// it unset.
    /// </summary>
    public class GeocoderSearchResponse
    {
        public GeocoderResult result { get; set; }
        public string msg { get; set; }
        public string status { get; set; }
    }

    public class GeocoderResult
    {
        public string formatted_address { get; set; }
        public Location location { get; set; }
        public AddressComponent addressComponent { get; set; }
    }

    public class AddressComponent
    {
        public string address { get; set; }
        public string city { get; set; }
        public string county_code { get; set; }
        public string nation { get; set; }
        public string poi_position { get; set; }
        public string county { get; set; }
        public string city_code { get; set; }
        public string address_position { get; set; }
        public string poi { get; set; }
        public string province_code { get; set; }
        public string province { get; set; }
        public string road { get; set; }
        public int road_distance { get; set; }
        public int poi_distance { get; set; }
        public int address_distance { get; set; }
    }

    public class Location
    {
        public Single lon { get; set; }
        public Single lat { get; set; }
    }

    #endregion
}

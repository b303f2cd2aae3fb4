/*
 * Static helpers that query public web services over HTTP for the current time, the machine's
 * public IP address, and a location field for an IP. Each request disables caching and awaits the
 * response through the Begin/End pair wrapped by Task.Factory.FromAsync. Every method catches all
 * exceptions and returns a default instead: DateTime.MinValue for the time, an empty string
 * otherwise. Callers must treat those values as failure.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using System.Xml;
using System.Net;
using System.Net.Cache;

public class NetworkManager
{
    public static async Task<DateTime> GetTimeAsync()
    {
        // Stays DateTime.MinValue, and is returned as such, if the request throws.
        var dt = DateTime.MinValue;
        try
        {
            var req = (HttpWebRequest)WebRequest.Create("http://www.microsoft.com");
            req.Method = "GET";
            req.Accept = "text/html, application/xhtml+xml, */*";
            req.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
            req.ContentType = "application/x-www-form-urlencoded";
            req.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            using var response = (HttpWebResponse)await Task.Factory.FromAsync(req.BeginGetResponse, req.EndGetResponse, null);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var todaysDates = response.Headers["date"];

                // Reads the HTTP Date header in its fixed GMT form. AssumeUniversal without
                // AdjustToUniversal makes the parsed result local time.
                dt = DateTime.ParseExact(todaysDates,
                    "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                    CultureInfo.InvariantCulture.DateTimeFormat,
                    DateTimeStyles.AssumeUniversal);
            }
            else
            {
                var www = await Task.Factory.StartNew(()=>
                {
                    return new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
                });
                // Drops the first two characters and treats the rest as milliseconds since the
                // Unix epoch; a remainder of 1500 gives the epoch plus 1.5 seconds.
                string milliseconds = www.text.Substring(2);
                www.Dispose();

                // The epoch is converted to local time before adding, so this branch also yields
                // local time.
                var startDate = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                dt = startDate.AddMilliseconds(Convert.ToDouble(milliseconds));
            }
            return dt;
        }
        catch (Exception)
        {
            return dt;
        }
    }

    public static async Task<string> GetIP()
    {
        try
        {
            var req = (HttpWebRequest)WebRequest.Create("http://icanhazip.com/");
            req.Method = "GET";
            req.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            var response = (HttpWebResponse)await Task.Factory.FromAsync(req.BeginGetResponse, req.EndGetResponse, null);
            
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var sr = new StreamReader(response.GetResponseStream());
                string result = sr.ReadToEnd();
                sr.Close();

                // Returned unmodified, so any trailing newline in the body stays in the string.
                return result;
            }
            return string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    public static async Task<string> GetLocationCode(string ip)
    {
        try
        {
            var req = (HttpWebRequest)WebRequest.Create("http://ip-api.com/xml/" + ip);
            req.Method = "GET";
            req.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            var response = (HttpWebResponse)await Task.Factory.FromAsync(req.BeginGetResponse, req.EndGetResponse, null);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var sr = new StreamReader(response.GetResponseStream());
                string result = sr.ReadToEnd();
                sr.Close();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(result);
                // Takes the first query element and returns the text of its third child node; a
                // missing element or child throws and yields an empty string.
                return xmlDoc.GetElementsByTagName("query").Item(0).ChildNodes[2].InnerText;
            }
            return string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}

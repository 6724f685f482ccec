/*
 * Sends requests to a remote horoscope API and returns the responses either as raw strings or as
 * deserialized model lists. The synchronous methods use HttpWebRequest and turn network failures
 * into plain strings, while the async methods use a new HttpClient on each call. Every URL is
 * passed through clsSetting.getServerUrl before use. Form posts and the place query append
 * auth_token, whose client credentials come from clsSetting, and chkErrstatus interprets a raw
 * response string as either data or an error object.
 */
using torsaTro.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;


namespace torsaTro.Service
{
    public static class ApiService
    {
        /// <summary>
        /// Returns the response body, the server's error body on an HTTP error status, or a fixed
        /// message on timeout or when no network is available. Any other WebException status leaves
        /// the empty string.
        /// </summary>
        public static  string PostApi(string url, string postData)
        {
            string cont = "";
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() == true)
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(clsSetting.getServerUrl("https://dev.horoscope-api.example/" + url));
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    // postData must already be form-encoded pairs, because auth_token starts with
                    // "&". For example, "name=x" becomes "name=x&apisecretkey=...&clientid=...".
                    string postValue = postData + auth_token();
                    byte[] byteArray = Encoding.UTF8.GetBytes(postValue);
                    // The length is the UTF-8 byte count, not the character count, so multibyte
                    // text is sized correctly. It is set before GetRequestStream opens the body.
                    request.ContentLength = (long)byteArray.Length;
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(byteArray, 0, byteArray.Length);
                    Stream dataStream = request.GetResponse().GetResponseStream();
                    StreamReader reader = new StreamReader(dataStream);

                    cont = reader.ReadToEnd();
                    dataStream.Dispose();
                    reader.Dispose();

                }
                catch (WebException we)
                {
                    // ProtocolError means the server replied with a non-success status, so its
                    // body is returned in place of data, for example a JSON object that
                    // chkErrstatus can read.
                    if (we.Status == WebExceptionStatus.ProtocolError)
                    {
                        using (StreamReader reader = new StreamReader(we.Response.GetResponseStream()))
                        {
                            cont = reader.ReadToEnd();
                        }
                    }
                    else if (we.Status == WebExceptionStatus.Timeout)
                    {
                        cont = "Request timeout is expired.";
                    }
                }

            }
            else
            {
                cont = "No Internet Connection";

            }
            return cont;
        }
        /// <summary>
        /// Same flow as PostApi but aimed at a different base host. The body is sent as JSON
        /// exactly as given, with no auth_token added, and the timeout message text differs.
        /// </summary>
        public static string PostApijson(string url, string postData)
        {
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() == true)
            {
                string cont = "";
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(clsSetting.getServerUrl("https://calc.horoscope-api.example/" + url));
                    request.Method = "POST";
                    request.ContentType = "application/Json";
                    byte[] byteArray = Encoding.UTF8.GetBytes(postData);
                    request.ContentLength = (long)byteArray.Length;
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(byteArray, 0, byteArray.Length);
                    Stream dataStream = request.GetResponse().GetResponseStream();
                    StreamReader reader = new StreamReader(dataStream);

                    cont = reader.ReadToEnd();
                    dataStream.Dispose();
                    reader.Dispose();
                    return cont;
                }
                catch (WebException we)
                {
                    if (we.Status == WebExceptionStatus.ProtocolError)
                    {
                        using (StreamReader reader = new StreamReader(we.Response.GetResponseStream()))
                        {
                            cont = reader.ReadToEnd();
                        }
                    }
                    else if (we.Status == WebExceptionStatus.Timeout)
                    {
                        cont = "Request timeout.";
                    }
                }
                return cont;
            }
            else
            {
                return "No Internet Connection";


            }

        }
        /// <summary>
        /// The relative url resolves against BaseAddress. The response status is not checked and
        /// there is no catch, so a body that is not a JSON string array makes the deserializer
        /// throw to the awaiting caller.
        /// </summary>
        public static async Task<string[]> post2(string data, string url)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(clsSetting.getServerUrl("https://dev.horoscope-api.example/"));
            StringContent dataPost = new StringContent(data, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(url, dataPost);

            var json = await response.Content.ReadAsStringAsync();
            var joblist = JsonConvert.DeserializeObject<string[]>(json);

            return joblist;
        }
        public static void GetSyncFiles(string path)
        {
        }

        /// <summary>
        /// Returns a two-element pair: ["1", ""] when the response looks like data, or ["0",
        /// Message] when it starts with "{". For example, "[...]" gives ["1",""] and
        /// "{\"Message\":\"bad\"}" gives ["0","bad"].
        /// </summary>
        public static string[] chkErrstatus(string res)
        {
            string[] rs;
            rs = new string[2];
            rs[0] = "1";
            rs[1] = "";
            // The length check keeps Substring from throwing on an empty string. Leading
            // whitespace before "{" is not recognized as an error object.
            if (res.Length > 0 && res.Substring(0, 1) == "{")
            {
                JObject obj = JObject.Parse(res);
                rs[0] = "0";
                // If the object has no Message token, the cast yields null in rs[1].
                rs[1] = (string)obj.SelectToken("Message");
            }
            return rs;
        }

        /// <summary>
        /// Sends a POST with no body; the country filter and credentials travel in the query
        /// string. auth_token's leading "&amp;" joins onto the existing "?country=india".
        /// </summary>
        public static async Task<List<placeList>> getPlacePost()
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(clsSetting.getServerUrl("https://dev.horoscope-api.example/"));
            string poststring = "atlas/getall?country=india" + auth_token();

            HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, poststring);
            HttpResponseMessage response = await client.SendAsync(httpRequestMessage);
            string json = await response.Content.ReadAsStringAsync();
            var joblist = JsonConvert.DeserializeObject<List<placeList>>(json);
            return joblist;
        }
        
        /// <summary>
        /// Plain GET with no credentials and no catch, so network or JSON errors reach the caller.
        /// </summary>
        public static async Task<List<torsatro>> getTorsaTro()
        {
            HttpClient client = new HttpClient();
            string url = "https://dev.horoscope-api.example/bd/getall";
            string json = await client.GetStringAsync(clsSetting.getServerUrl(url));
            var joblist = JsonConvert.DeserializeObject<List<torsatro>>(json);

            return joblist;

        }
        
        /// <summary>
        /// url and postdata are concatenated directly, so postdata must carry its own "?" or
        /// "&amp;" separators.
        /// </summary>
        public static string GetApi(string url, string postdata)
        {
            string html = "";
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(clsSetting.getServerUrl("https://dev.horoscope-api.example/" + url + postdata));
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();

                html = new StreamReader(resp.GetResponseStream()).ReadToEnd().ToString();

                
                
            }
            catch (Exception ee)
            {
                // Any failure returns the exception's full text as the result, so callers cannot
                // tell it apart from a body except by its content.
                html = ee.ToString();
            }
            return html;
        }
        
        /// <summary>
        /// Returns null both on a non-success status and on any exception, so callers must
        /// null-check the result.
        /// </summary>
        public static async Task<List<countryList>> getCountryList()
        {
            List<countryList> response_ssF;
            Uri url = new Uri(clsSetting.getServerUrl("https://dev.horoscope-api.example/atlas/getcountry"));
            try
            {
                HttpClient request = new HttpClient();
                using (HttpResponseMessage response = await request.GetAsync(url))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var data = await response.Content.ReadAsStringAsync();
                        response_ssF = JsonConvert.DeserializeObject<List<countryList>>(data);
                        return response_ssF;
                    }
                }
            }
            catch (Exception ee)
            {
                var ss = ee.Message;
            }
            return null;
        }
        /// <summary>
        /// When getcountries is true, the place and country arguments are ignored and the country
        /// list URL is used.
        /// </summary>
        public static string Getplaces(string place, string country ,bool getcountries)
        {
            // place and country are inserted as given, with no URL encoding.
            string url = "https://dev.horoscope-api.example/atlas/find?places=" + place + "&country=" + country;
            if (getcountries)
                url = "https://dev.horoscope-api.example/atlas/getcountry";
            string html = "";
            try
            {
                WebRequest req = HttpWebRequest.Create(clsSetting.getServerUrl(url));
                WebResponse resp = req.GetResponse();
                html = new StreamReader(resp.GetResponseStream()).ReadToEnd().ToString();
                return html;
            }
            catch (WebException we)
            {
                // On an error status, the body is read and parsed but the result is discarded, so
                // the method falls through and returns "".
                if (we.Status == WebExceptionStatus.ProtocolError)
                {
                    using (StreamReader reader = new StreamReader(we.Response.GetResponseStream()))
                    {
                        var cont = reader.ReadToEnd();
                        var data = JsonConvert.DeserializeObject(cont);
                    }
                }
                else if (we.Status == WebExceptionStatus.Timeout)
                {
                    return "Time Out";

                }
            }
            // Reached after a protocol error or any other WebException status; html is still ""
            // there. Exceptions that are not WebExceptions propagate.
            return html;







        }
        
        /// <summary>
        /// Same pattern as getCountryList: deserializes the list on success and returns null on a
        /// failed status or any exception.
        /// </summary>
        public static async Task<List<placeList>> getPlaceList(string place, string country)
        {
            List<placeList> response_ssF;
            // place and country are inserted unencoded, so the caller controls any needed
            // escaping.
            Uri url = new Uri(clsSetting.getServerUrl("https://dev.horoscope-api.example/atlas/find?places=" + place + "&country=" + country));
            try
            {
                var request = new HttpClient();
                using (var response = await request.GetAsync(url))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var data = await response.Content.ReadAsStringAsync();
                        response_ssF = JsonConvert.DeserializeObject<List<placeList>>(data);
                        return response_ssF;
                    }
                }
            }
            catch (Exception ee)
            {
                var ss = ee.Message;
            }
            return null;
        }
        /// <summary>
        /// Deserializes states into placeList, the same model used for places, and returns null on
        /// failure.
        /// </summary>
        public static async Task<List<placeList>> getStateList(string country)
        {
            List<placeList> response_ssF;
            Uri url = new Uri(clsSetting.getServerUrl("https://dev.horoscope-api.example/atlas/getstate?country=" + country));
            try
            {
                var request = new HttpClient();
                using (var response = await request.GetAsync(url))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var data = await response.Content.ReadAsStringAsync();
                        response_ssF = JsonConvert.DeserializeObject<List<placeList>>(data);
                        return response_ssF;
                    }
                }
            }
            catch (Exception ee)
            {
                var ss = ee.Message;
            }
            return null;
        }
        /// <summary>
        /// Starts with "&amp;", so it must follow an existing key=value pair in a query string or
        /// form body, never stand first.
        /// </summary>
        public static string auth_token()
        {
            return "&apisecretkey=" + clsSetting.secretkey_bd + "&clientid=" + clsSetting.clientid_bd;
        }
    }

}

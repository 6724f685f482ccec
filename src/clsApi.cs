/*
 * Sends JSON payloads and GET requests to remote HTTP endpoints and hands back the reply bodies as
 * strings, a typed list or a flag-and-message pair. serializeData_bd and serializeData copy
 * credential fields from clsSetting into the payload and pass it to webResponsePost, which
 * ChangeLoginSession and authenticateApplication also use. Most senders pass their final URL
 * through clsSetting.getServerUrl before the request. chkErrstatus turns a raw reply into a
 * two-item status array that authenticateApplication reduces to its message. The static keys and
 * root URLs are shared by every method in the class.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Contracts;
using Supremes;
using Supremes.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using RestSharp;

namespace torsaTro
{
   public class clsApi
   {
        public static string MyAPIKey = "<MY_API_KEY>";
        public static string clientid_bd = "<CLIENT_ID>";
        public static string apiKey = "<API_KEY>";
        public static string secretKey = "<SECRET_KEY>";
        public static string secretkey_bd = "<CLIENT_SECRET>";
        /// <summary>
        /// Private bearer key, sent in the Authorization header by webResponsePost, PostApijson and
        /// PostApijson2.
        /// </summary>
        private static string ApiKey = "<BEARER_API_KEY>";
        /// <summary>
        /// Roots that route strings are appended to: serializeData uses rootUrl_KPS, while
        /// serializeData_bd and post2 use rootUrl_bd.
        /// </summary>
        public const string rootUrl_KPS = "https://astro.kcservice.example/";
        public const string rootUrl_bd = "https://dev.kcservice.example/";
        public const string appkey = "<APP_KEY>";
        public const string loginCheck = "loginregister/login?makelogEntry=true&returnLang=true";
        public const string devToken = "<DEV_TOKEN>";


        /// <summary>
        /// Writes the user id, secret key and client id only into the first list element, so bd
        /// must hold at least one item or indexing throws. The whole list is then serialized as a
        /// JSON array and posted to rootUrl_bd plus route; for example, route "a/b" posts to
        /// rootUrl_bd + "a/b".
        /// </summary>
        public static string serializeData_bd(string route, List<torsatro> bd)
        {
            bd[0].Userid = clsSetting.userid;
            bd[0].apisecretkey = clsSetting.secretkey_bd;
            bd[0].clientid = clsSetting.clientid_bd;
            var url = rootUrl_bd + route;
            return clsApi.webResponsePost(JsonConvert.SerializeObject(bd), url);
           
        }
        /// <summary>
        /// Overwrites any MyAPIKey value the caller set on tc with the one from clsSetting, then
        /// posts to rootUrl_KPS plus route and returns the raw reply body.
        /// </summary>
        public static string serializeData(string route, bdshort tc)
        {
            tc.MyAPIKey = clsSetting.MyAPIKey;
            var url = rootUrl_KPS + route;
            return clsApi.webResponsePost(JsonConvert.SerializeObject(tc), url);
           
        }
        /// <summary>
        /// Blocks on .Result to fetch and parse the store listing page for this package. It then
        /// walks from the div whose own text holds "Current Version" through its first sibling's
        /// nested first children to read the version. A failed request returns null.
        /// </summary>
        public static string GetAndroidStoreAppVersion()
        {
			string TNDOutput = null;
			try
			{
				using (HttpClient hc = new HttpClient())
				{
					var htmlLoad = hc.GetAsync(clsSetting.getServerUrl("https://play.google.com/store/apps/details?id=" + AppInfo.PackageName + "&hl=en_CA")).Result;
					Document doc = Dcsoup.Parse(htmlLoad.Content.ReadAsStringAsync().Result);
					var element = doc.Select("div:containsOwn(Current Version)");
					TNDOutput = element.Text;
					// If this walk throws, for example when no div matched, the combined text set
					// just above stays as the result.
					TNDOutput = element[0].SiblingElements.First.Children.First.Children.First.Text;
				}
			}
			catch (Exception es)
			{

			}
			return TNDOutput;


		}
        public static string ChangeLoginSession(string Exceptionmessage)
        {
            clsDeviceDetails devDetails = clsGen.getDeviceDetails();
            devDetails.ExceptionMsg = Exceptionmessage;
            devDetails.appKey = appkey;
            DateTime dtLogin = DateTime.Now;
            devDetails.exceptionPage = clsGen.CurrentPage;
            // Rebuilt from its parts so fractional seconds are dropped; 10:15:30.742 becomes
            // 10:15:30. The new value has Unspecified Kind, so Json.NET writes it without a UTC
            // offset.
            devDetails.errorDate = new DateTime(dtLogin.Year, dtLogin.Month, dtLogin.Day, dtLogin.Hour, dtLogin.Minute, dtLogin.Second);
            string url_l = "https://dev.kcservice.example/loginregister/SaveException";
            return clsApi.webResponsePost(JsonConvert.SerializeObject(devDetails), url_l);

        }


        /// <summary>
        /// Sends no Authorization header. A relative url is resolved against BaseAddress, while an
        /// absolute url is used as given. The body is deserialized as a list of torsatro whatever
        /// the status code.
        /// </summary>
        public static async Task<List<torsatro>> post2(string data, string url)
        {
            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(clsSetting.getServerUrl(clsApi.rootUrl_bd));
            var content = new StringContent(data, System.Text.Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(url, content);
            return JsonConvert.DeserializeObject<List<torsatro>>(await response.Content.ReadAsStringAsync());
        }
      
        public static string PostApijson2(string url,string postData, string rooturl = "https://dev.kcservice.example/")
        {
            string result = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(clsSetting.getServerUrl(rooturl + url));
                request.Method = "POST";
                request.ContentType = "application/json";
                byte[] data = System.Text.Encoding.UTF8.GetBytes(postData);

                // ContentLength is the UTF-8 byte count, not the string length; "é" counts as 2.
                request.ContentLength = data.Length;
                request.UserAgent = "AgentValue";
                request.Headers.Add("Authorization", "Bearer " + ApiKey);

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                Stream responseStream = request.GetResponse().GetResponseStream();
                StreamReader sread = new StreamReader(responseStream);
                result = sread.ReadToEnd();
                responseStream.Dispose();
                sread.Dispose();
                return result;
            }
            catch (WebException ex)
            {
                // On an HTTP error status the error body is parsed as JSON and returned as text;
                // if it is not valid JSON the result stays empty. Timeouts and other WebException
                // statuses return "". Exceptions other than WebException propagate to the caller.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    using (var streamReader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        try
                        {
                            result = JsonConvert.DeserializeObject(streamReader.ReadToEnd())?.ToString() ?? "";
                        }
                        catch (JsonReaderException jex)
                        {
                        }
                    }
                }
                else if (ex.Status == WebExceptionStatus.Timeout)
                {
                    result = "";

                }
            }
            return (result);

        }
        /// <summary>
        /// Builds the URL from rooturl plus url and returns the body without checking the status
        /// code.
        /// </summary>
        public static string PostApijson(string url, string postdata, string rooturl = "https://dev.kcservice.example/")
        {
            var client = new RestClient(clsSetting.getServerUrl(rooturl+url));
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/json");
            request.AddParameter("application/json", postdata, ParameterType.RequestBody);
            request.AddHeader("Authorization", "Bearer " + ApiKey);
            IRestResponse response = client.Execute(request);
            return response.Content;
        }


        /// <summary>
        /// Returns [flag, message]. An empty reply gives ["0", ""], and any reply containing
        /// "Exception" gives ["0", "Server Error"]. A null res throws.
        /// </summary>
        public static string[] chkErrstatus(string res)
        {
            string[] status = new string[] { "1", "" };
            if (res == "")
            {
                status[0] = "0";
                return status;
            }
            else if (res.Substring(0, 1) == "{" || res.Contains("Exception"))
            {
                if (!res.Contains("Exception"))
                {
                    // Example: {"Message":"Bad"} yields ["0", "Bad"]. JSON with no Message token
                    // returns the whole reply with the flag still "1".
                    string msg = (string)JObject.Parse(res).SelectToken("Message");
                  
                    if (msg == null)
                    {
                        status[1] = res;
                        return status;
                    }
                    status[1] = msg;


                }
                else
                {
                    status[1] = "Server Error";
                }

                status[0] = "0";
            }
            else
            {
                // A reply that does not start with "{" keeps flag "1", with special characters
                // removed by clsGen.removeSpecialCharacter.
                status[1] = clsGen.removeSpecialCharacter(res);
            }

            return status;
        }
        /// <summary>
        /// Common sender for most methods here: posts postData as a JSON body with the bearer
        /// header and returns the body without checking the status.
        /// </summary>
        public static string webResponsePost(string postData, string url)
        {
            var client = new RestClient(clsSetting.getServerUrl(url));
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "Bearer " + ApiKey);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            IRestResponse response = client.Execute(request);
            return response.Content;
           

        }
        /// <summary>
        /// Posts a key pair made from a fixed key and devToken. Only the message from chkErrstatus
        /// is returned, so the success and failure flag is not passed on.
        /// </summary>
        public static string authenticateApplication()
        {
            dynamic dsData = new Dictionary<string, string>
            { {"apiKey","<AUTH_API_KEY>"},
                {"secretKey",devToken}
            };
            string postData = JsonConvert.SerializeObject(dsData);
            string url = "https://dev.kcservice.example/auth/authapp";
            string res = webResponsePost(postData, url);
            string[] err = chkErrstatus(res);
            if (err[0] == "1")
            {
                return err[1];
            }
            else
            {
                return err[1];
            }
        }

        public static string webResponseGet(string url)
        {
            string result = "";
            try
            {
                var client = new RestClient(clsSetting.getServerUrl(url));
                // Sets the RestSharp client timeout to -1 rather than leaving the default.
                client.Timeout = -1;
                var request = new RestRequest(Method.GET);
                IRestResponse response = client.Execute(request);
                return response.Content;
            }
            catch (WebException ex)
            {
                // A protocol-error response returns its JSON error body as text. A timeout returns
                // the literal "Time Out", and other statuses return "".
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    dynamic errorContent = JsonConvert.DeserializeObject(new StreamReader(ex.Response.GetResponseStream()).ReadToEnd());
                    result = errorContent.ToString();
                }
                else if (ex.Status == WebExceptionStatus.Timeout)
                {
                    return "Time Out";

                }
                return result;
            }


        }


    }
    /// <summary>
    /// Holds a reply as two string properties.
    /// </summary>
    public class clsResponse {

        public string Response { get; set; }
        public string Result { get; set; }
    }
}

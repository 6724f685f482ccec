/*
 * A WebView that holds request strings, post data, a URL and a CCACrypto instance.
 */
using CCA.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace torsaTro.CustomViews
{
    public class PayWebView : WebView
    {
        private string ccaRequest = "";
        public string strEncRequest = "";
        public string PostData;
        public string url;
        CCACrypto ccaCrypto = new CCACrypto();



    }
}

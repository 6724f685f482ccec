/*
 * Fills a horizontal collection view with records fetched once while the page is constructed.
 * data() gets the raw reply from getData_api, which posts the settings' user id, key and client id
 * as JSON, checks it with clsApi.chkErrstatus, and binds it only if it is an array.
 */
using System;
using System.Collections.Generic;
using torsaTro.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class bdList : ContentPage
    {
        public bdList()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because data() assigns to
            // collectionViewListHorizontal.
            data();
        }

        string getData_api(string userid)
        {
            bdUserDetails obj = new bdUserDetails();
            obj.Userid = clsSetting.userid;
            obj.apisecretkey = clsSetting.secretkey_bd;
            obj.clientid = clsSetting.clientid_bd;
            var Url = "https://dev.service.example/" + clsSetting.getAll_bd;
            return clsApi.webResponsePost(JsonConvert.SerializeObject(obj), Url);
        }
        void data()
        {
            List<torsatro> obj = new List<torsatro>();

            string _response = getData_api(clsSetting.userid);
            string[] result = clsApi.chkErrstatus(_response);
            // A status of "0" ends loading and leaves ItemsSource unset.
            if (result[0] == "0") { return; }
            // Any reply not starting with "[" is ignored.
            if (_response.StartsWith("["))
            {
                // The card template binds Name, dob, tob, Phone, Email, Place and Country, so
                // torsatro property names must keep matching them.
                obj = JsonConvert.DeserializeObject<List<torsatro>>(_response);
                collectionViewListHorizontal.ItemsSource = obj;
            }
        }

        private void collectionViewListHorizontal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.CurrentSelection.ToString();
        }
    }
}

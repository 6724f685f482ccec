using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using torsaTro.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace torsaTro.Gen_Classes
{
    /// <summary>
    /// Translation of the app's English texts into clsAppSettings.DefaultLanguage, from the table
    /// languagelst (sent at login, by gen/getFirstRunData, or cached in Preferences "LanguageData").
    /// </summary>
    public class clsLanguage
    {
        public static List<Language> languagelst;
        public static string[] monthnameHindi = new string[] { "जनवरी", "फ़रवरी", "मार्च", "अप्रैल", "मई", "जून", "जुलाई", "अगस्त", "सितंबर", "अक्टूबर", "नवंबर", "दिसंबर" };

        /// <summary>
        /// The text of key in the chosen language; the key itself when the language is English,
        /// no table is loaded or the table has no translation for it.
        /// </summary>
        public static string getLanguageString(string key)
        {
            if (string.IsNullOrEmpty(key) || languagelst == null || clsAppSettings.DefaultLanguage == language.English)
                return key;
            string find = key.Trim();
            Language lng = languagelst.FirstOrDefault(x => x != null && string.Equals(x.English, find, StringComparison.OrdinalIgnoreCase));
            string text = lng == null ? null : lng.getText(clsAppSettings.DefaultLanguage);
            return string.IsNullOrEmpty(text) ? key : text;
        }

        /// <summary>
        /// Day, month name and year, followed by the time unless dateOnly.
        /// </summary>
        public static string getDateofBirthString(string dd, string mm, string yy, string hh, string min, string ss, bool dateOnly)
        {
            return getDateofBirthString(new DateTime(Convert.ToInt32(yy), Convert.ToInt32(mm), Convert.ToInt32(dd), Convert.ToInt32(hh), Convert.ToInt32(min), Convert.ToInt32(ss)), dateOnly);
        }

        public static string getDateofBirthString(DateTime dt, bool dateOnly)
        {
            string date = dt.Day.ToString("00") + " " + getMonthNameString(dt) + " " + dt.Year.ToString();
            if (dateOnly)
                return date;
            return date + "  " + dt.ToString("HH:mm:ss");
        }

        public static string getDayOfWeekNameString(DateTime dt)
        {
            return getLanguageString(dt.DayOfWeek.ToString());
        }

        public static string getMonthNameString(DateTime dt)
        {
            if (clsAppSettings.DefaultLanguage == language.Hindi)
                return monthnameHindi[dt.Month - 1];
            return getLanguageString(clsGen.monthname[dt.Month - 1]);
        }

        /// <summary>
        /// Translates the Label, Span and Button texts under root. An element whose ClassId is "NA"
        /// is left as it is, together with everything inside it.
        /// </summary>
        public void LoadLanguage(Element root)
        {
            if (root == null || root.ClassId == "NA")
                return;
            if (root is Label lbl)
            {
                if (lbl.FormattedText != null)
                {
                    foreach (Span span in lbl.FormattedText.Spans)
                    {
                        if (span.ClassId != "NA")
                            span.Text = getLanguageString(span.Text);
                    }
                }
                else
                    lbl.Text = getLanguageString(lbl.Text);
            }
            else if (root is Button btn)
                btn.Text = getLanguageString(btn.Text);
            foreach (Element child in ((IElementController)root).LogicalChildren.ToList())
                LoadLanguage(child);
        }

        /// <summary>
        /// Loads languagelst: from the server (gen/getFirstRunData, cached in Preferences
        /// "LanguageData") when online, otherwise from the downloaded file clsURLs.langfilepath or
        /// the cached copy.
        /// </summary>
        public void loadLangaugeAsync()
        {
            string lng = "";
            if (clsGen.NetConnected)
            {
                try
                {
                    Dictionary<string, string> res = JsonConvert.DeserializeObject<Dictionary<string, string>>(clsApi.PostApijson("gen/getFirstRunData", JsonConvert.SerializeObject(new clsValidateUser()), "https://dev.astroservice.example/"));
                    lng = res["Language"];
                    Preferences.Set("LanguageData", lng);
                }
                catch (Exception)
                {
                    lng = "";
                }
            }
            if (string.IsNullOrEmpty(lng))
            {
                if (File.Exists(clsURLs.langfilepath))
                    lng = File.ReadAllText(clsURLs.langfilepath);
                else
                    lng = Preferences.Get("LanguageData", "");
            }
            try
            {
                if (!string.IsNullOrEmpty(lng))
                    languagelst = JsonConvert.DeserializeObject<List<Language>>(lng);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// One row of the translation table: the English text (the key) and its translations.
    /// </summary>
    public class Language
    {
        public string English { get; set; }
        public string Hindi { get; set; }
        public string Punjabi { get; set; }
        public string Gujarati { get; set; }
        public string Marathi { get; set; }
        public string Bengali { get; set; }
        public string Oriya { get; set; }
        public string Kannad { get; set; }
        public string Malayalam { get; set; }
        public string Tamil { get; set; }
        public string Telgu { get; set; }
        public string French { get; set; }
        public string German { get; set; }
        public string Dutch { get; set; }
        public string Spanish { get; set; }

        public string getText(language lang)
        {
            switch (lang)
            {
                case language.Hindi: return Hindi;
                case language.Punjabi: return Punjabi;
                case language.Gujarati: return Gujarati;
                case language.Marathi: return Marathi;
                case language.Bengali: return Bengali;
                case language.Oriya: return Oriya;
                case language.Kannad: return Kannad;
                case language.Malayalam: return Malayalam;
                case language.Tamil: return Tamil;
                case language.Telgu: return Telgu;
                case language.French: return French;
                case language.German: return German;
                case language.Dutch: return Dutch;
                case language.Spanish: return Spanish;
                default: return English;
            }
        }
    }
}

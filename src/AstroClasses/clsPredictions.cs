/*
 * Builds astrology readings from a longitude array and fixed tables. The syllable table is
 * expanded once, when the class is loaded, into a static list with rows for both genders. The gem
 * and kaal sarp readings read an array pp where pp[1] is the ascendant and pp[p + 1] holds planet
 * p, and return their results as string grids or JSON for the pages. User-facing text goes through
 * clsLanguage.getLanguageString, and clsAppSettings.DefaultLanguage picks which kaal sarp
 * description is used. The daily forecast is the only server call: it reads its input from
 * Application.Current.Properties and writes its result back there, so the input must be stored
 * before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Xamarin.Forms;

namespace torsaTro.AstroClasses
{
    /// <summary>
    /// Readings computed from the loaded chart (gems, kaal sarp), the name-syllable table of the
    /// nakshatras and the daily numerology forecast.
    /// </summary>
    public class clsPredictions
    {
        #region name syllables
        /// <summary>
        /// Starting syllables of names for the four padas of each nakshatra (Ashwini first).
        /// </summary>
        static readonly string[,] nakSyllables =
        {
            { "Chu", "Che", "Cho", "La" }, { "Li", "Lu", "Le", "Lo" }, { "A", "I", "U", "E" },
            { "O", "Va", "Vi", "Vu" }, { "Ve", "Vo", "Ka", "Ki" }, { "Ku", "Gha", "Ng", "Chha" },
            { "Ke", "Ko", "Ha", "Hi" }, { "Hu", "He", "Ho", "Da" }, { "Di", "Du", "De", "Do" },
            { "Ma", "Mi", "Mu", "Me" }, { "Mo", "Ta", "Ti", "Tu" }, { "Te", "To", "Pa", "Pi" },
            { "Pu", "Sha", "Na", "Tha" }, { "Pe", "Po", "Ra", "Ri" }, { "Ru", "Re", "Ro", "Taa" },
            { "Ti", "Tu", "Te", "To" }, { "Na", "Ni", "Nu", "Ne" }, { "No", "Ya", "Yi", "Yu" },
            { "Ye", "Yo", "Bha", "Bhi" }, { "Bhu", "Dha", "Pha", "Dhha" }, { "Be", "Bo", "Ja", "Ji" },
            { "Khi", "Khu", "Khe", "Kho" }, { "Ga", "Gi", "Gu", "Ge" }, { "Go", "Sa", "Si", "Su" },
            { "Se", "So", "Daa", "Dii" }, { "Du", "Tha", "Jha", "Tra" }, { "De", "Do", "Cha", "Chi" }
        };
        /// <summary>
        /// One row per syllable and gender: nakshatra and sign numbers are 1-based text; the sign
        /// follows from the pada (nine padas to a sign).
        /// </summary>
        public static List<nakbyname> lstNakByNames = getNakByNames();
        /// <summary>
        /// Builds 2 × 27 × 4 = 216 rows, one per gender, nakshatra and pada, so each syllable
        /// appears once for "m" and once for "f".
        /// </summary>
        static List<nakbyname> getNakByNames()
        {
            var lst = new List<nakbyname>();
            // The counter is not reset between genders, so the "m" rows get IDs 1..108 and the "f"
            // rows get 109..216.
            int id = 1;
            foreach (var gender in new[] { "m", "f" })
            {
                for (int nak = 0; nak < 27; nak++)
                {
                    for (int pad = 0; pad < 4; pad++)
                    {
                        // The sign counts padas from Ashwini's first pada, nine to a sign. For
                        // example, nak 2 (Krittika) gives (8 / 9) + 1 = 1 for pad 0 and (9 / 9) +
                        // 1 = 2 for pad 1, so its first pada falls in sign 1 and the other three
                        // in sign 2.
                        lst.Add(new nakbyname
                        {
                            ID = (id++).ToString(),
                            gender = gender,
                            nakshatrano = (nak + 1).ToString(),
                            rashino = ((nak * 4 + pad) / 9 + 1).ToString(),
                            engcharacter = nakSyllables[nak, pad]
                        });
                    }
                }
            }
            return lst;
        }
        #endregion

        #region gems
        /// <summary>
        /// Indexed by the lord's planet number in the order Sun = 1 .. Saturn = 7; slot 0 holds an
        /// empty name.
        /// </summary>
        static readonly string[] gems = { "", "Ruby", "Pearl", "Red Coral", "Emerald", "Yellow Sapphire", "Diamond", "Blue Sapphire" };
        /// <summary>
        /// Gem stones of the lords of the 1st (life stone), 5th (benefic stone) and 9th (lucky
        /// stone) houses, counted by sign from the ascendant (pp[1]). Rows: [0] lord's planet
        /// number, [1] sign of the house (0-based), [2] "stone_purpose".
        /// </summary>
        public static string[,] getGemsPrediction(double[] pp)
        {
            // Integer division of the normalised longitude by 30 gives the 0-based sign; for
            // example, 95.5° gives 3.
            int ascSign = (int)(clsAstroCalc.norm(pp[1]) / 30.0);
            // Houses 1, 5 and 9 map in the same order to the three purposes below and to rows 0..2
            // of the result.
            int[] houses = { 1, 5, 9 };
            string[] purpose = { "health, long life and self confidence", "intelligence, children and good deeds", "luck, fortune and prosperity" };
            string[,] res = new string[3, 3];
            for (int i = 0; i < 3; i++)
            {
                // House n is n - 1 signs on from the ascendant's sign, wrapping at 12. For
                // example, with ascSign 10 the 9th house is (10 + 8) % 12 = 6.
                int sign = (ascSign + houses[i] - 1) % 12;
                // The lord is read from the sign, so two houses whose signs share a lord give the
                // same planet and gem.
                int lord = clsAstroCalc.SignLords[sign];
                res[i, 0] = lord.ToString();
                res[i, 1] = sign.ToString();
                // The translated gem name and purpose are joined with "_" so the caller can split
                // the two parts apart.
                res[i, 2] = clsLanguage.getLanguageString(gems[lord]) + "_" + clsLanguage.getLanguageString(purpose[i]);
            }
            return res;
        }
        #endregion

        #region kaal sarp
        /// <summary>
        /// The twelve kaal sarp yogas by the houses of Rahu and Ketu.
        /// </summary>
        static readonly List<kaalsarpprediction> lstKaalsarp = new List<kaalsarpprediction>
        {
            new kaalsarpprediction { rahuhosue = 1, ketuhouse = 7, kaalsarpname = "Anant",
                descriptioengn = "Rahu in the 1st and Ketu in the 7th house: struggles in health, personality and married life; success comes after hard work.",
                descriptiohin = "लग्न में राहु और सप्तम में केतु: स्वास्थ्य, व्यक्तित्व और वैवाहिक जीवन में संघर्ष; परिश्रम के बाद सफलता मिलती है।",
                descriptioemar = "लग्नात राहू आणि सप्तमात केतू: आरोग्य, व्यक्तिमत्त्व आणि वैवाहिक जीवनात संघर्ष; परिश्रमानंतर यश मिळते." },
            new kaalsarpprediction { rahuhosue = 2, ketuhouse = 8, kaalsarpname = "Kulik",
                descriptioengn = "Rahu in the 2nd and Ketu in the 8th house: troubles with wealth, family and speech; health needs care.",
                descriptiohin = "द्वितीय में राहु और अष्टम में केतु: धन, परिवार और वाणी से जुड़ी परेशानियाँ; स्वास्थ्य का ध्यान रखें।",
                descriptioemar = "द्वितीयात राहू आणि अष्टमात केतू: धन, कुटुंब आणि वाणी संबंधी अडचणी; आरोग्याची काळजी घ्या." },
            new kaalsarpprediction { rahuhosue = 3, ketuhouse = 9, kaalsarpname = "Vasuki",
                descriptioengn = "Rahu in the 3rd and Ketu in the 9th house: obstacles from siblings and in travel; luck comes late.",
                descriptiohin = "तृतीय में राहु और नवम में केतु: भाई-बहनों और यात्राओं में बाधाएँ; भाग्य देर से साथ देता है।",
                descriptioemar = "तृतीयात राहू आणि नवमात केतू: भावंडे आणि प्रवासात अडथळे; भाग्य उशिरा साथ देते." },
            new kaalsarpprediction { rahuhosue = 4, ketuhouse = 10, kaalsarpname = "Shankhpal",
                descriptioengn = "Rahu in the 4th and Ketu in the 10th house: worries about home, mother, property and career.",
                descriptiohin = "चतुर्थ में राहु और दशम में केतु: घर, माता, संपत्ति और व्यवसाय को लेकर चिंता।",
                descriptioemar = "चतुर्थात राहू आणि दशमात केतू: घर, आई, मालमत्ता आणि व्यवसायाची चिंता." },
            new kaalsarpprediction { rahuhosue = 5, ketuhouse = 11, kaalsarpname = "Padma",
                descriptioengn = "Rahu in the 5th and Ketu in the 11th house: concerns about children, education and gains; trust friends with care.",
                descriptiohin = "पंचम में राहु और एकादश में केतु: संतान, शिक्षा और लाभ से जुड़ी चिंताएँ; मित्रों पर भरोसा सोच-समझकर करें।",
                descriptioemar = "पंचमात राहू आणि एकादशात केतू: संतती, शिक्षण आणि लाभाविषयी चिंता; मित्रांवर विचारपूर्वक विश्वास ठेवा." },
            new kaalsarpprediction { rahuhosue = 6, ketuhouse = 12, kaalsarpname = "Mahapadma",
                descriptioengn = "Rahu in the 6th and Ketu in the 12th house: trouble from enemies, debts and disease; expenses rise.",
                descriptiohin = "षष्ठ में राहु और द्वादश में केतु: शत्रु, ऋण और रोग से परेशानी; खर्च बढ़ते हैं।",
                descriptioemar = "षष्ठात राहू आणि द्वादशात केतू: शत्रू, कर्ज आणि रोगांचा त्रास; खर्च वाढतात." },
            new kaalsarpprediction { rahuhosue = 7, ketuhouse = 1, kaalsarpname = "Takshak",
                descriptioengn = "Rahu in the 7th and Ketu in the 1st house: difficulties in marriage and partnerships.",
                descriptiohin = "सप्तम में राहु और लग्न में केतु: विवाह और साझेदारी में कठिनाइयाँ।",
                descriptioemar = "सप्तमात राहू आणि लग्नात केतू: विवाह आणि भागीदारीत अडचणी." },
            new kaalsarpprediction { rahuhosue = 8, ketuhouse = 2, kaalsarpname = "Karkotak",
                descriptioengn = "Rahu in the 8th and Ketu in the 2nd house: sudden losses, disputes over inheritance and harsh speech.",
                descriptiohin = "अष्टम में राहु और द्वितीय में केतु: अचानक हानि, पैतृक संपत्ति के विवाद और कटु वाणी।",
                descriptioemar = "अष्टमात राहू आणि द्वितीयात केतू: अचानक नुकसान, वडिलोपार्जित मालमत्तेचे वाद आणि कटू वाणी." },
            new kaalsarpprediction { rahuhosue = 9, ketuhouse = 3, kaalsarpname = "Shankhachood",
                descriptioengn = "Rahu in the 9th and Ketu in the 3rd house: obstacles in fortune, religion and relations with the father.",
                descriptiohin = "नवम में राहु और तृतीय में केतु: भाग्य, धर्म और पिता से संबंधों में बाधाएँ।",
                descriptioemar = "नवमात राहू आणि तृतीयात केतू: भाग्य, धर्म आणि वडिलांशी संबंधांत अडथळे." },
            new kaalsarpprediction { rahuhosue = 10, ketuhouse = 4, kaalsarpname = "Ghatak",
                descriptioengn = "Rahu in the 10th and Ketu in the 4th house: ups and downs in career and position, unrest at home.",
                descriptiohin = "दशम में राहु और चतुर्थ में केतु: व्यवसाय और पद में उतार-चढ़ाव, घर में अशांति।",
                descriptioemar = "दशमात राहू आणि चतुर्थात केतू: व्यवसाय आणि पदात चढउतार, घरात अशांतता." },
            new kaalsarpprediction { rahuhosue = 11, ketuhouse = 5, kaalsarpname = "Vishdhar",
                descriptioengn = "Rahu in the 11th and Ketu in the 5th house: irregular gains, worries about children and elder siblings.",
                descriptiohin = "एकादश में राहु और पंचम में केतु: अनियमित लाभ, संतान और बड़े भाई-बहनों की चिंता।",
                descriptioemar = "एकादशात राहू आणि पंचमात केतू: अनियमित लाभ, संतती आणि मोठ्या भावंडांची चिंता." },
            new kaalsarpprediction { rahuhosue = 12, ketuhouse = 6, kaalsarpname = "Sheshnag",
                descriptioengn = "Rahu in the 12th and Ketu in the 6th house: heavy expenses, hidden enemies, poor sleep and travel abroad.",
                descriptiohin = "द्वादश में राहु और षष्ठ में केतु: अधिक खर्च, गुप्त शत्रु, नींद की समस्या और विदेश यात्रा।",
                descriptioemar = "द्वादशात राहू आणि षष्ठात केतू: जास्त खर्च, गुप्त शत्रू, झोपेच्या तक्रारी आणि परदेश प्रवास." }
        };
        /// <summary>
        /// Kaal sarp dosh: present when Sun..Saturn all stand on one side of the Rahu-Ketu axis.
        /// "PlanetPosition" = JSON string[9,4] of Rahu and the planets in the order met from Rahu
        /// along the zodiac (sign index, planet number, "DD:MM:SS" in sign, distance from Rahu);
        /// "Dosh" and "DoshGridHeading" texts; "Prediction" = JSON [yoga name, reading] only when
        /// the dosh is present (the yoga is named by Rahu's house from the ascendant).
        /// </summary>
        public Dictionary<string, string> getKaalSarp(double[] pp)
        {
            var dict = new Dictionary<string, string>();
            // Rahu is planet 8, so its longitude is at pp[9].
            double rahu = clsAstroCalc.norm(pp[9]);
            // Planets Sun..Ketu (1..9) with their distance from Rahu along the zodiac.
            var order = Enumerable.Range(1, 9).Select(p => new { pl = p, lng = clsAstroCalc.norm(pp[p + 1]), dist = clsAstroCalc.norm(pp[p + 1] - rahu) })
                .OrderBy(x => x.pl == 8 ? -1 : x.dist).ToList();
            // Rows follow the sorted order. Rahu's key of -1 puts it first even ahead of a planet
            // at distance 0; the others follow by increasing distance from Rahu, so Ketu, about
            // 180° away, sits partway down the list.
            string[,] pos = new string[9, 4];
            for (int i = 0; i < 9; i++)
            {
                // 0-based sign of the planet's own longitude, not of its distance from Rahu.
                pos[i, 0] = ((int)(order[i].lng / 30.0)).ToString();
                pos[i, 1] = order[i].pl.ToString();
                pos[i, 2] = clsAstroCalc.getDMS(order[i].lng);
                // The distance is rounded to whole degrees. Rahu is shown as 0°, since it is the
                // reference point.
                pos[i, 3] = order[i].pl == 8 ? "0°" : ((int)Math.Round(order[i].dist)).ToString() + "°";
            }
            dict.Add("PlanetPosition", JsonConvert.SerializeObject(pos));
            dict.Add("DoshGridHeading", clsLanguage.getLanguageString("Planets from Rahu to Ketu"));

            // Only Sun..Saturn (1..7) decide the dosh; the nodes themselves are left out.
            var seven = order.Where(x => x.pl <= 7).ToList();
            // A distance below 180 means the planet lies on the half of the zodiac running forward
            // from Rahu. For example, with Rahu at 100°, a Sun at 150° has distance 50 and a
            // Saturn at 300° has distance 200, so the planets are split and there is no dosh. A
            // planet at exactly 180° passes neither test, which also means no dosh.
            bool present = seven.All(x => x.dist < 180) || seven.All(x => x.dist > 180);
            if (present)
            {
                int ascSign = (int)(clsAstroCalc.norm(pp[1]) / 30.0);
                // Rahu's house is counted whole-sign from the ascendant, with +12 keeping the
                // difference positive. For example, Rahu at 200° (sign 6) with ascSign 9 gives (6
                // - 9 + 12) % 12 + 1 = 10, which selects Ghatak.
                int rahuHouse = (((int)(rahu / 30.0) - ascSign + 12) % 12) + 1;
                // When both signs lie in 0..11, rahuHouse falls in 1..12, and the table has one
                // row for each of those houses, so First finds a match.
                var ks = lstKaalsarp.First(x => x.rahuhosue == rahuHouse);
                string name = clsLanguage.getLanguageString(ks.kaalsarpname) + " " + clsLanguage.getLanguageString("Kaal Sarp Dosh");
                // Hindi and Marathi get their own texts; every other language falls back to the
                // English description.
                string text = clsAppSettings.DefaultLanguage == language.Hindi ? ks.descriptiohin :
                              clsAppSettings.DefaultLanguage == language.Marathi ? ks.descriptioemar : ks.descriptioengn;
                dict.Add("Dosh", name + " " + clsLanguage.getLanguageString("is present in the chart"));
                // This key is added only in the present case, so readers of the dictionary must
                // check for it before use.
                dict.Add("Prediction", JsonConvert.SerializeObject(new[] { name, text }));
            }
            else
            {
                // When there is no dosh, the result holds only PlanetPosition, DoshGridHeading and
                // Dosh.
                dict.Add("Dosh", clsLanguage.getLanguageString("Kaal Sarp Dosh is not present in the chart"));
            }
            return dict;
        }
        #endregion

        #region daily prediction
        /// <summary>
        /// Fetches the numerology forecast of Properties["NumerologyInput"] (JSON string[]: [0]
        /// today, [1] this month, [2] this year, [3] tomorrow) into Properties["DailyPrediction"].
        /// </summary>
        public static void getDailyPredictionres()
        {
            // Properties["NumerologyInput"] must already hold a bdshort. A missing key makes the
            // indexer throw, and a value of another type makes the cast fail.
            bdshort bd = (bdshort)Application.Current.Properties["NumerologyInput"];
            // The selected language index is sent as a query parameter, so the server returns the
            // forecast in that language.
            string res = clsApi.serializeData("numero/getDailyPrediction?lang=" + clsGen.getselectLangIndex().ToString(), bd);
            // A status[0] of "1" means success, with the payload in status[1]. On any other status
            // Properties is left unchanged, so an earlier forecast stays in place.
            string[] status = clsApi.chkErrstatus(res);
            if (status[0] == "1")
                Application.Current.Properties["DailyPrediction"] = status[1];
        }
        #endregion
    }
}

using System;
using System.Linq;
using torsaTro.Models;
using Xamarin.Forms;

namespace torsaTro.Gen_Classes
{
    /// <summary>
    /// Numerology arithmetic: digit totals, name numbers and the friendship of the numbers 1..9
    /// (1 Sun, 2 Moon, 3 Jupiter, 4 Rahu, 5 Mercury, 6 Venus, 7 Ketu, 8 Saturn, 9 Mars, friends
    /// and enemies as their planets are), and the fetch of the numerology readings.
    /// </summary>
    public class clsNumerology
    {
        static readonly string[] friendlyNums = { "", "1,2,3,9", "1,2,5", "1,2,3,9", "4,5,6,8", "1,5,6", "5,6,8", "1,2,3,7,9", "4,5,6,8", "1,2,3,7,9" };
        static readonly string[] unfriendlyNums = { "", "6,8", "", "5,6", "1,2,9", "2", "1,2", "5", "1,2,9", "5" };
        //                                  A  B  C  D  E  F  G  H  I  J  K  L  M  N  O  P  Q  R  S  T  U  V  W  X  Y  Z
        static readonly int[] chaldean = { 1, 2, 3, 4, 5, 8, 3, 5, 1, 1, 2, 3, 4, 5, 7, 8, 1, 2, 3, 4, 6, 6, 6, 5, 1, 7 };

        /// <summary>
        /// Sum of the digits of the text (other characters skipped), reduced digit by digit to
        /// 1..9; 0 when there are no digits. "15081990" gives 1+5+8+1+9+9 = 33, then 6.
        /// </summary>
        public static int calNumberTotal(string digits)
        {
            int total = (digits ?? "").Where(char.IsDigit).Sum(c => c - '0');
            while (total > 9)
                total = total.ToString().Sum(c => c - '0');
            return total;
        }
        /// <summary>
        /// Numbers friendly to no, as "a,b,c".
        /// </summary>
        public static string getFriendlyNums(int no)
        {
            return friendlyNums[calNumberTotal(no.ToString())];
        }
        /// <summary>
        /// Numbers unfriendly to no, as "a,b".
        /// </summary>
        public static string getUNFriendlyNums(int no)
        {
            return unfriendlyNums[calNumberTotal(no.ToString())];
        }
        /// <summary>
        /// Name number 1..9 as text: the letter values (Chaldean, or Pythagorean 1..9 in
        /// sequence) summed and reduced. Y is a letter like any other in this total, so
        /// yAsVowel (which sorts Y for the vowel and consonant numbers) leaves it unchanged.
        /// </summary>
        public static string getNameNum(string name, bool chaldeanValues, bool yAsVowel)
        {
            int total = 0;
            foreach (char ch in (name ?? "").ToUpperInvariant())
            {
                if (ch < 'A' || ch > 'Z')
                    continue;
                int idx = ch - 'A';
                total += chaldeanValues ? chaldean[idx] : idx % 9 + 1;
            }
            return calNumberTotal(total.ToString()).ToString();
        }
        /// <summary>
        /// Fetches the numerology readings of Properties["NumerologyInput"] (JSON array of
        /// clsnumprediction) into Properties["Prediction"].
        /// </summary>
        public static void getnumPRedictionres()
        {
            bdshort bd = (bdshort)Application.Current.Properties["NumerologyInput"];
            string res = clsApi.serializeData("numero/getnumPrediction?lang=" + clsGen.getselectLangIndex().ToString(), bd);
            string[] status = clsApi.chkErrstatus(res);
            if (status[0] == "1")
                Application.Current.Properties["Prediction"] = status[1];
        }
    }
}

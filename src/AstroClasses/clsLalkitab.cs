namespace torsaTro.AstroClasses
{
    /// <summary>
    /// Lal Kitab tables. Lal Kitab fixes the signs to the houses (house 1 = Aries ... house 12 =
    /// Pisces), so every table is indexed by house-1 and holds planet numbers (1 Sun, 2 Moon,
    /// 3 Mars, 4 Mercury, 5 Jupiter, 6 Venus, 7 Saturn, 8 Rahu, 9 Ketu).
    /// </summary>
    public class clsLalkitab
    {
        /// <summary>
        /// Owner (lord) of each house.
        /// </summary>
        public static int[][] arrrashiMalikGrah =
        {
            new[] { 3 }, new[] { 6 }, new[] { 4 }, new[] { 2 }, new[] { 1 }, new[] { 4 },
            new[] { 6 }, new[] { 3 }, new[] { 5 }, new[] { 7 }, new[] { 7 }, new[] { 5 }
        };
        /// <summary>
        /// Planets whose permanent house (pakka ghar) each house is.
        /// </summary>
        public static int[][] arrGrahPakkeGhar =
        {
            new[] { 1 }, new[] { 5 }, new[] { 3 }, new[] { 2 }, new[] { 5 }, new[] { 9 },
            new[] { 6, 4 }, new[] { 3, 7 }, new[] { 5 }, new[] { 7 }, new[] { 5 }, new[] { 8, 5 }
        };
        /// <summary>
        /// Planets exalted in each house.
        /// </summary>
        public static int[][] arrrashiucchGrah =
        {
            new[] { 1 }, new[] { 2 }, new[] { 8 }, new[] { 5 }, new int[] { }, new[] { 4, 8 },
            new[] { 7 }, new int[] { }, new[] { 9 }, new[] { 3 }, new int[] { }, new[] { 6, 9 }
        };
        /// <summary>
        /// Planets debilitated in each house.
        /// </summary>
        public static int[][] arrrashineechGrah =
        {
            new[] { 7 }, new int[] { }, new[] { 9 }, new[] { 3 }, new int[] { }, new[] { 6, 9 },
            new[] { 1 }, new[] { 2, 8 }, new[] { 8 }, new[] { 5 }, new int[] { }, new[] { 4 }
        };
        /// <summary>
        /// The planet that wakes the fortune (kismat) of each house.
        /// </summary>
        public static int[] arrKismat = { 3, 2, 4, 2, 1, 9, 6, 2, 5, 7, 5, 8 };
    }
}

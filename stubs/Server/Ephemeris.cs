// Stand-in for the app's backend servers: the one ephemeris every astrology route uses. Simple
// formulas only: Keplerian mean elements (J2000 with linear rates, no inclination) for the
// planets, a six-term Moon, the mean or true lunar node, ascendant from local sidereal time and
// latitude, Porphyry-style house cusps, a linear ayanamsa. Good to about a degree; deterministic.
namespace torsaTro.Server
{
    static class Ephemeris
    {
        const double Rad = Math.PI / 180;

        public static double Norm(double d) { d %= 360; return d < 0 ? d + 360 : d; }

        /// <summary>Signed difference a-b in (-180, 180].</summary>
        public static double Diff(double a, double b) { double d = Norm(a - b); return d > 180 ? d - 360 : d; }

        public static double JulianDay(int y, int m, int d, double hourUT)
        {
            if (m <= 2) { y -= 1; m += 12; }
            int a = y / 100, b = 2 - a + a / 4;
            return Math.Floor(365.25 * (y + 4716)) + Math.Floor(30.6001 * (m + 1)) + d + b - 1524.5 + hourUT / 24.0;
        }

        public static DateTime FromJd(double jd)
        {
            double z = Math.Floor(jd + 0.5), f = jd + 0.5 - z, a = z;
            if (z >= 2299161) { double al = Math.Floor((z - 1867216.25) / 36524.25); a = z + 1 + al - Math.Floor(al / 4); }
            double b = a + 1524, c = Math.Floor((b - 122.1) / 365.25), dd = Math.Floor(365.25 * c), e = Math.Floor((b - dd) / 30.6001);
            int day = (int)(b - dd - Math.Floor(30.6001 * e));
            int month = (int)(e < 14 ? e - 1 : e - 13);
            int year = (int)(month > 2 ? c - 4716 : c - 4715);
            return new DateTime(year, month, day).AddDays(f);
        }

        /// <summary>Julian day (UT) of a local clock time given the zone and any war/summer-time
        /// hours the clock was ahead.</summary>
        public static double JdLocal(DateTime local, double zoneHours, double warHours = 0) =>
            JulianDay(local.Year, local.Month, local.Day, local.TimeOfDay.TotalHours - zoneHours - warHours);

        /// <summary>Local clock time of a Julian day (UT) in a zone.</summary>
        public static DateTime LocalOf(double jd, double zoneHours)
        {
            var t = FromJd(jd + zoneHours / 24.0);
            return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second);
        }

        // Mean elements at J2000 and rates per Julian century: a, e, L, longitude of perihelion.
        static readonly double[,] El =
        {
            { 0.38709927, 0.20563593, 252.25032350, 149472.67411175, 77.45779628, 0.16047689 },   // Mercury
            { 0.72333566, 0.00677672, 181.97909950, 58517.81538729, 131.60246718, 0.00268329 },   // Venus
            { 1.00000261, 0.01671123, 100.46457166, 35999.37244981, 102.93768193, 0.32327364 },   // Earth-Moon
            { 1.52371034, 0.09339410, -4.55343205, 19140.30268499, -23.94362959, 0.44441088 },    // Mars
            { 5.20288700, 0.04838624, 34.39644051, 3034.74612775, 14.72847983, 0.21252668 },      // Jupiter
            { 9.53667594, 0.05386179, 49.95424423, 1222.49362201, 92.59887831, -0.41897216 },     // Saturn
            { 19.18916464, 0.04725744, 313.23810451, 428.48202785, 170.95427630, 0.40805281 },    // Uranus
            { 30.06992276, 0.00859048, -55.12002969, 218.45945325, 44.96476227, -0.32241464 },    // Neptune
            { 39.48211675, 0.24882730, 238.92903833, 145.20780515, 224.06891629, -0.04062942 },   // Pluto
        };

        static void Helio(int i, double T, out double lon, out double r)
        {
            double a = El[i, 0], e = El[i, 1], L = El[i, 2] + El[i, 3] * T, w = El[i, 4] + El[i, 5] * T;
            double M = Norm(L - w) * Rad, E = M;
            for (int k = 0; k < 8; k++) E = E - (E - e * Math.Sin(E) - M) / (1 - e * Math.Cos(E));
            double v = 2 * Math.Atan2(Math.Sqrt(1 + e) * Math.Sin(E / 2), Math.Sqrt(1 - e) * Math.Cos(E / 2));
            lon = Norm(v / Rad + w);
            r = a * (1 - e * Math.Cos(E));
        }

        /// <summary>Tropical (of date) longitudes by the app's planet index: 1 Sun, 2 Moon, 3 Mars,
        /// 4 Mercury, 5 Jupiter, 6 Venus, 7 Saturn, 8 Rahu, 9 Ketu, 10 Uranus, 11 Neptune,
        /// 12 Pluto. Index 0 (the ascendant) is left 0.</summary>
        public static double[] Tropical(double jd, bool trueNode)
        {
            double T = (jd - 2451545.0) / 36525.0;
            double prec = 1.3969713 * T; // J2000 ecliptic -> equinox of date
            var res = new double[13];
            Helio(2, T, out double le, out double re);
            double Geo(int i)
            {
                Helio(i, T, out double lp, out double rp);
                double x = rp * Math.Cos(lp * Rad) - re * Math.Cos(le * Rad);
                double y = rp * Math.Sin(lp * Rad) - re * Math.Sin(le * Rad);
                return Norm(Math.Atan2(y, x) / Rad + prec);
            }
            res[1] = Norm(le + 180 + prec);
            res[3] = Geo(3); res[4] = Geo(0); res[5] = Geo(4); res[6] = Geo(1); res[7] = Geo(5);
            res[10] = Geo(6); res[11] = Geo(7); res[12] = Geo(8);

            double Lm = 218.3164477 + 481267.88123421 * T, D = (297.8501921 + 445267.1114034 * T) * Rad;
            double Ms = (357.5291092 + 35999.0502909 * T) * Rad, Mm = (134.9633964 + 477198.8675055 * T) * Rad;
            double F = (93.2720950 + 483202.0175233 * T) * Rad;
            res[2] = Norm(Lm + 6.288774 * Math.Sin(Mm) + 1.274027 * Math.Sin(2 * D - Mm) + 0.658314 * Math.Sin(2 * D)
                          + 0.213618 * Math.Sin(2 * Mm) - 0.185116 * Math.Sin(Ms) - 0.114332 * Math.Sin(2 * F));
            double node = 125.04452 - 1934.136261 * T;
            if (trueNode)
                node += -1.4979 * Math.Sin(2 * (D - F)) - 0.1500 * Math.Sin(Ms) - 0.1226 * Math.Sin(2 * D)
                        + 0.1176 * Math.Sin(2 * F) - 0.0801 * Math.Sin(2 * (Mm - F));
            res[8] = Norm(node);
            res[9] = Norm(node + 180);
            return res;
        }

        public static double Obliquity(double jd) => 23.4392911 - 0.0130042 * (jd - 2451545.0) / 36525.0;

        /// <summary>Local sidereal time in degrees (east longitude positive).</summary>
        public static double Lst(double jd, double lonEast)
        {
            double d = jd - 2451545.0, T = d / 36525.0;
            return Norm(280.46061837 + 360.98564736629 * d + 0.000387933 * T * T + lonEast);
        }

        /// <summary>Tropical ascendant from local sidereal time and latitude.</summary>
        public static double Ascendant(double jd, double lat, double lonEast)
        {
            double th = Lst(jd, lonEast) * Rad, eps = Obliquity(jd) * Rad;
            double phi = Math.Max(-66.0, Math.Min(66.0, lat)) * Rad;
            return Norm(Math.Atan2(Math.Cos(th), -(Math.Sin(eps) * Math.Tan(phi) + Math.Cos(eps) * Math.Sin(th))) / Rad);
        }

        public static double Midheaven(double jd, double lonEast)
        {
            double th = Lst(jd, lonEast) * Rad, eps = Obliquity(jd) * Rad;
            return Norm(Math.Atan2(Math.Sin(th), Math.Cos(th) * Math.Cos(eps)) / Rad);
        }

        /// <summary>Ayanamsa in degrees for the app's Ayanamsa enum value (256 NC Lahiri,
        /// 257 BV Raman, 258 KP, 259 KP II, 260 Sayan, 261 Sri Sanatan, 262 Manu, 263 SPS).</summary>
        public static double Ayanamsa(double jd, int kind)
        {
            double lahiri = 23.85306 + 1.396971 * (jd - 2451545.0) / 36525.0;
            switch (kind)
            {
                case 257: return lahiri - 1.4467;
                case 258: return lahiri - 0.1003;
                case 259: return lahiri - 0.0900;
                case 260: return 0;
                case 261: return lahiri - 0.3500;
                case 262: return lahiri + 0.4600;
                case 263: return lahiri + 0.0500;
                default: return lahiri;
            }
        }

        /// <summary>Sun's declination and the equation of time (minutes) at a Julian day.</summary>
        static void SunEq(double jd, out double decl, out double eqMin)
        {
            double n = jd - 2451545.0;
            double L = Norm(280.460 + 0.9856474 * n), g = Norm(357.528 + 0.9856003 * n) * Rad;
            double lam = (L + 1.915 * Math.Sin(g) + 0.020 * Math.Sin(2 * g)) * Rad, eps = Obliquity(jd) * Rad;
            decl = Math.Asin(Math.Sin(eps) * Math.Sin(lam)) / Rad;
            double ra = Norm(Math.Atan2(Math.Cos(eps) * Math.Sin(lam), Math.Cos(lam)) / Rad);
            eqMin = 4 * Diff(L, ra);
        }

        /// <summary>Local clock sunrise and sunset of a civil date (hours); for polar day or
        /// night 6:00 and 18:00 are used.</summary>
        public static void SunRiseSet(DateTime date, double lat, double lonEast, double zone, out DateTime rise, out DateTime set)
        {
            double jdNoon = JulianDay(date.Year, date.Month, date.Day, 12 - zone);
            SunEq(jdNoon, out double decl, out double eq);
            double noon = 12 + zone - lonEast / 15.0 - eq / 60.0;
            double cosH = (Math.Sin(-0.833 * Rad) - Math.Sin(lat * Rad) * Math.Sin(decl * Rad)) / (Math.Cos(lat * Rad) * Math.Cos(decl * Rad));
            double h = cosH <= -1 || cosH >= 1 ? 6 : Math.Acos(cosH) / Rad / 15.0;
            rise = date.Date.AddHours(noon - h);
            set = date.Date.AddHours(noon + h);
            rise = rise.AddTicks(-(rise.Ticks % TimeSpan.TicksPerSecond));
            set = set.AddTicks(-(set.Ticks % TimeSpan.TicksPerSecond));
        }
    }
}

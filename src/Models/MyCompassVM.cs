/*
 * Turns Xamarin.Essentials compass readings into bindable text and colour for a compass page.
 * StartCommand subscribes Compass_ReadingChange and starts the sensor. Each reading goes through
 * the Heading setter, which calls CalculateDirection and pushes the four results into LblText,
 * Directions, Signify and SignifyColor, and each of those raises PropertyChanged. StopCommand
 * unsubscribes and stops the sensor. Start must run before any values appear, and until then the
 * text properties stay null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.ComponentModel;
using torsaTro.Gen_Classes;

namespace torsaTro.Models
{
    public partial class MyCompassVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for Heading, LblText and Directions. They change only through their
        /// setters, so every change raises PropertyChanged.
        /// </summary>
        double _Heading;
        string _lbltext;
        string _direction;

        /// <summary>
        /// Builds the commands the compass pages start and stop the readings with.
        /// </summary>
        public MyCompassVM()
        {
            // Both commands are built once here and exposed through get-only properties, so
            // bindings see the same Command instances for the object's life.
            StartCommand = new Command(Start);
            StopCommand = new Command(Stop);
        }
        void Start(object obj)
        {
            // This guard keeps a second Start from adding the handler again, which would deliver
            // each reading twice.
            if (Compass.IsMonitoring)
                return;

            // Turn on compass
            Compass.ReadingChanged += Compass_ReadingChange;
            // If the device has no compass, the exception is swallowed, so the command returns
            // quietly and no heading ever arrives.
            try
            {
                Compass.Start(SensorSpeed.UI, true);
            }
            catch (FeatureNotSupportedException)
            {
                // Feature not supported on device
            }
        }
        /// <summary>
        /// Runs on each sensor reading. Assigning Heading sets off the whole recompute-and-notify
        /// chain.
        /// </summary>
        private void Compass_ReadingChange(object sender, CompassChangedEventArgs e)
        {
            Heading = e.Reading.HeadingMagneticNorth;
        }
        void Stop(object obj)
        {
            // Mirrors Start's guard: if the sensor isn't running, there is nothing to unsubscribe
            // or stop.
            if (!Compass.IsMonitoring)
                return;

            // Turn off compass
            Compass.ReadingChanged -= Compass_ReadingChange;
            Compass.Stop();
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public double Heading
        {

            get
            {
                return _Heading;
            }
            set
            {
                // The stored value is the negated reading, so 100 becomes -100. CalculateDirection
                // takes Math.Abs, so the labels still show 100°, while the getter and any binding
                // to Heading see -100.
                _Heading = -value;
                // The result order is fixed: [0] is the degree label, [1] the direction name, [2]
                // the meaning text and [3] a hex colour string that Color.FromHex parses below.
                // The four setters depend on that order.
                string[] arrdirection = CalculateDirection(_Heading);
                LblText = arrdirection[0];
                Directions =arrdirection[1];
                Signify = arrdirection[2];
                SignifyColor = Color.FromHex(arrdirection[3]);
                OnPropertyChanged(nameof(Heading));
                
            }
        }
        public Color SignifyColor
        {
            get{            
            return _signifyColor;
            }
            set
            {
                _signifyColor = value;
            OnPropertyChanged(nameof(SignifyColor));
            }
        }


        public string LblText
        {
            get
            {
                return _lbltext;
            }
            set
            {
                _lbltext = value;
                OnPropertyChanged(nameof(LblText));
            }
        }
        public string Directions
        {
            get
            {
                return _direction;
            }
            set
            {
                _direction = value;
                OnPropertyChanged(nameof(Directions));
            }
        }
        string _Signify;
        public string Signify
        {
            get
            {
                return _Signify;
            }
            set
            {
                _Signify = value;
                OnPropertyChanged(nameof(Signify));
            }

        }
        /// <summary>
        /// Calculate Direction and return array of string one with numeric value , second direction value
        /// next signify value and last signify color value as string 
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        private string[] CalculateDirection(double degree)
        {

            // The four tables run in parallel with 16 entries each and are indexed by the same
            // compass sector. Adding or removing an entry in one means changing all four.
            string[] arrdirstring = new string[] { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
            string[] arrdirectionvalue = new string[] { "North", "North North East", "North East", "East North East", "East", "East South East"
                , "South East"
        , "South South East", "South", "South South West", "South West", "West South West", "West", "West North West", "North West", "North North West" };
            string[] arrsignify = new string[] { "Money, Opportunities", "Health, Immunity", "Clarity, Mind", "Recreation, Fun",
                "Social Associations", "Anxiety, Churnning", "Fire, Cash Liqiudity", "Power, Confidence", "Relaxation, Fame", "Expenditure, Disposal"
        ,"Relationship Skills", "Education, Savings","Gain, Profits", "Depression, Detoxify", "Support Banking","Sex Attraction"};

            string[] arrcolor = new string[] { "#00b8e6", "#00b8e6", "#00b8e6", "#2eb82e", "#2eb82e", "#2eb82e", "#ff1a1a", "#ff1a1a", "#ff1a1a", "#ffd480"
                , "#ffd480", "#ffffff", "#ffffff", "#ffffff", "#ffffff","#00b8e6" };
            // Math.Abs undoes the negation done in the Heading setter. Convert.ToInt32 rounds to
            // the nearest whole degree with halves to even, so 100.6 gives 101 and 100.5 gives
            // 100, and the sector is picked from this rounded value.
            var intval = Convert.ToInt32(Math.Abs(degree));
            // Sectors are 22.5° wide and centred on each direction, so the first one wraps round
            // north, from 348.75 to 11.25.
            double limitStart = 348.75;
            double limitValue = limitStart;
            int index = 0;
            string[] strSign = new string[4];

            // Each pass moves the window [limitStart, limitValue) one sector clockwise. Pass 0
            // covers the north wrap, pass 1 covers 11.25 to 33.75, and so on up to pass 15, which
            // covers 326.25 to 348.75. Only one window can hold intval, so index ends as that
            // pass's number.
            for (int i = 0;i<arrdirectionvalue.Length;i++)
            {
                limitValue += 22.5;
                if (limitValue >360)
                {
                    limitValue -= 360;
                }
                // North is tested on every pass because its window straddles 0 and the range check
                // below can't match it. Since && binds tighter than ||, this reads as 348.75 to
                // 360, or below 11.25, and a rounded 360 lands here.
                if (intval >= 348.75 && intval <= 360 || intval < 11.25)
                {
                    index = 0;
                }
                else
                {
                    // For example, intval 100 matches on pass 4, where the window is 78.75 to
                    // 101.25, giving index 4, which is E.
                    if (intval < limitValue && intval >= limitStart)
                    {
                        index = i;
                    }
                }
                // Carries the window's end forward as the next pass's start.
                limitStart = limitValue;
            }
            // For intval 100 this gives "100° E". The degree shown is the rounded one.
            strSign[0] = intval.ToString() + "° " + arrdirstring[index];
            // The direction and meaning go through clsLanguage.getLanguageString with the English
            // table entry as argument. The short label and the colour are not passed through it.
            strSign[1] = clsLanguage.getLanguageString(arrdirectionvalue[index]);
            strSign[2] = clsLanguage.getLanguageString(arrsignify[index]);
            strSign[3] = arrcolor[index];
            return strSign;
        }
        public Command StopCommand { get; }
        public Command StartCommand { get; }
    }
}

/*
 * Draws a 28-cell nakshatra chart whose first cell holds the nakshatra of the position at index 1
 * of the supplied array, with the others following in order and wrapping after 28. The constructor
 * stores the positions and loads the nakshatra and planet name tables. It then calls Loaded, which
 * maps each of 13 positions to its nakshatra number. plotNak fills the XAML cells, placing each
 * planet's colored label under its nakshatra.
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class kotaChakra2 : ContentView
    {
        /// <summary>
        /// Maps planet index as text ("0" to "12") to nakshatra number as text; rebuilt on every
        /// Loaded call.
        /// </summary>
        Dictionary<string, string> plandnak = new Dictionary<string, string>();
        /// <summary>
        /// Read at indexes 1 to 13, so it needs at least 14 entries.
        /// </summary>
        public double[] pp;
        public string[] NaknamesSBC;
        public string[] plnames;
        public kotaChakra2(double[] ppos)
        {
            InitializeComponent();
            pp = ppos;
            NaknamesSBC = clsAstroCalc.getSBCNak();
            plnames = clsAstroCalc.getPlanetNames();
            

            // Runs last because it reads pp, NaknamesSBC and plnames, which are set just above.
            Loaded();

        }
        void Loaded()
        {
            plandnak = new Dictionary<string, string>();
            // The nakshatra of pp[1] decides which nakshatra lands in cell stkNak1, rotating the
            // whole chart.
            int fstr = clsAstroCalc.GetNakNumSBC(pp[1], true); 
            string nakno = fstr.ToString();


            for (int i=1;i<=13;i++)
            {
                // Keys are shifted down by one, so pp[1] pairs with plnames[0] and pp[13] with
                // plnames[12].
                plandnak.Add((i - 1).ToString(), clsAstroCalc.GetNakNumSBC(pp[i], true).ToString());
            }

            plotNak(nakno);
        }
        void plotNak(string nakno)
        {
            int nak = Convert.ToInt32(nakno);
            
            // Example: starting at 20, cell 1 shows 20, cell 9 shows 28, and cell 10 wraps to 1.
            for( int i=1;i<=28; ++i)
            {
                if (nak>28) { nak = nak - 28; }
                // A cell name not found in the XAML is skipped, but nak still advances, so the
                // sequence stays aligned with cell numbers.
                StackLayout sk = (StackLayout) FindByName("stkNak" + i.ToString());
                if (sk != null)
                {
                    sk.Children.Clear();
                    sk.Children.Add(
                            new Label()
                            {
                                Text = nak.ToString() + ". " + (NaknamesSBC[nak - 1].Length > 4 ? NaknamesSBC[nak-1].Substring(0, 4) : NaknamesSBC[nak-1]),
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalOptions= LayoutOptions.Center,
                                LineBreakMode=LineBreakMode.WordWrap,
                                FontSize =10
                            }
                        );
                    // The negative top margin pulls the planet row up under the nakshatra label.
                    FlexLayout fl = new FlexLayout()
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, -10, 0, 0),
                        AlignContent = FlexAlignContent.Center,
                        AlignItems = FlexAlignItems.Center
                    };
                    // Several planets sharing a nakshatra each get their own label in this row.
                    var q = plandnak.Where(x => x.Value == nak.ToString());
                    if (q != null)
                    {
                        foreach (var item in q)
                        {
                            // The key is the planet index, used both for the name and for the
                            // color lookup.
                            var j = Convert.ToInt16(item.Key);

                            fl.Children.Add
                            (new Label()
                            {
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalOptions=LayoutOptions.Center,
                                Text = plnames[j],
                                FontSize = 10,
                                TextColor = clsGen.getPlanetColor(item.Key),
                                Margin = new Thickness(2, 0, 2, 0)
                            }
                            );
                        }
                        sk.Children.Add(fl);
                    }
                    
                    

                }
                ++nak;
            }
        }
    }
}

/*
 * Headless tests of the transit screens, each opened with the birth chart in use. Transit on Lagna
 * is checked for today's header and birth ascendant. Transit in House counts from the Moon sign,
 * and the detailed view from the ascendant. Transit Aspects lists today's aspects with their orb
 * dates. Another test points the server URL at an unreachable address and expects an error toast.
 */
using System;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Pages.Transit;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public class TransitTests : ChartSession
    {
        [Fact]
        public void TransitOnLagnaSetsTodaysChartOnTheBirthAscendant()
        {
            var car = OpenChart<PredictionCarosl>("Predictions");   // the chart the user last opened (Taurus lagna)
            // Pops back to the home page so the Transit on Lagna tile opens with the chart just
            // loaded.
            Phone.Do(() => car.Navigation.PopAsync());
            TapText(Page<HomePage>(), "Transit on Lagna");
            var page = Page<TransitPage>();
            // Waits for the header dated in the current year; on failure, the message holds the
            // first 40 texts and the toasts.
            Assert.True(Phone.WaitUntil(() => Texts(page).Any(t => t.StartsWith("Transit Planet Positions (") && t.Contains(DateTime.Now.Year.ToString())), 15000),
                string.Join("|", Texts(page).Take(40)) + string.Join("|", Phone.Toasts));
            var texts = Texts(page);
            int birth = texts.IndexOf("Transit on Birth Lagna");
            Assert.Equal("2", texts[birth + 3]);   // the first house holds the birth ascendant's sign
        }

        [Fact]
        public void TransitInHouseCountsFromTheMoonSign()
        {
            var page = OpenChart<pgPredictingTransit>("Transit in House");
            // Exactly 9 readings must count from the Moon sign.
            Assert.True(Phone.WaitUntil(() => Texts(page).Count(t => t.Contains("house from your Moon sign (Libra)")) == 9, 15000));
            Assert.Contains("15 March 1990  10:45:30", string.Join("\n", Texts(page)));
            Assert.Contains("Ascendant: Taurus 10°:05':44”", string.Join("\n", Texts(page)));
        }

        [Fact]
        public void TransitInHouseDetailedCountsFromTheAscendant()
        {
            var page = OpenChart<pgPredictingTransitDetailed>("Transit in House Detailed");
            Assert.True(Phone.WaitUntil(() => Texts(page).Count(t => t.Contains("house from your ascendant (Taurus)")) == 9, 15000));
            Assert.Contains("⬤ At birth Sun was in the 11th house", string.Join("\n", Texts(page)));
        }

        [Fact]
        public void TransitAspectsListTodaysAspectsToTheBirthPlanetsWithTheirDates()
        {
            var page = OpenChart<TransitAspects>("Transit Aspects");
            Assert.True(Phone.WaitUntil(() => Texts(page).Count > 3, 15000), string.Join("|", Texts(page)) + string.Join("|", Phone.Toasts));
            var texts = Texts(page);
            // each aspect in force today: transit planet, aspect, natal planet; the days it is within orb; its reading
            Assert.Matches(@"^(Sun|Moon|Mars|Mercury|Jupiter|Venus|Saturn) Transit [A-Z]{4} Natal \w+$", texts[0]);
            // Captures the first token after "From:- " and the token after " to " as the start and
            // end of the orb window.
            var span = System.Text.RegularExpressions.Regex.Match(texts[1], @"From:- (\S+) .* to (\S+) ");
            // Today must fall within that window, dates compared without times.
            Assert.InRange(DateTime.Today, DateTime.Parse(span.Groups[1].Value).Date, DateTime.Parse(span.Groups[2].Value).Date);
            Assert.StartsWith("⬤Transit " + texts[0].Split(' ')[0], texts[2]);
            // each heading names the aspect that its reading names
            var headings = texts.Select((t, i) => (t, i)).Where(h => h.t.Contains(" Transit ") && h.t.Contains(" Natal ")).ToList();
            foreach (var (heading, i) in headings)
                Assert.Equal(heading.Split(' ')[2], texts.Skip(i).First(t => t.StartsWith("⬤Transit ")).Split(' ')[2].ToUpperInvariant());
        }

        [Fact]
        public void TransitOnLagnaSaysSoWhenTheServiceFails()
        {
            LogIn();
            // The address is not restored in this test.
            clsSetting.serverBaseUrl = "http://127.0.0.1:9/";
            TapText(Page<HomePage>(), "Transit on Lagna");
            Page<TransitPage>();
            Assert.True(Toasted("Error While Generating Charts"));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using torsaTro.Headless;
using torsaTro.Pages;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public class AccountTests : AppSession
    {
        [Fact]
        public void TheTrialServerAsksForALoginAtTheStart()
        {
            // With no saved login, the launch must stop on the login page.
            Phone.Launch();
            Page<loginuser>();
        }

        [Fact]
        public void LoginWithinTheTrialReachesTheHomePage()
        {
            LogIn();
            Page<HomePage>();
            Assert.Equal("demo@torsatro.example", App.userdet.Email);
        }

        [Fact]
        public void LoginRefusesEmptyFieldsAndAWrongPassword()
        {
            Phone.Launch();
            var login = Page<loginuser>();
            Tap(login, "btnlogin");
            Assert.True(Toasted("Enter Email"));
            Type(login, "entEmail", "demo@torsatro.example");
            Tap(login, "btnlogin");
            Assert.True(Toasted("Enter Password"));
            Type(login, "entPassword", "wrong");
            Tap(login, "btnlogin");
            // Three toasts means one for each tap: no email, no password, then the wrong password.
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Count == 3));
            Assert.IsType<loginuser>(Phone.Current);
        }

        [Fact]
        public void AUserPastTheTrialWithNoPaidOrderGetsPlanExpired()
        {
            // The account was registered 30 days ago, past the 10-day trial, and has no paid
            // order, so login leads to planExpired.
            Server.AddAccount("Old User", "old@torsatro.example", "old123", DateTime.Today.AddDays(-30));
            LogIn("old@torsatro.example", "old123");
            var expired = Page<planExpired>();

            Pick(expired, "PlanPicker", 0);
            Type(expired, "entName", "Old User");
            Type(expired, "entPhone", "9999900001");
            Phone.Hold = true;   // after this alert the app closes itself
            Tap(expired, "btnSendRequest");
            Assert.True(Alerted("Request Submitted"));
        }

        [Fact]
        public void RegisterOpensTheLoginFilledInAndRefusesATakenEmail()
        {
            Phone.Launch();
            Tap(Page<loginuser>(), "btnregister");
            var register = Page<registeruser>();
            Type(register, "entName", "Asha Rao");
            Type(register, "entEmail", "asha@torsatro.example");
            Type(register, "entPhone", "9876543210");
            Type(register, "entPassword", "secret1");
            Type(register, "entConfirmPassword", "secret1");
            Tap(register, "btnregister");
            // After registering, the app opens the login page with the new e-mail filled in, so a
            // tap on login is enough to reach home.
            var login = Page<loginuser>();
            Assert.Equal("asha@torsatro.example", Find<Entry>(login, "entEmail").Text);
            Tap(login, "btnlogin");
            Page<HomePage>();

            Restart();
            Phone.Launch();
            Tap(Page<loginuser>(), "btnregister");
            register = Page<registeruser>();
            Type(register, "entName", "Demo Again");
            // The demo e-mail is already taken by the account the server creates at start.
            Type(register, "entEmail", "demo@torsatro.example");
            Type(register, "entPhone", "9876543211");
            Type(register, "entPassword", "secret2");
            Type(register, "entConfirmPassword", "secret2");
            Tap(register, "btnregister");
            // The test accepts either a toast or a dialog as the refusal, as long as the app stays
            // on the register page.
            Assert.True(Phone.WaitUntil(() => Phone.Toasts.Count + Phone.Dialogs.Count > 0));
            Assert.IsType<registeruser>(Phone.Current);
        }

        [Fact]
        public void AFaultAfterLoginIsReportedToTheServerWithTheDevice()
        {
            // the phone's storage fails: a file stands where the app keeps its data folder
            File.WriteAllText(Path.Combine(Phone.DataDir, "Documents", "Data"), "");
            Phone.Launch();
            var login = Page<loginuser>();
            Type(login, "entEmail", "demo@torsatro.example");
            Type(login, "entPassword", "demo123");
            Tap(login, "btnlogin");
            Assert.True(Alerted("Error"));
            Assert.True(Phone.WaitUntil(() => Server.ExceptionReports.Count == 1));
            var report = Server.ExceptionReports.Single();
            Assert.Equal("LoginPage", (string)report["exceptionPage"]);
            Assert.Equal("Headless", (string)report["Model"]);
            Assert.False(string.IsNullOrEmpty((string)report["ExceptionMsg"]));
        }

        [Fact]
        public void AForgottenPasswordIsResetThroughTheMailedOtp()
        {
            var mailbox = Path.Combine(Phone.DataDir, "mail");
            Directory.CreateDirectory(mailbox);
            // The OTP mail is dropped as a file in this folder. Single then requires exactly one
            // mail, and the regex takes the 4 digits after "is ".
            clsSetting.smtpPickupDirectory = mailbox;
            Phone.Launch();
            var login = Page<loginuser>();
            TapText(login, "Forgot Password?");
            var forget = Page<ForgetPassword>();
            Type(forget, "entEmail", "demo@torsatro.example");
            Tap(forget, "sendotp");
            Assert.True(Toasted("OTP Sent Successfully"));
            var mail = File.ReadAllText(Directory.GetFiles(mailbox).Single());
            var otp = Regex.Match(mail, @"is (\d{4})").Groups[1].Value;

            Type(forget, "entryOtp", otp);
            Tap(forget, "btnVerifyCode");
            var reset = Page<SetNewPassword>();
            Type(reset, "NewPassword", "fresh99");
            Type(reset, "ConfirmPassword", "fresh99");
            Tap(reset, "btnSubmit");
            Assert.True(Phone.WaitUntil(() => Phone.Current is loginuser));

            login = (loginuser)Phone.Current;
            Type(login, "entEmail", "demo@torsatro.example");
            Type(login, "entPassword", "fresh99");
            Tap(login, "btnlogin");
            // Logging in with the new password proves that the reset reached the server.
            Assert.True(Phone.WaitUntil(() => Phone.Current is HomePage), "shown: " + Phone.Current?.GetType().Name);
        }
    }
}

/*
 * Makes a four-digit OTP and stores it with its creation time in Preferences, then mails it.
 * Sending goes either over the network with SSL and credentials or to a pickup directory,
 * depending on the settings. The method returns true if sending succeeds and false on any
 * exception.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace torsaTro
{
    /// <summary>
    /// Mails the one time password of the forgotten-password flow. The OTP and the time it was
    /// made are kept in Preferences "otp" and "OtpTime" (valid for 30 minutes, see loginuser).
    /// </summary>
    public class clsSMTP
    {
        /// <summary>
        /// Because this field is static, all instances share the last OTP generated.
        /// </summary>
        public static int otp;

        public async Task<bool> forgetPassword(string email)
        {
            // Next(1000, 10000) returns 1000 to 9999, so the OTP always has four digits.
            otp = new Random().Next(1000, 10000);
            // Both values are stored before sending, so a failed send still replaces the previous
            // OTP.
            Preferences.Set("otp", otp.ToString());
            // The "o" format writes a round-trip timestamp that can be parsed back exactly.
            Preferences.Set("OtpTime", DateTime.Now.ToString("o"));
            try
            {
                using (MailMessage mail = new MailMessage(clsSetting.smtpFrom, email))
                using (SmtpClient client = new SmtpClient(clsSetting.smtpHost, clsSetting.smtpPort))
                {
                    mail.Subject = Gen_Classes.clsGen.appname + " - One Time Password";
                    mail.Body = "Your One Time Password (OTP) to reset the password is " + otp.ToString() + ".\nThe OTP is valid for 30 minutes.";
                    // An empty pickup directory means network delivery. Otherwise the message is
                    // written as a file to that folder, and neither SSL nor credentials are set.
                    if (string.IsNullOrEmpty(clsSetting.smtpPickupDirectory))
                    {
                        client.EnableSsl = clsSetting.smtpEnableSsl;
                        client.Credentials = new NetworkCredential(clsSetting.smtpUser, clsSetting.smtpPassword);
                    }
                    else
                    {
                        client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                        client.PickupDirectoryLocation = clsSetting.smtpPickupDirectory;
                    }
                    await client.SendMailAsync(mail);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

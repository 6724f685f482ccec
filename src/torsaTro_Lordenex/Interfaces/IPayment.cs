/*
 * Declares starting a Razorpay payment for a question with its payment details.
 */
using torsaTro_Lordenex.Models;

namespace torsaTro_Lordenex.Interfaces
{
    public interface IPayment
    {
        void payemntviaRazorPay(clsAskQuestion qustion, clsPayment payment);

    }
}

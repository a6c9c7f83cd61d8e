// Stand-in for the app store (billing service): it takes no payment. Each purchase asked is written to the log and
// answered unpaid, unless a test's own call (AnswerPaidForTest, seen by the job tests' assembly alone) has set it
// to pay; no setting, start or host command sets it.
using System.Threading.Tasks;
using UnityEngine;

namespace Services
{
    public static class AppStore
    {
        private static volatile bool answerPaid;

        /// <summary>Asks the store to sell the product; the answer, true when it is paid, comes in the background.</summary>
        public static Task<bool> PurchaseAsync(string productId)
        {
            bool paid = answerPaid;
            Debug.Log("AppStore: purchase of " + productId + " asked; answered " + (paid ? "paid (set by a test)." : "unpaid."));
            return Task.Run(() => paid);
        }

        internal static void AnswerPaidForTest(bool paid)
        {
            answerPaid = paid;
        }
    }
}

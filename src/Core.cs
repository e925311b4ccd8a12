using System.Collections.Generic;

namespace Intel.SoftwareManager.Core
{
    /// <summary>
    /// Settings shared by the library.
    /// </summary>
    public class Core
    {
        /// <summary>
        /// Remaining-day counts on which an evaluation expiry warning pops up.
        /// </summary>
        public static List<int> NotificationFrequencyOfEvalExpiry = new List<int> { 30, 7, 1 };

        /// <summary>
        /// Remaining-day counts on which a subscription or licence expiry warning pops up.
        /// </summary>
        public static List<int> NotificationFrequencyOfSubscriptionExpiry = new List<int> { 30, 7, 1 };

        /// <summary>
        /// The most rows the history keeps; the oldest is dropped first.
        /// </summary>
        public static int MaxHistoryRecordsNumber = 100;
    }
}

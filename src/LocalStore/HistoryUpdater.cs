/*
 * Records history entries for downloads and installs in the shared history table held by
 * LocalStoreDataManager.Default, saving that table to disk after every change. Callers pass either
 * a provider and update id, which the data manager resolves to the update's title, or a title
 * directly. Both paths end in the private overload, which trims the table to the cap, appends a
 * row stamped with the current local time and saves.
 */
using System;

using Intel.SoftwareManager.Core.Properties;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.LocalStore
{
    public class HistoryUpdater
    {
        /// <summary>
        /// Each value maps to localized status text in AddHistoryItem; a value without a matching
        /// case there is silently not recorded.
        /// </summary>
        public enum EHistoryStatus:int
        {
            Downloaded,
            Installed,
        }

        /// <summary>
        /// Looks up the download by provider and update id; if none is found, no row is added and
        /// only a warning is logged.
        /// </summary>
        public static void AddHistoryItemByDownlaod(string dataProviderName, string updateId, EHistoryStatus status)
        {

            Intel.SoftwareManager.Core.Data.Download download = Intel.SoftwareManager.Core.Data.DataManager.DefaultDataManager.GetDownloadByUpdateId(dataProviderName, updateId);
            if (download != null)
            {               
                AddHistoryItem(download.UpdateMsg.Title, status);
            }
            else
            {
                Log.LogWarning("Cannot add History Item for: data provider '" + dataProviderName + "', update id " + updateId + ", status " + status.ToString());
            }
        }



        public static void AddHistoryItem(string title, EHistoryStatus status)
        {
            // A status without a case adds no row and logs nothing.
            switch (status)
            {             
                case EHistoryStatus.Downloaded:
                    AddHistoryItem(title, Resources.history_status_downloaded, DateTime.Now);
                    break;
                case EHistoryStatus.Installed:
                    AddHistoryItem(title, Resources.history_status_installed, DateTime.Now);
                    break;
            }
        }

        private static void AddHistoryItem(string title, string status, DateTime date)
        {
            Log.LogMessage("Add History Item: '" + title + "', " + status + ", " + date.ToString());

            // One row is dropped per add at or above the cap, so a history loaded above the limit
            // stays at that size instead of growing.
            if (LocalStoreDataManager.Default.DataSetHistory.History.Rows.Count >= Core.MaxHistoryRecordsNumber)
            {
                LocalStoreDataManager.Default.DataSetHistory.History.Rows.RemoveAt(0);
            }

            LocalStoreDataManager.Default.DataSetHistory.History.AddHistoryRow(title, status, date);
            // Saving after each add keeps the file in step with the table; a failed save is logged
            // inside SaveHistory and otherwise ignored here.
            LocalStoreDataManager.Default.SaveHistory();
        }

        /// <summary>
        /// Empties the table in memory, then overwrites the file so the cleared state also
        /// persists.
        /// </summary>
        public static void ClearHistory()
        {
            LocalStoreDataManager.Default.DataSetHistory.History.Clear();
            LocalStoreDataManager.Default.SaveHistory();
        }
    }
}

/*
 * Checks the history log held in the local store: rows added for a download by provider and update
 * id or for a plain title, their survival through a fresh LocalStoreDataManager, clearing, and
 * trimming against Core.MaxHistoryRecordsNumber.
 */
using System;
using Intel.SoftwareManager.Core;
using Intel.SoftwareManager.Core.LocalStore;
using Xunit;

namespace Tests
{
    public class HistoryTests
    {
        [Fact]
        public void HistoryRecordsDownloadsAndSurvivesSaveAndLoad()
        {
            TestData.Refresh(TestData.Sample("P"));
            HistoryUpdater.AddHistoryItemByDownlaod("P", "u1", HistoryUpdater.EHistoryStatus.Downloaded);
            // No update "missing" exists, so this call is expected to add no row, which is why two
            // rows are counted below.
            HistoryUpdater.AddHistoryItemByDownlaod("P", "missing", HistoryUpdater.EHistoryStatus.Downloaded);
            HistoryUpdater.AddHistoryItem("C update", HistoryUpdater.EHistoryStatus.Installed);

            LocalStoreDataManager.Default = new LocalStoreDataManager();
            Assert.True(LocalStoreDataManager.Default.LoadHistory());
            DataSetHistory.HistoryDataTable history = LocalStoreDataManager.Default.DataSetHistory.History;
            Assert.Equal(2, history.Rows.Count);
            // The row for a download takes the title of the update found, here u1's "B update".
            Assert.Equal("B update", history.Rows[0]["title"]);
            Assert.Equal("Downloaded", history.Rows[0]["status"]);
            Assert.Equal("Installed", history.Rows[1]["status"]);
            // Only the day is compared, since the stored time of day depends on when the test
            // runs.
            Assert.Equal(DateTime.Today, ((DateTime)history.Rows[1]["date"]).Date);

            // Clearing must also persist, so a fresh store loads an empty table.
            HistoryUpdater.ClearHistory();
            LocalStoreDataManager.Default = new LocalStoreDataManager();
            Assert.True(LocalStoreDataManager.Default.LoadHistory());
            Assert.Equal(0, LocalStoreDataManager.Default.DataSetHistory.History.Rows.Count);
        }

        [Fact]
        public void HistoryAboveTheCapDropsTheOldestRowOnEveryAdd()
        {
            // The cap is static and shared with other tests, so it is restored in the finally
            // block.
            int cap = Core.MaxHistoryRecordsNumber;
            try
            {
                Core.MaxHistoryRecordsNumber = 2;
                LocalStoreDataManager.Default = new LocalStoreDataManager();
                DataSetHistory.HistoryDataTable history = LocalStoreDataManager.Default.DataSetHistory.History;
                // Rows added straight to the table skip the cap, leaving three rows against a cap
                // of two.
                history.AddHistoryRow("a", "Installed", DateTime.Now);
                history.AddHistoryRow("b", "Installed", DateTime.Now);
                history.AddHistoryRow("c", "Installed", DateTime.Now);

                HistoryUpdater.AddHistoryItem("d", HistoryUpdater.EHistoryStatus.Installed);

                // Adding "d" over the cap is expected to drop only the oldest row, "a", not trim
                // down to the cap: 3 + 1 - 1 = 3 rows.
                Assert.Equal(3, history.Rows.Count);
                Assert.Equal("b", history.Rows[0]["title"]);
                Assert.Equal("d", history.Rows[2]["title"]);
            }
            finally
            {
                Core.MaxHistoryRecordsNumber = cap;
            }
        }
    }
}

/*
 * Drives the data manager end to end through TestData, which installs TestPlugin instances as the
 * only providers with a fresh local store and runs a full refresh on the shared
 * DataManager.DefaultDataManager. The tests then check the merged lists of products, downloads,
 * news and licences. They cover list ordering, user state that must survive a save and reload of
 * the local store, the status a refresh reports for each provider error, how several providers
 * combine, skipping inactive providers, and cancellation. Each test replaces shared static state
 * first, so the tests depend on running one at a time.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.DataProvider;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.DataProvider.Interface;
using Xunit;

namespace Tests
{
    public class DataManagerTests
    {
        [Fact]
        public void GetAllDataFillsProductsDownloadsNewsAndLicencesInOrder()
        {
            DataManager dataManager = TestData.Refresh(TestData.Sample("P"));

            Assert.Equal(DataManager.EGetDataStatus.Success, dataManager.GetDataStatus);
            // Products are expected in the order the product list gives them, p1 then p2.
            Assert.Equal(new[] { "Compiler", "Profiler" }, dataManager.ListProducts.Select(p => p.ProductName));
            // u2 is a related_update of u1, so it is expected directly after u1 at hierarchy level
            // 1, ahead of u3, even though its title "Z hotfix" would sort last.
            Assert.Equal(new[] { "u1", "u2", "u3" }, dataManager.ListDownload.Select(d => d.UpdateMsg.Id));
            Assert.Equal(new[] { 0, 1, 0 }, dataManager.ListDownload.Select(d => d.UpdateMsg.HierarchyLevel));
            // n2 is published half an hour after n1, so newest-first order puts it at index 0, and
            // that newest item is the one expected to be flagged new.
            Assert.Equal(new[] { "n2", "n1" }, dataManager.ListNewsMsg.Select(n => n.Id));
            Assert.True(dataManager.ListNewsMsg[0].IsNew);
            // Expected in the reverse of the order licenses.xml lists them; the titles Z, A, B
            // show that the order is not by title.
            Assert.Equal(new[] { "l3", "l2", "l1" }, dataManager.ListLicenseMsg.Select(l => l.Id));

            UpdateMsg update = dataManager.ListDownload[0].UpdateMsg;
            Assert.Equal("P", update.DataProviderName);
            Assert.Equal("p1", update.ProductId);
            Assert.Equal(new DateTime(2026, 11, 20), update.PublishedDate);
            // download_size 1536 bytes is 1536 / 1024 = 1.5 kilobytes.
            Assert.Equal("1.5 Kb", update.DownloadSizeStr);
            Assert.Equal("c1", update.DownloadCheksum);
            // u1 says allow_to_download_update='false', while u3 has no such attribute and is
            // expected to be allowed, so a missing value means allowed.
            Assert.False(update.AllowToDownloadUpdate);
            Assert.True(update.IsNew);
            Assert.True(dataManager.ListDownload[2].UpdateMsg.AllowToDownloadUpdate);

            LicenseMsg licence = dataManager.ListLicenseMsg[1];
            // Licences come from the licence data rather than from a product file, so they carry
            // an empty product id.
            Assert.Equal("", licence.ProductId);
            Assert.Equal(LicenseMsg.ELicenseType.SubscriptionExpiration, licence.LicenseType);
            Assert.Equal(LicenseMsg.ELicenseExpirationStatus.Warning, licence.LicenseExpirationStatus);
            // l2's end date was written as Day(10) and is expected back as today plus ten days,
            // with no time part.
            Assert.Equal(DateTime.Today.AddDays(10), licence.LicenseExpirationEndDate);
            Assert.Equal("a.lic; b.lic", licence.GetLicenseFilesListString());
            // l2 is a Warning and is expected unread, while the retired l3 is expected already
            // read.
            Assert.False(licence.IsRead);
            Assert.True(dataManager.ListLicenseMsg[2].IsRead);
        }

        [Fact]
        public void UpdateLicenceMessagesRebuildsLicencesAndKeepsStoredState()
        {
            TestPlugin plugin = TestData.Sample("P");
            DataManager dataManager = TestData.Refresh(plugin);
            dataManager.ListLicenseMsg.Single(l => l.Id == "l2").IsRead = true;
            // Saves only the licence state, so that l2's IsRead flag is in the store for the
            // rebuild to bring back.
            LocalStoreUpdater.UpdateLocalStoreLicensesOnly();

            // The plug-in now returns a fourth licence, which is expected first, in line with the
            // reversed licence order.
            plugin.LicenseData = plugin.LicenseData.Replace("</product_data>", "<license id='l4' title='New licence'/></product_data>");
            Assert.True(dataManager.UpdateLicenceMessages());

            Assert.Equal(new[] { "l4", "l3", "l2", "l1" }, dataManager.ListLicenseMsg.Select(l => l.Id));
            Assert.True(dataManager.ListLicenseMsg.Single(l => l.Id == "l2").IsRead);
            // A licence-only rebuild must leave the download list from the full refresh untouched.
            Assert.Equal(3, dataManager.ListDownload.Count);

            TestPlugin broken = TestData.Sample("B");
            broken.LicenseData = "<product_data>";
            // Provider B's licence XML is truncated and B comes first; the rebuild should still
            // succeed and keep the four licences of P, which still returns l4.
            dataManager = TestData.Refresh(broken, plugin);
            Assert.True(dataManager.UpdateLicenceMessages());
            Assert.Equal(4, dataManager.ListLicenseMsg.Count);
        }

        [Fact]
        public void StoredStateComesBackAfterLoadLocalStore()
        {
            DataManager dataManager = TestData.Refresh(TestData.Sample("P"));
            dataManager.GetDownloadByUpdateId("P", "u1").DownloadAndInstallMode = Download.EDownloadAndInstallMode.Downloading;
            UpdateMsg update = dataManager.GetDownloadByUpdateId("P", "u3").UpdateMsg;
            update.IsRead = true;
            update.IsNew = false;
            update.ShowPopupNotificationDate = DateTime.Today;
            NewsMsg news = dataManager.ListNewsMsg[0];
            news.IsRead = true;
            news.IsRemoved = true;
            // Writes every item's state to the store, which the reload below must restore.
            LocalStoreUpdater.UpdateLocalStore();

            // A new store object stands for a restart, and LoadLocalStore must read back what
            // UpdateLocalStore wrote.
            LocalStoreDataManager.Default = new LocalStoreDataManager();
            Assert.True(LocalStoreDataManager.Default.LoadLocalStore());
            // The products table, keyed by provider name and product id, is expected to hold p2 as
            // well as p1.
            Assert.NotNull(LocalStoreDataManager.Default.DataSetLocalStore.Products.FindBydata_providerproduct_id("P", "p2"));
            // Refreshes again with the providers still registered, so the fresh items are merged
            // with the loaded state.
            dataManager.GetAllData(null, new DoWorkEventArgs(null), false);

            // A download saved while Downloading is expected to come back Paused rather than
            // resume.
            Assert.Equal(Download.EDownloadAndInstallMode.Paused, dataManager.GetDownloadByUpdateId("P", "u1").DownloadAndInstallMode);
            // u1 was new in the first refresh; once seen and saved it no longer counts as new.
            Assert.False(dataManager.GetDownloadByUpdateId("P", "u1").UpdateMsg.IsNew);
            update = dataManager.GetDownloadByUpdateId("P", "u3").UpdateMsg;
            Assert.True(update.IsRead);
            Assert.False(update.IsNew);
            Assert.Equal(DateTime.Today, update.ShowPopupNotificationDate);
            // u3's popup date is today, so no popup is expected; u2 has no stored date and still
            // expects one.
            Assert.False(update.ShowPopupNotification);
            Assert.True(dataManager.GetDownloadByUpdateId("P", "u2").UpdateMsg.ShowPopupNotification);
            // Index 0 is n2, the newest; only its stored flags return, and n1 stays unread.
            Assert.True(dataManager.ListNewsMsg[0].IsRead);
            Assert.True(dataManager.ListNewsMsg[0].IsRemoved);
            Assert.False(dataManager.ListNewsMsg[1].IsRead);
        }

        [Fact]
        public void StatusOfARefreshFollowsTheProviderErrors()
        {
            // A provider that cannot reach its source makes the whole refresh report no server
            // connection.
            Assert.Equal(DataManager.EGetDataStatus.ErrorNoUpdateServerConnection, TestData.Refresh(TestData.Offline("P")).GetDataStatus);

            TestPlugin plugin = TestData.Sample("P");
            // A product list that parses but holds no product maps to ErrorNoProductInstalled.
            plugin.ProductList = "<products/>";
            Assert.Equal(DataManager.EGetDataStatus.ErrorNoProductInstalled, TestData.Refresh(plugin).GetDataStatus);

            plugin = TestData.Sample("P");
            // Truncated product list XML cannot be parsed and maps to ErrorUnknown.
            plugin.ProductList = "<products>";
            Assert.Equal(DataManager.EGetDataStatus.ErrorUnknown, TestData.Refresh(plugin).GetDataStatus);

            plugin = TestData.Sample("P");
            // One unreadable value in p1's data makes the refresh report ErrorUnknown, yet both
            // products from the list are still expected.
            plugin.ProductData["p1"] = "<product_data><update id='u1' download_size='big'/></product_data>";
            DataManager dataManager = TestData.Refresh(plugin);
            Assert.Equal(DataManager.EGetDataStatus.ErrorUnknown, dataManager.GetDataStatus);
            Assert.Equal(2, dataManager.ListProducts.Count);
        }

        [Fact]
        public void ProvidersAreMergedByPrecedence()
        {
            TestPlugin offline = TestData.Offline("A");
            TestPlugin broken = TestData.Sample("B");
            broken.ProductList = "<products>";
            // Offline A comes first, yet the refresh succeeds and every download comes from C; the
            // broken B is not used here.
            DataManager dataManager = TestData.Refresh(offline, TestData.Sample("C"));
            Assert.Equal(DataManager.EGetDataStatus.Success, dataManager.GetDataStatus);
            Assert.Equal(3, dataManager.ListLicenseMsg.Count);
            Assert.All(dataManager.ListDownload, d => Assert.Equal("C", d.UpdateMsg.DataProviderName));

            // Parse error first and connection error second are expected to report the connection
            // error.
            Assert.Equal(DataManager.EGetDataStatus.ErrorNoUpdateServerConnection, TestData.Refresh(broken, offline).GetDataStatus);
            // A successful provider before a broken one keeps the status Success.
            Assert.Equal(DataManager.EGetDataStatus.Success, TestData.Refresh(TestData.Sample("C"), broken).GetDataStatus);

            TestPlugin brokenLicences = TestData.Sample("D");
            brokenLicences.LicenseData = "<product_data>";
            // D's products still count, 2 + 2 = 4, but its truncated licence data adds none,
            // leaving C's three licences.
            dataManager = TestData.Refresh(brokenLicences, TestData.Sample("C"));
            Assert.Equal(4, dataManager.ListProducts.Count);
            Assert.Equal(3, dataManager.ListLicenseMsg.Count);
        }

        [Fact]
        public void InactiveProviderIsSkipped()
        {
            TestData.Register(TestData.Sample("A"), TestData.Sample("B"));
            // Index 0 is A, the first provider given to Register.
            DataProviderManager.DataProviderList[0].IsActive = false;
            DataManager.DefaultDataManager.GetAllData(null, new DoWorkEventArgs(null), false);

            Assert.Equal(DataManager.EGetDataStatus.Success, DataManager.DefaultDataManager.GetDataStatus);
            Assert.All(DataManager.DefaultDataManager.ListProducts, p => Assert.Equal("B", p.DataProviderName));
            // Only B's two products are expected; the inactive A contributes nothing.
            Assert.Equal(2, DataManager.DefaultDataManager.ListProducts.Count);
        }

        [Fact]
        public void CanceledByThePluginSetsCancel()
        {
            TestPlugin plugin = TestData.Sample("P");
            plugin.LicenseError = EGetDataError.Canceled;
            TestData.Register(plugin);
            DoWorkEventArgs e = new DoWorkEventArgs(null);

            // The plug-in returns Canceled for licences; GetAllData is expected to return true,
            // set Cancel on the event args and leave no licence in the list.
            Assert.True(DataManager.DefaultDataManager.GetAllData(null, e, false));
            Assert.True(e.Cancel);
            Assert.Empty(DataManager.DefaultDataManager.ListLicenseMsg);
        }
    }
}

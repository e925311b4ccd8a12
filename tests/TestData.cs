/*
 * Holds the shared fixtures for the tests. TestPlugin hands back whatever XML and error codes a
 * test gives it, Sample and Offline build ready-made plug-ins, and Register and Refresh install
 * them as the only providers with a fresh local store and run a full refresh. The tests replace
 * static state such as DataProviderManager.DataProviderList, LocalStoreDataManager.Default and the
 * shared DataManager.DefaultDataManager, so parallel runs are disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.DataProvider;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.DataProvider.Interface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A plug-in that hands back the XML it is given, with the error codes it is given.
    /// </summary>
    public class TestPlugin : IDataProviderPlugin
    {
        /// <summary>
        /// Public fields so a test can change one part of a sample, for example truncate
        /// LicenseData, before registering it.
        /// </summary>
        public string ProductList = "";
        public Dictionary<string, string> ProductData = new Dictionary<string, string>();
        public string LicenseData = "";
        public EGetDataError ProductListError = EGetDataError.Success;
        public EGetDataError LicenseError = EGetDataError.Success;
        private string _name;

        public TestPlugin(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public EGetDataError GetProductList(out string productListRawData, bool useLocalCache)
        {
            productListRawData = ProductList;
            return ProductListError;
        }

        public EGetDataError GetDataByProduct(string productId, out string productDataRawData, bool useLocalCache)
        {
            // A product with no data gets an empty string and Success, which the parsers treat as
            // no data.
            productDataRawData = ProductData.ContainsKey(productId) ? ProductData[productId] : "";
            return EGetDataError.Success;
        }

        public EGetDataError GetLicenseData(out string licenseRawData, bool useLocalCache)
        {
            licenseRawData = LicenseData;
            return LicenseError;
        }
    }

    public static class TestData
    {
        /// <summary>
        /// Runs before any test, so that no test touches the user's own local store.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            // A new GUID-named folder on each run keeps runs from seeing each other's store files.
            string folder = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            // The invariant culture fixes decimal points, such as "1.5 Kb", and month names in the
            // expected texts.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        }

        public static string Day(int daysFromToday)
        {
            // Dates relative to today keep licence statuses meaningful on any day; Day(10) gives
            // the date ten days from today as yyyy-MM-dd.
            return DateTime.Today.AddDays(daysFromToday).ToString("yyyy-MM-dd");
        }

        public static string Licenses()
        {
            // l1 ends in 400 days, l2 in 10 days with two licence files, and l3 is retired with no
            // end date.
            return "<product_data>" +
                "<license id='l1' title='B licence' license_type='LicenseExpiration' license_expiration_status='Ok' license_expiration_end_date='" + Day(400) + "'/>" +
                "<license id='l2' title='A licence' license_type='SubscriptionExpiration' license_expiration_status='Warning' license_expiration_end_date='" + Day(10) + "'>" +
                "<license_file name='a.lic'/><license_file name='b.lic'/></license>" +
                "<license id='l3' title='Z licence' license_type='RetiredLicense'/>" +
                "</product_data>";
        }

        /// <summary>
        /// Two products; p1 has u1 with its related u2, u3, and two news; plus three licences.
        /// </summary>
        public static TestPlugin Sample(string name)
        {
            TestPlugin plugin = new TestPlugin(name);
            plugin.ProductList = "<products><product id='p1' name='Compiler' version='13.0'/><product id='p2' name='Profiler' version='2.1'/></products>";
            plugin.ProductData["p1"] = "<product_data>" +
                "<update id='u1' title='B update' published_date='2026-11-20' download_size='1536' download_checksum='c1' allow_to_download_update='false' unknown='x'>" +
                "<related_update id='u2'/></update>" +
                "<update id='u2' title='Z hotfix'/>" +
                "<update id='u3' title='C update'/>" +
                "<news id='n1' title='Old news' published_date='2026-11-18T09:30:00'/>" +
                "<news id='n2' title='New news' published_date='2026-11-18T10:00:00'/>" +
                "<unknown id='x'/>" +
                "</product_data>";
            plugin.LicenseData = Licenses();
            return plugin;
        }

        /// <summary>
        /// A plug-in that cannot reach its data source, and so hands back nothing.
        /// </summary>
        public static TestPlugin Offline(string name)
        {
            TestPlugin plugin = new TestPlugin(name);
            // Only the product list call fails; licence data stays empty with Success.
            plugin.ProductListError = EGetDataError.ErrorConnectionToDataSource;
            return plugin;
        }

        /// <summary>
        /// Registers the plug-ins as the only providers, with a fresh local store.
        /// </summary>
        public static void Register(params IDataProviderPlugin[] plugins)
        {
            // A new list rather than an added entry, so providers from earlier tests are gone.
            DataProviderManager.DataProviderList = new List<DataProvider>();
            foreach (IDataProviderPlugin plugin in plugins)
            {
                DataProviderManager.DataProviderList.Add(new DataProvider(plugin));
            }
            LocalStoreDataManager.Default = new LocalStoreDataManager();
        }

        public static DataManager Refresh(params IDataProviderPlugin[] plugins)
        {
            Register(plugins);
            // Every refresh runs on the same DefaultDataManager, so a reference kept from an
            // earlier call sees the later refresh.
            DataManager.DefaultDataManager.GetAllData(null, new DoWorkEventArgs(null), false);
            return DataManager.DefaultDataManager;
        }
    }
}

/*
 * Copies the current products, downloads, news and licenses from DataManager.DefaultDataManager
 * into the matching tables of the shared local store, then writes the store to disk. Each table is
 * updated by upsert: a row is looked up by data provider name plus id, its columns are overwritten
 * when it exists, and a new row is added otherwise. The three public entry points differ only in
 * which tables they refresh. All three run under one static lock, so refreshes started from this
 * class never interleave their table edits and saves.
 */
using Intel.SoftwareManager.Core.Data;


namespace Intel.SoftwareManager.Core.LocalStore
{
    public class LocalStoreUpdater
    {
        /// <summary>
        /// Static, so it serializes calls across the whole process, but only for callers going
        /// through this class.
        /// </summary>
        private static readonly object SyncObj = new object();

        /// <summary>
        /// Runs products first, then downloads rebuilt from scratch, then news and licenses, with a
        /// single save at the end so the file reflects all four tables together.
        /// </summary>
        public static void UpdateLocalStore()
        {

            lock (SyncObj)
            {
                UpdateProducts();
                // Clearing first makes the Downloads table match the current download list, so
                // downloads gone from the list are dropped; with the table empty, each lookup in
                // UpdateDownloads finds nothing and every download is added as a new row.
                LocalStoreDataManager.Default.DataSetLocalStore.Downloads.Clear();
                UpdateDownloads();   
                UpdateProductNews();
                UpdateLicenses();

                LocalStoreDataManager.Default.SaveLocalStore();
            }
        }

        public static void UpdateLocalStoreLicensesOnly()
        {
            lock (SyncObj)
            {               
                UpdateLicenses();                

                LocalStoreDataManager.Default.SaveLocalStore();
            }
        }

        /// <summary>
        /// Unlike the full update, Downloads is not cleared here, so rows for downloads no longer
        /// listed stay in the table and only current ones are updated or added.
        /// </summary>
        public static void UpdateLocalStoreDownloadsOnly()
        {
            lock (SyncObj)
            {
                UpdateDownloads();

                LocalStoreDataManager.Default.SaveLocalStore();
            }
        }



        /// <summary>
        /// Products missing from the source list are kept, not removed; only name and version are
        /// refreshed on existing rows.
        /// </summary>
        private static void UpdateProducts()
        {
            foreach (Product p in DataManager.DefaultDataManager.ListProducts)
            {
                DataSetLocalStore.ProductsRow row = LocalStoreDataManager.Default.DataSetLocalStore.Products.FindBydata_providerproduct_id(p.DataProviderName, p.Id);
                if (row != null)
                {
                    row.product_name = p.ProductName;
                    row.product_version = p.ProductVersion;
                }
                else
                {
                    LocalStoreDataManager.Default.DataSetLocalStore.Products.AddProductsRow(p.DataProviderName, p.Id, p.ProductName, p.ProductVersion);
                }
            }
        }

        private static void UpdateDownloads()
        {
            foreach (Download d in DataManager.DefaultDataManager.ListDownload)
            {
                // The key comes from the update message, so if two listed downloads share a
                // provider and update id, the later one overwrites the columns of the row the
                // earlier one wrote.
                DataSetLocalStore.DownloadsRow row = LocalStoreDataManager.Default.DataSetLocalStore.Downloads.FindBydata_providerupdate_id(d.UpdateMsg.DataProviderName, d.UpdateMsg.Id);
                if (row != null)
                {
                    row.product_id = d.UpdateMsg.ProductId;
                    row.update_title = d.UpdateMsg.Title;
                    // Enum values are stored as plain ints, so renumbering those enums changes how
                    // saved rows are read back.
                    row.download_and_install_mode = (int)d.DownloadAndInstallMode;
                    row.update_mode = (int)d.UpdateMode;
                    row.update_upgrade_type = (int)d.UpdateUpgradeType;
                    row.downloading_progress = d.DownloadingProgress;
                    row.download_local_file = d.DownloadLocalFile;
                    row.is_read = d.UpdateMsg.IsRead;
                    row.is_new = d.UpdateMsg.IsNew;
                    row.show_popup_date = d.UpdateMsg.ShowPopupNotificationDate;
                }
                else
                {
                    LocalStoreDataManager.Default.DataSetLocalStore.Downloads.AddDownloadsRow(
                        d.UpdateMsg.DataProviderName, d.UpdateMsg.Id, d.UpdateMsg.ProductId, d.UpdateMsg.Title,
                        (int)d.DownloadAndInstallMode, (int)d.UpdateMode, (int)d.UpdateUpgradeType, 
                        d.DownloadingProgress, d.DownloadLocalFile, 

                        d.UpdateMsg.IsRead,
                        d.UpdateMsg.IsNew,
                        d.UpdateMsg.ShowPopupNotificationDate

                        );
                }
            }
        }

        /// <summary>
        /// News rows record removal through the is_removed column rather than being deleted, and
        /// rows absent from the source list are left untouched.
        /// </summary>
        private static void UpdateProductNews()
        {
            foreach (NewsMsg n in DataManager.DefaultDataManager.ListNewsMsg)
            {
                DataSetLocalStore.ProductNewsRow row = LocalStoreDataManager.Default.DataSetLocalStore.ProductNews.FindBydata_providernews_id(n.DataProviderName, n.Id);
                if (row != null)
                {
                    row.product_id = n.ProductId;
                    row.news_title = n.Title;
                    row.is_read = n.IsRead;
                    row.is_removed = n.IsRemoved;
                    row.is_new = n.IsNew;
                    row.show_popup_date = n.ShowPopupNotificationDate;
                }
                else
                {
                    LocalStoreDataManager.Default.DataSetLocalStore.ProductNews.AddProductNewsRow(n.DataProviderName, n.Id, n.ProductId, n.Title, n.IsRead, n.IsRemoved, n.IsNew, n.ShowPopupNotificationDate);
                }
            }
        }

        /// <summary>
        /// Also runs alone through UpdateLocalStoreLicensesOnly; stored expiration statuses are
        /// only as current as the last call to either entry point.
        /// </summary>
        private static void UpdateLicenses()
        {
            foreach (LicenseMsg l in  DataManager.DefaultDataManager.ListLicenseMsg)
            {
                DataSetLocalStore.LicensesRow row = LocalStoreDataManager.Default.DataSetLocalStore.Licenses.FindBydata_providerlicense_id(l.DataProviderName, l.Id);
                if (row != null)
                {
                    row.product_id = l.ProductId;
                    row.license_title = l.Title;
                    row.product_version = l.ProductVersion;
                    row.license_type = (int) l.LicenseType;
                    row.license_expiration_status = (int) l.LicenseExpirationStatus;

                    row.is_read = l.IsRead;
                    row.is_new = l.IsNew;
                    row.show_popup_date = l.ShowPopupNotificationDate;
                }
                else
                {
                    LocalStoreDataManager.Default.DataSetLocalStore.Licenses.AddLicensesRow(
                        l.DataProviderName, l.Id, l.ProductId, 
                        l.Title, l.ProductVersion,
                        (int)l.LicenseType,
                        (int)l.LicenseExpirationStatus, 
                        
                        l.IsRead, l.IsNew, l.ShowPopupNotificationDate);
                }
            }
        }
    }

    
}

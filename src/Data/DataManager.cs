/*
 * Collects products, updates, news and license messages from every active data provider and turns
 * them into the lists and the overall status that the rest of the program reads through the shared
 * DefaultDataManager. GetAllData empties the lists, then, for each provider, fetches and parses
 * the product list, the data for each product and the license data, folding updates, news and
 * licenses into the lists with SaveProductDataToStorage. Each provider's status is then merged
 * into one through SetFinalGetDataStatus. Per-user state kept in the local store is laid back over
 * the fresh items, and updates are arranged into dependency levels before every list is sorted.
 * UpdateLicenceMessages runs the same pattern for licenses alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.SoftwareManager.Logging;
using Intel.SoftwareManager.DataProvider.Interface;
using Intel.SoftwareManager.Core.DataProvider.DataParser;
using Intel.SoftwareManager.Core.LocalStore;
using Intel.SoftwareManager.Core.DataProvider;

namespace Intel.SoftwareManager.Core.Data
{
    /// <summary>
    /// Holds the merged data of one refresh. The lists are cleared and refilled in place, so
    /// references handed out earlier see each new result.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Shared instance that the rest of the program uses, created when the type is first used.
        /// </summary>
        public static DataManager DefaultDataManager = new DataManager();

        /// <summary>
        /// Overall outcome of the last refresh. SetFinalGetDataStatus ranks these as Success above
        /// ErrorNoUpdateServerConnection, above ErrorUnknown, above ErrorNoProductInstalled.
        /// </summary>
        public enum EGetDataStatus { Success, ErrorNoProductInstalled, ErrorNoUpdateServerConnection, ErrorUnknown };

        /// <summary>
        /// Set to ErrorUnknown at the start of each refresh and overwritten only once every
        /// provider has been handled. A refresh that is cancelled, or that finds no active
        /// provider, therefore leaves it at ErrorUnknown.
        /// </summary>
        private EGetDataStatus _getDataStatus = EGetDataStatus.Success;
        private List<Product> _listProducts = new List<Product>(0);
        private List<Download> _listDownload = new List<Download>(0);
        private List<NewsMsg> _listNewsMsg = new List<NewsMsg>(0);
        private List<LicenseMsg> _listLicenseMsg = new List<LicenseMsg>(0);

        /// <summary>
        /// Guards only the reads of the list references in the properties below. Filling, clearing
        /// and sorting the lists happen without it.
        /// </summary>
        private object _syncObj = new object();


        public EGetDataStatus GetDataStatus { get { return _getDataStatus; } }
        /// <summary>
        /// The lock covers only the return of the reference. Callers get the live list, which a
        /// later refresh clears and refills.
        /// </summary>
        public List<Product>  ListProducts  { get { lock (_syncObj) { return _listProducts; } } }
        public List<Download> ListDownload  { get { lock (_syncObj) { return _listDownload;  } } }
        public List<NewsMsg>  ListNewsMsg   { get { lock (_syncObj) { return _listNewsMsg;   } } }
        public List<LicenseMsg>  ListLicenseMsg { get { lock (_syncObj) { return _listLicenseMsg; } } }

        /// <summary>get all data from all active data providers</summary>
        public bool GetAllData(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e, bool useLocalCache)
        {
            string productListRawData;
            // Clearing first means that nothing from the previous run survives, even if this run
            // is cancelled partway through.
            Log.LogMessage("Begin Requesting all dates from all data provides and merge with local stored data");
            ClearData();
            _getDataStatus = EGetDataStatus.ErrorUnknown;
            // Holds one status slot per active provider, in provider order. Each step that fetches
            // or parses data for that provider updates the slot in place.
            List<EGetDataStatus> getDataStatusListFrom_DataProviderList = new List<EGetDataStatus>(); // list of getting data status about all data providers

            // Inactive providers get no slot. The cancellation check at the end of the loop body
            // still runs for them.
            foreach (DataProvider.DataProvider dataProvider in DataProviderManager.DataProviderList)
            {
                if (dataProvider.IsActive)
                {
                    Log.LogMessage("Get data from data provider: " + dataProvider.DataProviderPlugin.Name);

                    // The slot starts as Success, and only a failing or fallback step changes it,
                    // so a provider whose steps all succeed keeps Success.
                    getDataStatusListFrom_DataProviderList.Add(EGetDataStatus.Success);
                    int index = getDataStatusListFrom_DataProviderList.Count - 1;

                    // This out variable is reused below for the raw data of each product and for
                    // the license data. Each fetch overwrites what the last one returned.
                    EGetDataError errorCode = dataProvider.DataProviderPlugin.GetProductList(out productListRawData, useLocalCache);
                    // Cancellation from the plugin returns at once with e.Cancel set. The status
                    // merge below is skipped, and the partial lists are left as they are.
                    if (errorCode == EGetDataError.Canceled)
                    { e.Cancel = true; return true; }
                    if (errorCode != EGetDataError.Success)
                    {
                        // A product-list fallback to local files counts as full success. The
                        // installed-products error maps to ErrorNoProductInstalled, and every
                        // other code maps to ErrorUnknown.
                        switch (errorCode)
                        {
                            case EGetDataError.SuccessUseLocalFiles:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.Success; break;
                            case EGetDataError.ErrorCheckProductsInstalled:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorNoProductInstalled; break;
                            case EGetDataError.ErrorConnectionToDataSource:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorNoUpdateServerConnection; break;
                            case EGetDataError.ErrorUnknown:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown; break;
                            default:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown; break;
                        }
                        // The error is logged only when the mapped status is not Success, so
                        // falling back to local files leaves no error entry.
                        if (getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.Success)
                        {
                            Log.LogError("GetProductList return error: " + errorCode);
                        }
                    }

                    ProductListParser productListParser = new ProductListParser();
                    // Parsing is skipped when the provider reported no installed product or
                    // returned an empty string. Otherwise a parse failure marks the slot
                    // ErrorUnknown and skips this provider's product data, license data and
                    // cancellation check.
                    if (getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.ErrorNoProductInstalled && productListRawData != "" &&
                        !productListParser.ParseXMLAndFillProductList(productListRawData, dataProvider.DataProviderPlugin.Name))
                    {
                        Log.LogError("Error during parsing product list XML raw data");
                        getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown;
                        continue;
                    }
                    // Products from all providers go into one list. The only check on them comes
                    // at the end, where an empty list can turn Success into
                    // ErrorNoProductInstalled.
                    _listProducts.AddRange(productListParser.ProductList);

                    // The worker is optional. When it is null, cancellation can still come through
                    // the plugin's Canceled result.
                    if (worker != null)
                        if (worker.CancellationPending)
                        { e.Cancel = true; return true; }

                    foreach (Product product in productListParser.ProductList)
                    {
                        // Fetches the detail data for each product that was just parsed, using the
                        // same cache choice as the product list.
                        errorCode = dataProvider.DataProviderPlugin.GetDataByProduct(product.Id, out productListRawData, useLocalCache);
                        if (errorCode == EGetDataError.Canceled)
                        { e.Cancel = true; return true; }
                        if (errorCode != EGetDataError.Success)
                        {
                            // Only three codes are mapped here. Any other non-success code leaves
                            // the slot as it was, but it is still logged when the slot holds an
                            // error.
                            switch (errorCode)
                            {
                                case EGetDataError.SuccessUseLocalFiles:
                                    // A fallback to local files sets the slot back to Success
                                    // unless an earlier step had already marked it
                                    // ErrorNoUpdateServerConnection or ErrorUnknown. For example,
                                    // the pair (ErrorConnectionToDataSource, SuccessUseLocalFiles)
                                    // ends as ErrorNoUpdateServerConnection.
                                    if (getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.ErrorNoUpdateServerConnection && getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.ErrorUnknown)
                                        getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.Success; break;
                                case EGetDataError.ErrorConnectionToDataSource:
                                    getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorNoUpdateServerConnection; break;
                                case EGetDataError.ErrorUnknown:
                                    getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown; break;
                            }
                            if (getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.Success)
                            {
                                Log.LogError("GetDataByProduct return error: " + errorCode);
                            }
                        }
                        ProductDataParser productDataParser = new ProductDataParser();
                        // The raw data is parsed even after a fetch error. If parsing fails, the
                        // break stops the products that remain for this provider, but its license
                        // data is still fetched below.
                        if (!productDataParser.ParseXMLAndFillProductDataLists(productListRawData, dataProvider.DataProviderPlugin.Name, product.Id))
                        {
                            Log.LogError("Error during parsing product data XML raw data");
                            getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown;
                            break;
                        }
                        // Merges this product's updates, news and licenses into the shared lists.
                        // An update or news item already present for the same provider and id is
                        // kept in place of the new one.
                        SaveProductDataToStorage(productDataParser);
                        if (worker != null)
                            if (worker.CancellationPending)
                            { e.Cancel = true; return true; }
                    }

                    // License data is fetched once per provider after all of its products, with
                    // the same mapping rules as the per-product step.
                    errorCode = dataProvider.DataProviderPlugin.GetLicenseData(out productListRawData, useLocalCache);
                    if (errorCode == EGetDataError.Canceled)
                    { e.Cancel = true; return true; }
                    if (errorCode != EGetDataError.Success)
                    {
                        switch (errorCode)
                        {
                            case EGetDataError.SuccessUseLocalFiles:
                                if (getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.ErrorNoUpdateServerConnection && getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.ErrorUnknown)
                                    getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.Success; break;
                            case EGetDataError.ErrorConnectionToDataSource:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorNoUpdateServerConnection; break;
                            case EGetDataError.ErrorUnknown:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown; break;
                        }
                        if (getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.Success)
                        {
                            Log.LogError("GetLicenseData return error: " + errorCode);
                        }
                    }
                    ProductDataParser licenseDataParser = new ProductDataParser();
                    // License data is not tied to a product, so it is parsed with an empty product
                    // id. A parse failure skips the save and this provider's cancellation check.
                    if (!licenseDataParser.ParseXMLAndFillProductDataLists(productListRawData, dataProvider.DataProviderPlugin.Name, ""))
                    {
                        Log.LogError("Error during parsing license data XML raw data");
                        getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown;
                        continue;
                    }
                    SaveProductDataToStorage(licenseDataParser);
                }
                if (worker != null)
                    if (worker.CancellationPending)
                    { e.Cancel = true; return true; }
            }

            // final getting data status from all data providers (merge their statuses into the one)
            if (getDataStatusListFrom_DataProviderList.Count > 0)
            {
                // The first provider's slot seeds the result, and each later slot is merged in.
                // Example: the slots [ErrorNoProductInstalled, ErrorUnknown,
                // ErrorNoUpdateServerConnection] become ErrorUnknown and then
                // ErrorNoUpdateServerConnection. A single Success slot anywhere makes the result
                // Success.
                _getDataStatus = getDataStatusListFrom_DataProviderList[0];
            }
            for (int i = 1; i < getDataStatusListFrom_DataProviderList.Count; i++)
            {
                EGetDataStatus dataProviderStatus = getDataStatusListFrom_DataProviderList[i];
                SetFinalGetDataStatus(dataProviderStatus);
            }
            // Providers that all answered successfully but listed no product are reported as
            // having no installed product.
            if (_listProducts.Count == 0 && _getDataStatus == EGetDataStatus.Success)
            {
                _getDataStatus = EGetDataStatus.ErrorNoProductInstalled;
            }

            // Logs the merged lists before the local store state is applied and before sorting.
            Log.LogMessage("##### Final list of Updates, News, and licenses: ");
            foreach (Download download in _listDownload)
            {
                Log.LogMessage(String.Format(" Add Update: {0}, '{1}', '{2}', '{3}' ",
                    download.UpdateMsg.Id, download.UpdateMsg.Title, download.UpdateMsg.DownloadFileName, download.UpdateMsg.AllowToDownloadUpdate));
            }
            foreach (NewsMsg newsMsg in _listNewsMsg)
            {
                Log.LogMessage(String.Format(" Add News: {0}, '{1}' ", newsMsg.Id, newsMsg.Title));
            }
            foreach (LicenseMsg licenseMsg in _listLicenseMsg)
            {
                Log.LogMessage(String.Format(" Add License: '{0}', '{1}', '{2}', '{3}', '{4}', '{5}' ", licenseMsg.SerialNumber, licenseMsg.Title,
                    licenseMsg.ProductVersion, licenseMsg.LicenseType, licenseMsg.LicenseExpirationStatus, licenseMsg.LicenseExpirationEndDate));
            }

            // update data by Local Store data
            UpdateDataByLocalStoreData();
            // update hierarchy level in sorting table
            foreach (DataProvider.DataProvider dataProvider in DataProviderManager.DataProviderList)
            {
                // Hierarchy is built one provider at a time, because related update ids are
                // matched only within the same provider.
                if (dataProvider.IsActive)
                    UpdateHierarchyLevelForUpdates(dataProvider.DataProviderPlugin.Name);
            }
            // sort data
            _listDownload.Sort(new Comparison<Download>(Download.ComparetDownloadListByTitleAndUpdateDependency));
            _listNewsMsg.Sort(new Comparison<NewsMsg>(NewsMsg.ComparetNewsMsgListByPublishedDate));
            _listLicenseMsg.Sort(new Comparison<LicenseMsg>(LicenseMsg.ComparetLicenseMsgListByTitle));

            return true;
        }

        /// <summary>
        /// Lays the stored per-user state (download mode, progress, read, new and popup dates) over
        /// freshly fetched downloads and news. Items are matched by provider name and id, and items
        /// with no stored row keep the values the parser gave them.
        /// </summary>
        private void UpdateDataByLocalStoreData()
        {
            // special Downloads
            LocalStore.DataSetLocalStore.DownloadsRow downloadsRow;
            foreach (Download download in _listDownload)
            {
                downloadsRow = LocalStoreDataManager.Default.DataSetLocalStore.Downloads.FindBydata_providerupdate_id(download.UpdateMsg.DataProviderName, download.UpdateMsg.Id);
                if (downloadsRow != null)
                {
                    download.DownloadAndInstallMode = (Download.EDownloadAndInstallMode)downloadsRow.download_and_install_mode;
                    download.UpdateMode = (Download.EUpdateMode)downloadsRow.update_mode;
                    download.DownloadingProgress = downloadsRow.downloading_progress;
                    download.DownloadLocalFile = downloadsRow.download_local_file;
                    download.UpdateMsg.IsRead = downloadsRow.is_read;
                    download.UpdateMsg.IsNew = downloadsRow.is_new;
                    // A download that has any download or install activity is no longer shown as
                    // new, whatever the stored flag says.
                    if (download.DownloadAndInstallMode != Download.EDownloadAndInstallMode.None)
                    {
                        download.UpdateMsg.IsNew = false;
                    }
                    // When the update may no longer be downloaded, an active, queued or app-paused
                    // download is switched to Paused so it does not resume.
                    if (download.UpdateMsg.AllowToDownloadUpdate == false)
                    {
                        if (download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.Downloading ||
                            download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.PausedByApp ||
                            download.DownloadAndInstallMode == Download.EDownloadAndInstallMode.InDownloadQueue)
                        {
                            download.DownloadAndInstallMode = Download.EDownloadAndInstallMode.Paused;
                        }
                    }

                    // A missing stored date becomes DateTime.MinValue, which never equals today. A
                    // popup already dated today is suppressed. The match is exact, so a stored
                    // value with a time part other than midnight never suppresses it.
                    download.UpdateMsg.ShowPopupNotificationDate = downloadsRow.Isshow_popup_dateNull() ? DateTime.MinValue : downloadsRow.show_popup_date;
                    if (download.UpdateMsg.ShowPopupNotificationDate == DateTime.Now.Date)
                    {
                        download.UpdateMsg.ShowPopupNotification = false;
                    }
                }
            }
            // special News
            LocalStore.DataSetLocalStore.ProductNewsRow productNewsRow;
            foreach (NewsMsg newsMsg in _listNewsMsg)
            {
                // News uses the same key of provider name and id. Its stored removed flag is
                // restored as well, and the same rule applies to today's popup date.
                productNewsRow = LocalStoreDataManager.Default.DataSetLocalStore.ProductNews.FindBydata_providernews_id(newsMsg.DataProviderName, newsMsg.Id);
                if (productNewsRow != null)
                {
                    newsMsg.IsRead = productNewsRow.is_read;
                    newsMsg.IsRemoved = productNewsRow.is_removed;
                    newsMsg.IsNew = productNewsRow.is_new;

                    newsMsg.ShowPopupNotificationDate = productNewsRow.Isshow_popup_dateNull() ? DateTime.MinValue : productNewsRow.show_popup_date;
                    if (newsMsg.ShowPopupNotificationDate == DateTime.Now.Date)
                    {
                        newsMsg.ShowPopupNotification = false;
                    }
                }
            }
            // Licenses follow stricter matching rules, so they are handled by a separate method
            // that UpdateLicenceMessages also calls.
            UpdateLicensesByLocalStoreData();
        }

        /// <summary>
        /// Restores stored read, new and popup state for licenses. Licenses without a stored row,
        /// or with no match, keep the parser's values.
        /// </summary>
        private void UpdateLicensesByLocalStoreData()
        {
            LocalStore.DataSetLocalStore.LicensesRow licensesRow;
            foreach (LicenseMsg licenseMsg in _listLicenseMsg)
            {
                licensesRow = LocalStoreDataManager.Default.DataSetLocalStore.Licenses.FindBydata_providerlicense_id(licenseMsg.DataProviderName, licenseMsg.Id);
                if (licensesRow != null)
                {
                    // get store info for licenses only if license type and status are the same as were before
                    if ((int)licenseMsg.LicenseType == licensesRow.license_type &&
                        (int)licenseMsg.LicenseExpirationStatus == licensesRow.license_expiration_status)
                    {
                        licenseMsg.IsRead = licensesRow.is_read;
                        licenseMsg.IsNew = licensesRow.is_new;

                        licenseMsg.ShowPopupNotificationDate = licensesRow.Isshow_popup_dateNull() ? DateTime.MinValue : licensesRow.show_popup_date;
                        if (licenseMsg.ShowPopupNotificationDate == DateTime.Now.Date)
                        {
                            licenseMsg.ShowPopupNotification = false;
                        }
                        // A license that is still new and still due to pop up is forced to unread,
                        // even if it was stored as read.
                        if (licenseMsg.IsNew && licenseMsg.ShowPopupNotification)
                        {
                            licenseMsg.IsRead = false;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// need to build up hierarchy to update whole tree of inter-related updates
        /// </summary>
        private void UpdateHierarchyLevelForUpdates(string dataProviderName)
        {
            List<string> baseLevelUpdatesIdList = new List<string>();
            List<string> otherLevelUpdatesIdList = new List<string>();
            int lastHierarchyLevel = 0;

            // first level: non-related updates (on any level)
            bool relatedFlag;
            // A download is a root only if no download of the same provider lists its id in
            // RelatedUpdatesList. Updates in a closed loop with no root therefore keep whatever
            // values they had.
            foreach (Download tmpDownladitem in _listDownload)
            {
                if (tmpDownladitem.UpdateMsg.DataProviderName == dataProviderName)
                {
                    relatedFlag = false;
                    foreach (Download commonDownladitem in _listDownload)
                    {
                        if (commonDownladitem.UpdateMsg.DataProviderName == dataProviderName)
                        {
                            foreach (string relatedUpdatesId in commonDownladitem.UpdateMsg.RelatedUpdatesList)
                            {
                                if (relatedUpdatesId == tmpDownladitem.UpdateMsg.Id)
                                {
                                    relatedFlag = true; break;
                                }
                            }
                            if (relatedFlag) break;
                        }
                    }
                    if (!relatedFlag)
                    {
                        baseLevelUpdatesIdList.Add(tmpDownladitem.UpdateMsg.Id);
                        tmpDownladitem.UpdateMsg.HierarchyLevel = lastHierarchyLevel;
                        tmpDownladitem.SortField = tmpDownladitem.UpdateMsg.Title;
                    }
                }
            }

            Download updateItem, tmpUpdateItem;
            // Works breadth-first. Each pass turns the ids found at one level into the next
            // level's work list and stops when a pass finds no related download.
            while (baseLevelUpdatesIdList.Count > 0)
            {
                foreach (string updateId in baseLevelUpdatesIdList)
                {
                    updateItem = GetDownloadByUpdateId(dataProviderName, updateId);
                    if (updateItem != null)
                    {
                        foreach (string relatedUpdateId in updateItem.UpdateMsg.RelatedUpdatesList)
                        {
                            // Related ids with no matching download are skipped. A download
                            // reached from several parents keeps the level and SortField from the
                            // last one visited.
                            tmpUpdateItem = GetDownloadByUpdateId(dataProviderName, relatedUpdateId);
                            if (tmpUpdateItem != null)
                            {
                                // we got second level here
                                otherLevelUpdatesIdList.Add(relatedUpdateId);
                                tmpUpdateItem.UpdateMsg.HierarchyLevel = lastHierarchyLevel + 1;
                                tmpUpdateItem.SortField = updateItem.SortField + " ; " + tmpUpdateItem.UpdateMsg.Title;
                            }
                        }
                    }
                }
                baseLevelUpdatesIdList.Clear();
                baseLevelUpdatesIdList.AddRange(otherLevelUpdatesIdList);
                otherLevelUpdatesIdList.Clear();
                lastHierarchyLevel++;
            }
        }


        /// <summary>
        /// get Download Item by update Id
        /// </summary>
        public Download GetDownloadByUpdateId(string dataProviderName, string updateId)
        {
            Download downloadItem = null;
            foreach (Download tmpDownladitem in ListDownload)
            {
                if (tmpDownladitem.UpdateMsg.DataProviderName == dataProviderName &&
                    tmpDownladitem.UpdateMsg.Id == updateId)
                { downloadItem = tmpDownladitem; }
            }
            return downloadItem;
        }

        /// <summary>
        /// set final GetDataStatus, which will be returned by GetAllData, from all data providers status
        /// </summary>
        private void SetFinalGetDataStatus(EGetDataStatus eGetDataStatus)
        {
            switch (eGetDataStatus)
            {
                case EGetDataStatus.Success:
                    _getDataStatus = EGetDataStatus.Success; break;
                case EGetDataStatus.ErrorUnknown:
                    if (_getDataStatus == EGetDataStatus.ErrorNoProductInstalled ||
                        _getDataStatus == EGetDataStatus.ErrorUnknown)
                    {
                        _getDataStatus = EGetDataStatus.ErrorUnknown;
                    }
                    break;
                case EGetDataStatus.ErrorNoUpdateServerConnection:
                    if (_getDataStatus == EGetDataStatus.ErrorNoProductInstalled ||
                        _getDataStatus == EGetDataStatus.ErrorUnknown ||
                        _getDataStatus == EGetDataStatus.ErrorNoUpdateServerConnection)
                    {
                        _getDataStatus = EGetDataStatus.ErrorNoUpdateServerConnection;
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// save Product Data to Storage in _listDownload, _listNewsMsg, and _listLicenseMsg
        /// </summary>
        private void SaveProductDataToStorage(ProductDataParser productDataParser)
        {
            bool duplicateFlag;

            foreach (UpdateMsg updateMsg in productDataParser.ListUpdateMsg)
            {
                duplicateFlag = false;
                foreach (Download downloadItem in _listDownload)
                {
                    if (downloadItem.UpdateMsg.DataProviderName == updateMsg.DataProviderName &&
                        downloadItem.UpdateMsg.Id == updateMsg.Id)
                    {
                        duplicateFlag = true; break;
                    }
                }
                if (!duplicateFlag)
                {
                    Download newDownloadItem = new Download(updateMsg);
                    _listDownload.Add(newDownloadItem);
                }
            }
            
            foreach (NewsMsg newsMsg in productDataParser.ListNewsMsg)
            {
                duplicateFlag = false;
                foreach (NewsMsg tmpNewsMsg in _listNewsMsg)
                {
                    if (tmpNewsMsg.DataProviderName == newsMsg.DataProviderName &&
                        tmpNewsMsg.Id == newsMsg.Id)
                    {
                        duplicateFlag = true; break;
                    }
                }
                if (!duplicateFlag)
                {
                    // The parsed news object itself is stored, so later changes from the local
                    // store act on this instance.
                    _listNewsMsg.Add(newsMsg);
                }
            }

            _listLicenseMsg.AddRange(productDataParser.ListLicenseMsg);
        }

        /// <summary>
        /// Each download releases its memory links before the lists are emptied. The lists are
        /// cleared in place rather than replaced, so existing references see them empty.
        /// </summary>
        public void ClearData()
        {
            foreach (Download downloadItem in _listDownload)
            {
                downloadItem.ClearMemoryLinks();
            }
            _listProducts.Clear();
            _listDownload.Clear();
            _listLicenseMsg.Clear();
            _listNewsMsg.Clear();
        }

        /// <summary>
        /// Update Licence Messages for all Providers
        /// </summary>
        public bool UpdateLicenceMessages()
        {
            string licenseListRawData;
            Log.LogMessage("Begin updating License messages");
            _listLicenseMsg.Clear();
            _getDataStatus = EGetDataStatus.ErrorUnknown;
            List<EGetDataStatus> getDataStatusListFrom_DataProviderList = new List<EGetDataStatus>(); // list of getting data status about all data providers

            foreach (DataProvider.DataProvider dataProvider in DataProviderManager.DataProviderList)
            {
                if (dataProvider.IsActive)
                {
                    Log.LogMessage("Get data from data provider: " + dataProvider.DataProviderPlugin.Name);

                    getDataStatusListFrom_DataProviderList.Add(EGetDataStatus.Success);
                    int index = getDataStatusListFrom_DataProviderList.Count - 1;

                    EGetDataError errorCode = dataProvider.DataProviderPlugin.GetLicenseData(out licenseListRawData, true);
                    // Cancellation here returns without a cancel flag to set and without merging
                    // the provider statuses, so the status stays ErrorUnknown.
                    if (errorCode == EGetDataError.Canceled)
                    { return true; }
                    if (errorCode != EGetDataError.Success)
                    {
                        switch (errorCode)
                        {
                            // Uses the same mapping as the license step in GetAllData. Because the
                            // slot is new, a fallback to local files always leaves it at Success.
                            case EGetDataError.SuccessUseLocalFiles:
                                if (getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.ErrorNoUpdateServerConnection && getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.ErrorUnknown)
                                    getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.Success; break;
                            case EGetDataError.ErrorConnectionToDataSource:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorNoUpdateServerConnection; break;
                            case EGetDataError.ErrorUnknown:
                                getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown; break;
                        }
                        if (getDataStatusListFrom_DataProviderList[index] != EGetDataStatus.Success)
                        {
                            Log.LogError("GetLicenseData return error: " + errorCode);
                        }
                    }
                    ProductDataParser licenseDataParser = new ProductDataParser();
                    // A parse failure marks this provider ErrorUnknown, skips saving its licenses
                    // and moves on to the next provider.
                    if (!licenseDataParser.ParseXMLAndFillProductDataLists(licenseListRawData, dataProvider.DataProviderPlugin.Name, ""))
                    {
                        Log.LogError("Error during parsing license data XML raw data");
                        getDataStatusListFrom_DataProviderList[index] = EGetDataStatus.ErrorUnknown;
                        continue;
                    }
                    SaveProductDataToStorage(licenseDataParser);
                }
            }

            // final getting data status from all data providers (merge their statuses into the one)
            if (getDataStatusListFrom_DataProviderList.Count > 0)
            {
                // Merged the same way as in GetAllData. There is no check for an empty product
                // list here, so a Success from the providers stays Success.
                _getDataStatus = getDataStatusListFrom_DataProviderList[0];
            }
            for (int i = 1; i < getDataStatusListFrom_DataProviderList.Count; i++)
            {
                EGetDataStatus dataProviderStatus = getDataStatusListFrom_DataProviderList[i];
                SetFinalGetDataStatus(dataProviderStatus);
            }

            Log.LogMessage("##### Final list of licenses: ");
            foreach (LicenseMsg licenseMsg in _listLicenseMsg)
            {
                Log.LogMessage(String.Format(" Add License: '{0}', '{1}', '{2}', '{3}', '{4}', '{5}' ", licenseMsg.SerialNumber, licenseMsg.Title,
                    licenseMsg.ProductVersion, licenseMsg.LicenseType, licenseMsg.LicenseExpirationStatus, licenseMsg.LicenseExpirationEndDate));
            }

            // Stored license state is applied before sorting, just as in a full refresh.
            UpdateLicensesByLocalStoreData();
            // sort data
            _listLicenseMsg.Sort(new Comparison<LicenseMsg>(LicenseMsg.ComparetLicenseMsgListByTitle));

            return true;
        }
    }
}

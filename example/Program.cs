/*
 * Runs the library once as a console program. It registers one folder-backed provider, loads the
 * stored state and history, calls GetAllData, prints the products, updates, news and licences it
 * then holds, and finally writes the store. Registration and both loads happen before the fetch,
 * and the store is written only after everything is printed.
 */
using System;
using System.ComponentModel;
using FolderDataProvider;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Core.DataProvider;
using Intel.SoftwareManager.Core.LocalStore;

namespace Example
{
    /// <summary>
    /// Refreshes everything from the XML files of the folder given as the first argument, prints
    /// what it got and saves the local store.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Needs at least one argument: with none, args[0] throws IndexOutOfRangeException
            // before any provider is added.
            DataProviderManager.DataProviderList.Add(new DataProvider(new FolderDataProviderPlugin("Folder", args[0])));
            LocalStoreDataManager.Default.LoadLocalStore();
            LocalStoreDataManager.Default.LoadHistory();

            DataManager dataManager = DataManager.DefaultDataManager;
            // Called directly rather than through a BackgroundWorker, so the sender is null and
            // the DoWorkEventArgs carries no argument.
            dataManager.GetAllData(null, new DoWorkEventArgs(null), false);
            Console.WriteLine("Status: " + dataManager.GetDataStatus);
            foreach (Product product in dataManager.ListProducts)
            {
                Console.WriteLine("Product: " + product.ProductName + " " + product.ProductVersion);
            }
            foreach (Download download in dataManager.ListDownload)
            {
                // Indents by two spaces per hierarchy level, so an update at level 2 gets four
                // leading spaces and one at level 0 gets none.
                Console.WriteLine("Update: " + new string(' ', 2 * download.UpdateMsg.HierarchyLevel) + download.UpdateMsg.Title + " (" + download.UpdateMsg.DownloadSizeStr + ")");
            }
            foreach (NewsMsg newsMsg in dataManager.ListNewsMsg)
            {
                Console.WriteLine("News: " + newsMsg.PublishedDate.ToString("yyyy-MM-dd") + " " + newsMsg.Title);
            }
            foreach (LicenseMsg licenseMsg in dataManager.ListLicenseMsg)
            {
                Console.WriteLine("License: " + licenseMsg.Title + ": " + licenseMsg.GetLicenseExpirationEndDateString() + " [" + licenseMsg.GetLicenseFilesListString() + "]");
            }

            LocalStoreUpdater.UpdateLocalStore();
        }
    }
}

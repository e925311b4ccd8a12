/*
 * Holds two in-memory data sets, history and local store, and maps each to an XML file in a
 * per-user folder under the local application data directory. The shared instance Default is
 * created when the class is first used, and its constructor already creates that folder. The load
 * methods fill a data set from its file when the file exists, and the save methods write the whole
 * data set back together with its schema. Both report failure through a false return and an error
 * log instead of throwing.
 */
using System;
using System.Data;
using System.IO;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.LocalStore
{
    public class LocalStoreDataManager
    {
        /// <summary>
        /// Starts with a backslash because it is appended directly to the special folder path
        /// without a separator.
        /// </summary>
        private const string LocalStorePathRef = @"\Intel Corporation\Intel® Software Manager";
        /// <summary>
        /// The file names carry the store version, so files stored under other names are never
        /// read.
        /// </summary>
        private const string HistoryFilename = "history_20.xml";
        private const string LocalStoreFilename = "local_store_20.xml";

        // Version 20 - new Local Store with more ness data
     


        private DataSetHistory _dataSetHistory;
        private DataSetLocalStore _dataSetLocalStore;

        private string _historyFullFileName;
        private string _localStoreFullFileName;

        /// <summary>
        /// Shared by HistoryUpdater and LocalStoreUpdater; constructing it touches the file system
        /// through GetPerUserAppDataLocation.
        /// </summary>
        public static LocalStoreDataManager Default = new LocalStoreDataManager();

        #region Accessors

        public DataSetLocalStore DataSetLocalStore
        {
            get { return _dataSetLocalStore; }
        }
     
        public DataSetHistory DataSetHistory
        {
            get { return _dataSetHistory; }
        }         

        #endregion

        #region Methods
        public LocalStoreDataManager()
        {           
            _dataSetHistory = new DataSetHistory();
            _dataSetLocalStore = new DataSetLocalStore();
            
            _historyFullFileName = GetPerUserAppDataLocation() + "\\" + HistoryFilename;
            _localStoreFullFileName = GetPerUserAppDataLocation() + "\\" + LocalStoreFilename;
            
        }

        #region History

        /// <summary>
        /// Returns true when no file exists yet and leaves the data set empty, so a first run is
        /// not an error; it returns false only when reading throws.
        /// </summary>
        public bool LoadHistory()
        {
            bool result = true;

            if (File.Exists(_historyFullFileName))
            {
                try
                {
                    _dataSetHistory.ReadXml(_historyFullFileName, XmlReadMode.Auto);
                }
                catch (Exception e)
                {
                    Log.LogError("Error during reading History : " + e.Message);
                    result = false;
                }
            }
            return result;
        }

        public bool SaveHistory()
        {
            bool result = true;
            try
            {
                // Writing the schema with the data lets the XmlReadMode.Auto read in LoadHistory
                // rebuild the column types from the file itself.
                _dataSetHistory.WriteXml(_historyFullFileName, XmlWriteMode.WriteSchema);
            }
            catch (Exception e)
            {
                Log.LogError("Error during writing History : " + e.Message);
                result = false;
            }
            return result;
        }

        #endregion

        #region LocalStore

        public bool LoadLocalStore()
        {
            bool result = true;

            // Follows the same rule as LoadHistory: a missing file counts as success and leaves
            // the data set empty.
            if (File.Exists(_localStoreFullFileName))
            {
                try
                {
                    _dataSetLocalStore.ReadXml(_localStoreFullFileName, XmlReadMode.Auto);
                }
                catch (Exception e)
                {
                    Log.LogError("Error during reading Local Store : " + e.Message);
                    result = false;
                }
            }
            return result;
        }

        public bool SaveLocalStore()
        {
            bool result = true;
            try
            {
                
                // Overwrites the whole file with the current contents of every table, so whatever
                // is in memory at this moment becomes the stored state.
                _dataSetLocalStore.WriteXml(_localStoreFullFileName, XmlWriteMode.WriteSchema);
            }
            catch (Exception e)
            {
                Log.LogError("Error during writing Local Store : " + e.Message);
                result = false;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Creates the folder on demand so that later WriteXml calls have a directory to write
        /// into; exceptions from creating it are not caught here.
        /// </summary>
        public static string GetPerUserAppDataLocation()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + LocalStorePathRef;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
        #endregion
    }
}

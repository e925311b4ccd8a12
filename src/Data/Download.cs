namespace Intel.SoftwareManager.Core.Data
{
    /// <summary>
    /// One entry of the download list: an update with its download and install state.
    /// </summary>
    public class Download
    {
        /// <summary>
        /// Kept in the local store as int, so the values must not be reordered.
        /// </summary>
        public enum EDownloadAndInstallMode
        {
            None = 0,
            InDownloadQueue,
            Downloading,
            Paused,
            PausedByApp
        };

        public enum EUpdateMode
        {
            None = 0
        };

        public enum EUpdateUpgradeType
        {
            None = 0
        };

        private UpdateMsg _updateMsg;
        private EDownloadAndInstallMode _downloadAndInstallMode;
        private EUpdateMode _updateMode;
        private EUpdateUpgradeType _updateUpgradeType;
        /// <summary>
        /// A percentage.
        /// </summary>
        private int _downloadingProgress;
        private string _downloadLocalFile;
        private string _sortField;

        public Download(UpdateMsg updateMsg)
        {
            _updateMsg = updateMsg;
            _downloadAndInstallMode = EDownloadAndInstallMode.None;
            _updateMode = EUpdateMode.None;
            _updateUpgradeType = EUpdateUpgradeType.None;
            _downloadingProgress = 0;
            _downloadLocalFile = "";
            _sortField = "";
        }


        public UpdateMsg UpdateMsg
        {
            get { return _updateMsg; }
        }

        public EDownloadAndInstallMode DownloadAndInstallMode
        {
            set { _downloadAndInstallMode = value; }
            get { return _downloadAndInstallMode; }
        }

        public EUpdateMode UpdateMode
        {
            set { _updateMode = value; }
            get { return _updateMode; }
        }

        public EUpdateUpgradeType UpdateUpgradeType
        {
            set { _updateUpgradeType = value; }
            get { return _updateUpgradeType; }
        }

        public int DownloadingProgress
        {
            set { _downloadingProgress = value; }
            get { return _downloadingProgress; }
        }

        public string DownloadLocalFile
        {
            set { _downloadLocalFile = value; }
            get { return _downloadLocalFile; }
        }

        /// <summary>
        /// The title for a top-level update, "&lt;parent's SortField&gt; ; &lt;title&gt;" for a
        /// related one, so each related update sorts right after the update that lists it.
        /// </summary>
        public string SortField
        {
            set { _sortField = value; }
            get { return _sortField; }
        }

        /// <summary>
        /// Drops the link to the update, so that nothing is kept alive through this download.
        /// </summary>
        public void ClearMemoryLinks()
        {
            _updateMsg = null;
        }

        /// <summary>
        /// Orders by SortField, lowercased with the current culture.
        /// </summary>
        public static int ComparetDownloadListByTitleAndUpdateDependency(Download x, Download y)
        {
            return x.SortField.ToLower().CompareTo(y.SortField.ToLower());
        }
    }
}

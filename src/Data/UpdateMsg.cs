/*
 * Holds an update message: download locations, file names and checksums in plain and Online pairs,
 * plus size, published date, command lines, related updates, and flags for download and update
 * mode. All fields start empty, zero, false or DateTime.MinValue, except _allowToDownloadUpdate,
 * which starts true. DownloadSizeStr formats the size on each read. InitCalculatedFields sets the
 * inherited display state so every update arrives new, unread and marked for a popup.
 */
using System;
using System.Collections.Generic;

namespace Intel.SoftwareManager.Core.Data
{
    public class UpdateMsg : MsgBase
    {
        /// <summary>
        /// The URL, file name and checksum each have an Online twin. The class stores both sets
        /// side by side and never copies one into the other.
        /// </summary>
        private string _downloadURL;
        private string _downloadURLOnline;
        private string _downloadFileName;
        private string _downloadFileNameOnline;
        /// <summary>
        /// Kept as a double; DownloadSizeStr passes it unchanged to Tools.ConvertBytesToGMKstring.
        /// </summary>
        private double _downloadSize;
        private string _downloadCheksum;
        private string _downloadCheksumOnline;
        private DateTime _publishedDate;
        private string _additionalInfoURL;
        private string _commandLineInstallFullImage;
        private string _commandLineUpgradeGetDownloadList;
        private string _commandLineUpgradeFullImage;
        private string _licenseRenewURL;
        /// <summary>
        /// Starts as an empty list. The setter keeps the caller's list object, so later changes
        /// made through either reference are seen by both.
        /// </summary>
        private List<string> _relatedUpdatesList;
        private bool _allowToDownloadUpdate;
        private int _hierarchyLevel;
        /// <summary>
        /// Starts false, unlike _allowToDownloadUpdate, which starts true. Neither changes after
        /// construction except through its setter.
        /// </summary>
        private bool _updateModeIsSupported;

        public UpdateMsg()
        {
            _downloadURL = "";
            _downloadURLOnline = "";
            _downloadFileName = "";
            _downloadFileNameOnline = "";
            _downloadSize = 0.0;
            _downloadCheksum = "";
            _downloadCheksumOnline = "";
            _publishedDate = DateTime.MinValue;
            _additionalInfoURL = "";
            _commandLineInstallFullImage = "";
            _commandLineUpgradeGetDownloadList = "";
            _commandLineUpgradeFullImage = "";
            _licenseRenewURL = "";
            _relatedUpdatesList = new List<string>(0);
            _allowToDownloadUpdate = true;
            _hierarchyLevel = 0;
            _updateModeIsSupported = false;
        }


        public double DownloadSize
        {
            set { _downloadSize = value; }
            get { return _downloadSize; }
        }
        
        /// <summary>
        /// Computed on every read and has no setter, so it always reflects the current
        /// DownloadSize.
        /// </summary>
        public string DownloadSizeStr
        {
            get { return Intel.SoftwareManager.Core.Tools.Tools.ConvertBytesToGMKstring(_downloadSize); }
        }

        public string DownloadURL
        {
            set { _downloadURL = value; }
            get { return _downloadURL; }
        }

        public string DownloadURLOnline
        {
            set { _downloadURLOnline = value; }
            get { return _downloadURLOnline; }
        }

        public string DownloadFileName
        {
            set { _downloadFileName = value; }
            get { return _downloadFileName; }
        }

        public string DownloadFileNameOnline
        {
            set { _downloadFileNameOnline = value; }
            get { return _downloadFileNameOnline; }
        }

        public string DownloadCheksum
        {
            set { _downloadCheksum = value; }
            get { return _downloadCheksum; }
        }

        public string DownloadCheksumOnline
        {
            set { _downloadCheksumOnline = value; }
            get { return _downloadCheksumOnline; }
        }

        public DateTime PublishedDate
        {
            set { _publishedDate = value; }
            get { return _publishedDate; }
        }

        public string AdditionalInfoURL
        {
            set { _additionalInfoURL = value; }
            get { return _additionalInfoURL; }
        }

        public string CommandLineInstallFullImage
        {
            set { _commandLineInstallFullImage = value; }
            get { return _commandLineInstallFullImage; }
        }

        public string CommandLineUpgradeGetDownloadList
        {
            set { _commandLineUpgradeGetDownloadList = value; }
            get { return _commandLineUpgradeGetDownloadList; }
        }

        public string CommandLineUpgradeFullImage
        {
            set { _commandLineUpgradeFullImage = value; }
            get { return _commandLineUpgradeFullImage; }
        }

        public string LicenseRenewURL
        {
            set { _licenseRenewURL = value; }
            get { return _licenseRenewURL; }
        }

        public List<string> RelatedUpdatesList
        {
            set { _relatedUpdatesList = value; }
            get { return _relatedUpdatesList; }
        }

        public bool AllowToDownloadUpdate
        {
            set { _allowToDownloadUpdate = value; }
            get { return _allowToDownloadUpdate; }
        }

        public int HierarchyLevel
        {
            set { _hierarchyLevel = value; }
            get { return _hierarchyLevel; }
        }

        public bool UpdateModeIsSupported
        {
            set { _updateModeIsSupported = value; }
            get { return _updateModeIsSupported; }
        }

        /// <summary>
        /// Custom info initialization
        /// </summary>
        public void InitCalculatedFields()
        {
            // Unlike LicenseMsg.InitCalculatedFields, no field of the update is read, so every
            // call gives the same result: popup on, new, unread, and popup date reset to
            // DateTime.MinValue. The update's own fields are left unchanged.
            ShowPopupNotification = true;
            IsNew = true;
            IsRead = false;
            ShowPopupNotificationDate = DateTime.MinValue;
        }
    }
}

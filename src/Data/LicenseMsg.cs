/*
 * Holds one license message: its serial number, type, expiration status and end date, the license
 * files and URLs, and flags for activation, removal and popup notification. InitCalculatedFields
 * derives the inherited display state (ShowPopupNotification, IsNew, IsRead,
 * ShowPopupNotificationDate) from the type and status, and may turn off activation.
 * GetLicenseExpirationEndDateString turns the same type, status and end date into a localized text
 * from Resources, and may turn off removal. Both measure the end date against today's date, so
 * their results change from day to day. DateTime.MaxValue is the shared marker for an unknown end
 * date, and ComparetLicenseMsgListByTitle orders messages by end date and then by title.
 */
using System;
using System.Collections.Generic;
using Intel.SoftwareManager.Core.Properties;

namespace Intel.SoftwareManager.Core.Data
{
    public class LicenseMsg : MsgBase
    {
        /// <summary>
        /// Expiration state of a license. Expired and Expired12MAgo share text and popup handling
        /// for the subscription and license types, while the evaluation branches handle only Ok,
        /// Warning and Expired and have no case for Expired12MAgo.
        /// </summary>
        public enum ELicenseExpirationStatus
        {
            Unknown = 0,
            Ok = 1,
            Warning = 2,
            Expired = 3,
            Expired12MAgo = 4
        };

        /// <summary>
        /// Kind of license. IncorrectLicense and RetiredLicense get a fixed text with no date and
        /// lose activation support in InitCalculatedFields. The other three pick their text and
        /// popup rule from the expiration status.
        /// </summary>
        public enum ELicenseType
        {
            IncorrectLicense = 0,
            SubscriptionExpiration = 1,
            EvaluationExpiration = 2,
            LicenseExpiration = 3,
            RetiredLicense = 4
        };

        private string _serialNumber;
        private string _productVersion;
        private ELicenseType _licenseType;
        private ELicenseExpirationStatus _licenseExpirationStatus;
        /// <summary>
        /// DateTime.MaxValue means no end date is known. The text method then picks the variant
        /// without a date and keeps the remaining-days count at 0, and the comparer sorts such a
        /// message before dated ones.
        /// </summary>
        private DateTime _licenseExpirationEndDate;
        /// <summary>
        /// Starts empty. The setter stores the caller's list object itself, so later changes to
        /// that list show through here and in GetLicenseFilesListString.
        /// </summary>
        private List<string> _licenseFilesList;
        private string _additionalInfoURL;
        private string _licenseRenewURL;
        /// <summary>
        /// Starts true. InitCalculatedFields clears it for incorrect and retired licenses, and only
        /// the setter can set it back.
        /// </summary>
        private bool _activationIsSupported;
        /// <summary>
        /// Starts true. GetLicenseExpirationEndDateString clears it for an evaluation license with
        /// an empty serial number, so its value depends on whether that method has already run.
        /// </summary>
        private bool _removeLicenseIsSupported;
        /// <summary>
        /// Starts false, and InitCalculatedFields resets it to false; nothing else in this class
        /// sets it.
        /// </summary>
        private bool _markedForPopupNotification;

        /// <summary>
        /// The defaults describe an incorrect license with unknown status and no end date, so
        /// GetLicenseExpirationEndDateString on a fresh instance returns the invalid-license text.
        /// </summary>
        public LicenseMsg()
        {
            _serialNumber = "";
            _productVersion = "";
            _licenseType = ELicenseType.IncorrectLicense;
            _licenseExpirationStatus = ELicenseExpirationStatus.Unknown;
            _licenseExpirationEndDate = DateTime.MaxValue;
            _licenseFilesList = new List<string>(0);
            _additionalInfoURL = "";
            _licenseRenewURL = "";
            _activationIsSupported = true;
            _removeLicenseIsSupported = true;
            _markedForPopupNotification = false;
        }


        public string SerialNumber
        {
            set { _serialNumber = value; }
            get { return _serialNumber; }
        }

        public string ProductVersion
        {
            set { _productVersion = value; }
            get { return _productVersion; }
        }

        public ELicenseType LicenseType
        {
            set { _licenseType = value; }
            get { return _licenseType; }
        }

        public ELicenseExpirationStatus LicenseExpirationStatus
        {
            set { _licenseExpirationStatus = value; }
            get { return _licenseExpirationStatus; }
        }

        public DateTime LicenseExpirationEndDate
        {
            set { _licenseExpirationEndDate = value; }
            get { return _licenseExpirationEndDate; }
        }

        public List<string> LicenseFilesList
        {
            set { _licenseFilesList = value; }
            get { return _licenseFilesList; }
        }

        public string AdditionalInfoURL
        {
            set { _additionalInfoURL = value; }
            get { return _additionalInfoURL; }
        }

        public string LicenseRenewURL
        {
            set { _licenseRenewURL = value; }
            get { return _licenseRenewURL; }
        }

        public bool ActivationIsSupported
        {
            set { _activationIsSupported = value; }
            get { return _activationIsSupported; }
        }

        public bool RemoveLicenseIsSupported
        {
            set { _removeLicenseIsSupported = value; }
            get { return _removeLicenseIsSupported; }
        }

        public bool MarkedForPopupNotification
        {
            set { _markedForPopupNotification = value; }
            get { return _markedForPopupNotification; }
        }

        /// <summary>
        /// Joins file names with "; ". An empty or UndefinedProperty entry is skipped with its
        /// separator. For example, ["a", "NONE", "b"] gives "a; b".
        /// </summary>
        public string GetLicenseFilesListString()
        {
            string licenseFilesListString = "";
            foreach (string fileName in _licenseFilesList)
            {
                if ((fileName != "") && (fileName != Product.UndefinedProperty))
                {
                    if (licenseFilesListString != "")
                    {
                        licenseFilesListString += "; ";
                    }
                    licenseFilesListString += fileName;
                }
            }
            return licenseFilesListString;
        }

        /// <summary>
        /// Picks a resource string by license type and then by expiration status. When an end date
        /// is known, it uses the date-bearing variant, with the date written as day, full month
        /// name and year in the current culture. A status with no case in its branch, such as
        /// Unknown, or Expired12MAgo for an evaluation, leaves the result empty. For an evaluation
        /// license the call also updates _removeLicenseIsSupported, so it changes state as well as
        /// returning text.
        /// </summary>
        public string GetLicenseExpirationEndDateString()
        {
            string endDateStr = "";
            // Whole days from today's midnight to the end date, rounded by Convert.ToInt32. An end
            // date 3 days ahead at 00:00 gives 3. It is only used in the Warning strings, which
            // take it as the second format argument, after the date.
            int remainingTime = 0;
            if (_licenseExpirationEndDate != DateTime.MaxValue)
            {
                // Convert.ToInt32 rounds halves to even, so an end date 2 days 12 hours away gives
                // 2 and one 3 days 12 hours away gives 4. An end date before today gives a
                // negative count.
                remainingTime = Convert.ToInt32(_licenseExpirationEndDate.Subtract(DateTime.Now.Date).TotalDays);
            }
            switch (_licenseType)
            {
                case ELicenseType.EvaluationExpiration:
                    // Warning is the only status whose text also receives remainingTime; Expired
                    // and Ok pass just the date.
                    switch (_licenseExpirationStatus)
                    {
                        case ELicenseExpirationStatus.Expired:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_eval_extired_at, _licenseExpirationEndDate.ToString("dd MMMM yyyy"))
                                        : Resources.activation_msg_eval_expired;
                            break;
                        case ELicenseExpirationStatus.Warning:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_eval_expire_at, _licenseExpirationEndDate.ToString("dd MMMM yyyy"), remainingTime)
                                        : Resources.activation_msg_eval_expire;
                            break;
                        case ELicenseExpirationStatus.Ok:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_eval_valid_till, _licenseExpirationEndDate.ToString("dd MMMM yyyy"))
                                        : Resources.activation_msg_eval_valid;
                            break;
                    }
                    // This check runs after the status switch for every evaluation status,
                    // including ones that produced no text, and it never sets the flag back to
                    // true.
                    if (_serialNumber == "") //make impossible to remove evaluation license
                    {
                        _removeLicenseIsSupported = false;
                    }
                    break;
                case ELicenseType.SubscriptionExpiration:
                    switch (_licenseExpirationStatus)
                    {
                        // Expired12MAgo gets exactly the same text as Expired, so the text does
                        // not tell the two apart.
                        case ELicenseExpirationStatus.Expired:
                        case ELicenseExpirationStatus.Expired12MAgo:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_subscription_expired_at, _licenseExpirationEndDate.ToString("dd MMMM yyyy"))
                                        : Resources.activation_msg_subscription_expired;
                            break;
                        case ELicenseExpirationStatus.Warning:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_subscription_expire_at, _licenseExpirationEndDate.ToString("dd MMMM yyyy"), remainingTime)
                                        : Resources.activation_msg_subscription_expire;
                            break;
                        case ELicenseExpirationStatus.Ok:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_subscription_valid_till, _licenseExpirationEndDate.ToString("dd MMMM yyyy"))
                                        : Resources.activation_msg_subscription_valid;
                            break;
                    }
                    break;
                case ELicenseType.LicenseExpiration:
                    switch (_licenseExpirationStatus)
                    {
                        case ELicenseExpirationStatus.Expired:
                        case ELicenseExpirationStatus.Expired12MAgo:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_license_expired_at, _licenseExpirationEndDate.ToString("dd MMMM yyyy"))
                                        : Resources.activation_msg_license_expired;
                            break;
                        case ELicenseExpirationStatus.Warning:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_license_expire_at, _licenseExpirationEndDate.ToString("dd MMMM yyyy"), remainingTime)
                                        : Resources.activation_msg_license_expire;
                            break;
                        case ELicenseExpirationStatus.Ok:
                            endDateStr = (_licenseExpirationEndDate != DateTime.MaxValue)
                                        ? string.Format(Resources.activation_msg_license_valid_till, _licenseExpirationEndDate.ToString("dd MMMM yyyy"))
                                        : Resources.activation_msg_license_valid;
                            break;
                    }
                    break;
                // Retired and incorrect licenses ignore both status and end date.
                case ELicenseType.RetiredLicense:
                    endDateStr = Resources.activation_msg_retired_license;
                    break;
                case ELicenseType.IncorrectLicense:
                    endDateStr = Resources.activation_msg_invalid_license;
                    break;
            }
            return endDateStr;
        }

        /// <summary>
        /// Sets the inherited display state for a freshly received message. Each call starts with
        /// ShowPopupNotification false and isLicenseExpired false. As a result, any status or type
        /// without a case here (Ok, Unknown, IncorrectLicense, RetiredLicense) ends up read and
        /// with no popup.
        /// </summary>
        public void InitCalculatedFields()
        {
            ShowPopupNotification = false;
            bool isLicenseExpired = false;
            int remainingTime;

            switch (_licenseType)
            {
                case ELicenseType.EvaluationExpiration:
                    switch (_licenseExpirationStatus)
                    {
                        case ELicenseExpirationStatus.Warning:
                            // A Warning evaluation shows a popup only on days whose remaining
                            // count is in Core.NotificationFrequencyOfEvalExpiry. The count uses
                            // the same rounding as the text method: an end date 7 days past
                            // today's midnight gives 7, and a popup appears only if 7 is in that
                            // list.
                            remainingTime = Convert.ToInt32(_licenseExpirationEndDate.Subtract(DateTime.Now.Date).TotalDays);
                            ShowPopupNotification = Core.NotificationFrequencyOfEvalExpiry.Contains(remainingTime);
                            // Warning counts as expired here, so the message starts unread even on
                            // days with no popup.
                            isLicenseExpired = true;
                            break;
                        case ELicenseExpirationStatus.Expired:
                            ShowPopupNotification = true;
                            isLicenseExpired = true;
                            break;
                    }
                    break;
                case ELicenseType.SubscriptionExpiration:
                case ELicenseType.LicenseExpiration:
                    switch (_licenseExpirationStatus)
                    {
                        case ELicenseExpirationStatus.Warning:
                            remainingTime = Convert.ToInt32(_licenseExpirationEndDate.Subtract(DateTime.Now.Date).TotalDays);
                            ShowPopupNotification = Core.NotificationFrequencyOfSubscriptionExpiry.Contains(remainingTime);
                            isLicenseExpired = true;
                            break;
                        case ELicenseExpirationStatus.Expired:
                        case ELicenseExpirationStatus.Expired12MAgo:
                            ShowPopupNotification = true;
                            isLicenseExpired = true;
                            break;
                    }
                    break;
                case ELicenseType.IncorrectLicense:
                case ELicenseType.RetiredLicense:
                    _activationIsSupported = false;
                    break;
                default: break;
            }


            // These four assignments run for every type, so each call marks the message new, drops
            // any earlier popup mark and resets ShowPopupNotificationDate to DateTime.MinValue.
            IsNew = true;
            IsRead = !isLicenseExpired;
            _markedForPopupNotification = false;
            ShowPopupNotificationDate = DateTime.MinValue;
        }

        /// <summary>
        /// Has the Comparison&lt;LicenseMsg&gt; shape. It sorts ascending by end date, compared by
        /// calendar day only, then by lowercased title using culture-sensitive CompareTo. An end
        /// date of DateTime.MaxValue is treated as DateTime.MinValue, so undated messages sort
        /// first. For example, an undated message comes before two messages ending on the same day,
        /// and those two are ordered by title.
        /// </summary>
        public static int ComparetLicenseMsgListByTitle(LicenseMsg x, LicenseMsg y)
        {
            DateTime xNormalizedExpirationDate = (x.LicenseExpirationEndDate == DateTime.MaxValue) ? DateTime.MinValue : x.LicenseExpirationEndDate;
            DateTime yNormalizedExpirationDate = (y.LicenseExpirationEndDate == DateTime.MaxValue) ? DateTime.MinValue : y.LicenseExpirationEndDate;

            if (xNormalizedExpirationDate.Date != yNormalizedExpirationDate.Date)
            {
                return xNormalizedExpirationDate.Date.CompareTo(yNormalizedExpirationDate.Date);
            }

            // Titles that differ only in case fall through to 0, and List.Sort is unstable, so
            // their relative order is not fixed.
            if (x.Title.ToLower() != y.Title.ToLower())
            {
                return x.Title.ToLower().CompareTo(y.Title.ToLower());
            }

            return 0;
        }
    }
}

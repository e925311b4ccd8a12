/*
 * Holds the fields that update, news and licence items share: the provider and product an item
 * came from, its id and title, and flags for read, new and popup state with a popup date. Only
 * ProductDataParser's ReadMsgBase and the subclasses build on it here. The class only stores
 * values and checks none of them.
 */
using System;

namespace Intel.SoftwareManager.Core.Data
{
    /// <summary>
    /// Fields shared by updates, news and licence notices: where the item comes from, what it is
    /// called, and its read, new and popup state.
    /// </summary>
    public class MsgBase
    {
        private string _dataProviderName;
        private string _id;
        private string _productId;
        private string _title;
        private bool _isRead;
        private bool _isNew;
        private bool _showPopupNotification;
        private DateTime _showPopupNotificationDate;

        /// <summary>
        /// Strings start as "" rather than null, so a fresh item can be compared or concatenated
        /// without null checks. Flags start false.
        /// </summary>
        public MsgBase()
        {
            _dataProviderName = "";
            _id = "";
            _productId = "";
            _title = "";
            _isRead = false;
            _isNew = false;
            _showPopupNotification = false;
            // DateTime.MinValue is earlier than any real date, so comparing it with the current
            // date finds an unset popup date already past.
            _showPopupNotificationDate = DateTime.MinValue;
        }


        public string DataProviderName
        {
            set { _dataProviderName = value; }
            get { return _dataProviderName; }
        }

        public string Id
        {
            set { _id = value; }
            get { return _id; }
        }

        public string ProductId
        {
            set { _productId = value; }
            get { return _productId; }
        }

        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }

        public bool IsRead
        {
            set { _isRead = value; }
            get { return _isRead; }
        }

        public bool IsNew
        {
            set { _isNew = value; }
            get { return _isNew; }
        }

        public bool ShowPopupNotification
        {
            set { _showPopupNotification = value; }
            get { return _showPopupNotification; }
        }

        public DateTime ShowPopupNotificationDate
        {
            set { _showPopupNotificationDate = value; }
            get { return _showPopupNotificationDate; }
        }
    }
}

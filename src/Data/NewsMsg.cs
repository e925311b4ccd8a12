/*
 * Holds a news message with a published date and a removed flag. InitCalculatedFields resets the
 * inherited display state so each new item starts unread with a popup and not removed, and the
 * comparer orders items newest first.
 */
using System;

namespace Intel.SoftwareManager.Core.Data
{
    public class NewsMsg : MsgBase
    {
        private DateTime _publishedDate;
        private bool _isRemoved;

        public NewsMsg() 
        {
            _publishedDate = DateTime.MinValue;
            _isRemoved = false;
        }


        public DateTime PublishedDate
        {
            set { _publishedDate = value; }
            get { return _publishedDate; }
        }

        public bool IsRemoved
        {
            set { _isRemoved = value; }
            get { return _isRemoved; }
        }

        /// <summary>
        /// Custom info initialization
        /// </summary>
        public void InitCalculatedFields()
        {
            ShowPopupNotification = true;
            IsNew = true;
            IsRead = false;
            _isRemoved = false;
            ShowPopupNotificationDate = DateTime.MinValue;
        }

        /// <summary>
        /// Comparing y to x reverses the date order to give newest first; equal dates fall back to
        /// lowercased titles in ascending order.
        /// </summary>
        public static int ComparetNewsMsgListByPublishedDate(NewsMsg x, NewsMsg y)
        {
            if (x.PublishedDate != y.PublishedDate)
            {
                return y.PublishedDate.CompareTo(x.PublishedDate);
            }

            return x.Title.ToLower().CompareTo(y.Title.ToLower());
        }
    }
}

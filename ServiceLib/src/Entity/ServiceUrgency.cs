/*
 * Holds an urgency reminder for a business record: who reminded, their phone, when, why, who
 * follows up, and a numeric source. It is a plain NSEntityBase property bag with no logic.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class ServiceUrgency : NSEntityBase
    {
        private int _businessID;
        public int BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }

        private string _reminder;
        /// <summary>
        /// The lower-case property names are kept as they stand, and any code that binds by name
        /// must use the same casing.
        /// </summary>
        public string reminder
        {
            get { return _reminder; }
            set { _reminder = value; }
        }

        private string _phone;
        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        private DateTime _remindTime;
        public DateTime remindTime
        {
            get { return _remindTime; }
            set { _remindTime = value; }
        }

        private string _reason;
        public string reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        private string _followUserID;
        /// <summary>
        /// The follow-up user id is a string here, unlike the int BusinessID.
        /// </summary>
        public string FollowUserID
        {
            get { return _followUserID; }
            set { _followUserID = value; }
        }

        private string _followUserName;
        public string FollowUserName
        {
            get { return _followUserName; }
            set { _followUserName = value; }
        }
         
        private int _sources;
        public int sources
        {
            get { return _sources; }
            set { _sources = value; }
        }
    }
}

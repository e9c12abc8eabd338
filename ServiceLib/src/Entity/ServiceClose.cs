/*
 * Carries the data for closing a service record: titles, reason, details, task content, attached
 * file id, submitter, date and purvey company. It is a plain NSEntityBase property bag with no
 * validation.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class ServiceClose : NSEntityBase
    {
        private int _ServiceID;
        public int ServiceID
        {
            get { return _ServiceID; }
            set { _ServiceID = value; }
        }

        private string _SubmitTitle;
        public string SubmitTitle
        {
            get { return _SubmitTitle; }
            set { _SubmitTitle = value; }
        }

        private string _SubmitReason;
        public string SubmitReason
        {
            get { return _SubmitReason; }
            set { _SubmitReason = value; }
        }

        /// <summary>
        /// Held as int here, while FollowPurveyCompany.PurveyCompanyID is long, so copying from
        /// that class needs a narrowing conversion.
        /// </summary>
        private int _PurveyCompanyID;
        public int PurveyCompanyID
        {
            get { return _PurveyCompanyID; }
            set { _PurveyCompanyID = value; }
        }

        private string _TaskContent;
        public string TaskContent
        {
            get { return _TaskContent; }
            set { _TaskContent = value; }
        }

        private string _SubmitDetail;
        public string SubmitDetail
        {
            get { return _SubmitDetail; }
            set { _SubmitDetail = value; }
        }

        private long _FileID;
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        /// <summary>
        /// Left unset, this keeps the DateTime default, DateTime.MinValue.
        /// </summary>
        private DateTime _SubmitDate;
        public DateTime SubmitDate
        {
            get { return _SubmitDate; }
            set { _SubmitDate = value; }
        }

        private string _SubmitUser;
        public string SubmitUser
        {
            get { return _SubmitUser; }
            set { _SubmitUser = value; }
        }
        private string _PurveyCompanyName;
        public string PurveyCompanyName
        {
            get { return _PurveyCompanyName; }
            set { _PurveyCompanyName = value; }
        }
    }
}

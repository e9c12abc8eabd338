/*
 * Holds a purvey-company id and name as a property bag on NSEntityBase, with no logic of its own.
 */
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class FollowPurveyCompany : NSEntityBase
    {
        private long _purveyCompanyID;
        public long PurveyCompanyID
        {
            get { return _purveyCompanyID; }
            set { _purveyCompanyID = value; }
        }

        private string _purveyCompanyName;
        public string PurveyCompanyName
        {
            get { return _purveyCompanyName; }
            set { _purveyCompanyName = value; }
        }
    }
}

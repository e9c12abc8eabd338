/*
 * Pairs a department name and a payment type with a user id and user name as plain NSEntityBase
 * properties, all held as strings with no logic or validation.
 */
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class SrPaymentDepartment : NSEntityBase
    {
        private string _ParamDepartmentName;
        public string ParamDepartmentName
        {
            get { return _ParamDepartmentName; }
            set { _ParamDepartmentName = value; }
        }

        /// <summary>
        /// The user id is kept as a string, so any numeric conversion is left to the code that
        /// consumes it.
        /// </summary>
        private string _ParamUserID;
        public string ParamUserID
        {
            get { return _ParamUserID; }
            set { _ParamUserID = value; }
        }

        private string _PaymentType;
        public string PaymentType
        {
            get { return _PaymentType; }
            set { _PaymentType = value; }
        }

        private string _ParamUserName;
        public string ParamUserName
        {
            get { return _ParamUserName; }
            set { _ParamUserName = value; }
        }
    }
}

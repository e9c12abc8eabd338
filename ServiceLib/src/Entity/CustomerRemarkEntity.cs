/*
 * Pairs a remark text with a customer code as two plain string properties; both start null and
 * neither is validated or trimmed on assignment.
 */
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class CustomerRemarkEntity : NSEntityBase
    {
        private string _remark;
        /// <summary>
        /// 业主备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        private string _customerID;
        /// <summary>
        /// 业主编码
        /// </summary>
        public string CustomerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }
    }
}

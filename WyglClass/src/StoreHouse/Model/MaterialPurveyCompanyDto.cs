/*
 * Pairs an int supplier ID with an optional expiry date and a tax-exclusive unit price; a missing
 * ExpiryDate is null, while Price is zero when it is never set.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    public class MaterialPurveyCompanyDto
    {
        #region Property Members  
        private int m_PurveyID;
        private Nullable<System.DateTime> m_ExpiryDate;
        private decimal m_Price;
        public int PurveyID { get => m_PurveyID; set => m_PurveyID = value; }
        /// <summary>
        /// 保质期
        /// </summary>
        public Nullable<System.DateTime> ExpiryDate { get => m_ExpiryDate; set => m_ExpiryDate = value; }
        /// <summary>
        /// 不含税单价
        /// </summary>
        public decimal Price { get => m_Price; set => m_Price= value; }

        #endregion 
    }
}

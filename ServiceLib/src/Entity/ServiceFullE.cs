/*
 * Extends the ServiceE record with display fields for a service case. Some are stored values, such
 * as the kind, the charge flag, follow-up visit details and the completion time. Others are
 * read-only and derived from these or from the base's DistributeDate, CurrentStep and
 * ReceptionDate. The derived properties are computed on each read, so they follow any later change
 * to the values they use.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 获取Full实体类
    /// </summary>
    public class ServiceFullE : ServiceE
    {
        private int _servicekind = 0;
        /// <summary>
        /// 客户报事：0=客户报事、1=内部报事
        /// </summary>
        public int ServiceKind
        {
            get { return _servicekind; }
            set { _servicekind = value; }
        }

        /// <summary>
        /// 客户报事名称
        /// </summary>
        public string ServiceKindName
        {
            // Any value other than 0 reads as an internal report, not just 1.
            get { return ServiceKind == 0 ? "客户报事" : "内部报事";}
        }

        private int _ischargepay = 0;
        /// <summary>
        /// 是否收费
        /// </summary>
        public int IsChargePay
        {
            get { return _ischargepay; }
            set { _ischargepay = value; }
        }

        /// <summary>
        /// 是否收费名称
        /// </summary>
        public string IsChargePayName
        {
            // Any nonzero value reads as paid.
            get { return IsChargePay == 0 ? "无偿" : "有偿"; }
        }

        /// <summary>
        /// 是否派工
        /// </summary>
        public int IsDispatching
        {
            get
            {
                // A DistributeDate in year 1900 or 9999 counts as not dispatched (0); any other
                // year gives 1.
                return DistributeDate.Year != 1900 && DistributeDate.Year != 9999 ? 1 : 0;
            }
        }

        /// <summary>
        /// 是否回访
        /// </summary>
        public int IsBack
        {
            // Both step flags compare CurrentStep with fixed thresholds: step 4 gives IsBack 1 but
            // IsBackOrder 0, and step 5 or above gives 1 for both.
            get { return CurrentStep>3? 1 : 0; }
        }

        /// <summary>
        /// Starts at the instance's creation time. ServiceDayCount uses it as the end point unless
        /// its year is 1900 or 9999.
        /// </summary>
        private DateTime _accomplishtime = DateTime.Now;
        /// <summary>
        /// 办结时间
        /// </summary>
        public DateTime AccomplishTime
        {
            get { return _accomplishtime; }
            set { _accomplishtime = value; }
        }

        /// <summary>
        /// 处理天数
        /// </summary>
        public int ServiceDayCount
        {
            get 
            {
                // The end point falls back to now when AccomplishTime's year is 1900 or 9999.
                // Convert.ToInt32 rounds the span in days, sending halves to the even number: 36
                // hours gives 1.5 and then 2, and 60 hours gives 2.5 and then 2.
                DateTime endtime = AccomplishTime;
                if (endtime.Year == 1900 || endtime.Year == 9999)
                {
                    endtime = System.DateTime.Now;
                }
                return Convert.ToInt32((endtime - ReceptionDate).TotalDays); 
            }
        }

        private string _spotcircs = "";
        /// <summary>
        /// 现场情况
        /// </summary>
        public string SpotCircs
        {
            get { return _spotcircs; }
            set { _spotcircs = value; }
        }

        private string _backorderusername = "";
        /// <summary>
        /// 回访员名称
        /// </summary>
        public string BackOrderUserName
        {
            get { return _backorderusername; }
            set { _backorderusername = value; }
        }

        /// <summary>
        /// 是否单子回访
        /// </summary>
        public int IsBackOrder
        {
            get { return CurrentStep>4? 1 : 0; }
        }

        private DateTime _backdate = System.DateTime.Now;
        /// <summary>
        /// 回访时间
        /// </summary>
        public DateTime BackDate
        {
            get { return _backdate; }
            set { _backdate = value; }
        }

        private string _backusername = "";
        /// <summary>
        /// 回访员
        /// </summary>
        public string BackUserName
        {
            get { return _backusername; }
            set { _backusername = value; }
        }

        private string _backcustomeridea = "";
        /// <summary>
        /// 客户意见
        /// </summary>
        public string BackCustomerIdea
        {
            get { return _backcustomeridea; }
            set { _backcustomeridea = value; }
        }


        private Int32 _backresult = 0;
        /// <summary>
        /// 回访结果 0无效 1有效
        /// </summary>
        public Int32 BackResult
        {
            get { return _backresult; }
            set { _backresult = value; }
        }

        /// <summary>
        /// 回访结果名称
        /// </summary>
        public string BackResultName
        {
            get
            {
                // Only 0 and 1 have names; any other value gives an empty string.
                if (BackResult == 0)
                    return "无效";
                else if (BackResult == 1)
                    return "有效";
                else
                    return "";
            }
        }


        /// <summary>
        /// These text fields are stored as given and are not derived from BackResult.
        /// </summary>
        private string _backresultvaluename = "";
        /// <summary>
        /// 回访结果值文本
        /// </summary>
        public string BackResultValueName
        {
            get { return _backresultvaluename; }
            set { _backresultvaluename = value; }
        }

        private string _backsatisfactionname = "";
        /// <summary>
        /// 工作满意度文本
        /// </summary>
        public string BackSatisfactionName
        {
            get { return _backsatisfactionname; }
            set { _backsatisfactionname = value; }
        }

        private string _fefbackdescription = "";
        /// <summary>
        /// 回访内容备注
        /// </summary>
        public string FeBackDescription
        {
            get { return _fefbackdescription; }
            set { _fefbackdescription = value; }
        }
    }
}

/*
 * Records one call to an external interface made for a store-house bill: the bill and its type,
 * the interface used, the URL, the request and response payloads with their times, and a success
 * flag. Each type code sits beside a display name that it does not fill in. Every property is a
 * pass-through, so timing and outcome have to be set by the code that makes the call.
 */
using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// [描述对象"SHInterfaceLog"]
    /// </summary>
    public class SHInterfaceLogE
    {
        #region Property Members

        private long m_BillID;
        private string m_BillNo;
        /// <summary>
        /// A numeric code kept apart from BillTypeName; setting one leaves the other unchanged.
        /// </summary>
        private long m_BillType;
        private string m_BillTypeName;
        private int m_InterfaceType;
        private string m_InterfaceTypeName;
        private string m_RequestURL;
        /// <summary>
        /// RequestTime and ResponseTime are non-nullable, so a call that got no response still
        /// reads DateTime.MinValue for ResponseTime unless it is set; elapsed time is not stored
        /// and is only their difference.
        /// </summary>
        private System.DateTime m_RequestTime;
        private string m_RequestData;
        private System.DateTime m_ResponseTime;
        private string m_ResponseData;
        /// <summary>
        /// An int rather than a bool, so the class does not limit it to two values.
        /// </summary>
        private int m_IsSuccess;

        /// <summary>
        /// 单据ID
        /// </summary>
        public long BillID { get => m_BillID; set =>m_BillID=value; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get => m_BillNo; set =>m_BillNo=value; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public long BillType { get => m_BillType; set =>m_BillType=value; }

        /// <summary>
        /// 单据类型名称
        /// </summary>
        public string BillTypeName { get => m_BillTypeName; set =>m_BillTypeName=value; }

        /// <summary>
        /// 接口类型
        /// </summary>
        public int InterfaceType { get => m_InterfaceType; set =>m_InterfaceType=value; }

        /// <summary>
        /// 接口类型名称
        /// </summary>
        public string InterfaceTypeName { get => m_InterfaceTypeName; set =>m_InterfaceTypeName=value; }

        /// <summary>
        /// 请求URL
        /// </summary>
        public string RequestURL { get => m_RequestURL; set =>m_RequestURL=value; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public System.DateTime RequestTime { get => m_RequestTime; set =>m_RequestTime=value; }

        /// <summary>
        /// 请求数据
        /// </summary>
        public string RequestData { get => m_RequestData; set =>m_RequestData=value; }

        /// <summary>
        /// 返回时间
        /// </summary>
        public System.DateTime ResponseTime { get => m_ResponseTime; set =>m_ResponseTime=value; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public string ResponseData { get => m_ResponseData; set =>m_ResponseData=value; }

        /// <summary>
        /// 接口是否调用成功
        /// </summary>
        public int IsSuccess { get => m_IsSuccess; set =>m_IsSuccess=value; }

        #endregion

    }
}

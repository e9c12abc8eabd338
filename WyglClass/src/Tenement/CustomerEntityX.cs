/*
 * Wraps one customer row and exposes a few of its columns as typed properties, alongside flags and
 * a similarity score that the caller sets.
 */
using System;
using System.Data;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 客户匹配结果：包装客户查询的一行（theValue），供按姓名、手机号查找相近客户时使用
    /// </summary>
    public class CustomerEntityX
    {
        /// <summary>是否查到客户</summary>
        public bool isExists { get; set; }

        /// <summary>是否允许修改（已有销售信息或已入会的客户不能修改）</summary>
        public bool isCanModify { get; set; }

        /// <summary>相似度，越大越相近</summary>
        public int SimilarDegree { get; set; }

        /// <summary>客户记录（存储过程返回的一行）</summary>
        public DataRow theValue { get; set; }

        /// <summary>客户名称</summary>
        public string Name
        {
            get
            {
                object value = GetValue("CustomerName");
                return value == null ? string.Empty : value.ToString();
            }
        }

        /// <summary>是否会员（JoinStatus=1 为已入会）</summary>
        public bool? IsMember
        {
            get
            {
                object value = GetValue("JoinStatus");
                if (value == null) return null;
                // Only the exact text "1" counts as a member; any other non-null value, such as
                // "0" or "2", gives false.
                return value.ToString().Equals("1");
            }
        }

        /// <summary>是否有销售信息（HasSaleInfo 不为 0）</summary>
        public bool? HasSaleInfo
        {
            get
            {
                object value = GetValue("HasSaleInfo");
                if (value == null) return null;
                // Any non-null value other than "0" counts as true, e.g. "2".
                return !value.ToString().Equals("0");
            }
        }

        private object GetValue(string column)
        {
            // A missing row, a missing column and DBNull all map to null, so the properties return
            // empty or null instead of throwing for absent data.
            if (theValue == null || !theValue.Table.Columns.Contains(column) || theValue[column] == DBNull.Value)
                return null;
            return theValue[column];
        }
    }
}
